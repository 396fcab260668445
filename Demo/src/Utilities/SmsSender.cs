/*
 * Sends one text message through one of several HTTP gateways, chosen by a substring of the
 * configured provider name. The constructor builds one request URL per recipient, with the account
 * data already URL-encoded and the message left as a {text} token. For each URL, Send fills that
 * token after wildcard substitution and provider-specific encoding, issues a GET, and turns the
 * gateway's reply codes into readable text. A failed request does not stop the loop: Send returns
 * false if any request threw, and returncode holds only the last reply.
 */
using Demo;
using log4net;
using log4net.Config;
using ObjectDumperManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;

namespace Utilities
{
    using System.Text;

    public class SmsSender
    {
        /*
         * Fuer Uebergabe bei den post parametern:
         * Unterstuetzt werden folgende Kodierungen  ( von http://www.newscron.de unterstuetzt:)
         *   ISO 8859-1
         *   ISO 8859-3
         *   ISO 8859-15 = Stand. (http://www.newscron.de unterstuetzt auch:)
         *   UTF-8 
         * Die Uebergabe-Kodierungen werden bei den aktuell von Euch verwendeten Referenzimplementierungen (API) automatisch angewendet
         */

        private readonly ILog logger;

        /// <summary>
        /// One request URL per recipient, filled only in the constructor. A provider name that
        /// matches no branch leaves the list empty, so Send then sends nothing, returns true and
        /// reports an empty returncode.
        /// </summary>
        private readonly List<string> _reqLines = new List<string>();
        private SMS _sms;

        #region Status

        // http://www.smslounge.de/doku/doku_index_idx011.htm
        private readonly Dictionary<string, string> CODES_SMS77
            = new Dictionary<string, string>
            {
                { "100", "SMS wurde erfolgreich verschickt" },
                { "101", "Versand an mindestens einen Empfänger fehlgeschlagen" },
                {
                    "201",
                    "Ländercode für diesen SMS-Typ nicht gültig. Bitte als Basic SMS verschicken."
                },
                { "202", "Empfängernummer ungültig" },
                { "300", "Bitte Benutzer/Passwort angeben" },
                { "301", "Variable to nicht gesetzt" },
                { "304", "Variable type nicht gesetzt" },
                { "305", "Variable text nicht gesetzt" },
                {
                    "306",
                    "Absendernummer ungültig (nur bei Standard SMS).Diese muss vom Format 0049... sein un eine gültige Handynummer darstellen."
                },
                { "307", "Variable url nicht gesetzt" },
                { "400", "type ungültig. Siehe erlaubte Werte oben." },
                { "401", "Variable text ist zu lang" },
                {
                    "402",
                    "Reloadsperre – diese SMS wurde bereits innerhalb der letzten 90 Sekunden verschickt"
                },
                { "500", "Zu wenig Guthaben vorhanden." },
                { "600", "Carrier Zustellung misslungen" },
                { "700", "Unbekannter Fehler" },
                { "801", "Logodatei nicht angegeben" },
                { "802", "Logodatei existiert nicht" },
                { "803", "Klingelton nicht angegeben" },
                { "900", "Benutzer/Passwort-Kombination falsch" },
                { "902", "http API für diesen Account deaktiviert" },
                { "903", "Server IP ist falsch" }
            };

        // http://www.smstrade.de/sms_http_gateway_1_0_rc1.pdf
        private readonly Dictionary<string, string> CODES_TRADE =
            new Dictionary<string, string>
            {
                { "10", "Empfängernummer nicht korrekt Parameter: to (Korrektes Format verwenden, z.B. 491701231231)" },
                { "20", "Absenderkennung nicht korrekt Parameter: from (Absender mit maximal 11 alpha-numerischen Zeichen oder 16 numerischen Zeichen verwenden)" },
                { "30", "Nachrichtentext nicht korrekt Parameter: message (Maximal 160 Zeichen Text oder Parameter concat=1 nutzen.)" },
                { "31", "Messagetyp nicht korrekt Parameter: messagetype (Messagetype entfernen oder einen der folgenden Werte verwenden: flash, unicode, binary, voice.)" },
                { "40", "SMS Route nicht korrekt Parameter: route (Folgende Routen sind möglich: basic, economy, gold, direct)" },
                { "50", "Identifikation fehlgeschlagen Parameter: key (Gateway Key überprüfen)" },
                { "60", "Nicht genügend Guthaben (Guthaben aufladen)" },
                { "70", "Netz wird nicht abgedeckt Parameter: route (Andere Route wählen)" },
                { "71", "Feature nicht möglich Parameter: route (Andere Route wählen)" },
                { "80", "Übergabe an SMS-C fehlgeschlagen (Andere Route wählen oder an den Sms-Trade-Support wenden für weitere Informationen)" },
                { "100", "SMS wurde angenommen und versendet" } 
            };

