/*
 * Sends one notification to the notification API. Push fills the configured event and description
 * with the wildcard values, cleans the comma-separated API keys, posts everything as a URL-encoded
 * form (through the configured proxy if one applies) and then reads the XML answer. The
 * constructor only stores the settings and sets up logging, so one instance can push again and
 * again with different wildcards. Push only reads the stored settings and never changes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;

namespace Utilities
{
    using Demo;
    using log4net;
    using log4net.Config;

    /// <summary>
    /// Sends a push notification through NotifyMyAndroid's public API, one request for all
    /// comma-separated API keys.
    /// </summary>
    public class AndroidPusher
    {
        private const string NMA_URL = "http://www.notifymyandroid.com/publicapi/notify";

        private readonly ILog logger;

        /// <summary>
        /// Push reads these settings on every call. The field holds the reference it was given, so
        /// later changes to that object show up in the next push.
        /// </summary>
        private AndroidPush _android;

        public AndroidPusher(AndroidPush a)
        {
            this.logger = LogManager.GetLogger(typeof(AndroidPusher));
            // Loads the log4net configuration from the application's config file each time an
            // instance is built.
            XmlConfigurator.Configure();

            // The full settings dump runs only at debug level.
            if (logger.IsDebugEnabled)
            {
                ObjectDumperManager.ObjectDumper.DumpObject(a, "AndroidPush", true);
            }

            this._android = a;
        }

        /// <summary>
        /// Returns false when the request fails or the API answers with an error element.
        /// </summary>
        public bool Push(Dictionary<string, string> wildCards)
        {
            // Works on local copies because string.Replace returns new strings, so the stored
            // event and description keep their placeholders for the next call.
            string eVent = this._android.Event;
            string desc = this._android.Desc;

            // With null or empty wildcards the texts go out exactly as configured. Otherwise each
            // key is replaced literally, for example {Kennung} by 61234567.
            if (wildCards != null && wildCards.Count > 0)
            {
                foreach (KeyValuePair<string, string> entry in wildCards)
                    eVent = eVent.Replace(entry.Key, entry.Value);

                foreach (KeyValuePair<string, string> entry in wildCards)
                    desc = desc.Replace(entry.Key, entry.Value);
            }

            // Each key loses its bracketed note and trailing spaces, so "abc (Handy),def" is sent
            // as "abc,def".
            string keys = string.Join(",", this._android.AppKey.Split(',').Select(k => k.CutBraces()));

            // Each text field is URL-encoded on its own before it goes into the form body.
            string body = String.Format("apikey={0}&application={1}&event={2}&description={3}&priority={4}",
                HttpUtility.UrlEncode(keys), HttpUtility.UrlEncode("Radio Operator"),
                HttpUtility.UrlEncode(eVent), HttpUtility.UrlEncode(desc), this._android.Prio);

            string response;
            try
            {
                var request = WebRequest.Create(NMA_URL);

                if (this._android.ProxySettings != null)
                {
                    this.logger.Debug("Proxy in Settings");
                    // A proxy is used only when it is active and has a port above zero.
                    if (this._android.ProxySettings.Active && this._android.ProxySettings.Port > 0)
                    {
                        // The second argument makes requests to local addresses bypass the proxy.
                        var proxy = new WebProxy(String.Format("http://{0}:{1}", this._android.ProxySettings.Url, this._android.ProxySettings.Port), true);
                        proxy.Credentials = new NetworkCredential(this._android.ProxySettings.User, this._android.ProxySettings.Pass);
                        request.Proxy = proxy;
                        this.logger.Debug("Using proxy");
                    }
                }

                // ASCII is enough here because URL encoding leaves only ASCII characters in the
                // body.
                byte[] bytes = Encoding.ASCII.GetBytes(body);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // The length must be set before the request stream is opened.
                request.ContentLength = bytes.Length;
                using (Stream s = request.GetRequestStream())
                    s.Write(bytes, 0, bytes.Length);

                WebResponse res;
                // GetResponse throws for HTTP error statuses, and the answer body is then taken
                // from the exception. Only failures with no response at all reach the outer catch.
                try
                {
                    res = request.GetResponse();
                }
                catch (WebException wex)
                {
                    // An error status still carries the API's XML answer.
                    if (wex.Response == null)
                        throw;
                    res = wex.Response;
                }
                using (var reader = new StreamReader(res.GetResponseStream()))
                    response = reader.ReadToEnd();
            }
            catch (Exception ex)
            {
                // Network, proxy and stream failures all end here with false, the same result as
                // an error answer from the API.
                this.logger.Error(ex.Message);
                this.logger.Debug(ex.StackTrace);
                return false;
            }

            this.logger.DebugFormat("response is: {0}", response);

            var doc = new XmlDocument();
            // With no resolver, DTDs and external entities named in the answer are not fetched.
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(response);
            }
            catch (XmlException ex)
            {
                this.logger.ErrorFormat("Fehler beim pushen: {0}", ex.Message);
                return false;
            }

            // An error element anywhere in the answer decides the result. If its code attribute is
            // missing, the code is logged as empty.
            XmlNode error = doc.SelectSingleNode("//error");
            if (error != null)
            {
                this.logger.ErrorFormat("Fehler beim pushen: {0} {1}", error.Attributes["code"]?.Value, error.InnerText);
                return false;
            }

            // An answer with neither an error nor a success element counts as a failure.
            return doc.SelectSingleNode("//success") != null;
        }
    }
}
