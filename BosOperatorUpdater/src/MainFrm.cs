/*
 * Main window of the updater. On load it shows the installed version and whether a newer one
 * exists, then offers to view the changelog and to download and install. Installing stops three
 * named processes, downloads the setup file asynchronously into the temp folder with progress
 * updates, and verifies it against the signature from the version check using an embedded RSA
 * public key. It starts the file silently if valid and then exits. Version data travels through
 * Program's static fields, and temp_path links the download to the later check and launch.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.ComponentModel;
using System.Diagnostics;

using log4net;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Parameters;
using System.Windows;

namespace BosOperatorUpdater
{
    public partial class MainFrm : Form
    {
        #region Privat Vars

        /// <summary>
        /// Set when a download starts, and read by the completion handler and by check_signature.
        /// </summary>
        private string temp_path;
        private ILog _logger;

        #endregion

        public MainFrm()
        {
            InitializeComponent();

            _logger = Globals.GetLogger();
        }

        private void MainFrm_Load(object sender, EventArgs e)
        {
            _logger.Debug("MainFrm_Load");

            // Shows and paints the window before the synchronous version check below runs.
            this.Show();
            this.Update();

            // In quiet mode, Main has already filled cur_version and new_version and exited early
            // when no update exists, so only raising the window is needed.
            if (Program.quiet)
            {
               _logger.Debug("Bring to Front");
               this.BringToFront();
            }
            else
            {
                try
                {
                    Program.cur_version = Program.GetCurrentVersion();
                    _logger.DebugFormat("Current Version is: {0}", Program.cur_version);
                    Program.new_version = Program.GetNewVersion(Program.cur_version);
                    _logger.DebugFormat("New Version is: {0}", Program.new_version);
                }
                catch (Exception ex)
                {
                    _logger.ErrorFormat("Excption in MainFrm_Load: {0}", ex.Message);
                    _logger.DebugFormat("StackTrace: {0}", ex.StackTrace);
                    // Errors from either call, such as a missing executable or a server error
                    // reply, are shown and the application is asked to exit.
                    System.Windows.Forms.MessageBox.Show(ex.Message, System.Windows.Forms.Application.ProductName);
                    System.Windows.Forms.Application.Exit();
                }
            }


            label_cur_version.Text = String.Format("Installierte Version: {0}", Program.cur_version);


            this.Update();

            if (Program.new_version == "")
            {
                this.label_status.Text = "Keine neue Version verfügbar";
                // With no update the download button stays hidden, so the changelog button is
                // moved down into its spot.
                btnShowChangelog.Location = new System.Drawing.Point(12, 126);
                btnShowChangelog.Visible = false;
            }
            else
            {
                this.label_status.Text = String.Format("Neue Version gefunden: {0}", Program.new_version);
                this.button_download.Show();
            }
            
            // The changelog button is shown in both branches, overriding the hide above.
            btnShowChangelog.Visible = true;

            pbWait.Hide();
        }

        private void btnShowChangelog_Click(object sender, EventArgs e)
        {
            ChangelogFrm frm = new ChangelogFrm();
            frm.ShowDialog();
        }

        private void button_download_Click(object sender, EventArgs e)
        {
            _logger.Debug("Starting download");

            label_status.Text = "Lade Update herunter...";

            this.progressBar1.Show();
            this.button_download.Enabled = false;

            // The processes are stopped before the download starts, so this happens before the
            // installer is launched after verification.
            KillCurrent();

            try
            {
                WebClient client = new WebClient();
                // Both handlers run on the UI thread because the download is started from it, so
                // they can update controls directly.
                client.DownloadProgressChanged += client_DownloadProgressChanged;
                client.DownloadFileCompleted += client_DownloadFileCompleted;

                temp_path = Path.GetTempPath() + "RadioOperator-setup.exe";

                // This returns at once: failures during the transfer arrive in the completed
                // handler, while this catch only sees errors raised when starting it, such as a
                // null download_url.
                client.DownloadFileAsync(new Uri(Program.download_url), temp_path);
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("Excption in button_download_Click: {0}", ex.Message);
                _logger.DebugFormat("StackTrace: {0}", ex.StackTrace);
                System.Windows.Forms.MessageBox.Show("Fehler beim Herunterladen.", System.Windows.Forms.Application.ProductName);
            }
        }

        private void KillCurrent()
        {
            _logger.Debug("Attempting to kill currently running processes");

            Kill("RadioOperator");
            Kill("RadioOperatorAdmin");
            Kill("decoder");

            _logger.Debug("All proccesses that were needed to be killed are dead");
        }

        private void Kill(string processName)
        {
            string error = "";
            bool wasRunning = false;
            
            _logger.Debug("Attempting to kill " + processName);

            // A false result is logged and the method returns, so KillCurrent still tries the
            // remaining processes.
            if (Globals.KillProcess(processName, ref error, ref wasRunning) == false)
            {
                _logger.ErrorFormat("Error during closing: {0}", error);
                return;
            }

            if (wasRunning)
                _logger.Debug("Killed " + processName);
            else
                _logger.Debug("No need to kill" + processName + "'cause it was not running");
        }

        private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Displays the transfer progress.
            double bytesIn = e.BytesReceived;
            double totalBytes = e.TotalBytesToReceive;
            if (totalBytes < 0)
                return; // Unknown size (no content length): no percentage
            // For example, 512000 of 2048000 bytes gives 25%.
            double percentage = Math.Round(bytesIn / totalBytes * 100);
            progressBar1.Value = (int)percentage;
            label_status.Text = String.Format("Lade Update herunter... ({0}%)", percentage);
        }

        private void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            _logger.Debug("client_DownloadFileCompleted");

            // This runs even when the download failed or was cancelled: e.Error is never read, and
            // a missing or partial file fails the signature check instead.
            button_download.Enabled = true;
            button_download.Hide();
            btnShowChangelog.Hide();

            label_status.Text = "Überprüfe heruntergeladene Datei...";

            if (check_signature())
            {
                _logger.Debug("Sig valid");
                label_status.Text = "Überprüfung erfolgreich.";

                string setupPath = temp_path;

                _logger.DebugFormat("Setup Path: {0}", setupPath);

                string cmd = "/SILENT";

                _logger.DebugFormat("Call: {0}", cmd);

                ProcessStartInfo info = new ProcessStartInfo(setupPath, cmd);
                // The installer is started with /SILENT and is not awaited; the updater exits
                // right after.
                Process.Start(info);
            }
            else
            {
                _logger.Debug("Sig INVALID");
                System.Windows.Forms.MessageBox.Show("Überprüfung fehlgeschlagen", System.Windows.Forms.Application.ProductName);
            }

            System.Windows.Forms.Application.Exit();
        }

        private bool check_signature()
        {
            try
            {
                // This holds the file's raw bytes, and the signer computes the SHA-1 digest from
                // them itself.
                byte[] hash = File.ReadAllBytes(temp_path);

                RsaKeyParameters public_key = (PublicKeyFactory.CreateKey(
			Convert.FromBase64String("MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDt/4T7nfLnD/wfjgXH/iZDz9bnZOZT0Pg6V6vK5RvVP0WpsCuRYNG4ja9u1Fj9fqvEHJHFopIzTUe7lF8TJKrVdSZ6fTF4gyEe7/NhYGZNOTz3HFvl4Nq2ZpHy2xT3WVrtiQ80qA+pcZ5GI9ijFyz9U8HxS29gxmLxr+IQz2AyUQIDAQAB")
			) as RsaKeyParameters);

                // An empty signature fails the check; a null one, left when no version check set
                // it, makes the decode below throw and also ends in false.
                if (Program.signature == String.Empty)
                {
                    return false;
                }
                
                byte[] signature = Convert.FromBase64String(Program.signature);

                ISigner signer = SignerUtilities.GetSigner("SHA1WithRSAEncryption");

                signer.Init(false, public_key);

                signer.BlockUpdate(hash, 0, hash.Length);

                return signer.VerifySignature(signature);
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("Excption in check_signature: {0}", ex.Message);
                _logger.DebugFormat("StackTrace: {0}", ex.StackTrace);
            }

            return false;
        }

        private void button_quit_Click(object sender, EventArgs e)
        {
            _logger.Debug("button_quit_Click by user");
            System.Windows.Forms.Application.Exit();
        }
    }
}
