/*
 * Draws one vehicle's status card as a WinForms button, with up to four text lines and one or two
 * status lamps. InnerButton shows the status from the vehicle (any direction other than 1), and
 * InnerButton2 shows the status from the control centre (direction 1). SetStatus is the entry
 * point for incoming statuses. It updates lamp text and colour, refreshes time labels, adds to a
 * newest-first history and starts or stops the Sprechwunsch blink timers, then calls Invalidate so
 * OnPaint redraws. Layout flags come from generalconfig.xml in the constructor. Clicks on the lamp
 * open a status menu, and clicks elsewhere open the details and history menu.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VAkos;
using System.IO;
using System.ComponentModel; // TypeConverter, ExpandableObjectConverter

using System.Drawing;
using System.Drawing.Drawing2D;

using log4net;


namespace VehicleButton
{
	/// <summary>
	/// Summary description for ExtendedButton.
	/// </summary>
	public class ExtendedButton : Button
	{
		/// <summary>
		/// Read by the details menu but never assigned in this class, so callers set Fms before
		/// that menu is used.
		/// </summary>
		private Demo.FMS _fms; // externe FMS class
		
		/// <summary>
		/// Loaded once, but its Sprechwunsch entries are looked up again on every status, so those
		/// rules apply per call.
		/// </summary>
		private Xmlconfig xconfig;
		
		private log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ExtendedButton));

		
		/// <summary>
		/// Its two fixed items come first, and RemoveSprechwunsch and SetStatus both rely on the
		/// Sprechwunsch delete item sitting at index 2.
		/// </summary>
		private ContextMenu OuterMenu;
		private ContextMenu InnerMenu;
		
		/// <summary>
		/// Last status parsed as hexadecimal by SetStatus from either direction, so it reflects
		/// whichever lamp changed last.
		/// </summary>
		private int _status;         // aktueller Fremdstatus
		/// <summary>
		/// SetStatus parses the first character as a hex digit for the status text, and
		/// IsSprechwunsch reads the second character, so a non-empty key needs at least two
		/// characters.
		/// </summary>
		private string _kennungUnique; // eindeutige Kennung
		private string _ortsname;
		
		private string _statusAsText;
		private DateTime _timeWhenSet;
		private string _statusTime;
		private string _statusDateAndTime;

		/// <summary>
		/// Raw status strings last received per direction; a "15" from the vehicle is never stored
		/// here.
		/// </summary>
		private string _statusFromFrz;
		private string _statusFromLst;
		
		/// <summary>
		/// Newest first, because SetStatus inserts at index 0; the same list instance is handed to
		/// the history dialog.
		/// </summary>
		private List<HistoryElement> _statusHistory = new List<HistoryElement>();
		
		
		private ToolTip _toolTip;
		protected int _toolTipInterval  = 1000;
		
		
		
		
		private string _appdatadir;
		private bool _square = false;

		
		
		/// <summary>
		/// When true, only one lamp is drawn, shifted right, and clicks are hit-tested against
		/// InnerButton2's bounds.
		/// </summary>
		private bool _doNotShowLstStatus = false;
		
		
		/// <summary>
		/// Value 1 adds a third text row with Label3 and Label4.
		/// </summary>
		private int _boxArt;
		/// <summary>
		/// Selects filling the whole client area instead of a small red marker while blinking.
		/// </summary>
		private bool _blinkWholeField;
		
		private Color _origBgColor;
		
		/// <summary>
		/// Flipped by every blink tick, so it alternates while a Sprechwunsch is pending; OnPaint
		/// draws the marker only while it is true.
		/// </summary>
		private bool _Sprechwunsch = false;
		/// <summary>
		/// Stays true for the whole pending Sprechwunsch, so CheckKillSprechwunsch can act even
		/// during an off phase of the blink.
		/// </summary>
		private bool _lastWasSprechwunsch = false;
		private System.Windows.Forms.Timer _timerSprechwunsch = new System.Windows.Forms.Timer();
		/// <summary>
		/// One-shot: its tick clears the Sprechwunsch and disables itself; SetStatus sets its
		/// interval from config.
		/// </summary>
		private System.Windows.Forms.Timer _timerSprechwunschKiller = new System.Windows.Forms.Timer();
		
		/// <summary>
		/// Created lazily through the InnerButton properties; GetFrzStatus and GetLstStatus read
		/// the fields directly and handle null.
		/// </summary>
		private InnerButton innerButton;
		private InnerButton innerButton2;
		
		private string _label1;
		private string _label2;
		private string _label3;
		private string _label4;
		
		
		
		
		public ExtendedButton(string l1, string l2, string l3, string l4, string status, Color c)
		{
			string appdatapath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			appdatapath = System.IO.Path.Combine(appdatapath, "RadioOperator");
			
			if (!System.IO.Directory.Exists(appdatapath))
			{
				System.IO.Directory.CreateDirectory(appdatapath);
			}
			_appdatadir = appdatapath;

			xconfig = new Xmlconfig(Path.Combine(appdatapath, "generalconfig.xml"), true);
			
			// Shorten reads _doNotShowLstStatus, which is loaded only further down, so these calls
			// always see it as false. Example: a 20-character l1 becomes its first 17 characters
			// plus ".".
			Label1 = Shorten(l1, 18, true);
			Label2 = Shorten(l2, 18, true);
			Label3 = Shorten(l3, 22, false);
			Label4 = Shorten(l4, 10, false);
			
			
			// Reading InnerButton creates the lamp object on first use.
			InnerButton.Text = status;
			InnerButton.BackColor = c;
			
			InitAll();
			
			_square = xconfig.Settings["Fahrzeug"]["Square"].boolValue;
			_doNotShowLstStatus = xconfig.Settings["Fahrzeug"]["DoNotShowLst"].boolValue;
			_boxArt = xconfig.Settings["Fahrzeug"]["BoxArt"].intValue;
			_blinkWholeField = xconfig.Settings["Fahrzeug"]["BlinkField"].boolValue;
			
			// Set so both strings are empty rather than null before the first status arrives.
			StatusTime = string.Empty;
			StatusDateAndTime = string.Empty;
		}
		
		public ExtendedButton(string l1, string l2, string l3, string l4) : this(l1, l2, l3, l4, "", Color.White)
		{
		}
		
		public ExtendedButton() : this("", "", "", "")
		{
		}
		
		/// <summary>
		/// Trims the text and returns it unchanged when shorter than max; otherwise keeps max-1
		/// characters plus ".", giving length max. With the flag set, a first line instead keeps
		/// max+8 characters plus ".". Example, max 18 and 30 characters: 17 plus "." normally, 26
		/// plus "." with the flag. Null gives "".
		/// </summary>
		private string Shorten(string s, int max, bool firstline)
		{
			if (s == null) return "";
			s = s.Trim();
			if (s.Length < max)
			{
				return s;
			}
			
			// zeicht die erste zeile in die 2. reihe
			if (_doNotShowLstStatus)
			{
				if (firstline)
				{
					return s.Substring(0, max+8)+".";
				}
			}
			return s.Substring(0, max-1)+".";
		}
		
		private void InitAll()
		{
			OuterMenu = new ContextMenu();
			OuterMenu.MenuItems.Add(new MenuItem("Fahrzeugdetails", new EventHandler(menu_details)));
			OuterMenu.MenuItems.Add(new MenuItem("Fahrzeughistory", new EventHandler(menu_history)));

			InnerMenu = new ContextMenu();

			MenuItem menu_status;
			menu_status = new MenuItem("Status ändern");
			menu_status.Click += new System.EventHandler(menustatus_Click);
			InnerMenu.MenuItems.Add(menu_status);
			
			_timerSprechwunsch.Enabled = false;
			_timerSprechwunsch.Interval = 500; // Puls des Blinkens
			_timerSprechwunsch.Tick += new EventHandler(_timerSprechwunsch_Tick);
			
			_timerSprechwunschKiller.Enabled = false;
			// No interval here; SetStatus sets it before enabling the timer.
			_timerSprechwunschKiller.Tick += new EventHandler(_timerSprechwunschKiller_Tick);
			
			_toolTip = new ToolTip();
			_toolTip.AutoPopDelay	= 1000;
			_toolTip.InitialDelay	= 1000;
			_toolTip.ReshowDelay	= 500;
			//Force the ToolTip text to be displayed whether or not the form is active.
			_toolTip.ShowAlways		= true; 

		}
		
		// Sprechwunsch blinken
		private void _timerSprechwunsch_Tick(object sender, EventArgs e)
		{
			// With the 500 ms interval, the marker shows for one tick and hides for the next.
			_Sprechwunsch = !_Sprechwunsch;
			Invalidate();
		}

		
		private void menu_details(object sender, EventArgs e)
		{
			// Built in the same order as l2, so entry i of l1 labels entry i of l2.
			List<string> l1 = new List<string>();
			l1.Add("Kennung");
			l1.Add("Bezeichnung");
			l1.Add("Funkrufname");
			l1.Add("Ortsname");
			l1.Add("Ortskenner");
			l1.Add("Fahrzeugtyp");
			l1.Add("Info");
			
			
			List<string> l2 = new List<string>();
			l2.Add(Fms.Kennung);
			l2.Add(Fms.Bezeichnung);
			l2.Add(Fms.Kennwort);
			l2.Add(Fms.Ortsname);
			l2.Add(Fms.GetOrtsKenner());
			l2.Add(Fms.Typ);
			l2.Add(Fms.Info);
			
			FmsDetails frmDetails = new FmsDetails(l1, l2);
			frmDetails.AppDataPath = this._appdatadir;
			frmDetails.ShowDialog();
		}
		
		private void menu_history(object sender, EventArgs e)
		{
			VehicleHistory frm = new VehicleHistory();
			
			// The window title falls back to the unique key when the first label is empty.
			if (_label1 != "")
			{
				frm.Text = _label1;
			}
			else
			{
				frm.Text = _kennungUnique;
			}
			frm.elements = _statusHistory;
			frm.FillList();
			frm.ShowDialog();
		}

		private void menu_sprechwunschDel(object sender, EventArgs e)
		{
			RemoveSprechwunsch();
		}
		
		private void RemoveSprechwunsch()
		{
			// The menu item is removed only if index 2 still holds the delete text, so a second
			// call is harmless.
			_timerSprechwunsch.Enabled = false;
			_Sprechwunsch = false;
			_lastWasSprechwunsch = false;
			
			if (OuterMenu.MenuItems.Count >= 3)
			{
				if (OuterMenu.MenuItems[2].Text == "Sprechwunsch löschen")
				{
					OuterMenu.MenuItems.RemoveAt(2);
				}
			}
			
			Invalidate();
		}
		
		private void menustatus_Click(object sender, EventArgs e)
		{
			ChangeStatusDialog dlg = new ChangeStatusDialog(this.Label1, innerButton.Text);
			DialogResult res = dlg.ShowDialog();
			
			if (res == DialogResult.OK)
			{
				// other status = frz
				this.SetStatus(dlg.Status, 0);
			}
		}

		public void SetStatus(string p, int direction)
		{
			bool sprechwunsch = false; // not used
			this.SetStatus(p, direction, out sprechwunsch);				
		}
		
		public void SetStatus(string p, int direction, out bool sprechwunsch)
		{
			this.SetStatus(p, direction, out sprechwunsch, true);
		}

		/// <summary>
		/// "5" always counts. "9" counts only when the key's second character is "3" or "D", e.g.
		/// "9" with key "A3.." is true and with "A1.." is false. Everything else is false.
		/// </summary>
		private bool IsSprechwunsch(string p)
		{
			bool result = false;
			if (p == "5")
			{
				result = true;
			}
			else if (p == "9")
			{
				if (_kennungUnique.Substring(1,1) == "3"
				    || _kennungUnique.Substring(1,1) == "D")
				{
					result = true;
				}
			}
			else
			{
				result = false;
			}		
			
			return result;
		}
		
		/// <summary>
		/// p is a hex status string. The method first returns early for filtered input, then stores
		/// the raw value. It then takes one of three branches: starting a Sprechwunsch, a vehicle
		/// "15" that stops the blink, or an ordinary lamp update. After that it sets the status
		/// text, timestamp and history entry, repaints, and checks the auto-delete rules.
		/// </summary>
		public void SetStatus(string p, int direction, out bool sprechwunsch, bool SprechwunschExec)
		{
			sprechwunsch = false;
			if (p == null || p == string.Empty) return;
			
			if (direction == 0 && p == "14") return; // dies ist nur eine Anzeige

			// With SprechwunschExec false, a vehicle Sprechwunsch or "15" is dropped before any
			// state changes, and the out flag stays false.
			if (SprechwunschExec == false)
			{
				if (direction == 0)
				{
					if (IsSprechwunsch(p) || p == "15") return;
				}
			}
			
			if (direction == 1)
			{
				_statusFromLst = p;
			}
			else
			{
				if (p != "15")
				{
					_statusFromFrz = p;
				}
			}
			
			
			
			
			// spechwuntsch
			if (direction == 0 && IsSprechwunsch(p))
			{
				// This branch changes no lamp text, colour or Status; it only sets flags, starts
				// blinking and adds the delete item once.
				sprechwunsch = true;
				_lastWasSprechwunsch = true;
				_timerSprechwunsch.Enabled = true;
				bool addDeleteItem = true;
				
				if (OuterMenu.MenuItems.Count >= 3)
				{
					if (OuterMenu.MenuItems[2].Text == "Sprechwunsch löschen")
					{
						addDeleteItem = false;
					}
				}
				
				if (addDeleteItem)
				{
					OuterMenu.MenuItems.Add(new MenuItem("Sprechwunsch löschen", new EventHandler(menu_sprechwunschDel)));
				}
				
				// der Sprechwunsch muß nach x Minuten gelöscht werden
				if (xconfig.Settings["Sprechwunsch"]["DelAfterSek"].boolValue)
				{
					// Example: a value of 120 sets a 120000 ms interval; zero or less leaves the
					// killer off.
					int seconds = xconfig.Settings["Sprechwunsch"]["DelAfterSekValue"].intValue;
					if (seconds > 0)
					{
						_timerSprechwunschKiller.Interval = seconds * 1000;
						_timerSprechwunschKiller.Enabled = true;
					}
				}
			}
			else if (direction == 0 && p == "15")
			{
				// Stops blinking but leaves the delete menu item in place.
				_Sprechwunsch = false;
				_lastWasSprechwunsch = false;
				_timerSprechwunsch.Enabled = false;
			}
			else
			{			
				if (direction == 1)
				{
					// A control-centre "15" never overwrites the second lamp's text; it only
					// blanks the text when it is currently "U".
					if (p != "15")
					{
						InnerButton2.Text = Helper.GlobalData.NumberToDisplay(p);
					}
					if (InnerButton2.Text == "U" && p == "15")
					{
						InnerButton2.Text = "";
					}
				}
				else
				{
					this.InnerButton.Text = p;
					// Only labels that currently hold a time or date-time are overwritten, so
					// other label text survives.
					UpdateStatusTime(System.DateTime.Now.ToString("HH:mm:ss"));
					UpdateStatusDateAndTime(System.DateTime.Now.ToString("dd.MM.yy HH:mm:ss"));
				}
				
				// Hex parse, e.g. "A" gives 10 and "15" gives 21; non-hex input throws
				// FormatException.
				this.Status = System.Int32.Parse(p, System.Globalization.NumberStyles.HexNumber);
				
				if (direction == 1)
				{
					if (p != "15")
					{
						InnerButton2.BackColor = Helper.StatusColor.GetColor(this.Status, direction);
					}
				}
				else
				{				
					this.InnerButton.BackColor = Helper.StatusColor.GetColor(this.Status, direction);
				}
			}
			

			// The early return guarantees p is non-empty, so this parses the same value again for
			// history and status text.
			int iStatus = -1;
			if (p != null && p != string.Empty)
			{
				iStatus = System.Int32.Parse(p, System.Globalization.NumberStyles.HexNumber);
			}
			
			// Statustext aktualisieren
			if (_kennungUnique != string.Empty)
			{
				// The first key character selects the text table as a hex digit, e.g. key "4..."
				// gives 4.
				Helper.Status stextfactory = Helper.Status.GetInstance();
				int _kuid = System.Int32.Parse(_kennungUnique.Substring(0, 1), System.Globalization.NumberStyles.HexNumber);
				StatusAsText = stextfactory.GetStatusText(_kuid, direction, iStatus);
			}
			
			
			// set time status change
			TimeWhenSet = System.DateTime.Now;
			
			
			if (iStatus >= 0)
			{
				// The colour is computed with the same rule as the lamp, so the history matches
				// the display.
				_statusHistory.Insert(0, new HistoryElement(_kennungUnique, TimeWhenSet, iStatus, direction, Helper.StatusColor.GetColor(iStatus, direction)));			
			}
			
			Invalidate();
			
			// Runs last, so a status that ends a Sprechwunsch is still recorded in history first.
			CheckKillSprechwunsch(direction, p);
		}

		/// <summary>
		/// Replaces every label that currently parses in either dd.MM.yy or dd.M.yy date-time form,
		/// using invariant culture, so a label set up to show the date-time stays current.
		/// </summary>
		private void UpdateStatusDateAndTime(string dt)
		{
			DateTime d;
			
			if (DateTime.TryParseExact(this.Label1, "dd.MM.yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d) ||
			   DateTime.TryParseExact(this.Label1, "dd.M.yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d))
			{
				this.Label1 = dt;
			}
			if (DateTime.TryParseExact(this.Label2, "dd.MM.yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d) ||
			   DateTime.TryParseExact(this.Label2, "dd.M.yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d))
			{
				this.Label2 = dt;
			}
			if (DateTime.TryParseExact(this.Label3, "dd.MM.yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d) ||
			   DateTime.TryParseExact(this.Label3, "dd.M.yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d))
			{
				this.Label3 = dt;
			}
			if (DateTime.TryParseExact(this.Label4, "dd.MM.yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d) ||
			   DateTime.TryParseExact(this.Label4, "dd.M.yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d))
			{
				this.Label4 = dt;
			}
			
			this.StatusDateAndTime = dt;
		}
		
		/// <summary>
		/// Same as the date-time update, but only labels in exact HH:mm:ss form are replaced.
		/// </summary>
		private void UpdateStatusTime(string time)
		{
			DateTime d;
			
			if (DateTime.TryParseExact(this.Label1, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d))
			{
				this.Label1 = time;
			}
			if (DateTime.TryParseExact(this.Label2, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d))
			{
				this.Label2 = time;
			}
			if (DateTime.TryParseExact(this.Label3, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d))
			{
				this.Label3 = time;
			}
			if (DateTime.TryParseExact(this.Label4, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d))
			{
				this.Label4 = time;
			}
			
			this.StatusTime = time;
		}
		
		/// <summary>
		/// Validates with culture-dependent TryParse, while label matching uses invariant exact
		/// formats. An accepted string in another format is written, but later updates will not
		/// recognise it; invalid input changes nothing.
		/// </summary>
		public void SetStatusDateAndTime(string proposedToBeDateAndTime)
		{
			DateTime d;
			
			if (DateTime.TryParse(proposedToBeDateAndTime, out d))
			{
				UpdateStatusDateAndTime(proposedToBeDateAndTime);
			}
		}
		
		public void SetStatusTime(string proposedToBeTime)
		{
			DateTime d;
			
			if (DateTime.TryParse(proposedToBeTime, out d))
			{
				UpdateStatusTime(proposedToBeTime);
			}
		}
		
		
		/// <summary>
		/// Acts only while a Sprechwunsch is pending. With DelAfterAnotherStatus on, a vehicle "3"
		/// ends it, but another "5" or a control-centre "15" does not. With DelAfterQuittung on, a
		/// control-centre "15" ends it.
		/// </summary>
		private void CheckKillSprechwunsch(int direction, string p)
		{
			bool kill = false;
			
			if (_lastWasSprechwunsch || _Sprechwunsch == true)
			{
				// nach erhalt der Meldung quittiert löschen
				if (xconfig.Settings["Sprechwunsch"]["DelAfterQuittung"].boolValue)
				{
					if (direction == 1 && p == "15") kill = true; // status 15 aus Leitstelle
				}
				
				// nach beliebigem anderen status löschen
				if (xconfig.Settings["Sprechwunsch"]["DelAfterAnotherStatus"].boolValue)
				{
					// spechwunsch darf nciht löschen
					if (!((direction == 1 && p == "15")
					    || (IsSprechwunsch(p))))
					{
						kill = true;
					}
				}
				if (kill)
				{
					RemoveSprechwunsch();
				}
			}
		}
		
		/// <summary>
		/// Clears the blink and stops itself, but the delete menu item stays.
		/// </summary>
		private void _timerSprechwunschKiller_Tick(object sender, EventArgs e)
		{
			_timerSprechwunsch.Enabled = false;
			_Sprechwunsch = false;
			_lastWasSprechwunsch = false;
			_timerSprechwunschKiller.Enabled = false;
			
			Invalidate();
		}
		
		
		
		
		public int GetFrzStatus()
		{
			if (innerButton != null && innerButton.Text != "")
			{
				// The lamp text is hex, as SetStatus parses it.
				return System.Int32.Parse(innerButton.Text, System.Globalization.NumberStyles.HexNumber);
			}
			// 2 stands for "keine Verbindung", also while no status has come yet.
			return 2; // keine Verbindung
		}
		
		
		public string GetLstStatus()
		{
			// Returns the displayed text rather than the raw status; before the first paint
			// creates the lamp, it returns "".
			if (innerButton2 != null)
			{
				return innerButton2.Text;
			}
			return "";
		}
		
		public string Label1
		{
			get { return _label1; }
			set { _label1 = value; }
		}
		public string Label2
		{
			get { return _label2; }
			set { _label2 = value; }
		}
		public string Label3
		{
			get { return _label3; }
			set { _label3 = value; }
		}
		public string Label4
		{
			get { return _label4; }
			set { _label4 = value; }
		}

		
		public Demo.FMS Fms
		{
			get { return this._fms; }
			set { this._fms = value; }
		}
		
		public int Status
		{
			get { return _status; }
			set { this._status = value; }
		}
		
		public string KennungUnique
		{
			get { return this._kennungUnique; }
			set { this._kennungUnique = value; }
		}
		
		public string Ortsname
		{
			get { return this._ortsname; }
			set { this._ortsname = value; }
		}
		
		/// <summary>
		/// Shown as the tooltip when hovering over the second lamp's bounds.
		/// </summary>
		public string StatusAsText
		{
			get { return this._statusAsText; }
			set { this._statusAsText = value; }
		}
		
		/// <summary>
		/// Updated by every accepted status, including a Sprechwunsch.
		/// </summary>
		public DateTime TimeWhenSet
		{
			get { return this._timeWhenSet; }
			set { this._timeWhenSet = value; }
		}
		
		public string StatusTime
		{
			get { return this._statusTime; }
			set { this._statusTime = value; }
		}
		
		public string StatusDateAndTime
		{
			get { return this._statusDateAndTime; }
			set { this._statusDateAndTime = value; }
		}
		
		public string StatusFromFrz
		{
			get { return this._statusFromFrz; }
			set { this._statusFromFrz = value; }
		}
		
		public string StatusFromLst
		{
			get { return this._statusFromLst; }
			set { this._statusFromLst = value; }
		}

		
		/// <summary>
		/// ExpandableObjectConverter lets a property grid expand the lamp's own properties.
		/// </summary>
		[
			TypeConverter(typeof(ExpandableObjectConverter))
		]
		public InnerButton InnerButton
		{
			get
			{
				if (innerButton == null)
				{
					innerButton = new InnerButton();
				}
				return innerButton;
			}
		}
		
		
		[
			TypeConverter(typeof(ExpandableObjectConverter))
		]
		public InnerButton InnerButton2
		{
			get
			{
				if (innerButton2 == null)
				{
					innerButton2 = new InnerButton();
				}
				return innerButton2;
			}
		}
				
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Geometry uses fixed sizes (220 by 32), not the control size: rect becomes X 98, Y 4,
			// 24 by 24, and the second lamp sits at X 123. These bounds also drive click and hover
			// hit-testing, which only match after the first paint.
			const int radius = 12;
			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias; 
			
			int width = 220;
			int height = 32;

			Rectangle rect = new Rectangle();
			rect.X = width / 2 - radius;
			rect.Y = height / 2 - radius;

			rect.Width = 2 * radius;
			rect.Height = 2 * radius;
			
			this.InnerButton.Bounds = rect;
			int d = 25;
			InnerButton2.Bounds = new Rectangle(rect.X + d, rect.Y, rect.Width, rect.Height);
			
			// blink whole field
			if (_Sprechwunsch == true && _blinkWholeField == true)
			{
				// Drawn first so the lamps and text land on top of the orange-red fill.
				g.DrawRectangle(new Pen(Color.Orange), ClientRectangle);
				// Clears the rectangle.
				g.FillRectangle(new SolidBrush(Color.OrangeRed), ClientRectangle);
			}
			
			
			
			// Lamp spacing for drawing only; InnerButton2.Bounds always uses 25.
			int dist = 25;
			if (_square)
			{
				dist = 28;
			}
			
			
			// Form eckig darstellen?
			if (!_square)
			{
				// With the flag set, the single outline moves to X 123, where the second lamp
				// would be.
				int xpos = rect.X;
				if (_doNotShowLstStatus) xpos += dist;
				
				// Rahmen
				g.DrawEllipse(new Pen(Color.Black), xpos, rect.Y, rect.Width, rect.Height);
				if (!_doNotShowLstStatus) g.DrawEllipse(new Pen(Color.Black), xpos + dist, rect.Y, rect.Width, rect.Height);

				bool _gradient = false;
				Brush br = new SolidBrush(this.InnerButton.BackColor);
				if (_gradient)
				{
					LinearGradientBrush br2 = new LinearGradientBrush(rect, this.InnerButton.BackColor,
						                                             System.Drawing.Color.White,
						                                             LinearGradientMode.Vertical);
					 br = br2;
				}
				
				
				// Fill centres are width/2 minus 11: 99 normally, inside the outline at 98. With
				// the flag, width 270 gives 124, matching the outline at 123.
				if (_doNotShowLstStatus) width += 50;
				// Frz Status
				g.FillEllipse(br, width / 2 - (radius - 1),
				              height / 2 - (radius - 1), 2 * (radius - 1), 2 * (radius - 1));

				// Lst Status?
				if (!_doNotShowLstStatus) g.FillEllipse(new SolidBrush(Color.White), (width + 50) / 2 - (radius - 1), height / 2 - (radius - 1), 2 * (radius -1), 2 * (radius-1));

			}
			else
			{
				Rectangle rFrz = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
				Rectangle rLst = new Rectangle(rect.X + dist, rect.Y, rect.Width, rect.Height);
				
				if (_doNotShowLstStatus)
				{
					// With the flag, the single square takes the second position at X 126.
					rFrz = rLst;
				}
				
				g.DrawRectangle(new Pen(Color.Black), rFrz);
				if (!_doNotShowLstStatus)
				{
					g.DrawRectangle(new Pen(Color.Black), rLst);
				}
				
				
				bool _gradient = false;
				
				if (!_gradient)
				{
					g.FillRectangle(new SolidBrush(this.InnerButton.BackColor),
					                rFrz.X + 1,
					                rFrz.Y + 1,
					                rFrz.Width - 1,
					                rFrz.Width - 1);
				}
				
				// Lst Status?
				if (!_doNotShowLstStatus)
				{
					g.FillRectangle(new SolidBrush(Color.White),
					                rLst.X + 1,
					                rLst.Y + 1,
					                rLst.Width - 1,
					                rLst.Width - 1);
				}

			}
			

			// "leer" is drawn italic, everything else bold; rows sit at y 4 and 20, plus 36 when
			// _boxArt is 1.
			var fs = FontStyle.Bold;
			if (Label1 == "leer") fs = FontStyle.Italic;
			g.DrawString(Label1, new Font("Arial", 7, fs), Brushes.Black, 4, 4);
			
			var fs2 = FontStyle.Bold;
			if (Label2 == "leer") fs2 = FontStyle.Italic;
			g.DrawString(Label2, new Font("Arial", 7, fs2), Brushes.Black, 4, 20);
			
			if (_boxArt == 1)
			{
				var fs3 = FontStyle.Bold;
				if (Label3 == "leer") fs3 = FontStyle.Italic;
				g.DrawString(Label3, new Font("Arial", 7, fs3), Brushes.Black, 4, 36);
				
				var fs4 = FontStyle.Bold;
				if (Label4 == "leer") fs4 = FontStyle.Italic;
				g.DrawString(Label4, new Font("Arial", 7, fs4), Brushes.Black, 105, 36);
			}

			// Horizontal offset of 7 px for one-character text and 4 px for two characters.
			int zentriere = 7;
			
			// status zentrieren
			if (this.InnerButton.Text != null && this.InnerButton.Text.Length == 2) zentriere = 4;

			int xpos2 = rect.X;
			if (_doNotShowLstStatus) 
			{
				// Matches the shifted single lamp: X 123 round, or 127 for the square drawn at
				// 126.
				xpos2 += 25;
				if (_square) xpos2 += 4;
			}

			
			g.DrawString(this.InnerButton.Text,
			             new Font("Arial", 9, FontStyle.Bold),
			             new SolidBrush(Helper.Utils.GetReadableForeColor(this.InnerButton.BackColor)),
			             xpos2 + zentriere,
			             rect.Y + 5);

			int zentriere2 = 7;
			
			// status zentrieren
			if (InnerButton2.Text != null && InnerButton2.Text.Length == 2) zentriere2 = 4;
			
			if (!_doNotShowLstStatus)
			{
				g.DrawString(InnerButton2.Text,
				             new Font("Arial", 9, FontStyle.Bold),
				             Brushes.Black,
				             rect.X + zentriere2 + dist,
				             rect.Y + 5);
			}

			// sprechwunsch blinkt
			if (_Sprechwunsch == true && _blinkWholeField == false)
			{
				// Round layout draws an 8 by 8 red dot at (147, 4); square layout draws a 3 by 24
				// red bar at (152, 4).
				if (!_square)
				{
					Rectangle r = new Rectangle(147, 4, 8, 8);
					g.DrawEllipse(new Pen(Color.Black), r);
					g.FillEllipse(new SolidBrush(Color.Red), r);
				}
				else
				{
					Rectangle r = new Rectangle(152, 4, 3, 24);
					g.FillRectangle(new SolidBrush(Color.Red), r);
					g.DrawRectangle(new System.Drawing.Pen(new SolidBrush(Color.Black)), r);
				}
			}
		}
		
		protected override void OnMouseClick(MouseEventArgs e)
		{
			// Any mouse click opens a menu; the hit area is the drawn lamp, which is
			// InnerButton2's bounds when only one lamp is shown.
			base.OnMouseClick(e);
			
			if (_doNotShowLstStatus == true) logger.Debug("_doNotShowLstStatus = true");
			else logger.Debug("_doNotShowLstStatus = false");
			
			Rectangle rect = this.InnerButton.Bounds;
			logger.DebugFormat("rect 1: {0} {1}", rect.X, rect.Y);
			if (_doNotShowLstStatus) rect = this.InnerButton2.Bounds;
			logger.DebugFormat("rect 2: {0} {1}", rect.X, rect.Y);

			if (rect.Contains(e.Location))
			{
				// innen
				InnerMenu.Show(this, new Point(e.X, e.Y));
			}
			else
			{
				// außen
				OuterMenu.Show(this, new Point(e.X, e.Y));
			}
		}

		// status lst anzeigen
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// The tooltip follows every move inside the second lamp's bounds, which are set even
			// when that lamp is hidden.
			base.OnMouseMove(e);
			
			if (this.InnerButton2.Bounds.Contains(e.Location))
			{
				_toolTip.Show(StatusAsText, this, e.X, e.Y, _toolTipInterval);
			}
		}
	}
}
