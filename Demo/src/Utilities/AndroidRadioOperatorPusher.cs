/*
 * Sends a push notification to a set of app keys through one of two HTTP backends, chosen by the
 * AndroidPush Version. Push replaces wildcard placeholders in the event title and description. It
 * then hands off to SendingToV1, which posts form-encoded batches of at most ten keys, or to
 * SendingToV2, which posts one JSON RoPushObject with optional GPS coordinates. Every key passes
 * through CutBraces first. The backend address lives in a static field set by the constructor, so
 * every instance shares it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Web;

namespace Utilities
{
    using Demo;
    using log4net;
    using log4net.Config;

    using System.Web.Script.Serialization;

    /// <summary>
    /// JSON body for the v2 backend; JavaScriptSerializer uses the property names as the JSON keys,
    /// so renaming a property changes the payload the backend receives.
    /// </summary>
    public class RoPushObject
    {
        public string[] sources { get; set; }
        public string title { get; set; }
        public string message {get; set; }
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class AndroidRadioOperatorPusher
    {
        private readonly ILog logger;

        private static string V1_BACKEND = "https://notify.push-backend.example/notifry";
        private static string V2_BACKEND = "http://push.push-backend.example/messages";
        private static string V2_BACKEND_SSL = "https://push.push-backend.example/messages";
        /// <summary>
        /// Static and assigned in the constructor, so the most recently constructed instance
        /// decides the address for all instances; a Version other than 0 or 1 leaves it unchanged,
        /// and it stays empty if no instance ever set it.
        /// </summary>
        private static string BACKEND = "";

        public AndroidRadioOperatorPusher(AndroidPush a)
        {
            this.logger = LogManager.GetLogger(typeof(AndroidPusher));
            XmlConfigurator.Configure();

            if (logger.IsDebugEnabled)
            {
                ObjectDumperManager.ObjectDumper.DumpObject(a, "AndroidPush", true);
            }

            if (a.Version == 0)
            {
                BACKEND = V1_BACKEND;
            }
            else if (a.Version == 1)
            {
                BACKEND = V2_BACKEND;

                // The SSL flag is only consulted for version 1; version 0 has a single https
                // address.
                if (a.UseSSL)
                    BACKEND = V2_BACKEND_SSL;
            }

            this._android = a;
        }

        private AndroidPush _android;

        /// <summary>
        /// Returns the result of the chosen sending method; for a Version other than 0 or 1 nothing
        /// is sent, and the method returns true with an empty returncode.
        /// </summary>
        public bool Push(Dictionary<string, string> wildCards, out string returncode)
        {
            returncode = "";

            string title = this._android.Event;
            string text = this._android.Desc;

            // Each pair is applied with a plain string Replace, first to the title and then to the
            // text, in dictionary order; a value that contains another key can therefore be
            // replaced again by a later pair.
            if (wildCards != null && wildCards.Count > 0)
            {
                // Händisch ersetzen
                if (logger.IsDebugEnabled)
                {
                    ObjectDumperManager.ObjectDumper.DumpObject(wildCards, "wildCards", true);
                }
                foreach (KeyValuePair<string, string> entry in wildCards)
                    title = title.Replace(entry.Key, entry.Value);

                foreach (KeyValuePair<string, string> entry in wildCards)
                    text = text.Replace(entry.Key, entry.Value);
            }

            this.logger.DebugFormat("Desc: {0}", title);
            this.logger.DebugFormat("Event: {0}", text);

            bool result = true;

            if (this._android.Version == 0)
            {
                result = SendingToV1(title, text, out returncode);
            }
            else if (this._android.Version == 1)
            {
                // The {GPS} wildcard is read only for version 1; SendingToV2 expects its value as
                // "lat,lng".
                string gps = string.Empty;

                if (wildCards != null && wildCards.ContainsKey("{GPS}"))
                    gps = wildCards["{GPS}"];

                result = SendingToV2(title, text, gps, out returncode);
            }

            logger.Debug("RO Push sent");
            return result;
        }

        /// <summary>
        /// The status code only decides what is logged; result is never changed, so this method
        /// returns true for every status and leaves returncode empty.
        /// </summary>
        private bool SendingToV2(string title, string text, string gps, out string returncode)
        {
            returncode = "";
            bool result = true;

            // API Keys: Liste aufteilen
            string[] appKeys = this._android.AppKey.Split(',');

            // Each key is cut at its first '(' and its trailing whitespace is removed, so "abc
            // (Phone) " becomes "abc".
            for (int i=0; i < appKeys.Length; i++)
            {
                appKeys[i] = appKeys[i].CutBraces();
            }

            double gpsLat = 0;
            double gpsLong = 0;

            // With gps "48.1,11.5", the invariant culture parses lat 48.1 and lng 11.5 whatever
            // the machine's decimal separator; without gps, both stay 0.
            if (!string.IsNullOrEmpty(gps))
            {
                string[] gpsArray = gps.Split(',');
                gpsLat = double.Parse(gpsArray[0], CultureInfo.InvariantCulture);
                gpsLong = double.Parse(gpsArray[1], CultureInfo.InvariantCulture);
            }
            // JSON-Klasse Populieren
            RoPushObject o = new RoPushObject()
            {
                sources = appKeys,
                title = title,
                message = text,
                lat = gpsLat,
                lng = gpsLong
            };

            string json = new JavaScriptSerializer().Serialize(o);

            this.logger.DebugFormat("JSON string is: {0}", json);

            System.Net.HttpStatusCode statusCode;
            string response = Http.HttpPost(BACKEND, json, out statusCode, true);

            this.logger.DebugFormat("HTTP Status code is: {0}", (int)statusCode);
            this.logger.DebugFormat("response is: {0}", response);

            switch (statusCode)
            {
                case System.Net.HttpStatusCode.OK: // Alle Source-Keys konnten zugestellt werden
                    { 
                        this.logger.Debug("Server returned OK");
                    } break;
                case (System.Net.HttpStatusCode)207: // Einige Source-Keys konnten zugestellt werden
                    {
                        // Expects the body to be a JSON object whose ignored_sources entry is an
                        // array; the resulting comma list is only logged.
                        string ignoredSources = DeSerializeAnswer(response, "ignored_sources");

                        this.logger.Warn("Einige Push-Nachrichten nicht zugestellt.");
                        this.logger.WarnFormat("Folgende Source Keys konnten nicht zugestellt werden: {0}", ignoredSources);

                        if (!this.logger.IsDebugEnabled) // Wenn Debug-Logging an ist, ist response eh geloggt
                            this.logger.WarnFormat("response is: {0}", response);
                    } break;
                case (System.Net.HttpStatusCode)422: // Nicht existente Source-Keys
                    {
                        string ignoredSources = DeSerializeAnswer(response, "ignored_sources");

                        this.logger.Warn("Keine Push-Nachrichten zugestellt.");
                        this.logger.WarnFormat("Folgende Source Keys konnten nicht zugestellt werden: {0}", ignoredSources);

                        if (!this.logger.IsDebugEnabled) // Wenn Debug-Logging an ist, ist response eh geloggt
                            this.logger.WarnFormat("response is: {0}", response);
                    } break;
                default:
                    {
                        this.logger.Error("Push-Nachricht(en) konnte(n) nicht zugestellt werden.");

                        if (!this.logger.IsDebugEnabled) // Wenn Debug-Logging an ist, ist response und HTTP Status Code eh geloggt
                        {
                            this.logger.ErrorFormat("HTTP Status code is: {0}", (int)statusCode);
                            this.logger.ErrorFormat("response is: {0}", response);
                        }
                    } break;
            }

            return result;
        }

        /// <summary>
        /// Deserialisiert das JSON-Rückmeldung des Push-Backends.
        /// </summary>
        /// <param name="response">JSON-Rückmeldung als String</param>
        /// <param name="key">Informationsmodus</param>
        /// <returns>Informationstext, bei "ignored_sources" kommagetrennte Source-Keys</returns>
        private string DeSerializeAnswer(string response, string key)
        {
            string result = string.Empty;

            // A null or empty response gives an empty string.
            if (!string.IsNullOrEmpty(response))
            {
                // DeserializeObject turns a JSON object into Dictionary<string, object> and a JSON
                // array into object[], which the casts below rely on; a body of
                // {"ignored_sources":["a","b"]} yields "a,b".
                object jsonResponse = new JavaScriptSerializer().DeserializeObject(response);
                if (jsonResponse != null)
                {
                    var ignoredSourceKeys = (object[])((Dictionary<string, object>)jsonResponse)[key];
                    var keys = ignoredSourceKeys.Select(x => x.ToString()).ToArray();
                    result = string.Join(",", keys);
                }
            }

            return result;
        }

        private bool SendingToV1(string title, string text, out string returncode)
        {
            returncode = "";
            bool result = true;

            // API Keys: Liste aufteilen
            string[] appKeys = this._android.AppKey.Split(',');

            for (int i=0; i < appKeys.Length; i++)
            {
                appKeys[i] = appKeys[i].CutBraces();
            }

            // API-Keys zusammenfügen
            string keys = string.Join(",", appKeys);

            List<string> apiKeys = new List<string>(); // Alle Keys sollen in diese Liste, m jeder Eintrag zum Server geschickt wird.

            // numApiKeys is the key count minus one, so up to ten keys (a value of 9 or less) go
            // out as a single unsplit batch.
            int numApiKeys = keys.Split(',').Length - 1;

            if (numApiKeys < 10) // Wenn weniger als 10 gesendet werden sollen, dann auch schon in der Liste
                apiKeys.Add(keys);
            else
            {
                // Keys are gathered into comma-joined batches of ten. With 11 keys, the tenth key
                // closes the first batch, and the eleventh leaves "k11,", which the trailing-comma
                // trim below turns into a second batch "k11". With 20 keys, splittedKeys ends
                // empty and no extra batch is added.
                string splittedKeys = "";
                int counter = 0;
                foreach (string key in keys.Split(','))
                {
                    splittedKeys += key;
                    counter++;

                    if (counter == 10)
                    {
                        apiKeys.Add(splittedKeys);
                        splittedKeys = "";
                        counter = 0;
                    }
                    else
                    {
                        splittedKeys += ",";
                    }
                }

                if (splittedKeys != "")
                {
                    if (splittedKeys.Substring(splittedKeys.Length - 1, 1) == ",")
                        splittedKeys = splittedKeys.Substring(0, splittedKeys.Length - 1);
                    apiKeys.Add(splittedKeys);
                }
            }

            foreach (string k in apiKeys)
            {
                // Only the title and text are URL-encoded; the key batch is inserted as it is,
                // commas included.
                string body = String.Format("format=json&source={0}&title={1}&message={2}", k, HttpUtility.UrlEncode(title), HttpUtility.UrlEncode(text));
                try
                {
                    HttpStatusCode status = HttpStatusCode.Unused;
                    string response = Http.HttpPost(BACKEND, body, out status);

                    // A null response, or one containing "error", marks the call as failed, but
                    // the loop carries on with the next batch.
                    if (response == null)
                    {
                        this.logger.ErrorFormat("Fehler beim pushen: resonse is NULL");
                        result = false;
                    }
                    else
                        if (response.Contains("error"))
                        {
                            this.logger.ErrorFormat("Fehler beim pushen: {0}", response);
                            result = false;
                        }
                }
                catch (Exception ex)
                {
                    // An exception ends the method at once with its message in returncode, so
                    // later batches are not posted, while earlier ones were already sent.
                    returncode = ex.Message;
                    return false;
                }
            }

            // True only if every batch got a non-null response without "error".
            return result;
        }
    }
}
