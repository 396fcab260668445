/*
 * Sends one pager text to each receiver by posting one form-encoded request per receiver to an
 * HTTP gateway. The constructor copies the message and the receiver list from the Cityruf
 * settings. Send substitutes wildcards and stops at the first receiver whose post fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;

namespace Utilities
{
    using Demo;
    using log4net;
    using log4net.Config;

    class Cityrufer
    {
        private readonly ILog logger;

        public Cityrufer(Cityruf c)
        {
            this.logger = LogManager.GetLogger(typeof(Cityrufer));
            XmlConfigurator.Configure();

            if (logger.IsDebugEnabled)
            {
                ObjectDumperManager.ObjectDumper.DumpObject(c, "Cityruf", true);
            }

            this._message = c.Message;
            this._receivers = c.To;
        }

        private string _message;
        private List<string> _receivers = new List<string>();

        public bool Send(Dictionary<string, string> wildCards, out string resp)
        {
            resp = "";

            // With no receivers, nothing is posted, and Send returns true with resp empty.
            foreach (string receiver in this._receivers)
            {
                // The replacement writes back into _message, so the substituted text is kept for
                // later receivers and for later Send calls.
                if (wildCards != null && wildCards.Count > 0)
                    foreach (KeyValuePair<string, string> entry in wildCards)
                        this._message = this._message.Replace(entry.Key, entry.Value);

                // remLentext reports the characters left of an 80-character limit; a 50-character
                // message gives 30, a longer one a negative count.
                // Number and text are URL-encoded (ISO-8859-1, as for the SMS gateways).
                string body = String.Format("number={0}&service=1&class=4&language=de&action=SendMessage&message={1}&remLentext={2}", HttpUtility.UrlEncode(receiver), HttpUtility.UrlEncode(this._message, System.Text.Encoding.GetEncoding("ISO-8859-1")), (80 - this._message.Length).ToString());

                HttpStatusCode status = HttpStatusCode.Unused;
                resp = Http.HttpPost("http://inetgateway.emessage.de/cgi-bin/funkruf2.cgi", body, out status);

                // A null reply means the gateway was not reached; a reply containing "Fehler"
                // returns false with that reply left in resp. In both cases, later receivers are
                // not sent to.
                if (resp == null)
                {
                    resp = "Server nicht erreichbar.";
                    return false;
                }
                if (resp.Contains("Fehler"))
                    return false;

                // Cleared after each success so that resp is empty when every receiver succeeds.
                resp = "";
            }

            return true;
        }

    }
}
