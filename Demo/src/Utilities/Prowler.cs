/*
 * Posts a Prowl notification to each comma-separated API key in the settings, using one
 * ProwlClient per key. For each key, the event and description are rebuilt from the settings and
 * the wildcards, and the priority is cast from the integer Prio. An optional authenticated proxy
 * is attached. The first failing post ends the loop with false and a message in returncode, after
 * earlier keys have already been notified.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Utilities
{
    using Demo;
    using Prowl;
	using log4net;
	using log4net.Config;

    public class Prowler
    {
        private readonly ILog logger;

        public Prowler(Prowling p)
        {
            this.logger = LogManager.GetLogger(typeof(Prowler));
            XmlConfigurator.Configure();

            if (logger.IsDebugEnabled)
            {
                ObjectDumperManager.ObjectDumper.DumpObject(p, "Prowling", true);
            }

            this._prowl = p;
        }

        private Prowling _prowl;

        public bool Push(Dictionary<string, string> wildCards, out string returncode)
        {
            returncode = "";
            string appKeys = this._prowl.AppKey;

            // An empty AppKey still splits into one empty key, so one post is attempted with it.
            foreach (var key in appKeys.Split(','))
            {
                ProwlClientConfiguration configuration = new ProwlClientConfiguration();

                configuration.ApiKeychain = key.CutBraces();
                configuration.ApplicationName = "Radio Operator";

                // Starting again from the stored texts for every key stops the substitutions from
                // piling up across iterations.
                string desc = this._prowl.Desc;
                string eVent = this._prowl.Event;

                if (wildCards != null && wildCards.Count > 0)
                {
                    // Händisch ersetzen
                    if (logger.IsDebugEnabled)
                    {
                        ObjectDumperManager.ObjectDumper.DumpObject(wildCards, "wildCards", true);
                    }

                    foreach (KeyValuePair<string, string> entry in wildCards)
                        desc = desc.Replace(entry.Key, entry.Value);

                    foreach (KeyValuePair<string, string> entry in wildCards)
                        eVent = eVent.Replace(entry.Key, entry.Value);
                }

                this.logger.DebugFormat("Desc: {0}", desc);
                this.logger.DebugFormat("Event: {0}", eVent);

                // Prio is cast by value onto ProwlNotificationPriority, so the settings integer
                // picks the enum member with that number.
                var individualNotification = new ProwlNotification
                {
                    Description = desc,
                    Event = eVent,
                    Priority = (ProwlNotificationPriority)this._prowl.Prio
                };

                if (logger.IsDebugEnabled)
                {
                    ObjectDumperManager.ObjectDumper.DumpObject(individualNotification, "ProwlNotification", true);
                }

                var client = new ProwlClient(configuration);

                WebProxy proxyObject = null;

                if (this._prowl.ProxySettings != null)
                {
                    this.logger.Debug("Proxy in Settings");
                    // A proxy is used only when proxy settings exist, are Active and have a
                    // positive Port; the second WebProxy argument makes local addresses bypass the
                    // proxy.
                    if (this._prowl.ProxySettings.Active && this._prowl.ProxySettings.Port > 0)
                    {
                        proxyObject = new WebProxy(String.Format("http://{0}:{1}", this._prowl.ProxySettings.Url, this._prowl.ProxySettings.Port.ToString()), true);

                        // Now Create a New Credential Object and pass the User Id and Password for Proxy Server
                        NetworkCredential cd = new NetworkCredential(this._prowl.ProxySettings.User, this._prowl.ProxySettings.Pass);

                        // Now Setting the Credentials to the WebProxy object
                        proxyObject.Credentials = cd;
                    }
                }

                if (proxyObject != null)
                {
                    client.Proxy = proxyObject;
                    this.logger.Debug("Using proxy");
                }

                try
                {
                    client.PostNotification(individualNotification);
                    this.logger.Debug("Notification sent");
                }
                catch (System.Net.WebException ex)
                {
                    // The 401 check looks at the exception text for the HTTP unauthorized status
                    // and reports it as an invalid recipient key; other web errors pass their
                    // message through.
                    if (ex.Message.Contains("401"))
                        returncode = "Api Key eines Empfängers ist ungültig";
                    else
                        returncode = ex.Message;
                    return false;
                }
                catch (Exception ex)
                {
                    returncode = ex.Message;
                    return false;
                }
            }

            return true;
        }
    }
}