        // http://www.fittcom.de/Doku/HttpSms-Preise/
        private readonly Dictionary<string, string> CODES_FITTCOM = new Dictionary<string, string>
                                         {
                                             {"OK",    "SMS erfolgreich versendet" },
                                             {"ERR 10","Kundennummer (ID) und/oder Passwort falsch"},
                                             {"ERR 20","kein ausreichendes SMS-Credits Guthaben mehr"},
                                             {"ERR 30","Empfängernummer ist ungültig (z.B. 004901711234567)"}
                                         };

        /// <summary>
        /// Reply codes for the isGruppenversandProvider branch. Like most tables here, its codes
        /// are replaced as substrings of the reply rather than matched as a whole.
        /// </summary>
        private readonly Dictionary<string, string> CODES_GRUPPENVERSAND
            = new Dictionary<string, string>
            {
                { "112", "Falsche Userdaten" },
                { "113", "Provider fehlt" },
                { "114", "Gruppe fehlt" },
                { "115", "Text fehlt" },
                { "117", "Gruppenfehler" }
            };

        // http://www.any-sms.biz/index.php?title=HTTPS-Schnittstelle
        private readonly Dictionary<string, string> CODES_ANYSMS
            = new Dictionary<string, string>
            {
                { "0", "SMS wurde angenommen" },
                { "-1", "Falscher Username oder Passwort " },
                { "-2", "Falsche IP" },
                { "-3", "Kein ausreichendes Guthaben Main-Account " },
                { "-4", "Kein ausreichendes Guthaben Sub-Account" },
                { "-5", "SMS konnte nicht angenommen / verschickt werden" },
                { "-6", "Gateway in dieses Netz nicht verfügbar" },
                { "-9", "SPAM-Sperre (Gleicher Text an die gleiche Nummer innerhalb von 3 Minuten)" },
                { "-18", "Fehlende Preisangabe in der SMS (für Bewerbung von Premium-Nummern)" }
            };

        #endregion

        /// <summary>
        /// sms.to must not be null, and sms.provider must be set whenever sms.to has entries. The
        /// first provider substring that matches picks the URL layout, in the same order the
        /// finally block in Send uses to decode replies. Numbers go in as CutBraces returns them,
        /// without URL encoding, while user names, passwords, keys and sender names are encoded
        /// here.
        /// </summary>
        public SmsSender(SMS sms)
        {
            logger = LogManager.GetLogger(typeof(SmsSender));
            XmlConfigurator.Configure();

            if (logger.IsDebugEnabled)
                ObjectDumper.DumpObject(sms, "SMS", true);

            _sms = sms;
            foreach (string telNo in sms.to)
            {
                string nr = telNo.CutBraces();
                if (sms.provider.Contains("77"))
                    _reqLines.Add(string.Format("http://gateway.sms77.de/?u={0}&p={1}&to={2}&text={3}&type={4}&no_reload={5}",
                        HttpUtility.UrlEncode(sms.username), HttpUtility.UrlEncode(sms.password), nr, "{text}", sms.type, sms.noReload ? "1" : "0"));
                else if (sms.provider.Contains("Trade"))
                {
                    // A sender is added only when it is non-empty; otherwise the from parameter is
                    // left out rather than sent blank.
                    if (sms.Sender != null && sms.Sender != "")
                        _reqLines.Add(string.Format("http://gateway.smstrade.de/?key={0}&to={1}&message={2}&route={3}&concat=1&from={4}&charset=UTF-8", 
                            HttpUtility.UrlEncode(sms.key), nr, "{text}", sms.type, HttpUtility.UrlEncode(sms.Sender)));
                    
                    else
                        _reqLines.Add(string.Format("http://gateway.smstrade.de/?key={0}&to={1}&message={2}&route={3}&concat=1&charset=UTF-8",
                            HttpUtility.UrlEncode(sms.key), nr, "{text}", sms.type));
                }
                else if (_sms.provider.Contains("Fittcom"))
                    _reqLines.Add(string.Format("http://www.fittcom.de/cgi/smssend.pl?appid=2&id={0}&pw={1}&dnr={2}&snr={3}&msg={4}&msglength={5}&msgtype={6}",
                        HttpUtility.UrlEncode(sms.username), HttpUtility.UrlEncode(sms.password), nr, HttpUtility.UrlEncode(sms.Sender), "{text}", "{len}", sms.type));
                else if (_sms.provider.Contains("Gruppenversand"))
                    _reqLines.Add(string.Format("https://api.gruppenversand.de/?provider={0}&id={1}&pw={2}&gruppe={3}&text={4}",
                        sms.subprovider, HttpUtility.UrlEncode(sms.username), HttpUtility.UrlEncode(sms.password), nr, "{text}"));
                else if (_sms.provider.Contains("Any-sms"))
                    _reqLines.Add(string.Format("https://www.any-sms.biz/gateway/send_sms.php?id={0}&pass={1}&text={2}&nummer={3}&gateway={4}&absender={5}&flash={6}&notify={7}&long=1",
                        HttpUtility.UrlEncode(sms.username), HttpUtility.UrlEncode(sms.password), "{text}", nr, sms.subprovider, HttpUtility.UrlEncode(sms.from), sms.flash ? "1" : "0", sms.notify ? "1" : "0"));
            }
        }

