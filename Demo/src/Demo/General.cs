/*
 * Serializable settings with no logic. GeneralSMS holds the provider login, the fields that are
 * sent and proxy settings for SMS sending. AndroidPush holds the comma-separated app keys, the
 * event and description texts, a priority and a proxy for push notifications.
 */
using System;
using System.Linq;
 

namespace Demo
{
	/// <summary>
	/// Allgemeine SMS-Settings
	/// </summary>
	[Serializable]
	public class GeneralSMS
	{
		// Radio Operator interna
		public string provider { get; set; }
		public string subprovider { get; set; }
		public string username { get; set; }
		public string password { get; set; }

		// versendete Daten
		public string key { get; set; }
		public string type { get; set; }
		public string from { get; set; }

        public bool noReload { get; set; }
        public string Sender { get; set; }

        public Proxy ProxySettings { get; set; }
	}

    [Serializable]
    public class AndroidPush
    {
        public string AppKey { get; set; } 
        public string Event { get; set; }
        public string Desc { get; set; }
        public int Prio { get; set; }

        public Proxy ProxySettings { get; set; }

        /// <summary>
        /// AndroidRadioOperatorPusher reads this value: 0 selects the form-encoded v1 backend and 1
        /// the JSON v2 backend, where UseSSL chooses the https address; any other value sends
        /// nothing.
        /// </summary>
        public int Version { get; set; }
        public bool UseSSL { get; set; }
    }
}