        public bool Send(Dictionary<string, string> wildCards, out string returncode)
        {
            return Send(false, wildCards, out returncode);
        }

        public bool Send(bool debug, Dictionary<string, string> wildCards, out string returncode)
        {
            // Substring tests that mirror the constructor's branches. They are recomputed here
            // because only the finished URLs were kept, not which branch built them.
            bool is77Provider = _sms.provider.Contains("77");
            bool isTradeProvider = _sms.provider.Contains("Trade");
            bool isFittcomProvider = _sms.provider.Contains("Fittcom");
            bool isGruppenversandProvider = _sms.provider.Contains("Gruppenversand");
            bool isAnySmsProvider = _sms.provider.Contains("Any-sms");

            bool _erfolg = true;
            returncode = "";
            foreach (string reqline in _reqLines)
            {
                string req = reqline;
                logger.DebugFormat("Request is: {0}", req.Split('?')[0]);

                // Each recipient starts again from the stored template, so wildcard values are
                // applied afresh for each request. Keys are replaced by plain substring search in
                // dictionary order.
                string text = _sms.text;
                if (wildCards != null && wildCards.Count > 0)
                    foreach (KeyValuePair<string, string> kvp in wildCards)
                        text = text.Replace(kvp.Key, kvp.Value);

                // Encode the $text as it will be used in the next lines of code...
                if (isGruppenversandProvider || isAnySmsProvider) // convert UTF-8 to ISO-8859-1
                {
                    // Round trip through ISO-8859-1 for the isGruppenversandProvider and
                    // isAnySmsProvider branches: characters that encoding cannot hold become its
                    // fallback character, so the URL encoding below only sees characters with a
                    // one-byte form.
                    Encoding iso = Encoding.GetEncoding("ISO-8859-1");
                    Encoding utf = Encoding.UTF8;
                    byte[] utfBytes = utf.GetBytes(text);
                    byte[] isoBytes = Encoding.Convert(utf, iso, utfBytes);
                    string msg = iso.GetString(isoBytes);
                    text = msg;
                }
                // These branches encode the text as ISO-8859-1 bytes, so "Grüße an alle" becomes
                // Gr%fc%dfe+an+alle. The isFittcomProvider branch only turns spaces into + and
                // leaves every other character unencoded.
                if (isGruppenversandProvider || isTradeProvider || isAnySmsProvider || is77Provider)
                    text = HttpUtility.UrlEncode(text, System.Text.Encoding.GetEncoding("ISO-8859-1"));
                else if(isFittcomProvider)
                    text = text.Replace(" ", "+");

                // {len} receives the length after the space replacement, so "Hallo Welt" sends
                // msglength=10. Filling it before {text} keeps a literal {len} inside the message
                // text from being replaced.
                if (isFittcomProvider)
                    req = req.Replace("{len}", text.Length.ToString());

                // Every {text} token in the URL receives the text in its already encoded form.
                req = req.Replace("{text}", text);

                string res = String.Empty;
                string exceptions = string.Empty;
                try
                {
                    // A proxy is set only when the settings exist, are active and give a positive
                    // port; otherwise the request keeps its default proxy. The true argument
                    // bypasses the proxy for local addresses, and the credentials are attached
                    // with whatever user and password hold.
                    WebProxy proxy = null;
                    if (_sms.ProxySettings != null)
                    {
                        logger.Debug("Proxy in Settings");
                        if (logger.IsDebugEnabled)
                            ObjectDumper.DumpObject(_sms.ProxySettings, "Proxy", true);
                        if (_sms.ProxySettings.Active && _sms.ProxySettings.Port > 0)
                        {
                            proxy = new WebProxy(
                                string.Format("http://{0}:{1}", _sms.ProxySettings.Url, _sms.ProxySettings.Port.ToString()), true);
                            var credentials = new NetworkCredential(_sms.ProxySettings.User, _sms.ProxySettings.Pass);
                            proxy.Credentials = credentials;
                        }
                    }

                    // The URL is sent as a plain GET, and the reply body is read as UTF-8 whatever
                    // charset the gateway declares.
                    var httpWReq = WebRequest.Create(req);
                    if (proxy != null)
                    {
                        httpWReq.Proxy = proxy;
                        logger.Debug("Using proxy");
                    }
                    using (var response = httpWReq.GetResponse())
                    {
                        using (var stream = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                        {
                            res = stream.ReadToEnd();
                        }
                    }
                }
                catch (Exception e)
                { 
                    // Any exception marks the whole Send as failed, but the loop continues with
                    // the next recipient. The message is kept for the returncode fallback.
                    logger.Error(e.Message);
                    exceptions = e.Message;
                    logger.Debug(e.StackTrace);
                    _erfolg = false;
                }
                finally
                {
                    // Runs after success and failure alike. When the request threw, res is still
                    // empty, every lookup below leaves it empty, and the exception message becomes
                    // the returncode.
                    string ret = string.Empty;
                    if (is77Provider)
                    {
                        // Each code is replaced wherever it appears in the reply, in dictionary
                        // order, so a reply of 100 becomes the success sentence and any text
                        // around the code is kept.
                        foreach (var c in CODES_SMS77)
                            res = res.Replace(c.Key, c.Value);
                    }
                    else if (isTradeProvider)
                    {
                        // The trimmed reply is looked up whole; a reply that is no code stays as it came.
                        if (CODES_TRADE.ContainsKey(res.Trim()))
                            res = CODES_TRADE[res.Trim()];
                    }
                    else if (isFittcomProvider)
                    {
                        foreach (var c in CODES_FITTCOM)
                            res = res.Replace(c.Key, c.Value);
                    }
                    else if (isGruppenversandProvider)
                    {
                        foreach (var c in CODES_GRUPPENVERSAND)
                            res = res.Replace(c.Key, c.Value);
                    }
                    else if (isAnySmsProvider)
                    {
                        // Only the first line of the reply counts. A reply of err:-2 followed by
                        // more lines loses its prefix, becomes -2, and is then replaced by the
                        // matching text.
                        var resLn = res.Split(new char[] { '\r', '\n' });
                        res = resLn[0].Replace("err:", string.Empty).TrimEnd();

                        foreach (var c in CODES_ANYSMS)
                            res = res.Replace(c.Key, c.Value);
                    }

                    // An empty translation falls back to the exception text. With several
                    // recipients, each pass overwrites returncode, so only the last request's
                    // result is returned.
                    ret = res;
                    if (ret == string.Empty)
                        ret = exceptions;

                    // Break tags are stripped from the reported text only; the log line below
                    // still contains them.
                    returncode = ret.Replace("<br>", "");

                    string logline = string.Format("SMS Sender returned: {0} - {1}", res.Trim(), ret);
                    logger.InfoFormat(logline);
                }
            }

            // True unless some request threw. A gateway reply that carries an error code, such as
            // a wrong key, still leaves it true.
            return _erfolg;
        }
    }
}
