/*
 * Serializable settings for one notification: a key, text fields, a priority and proxy settings,
 * with no logic of their own.
 */
using System;
using log4net;
using log4net.Config;
using ObjectDumperManager;

namespace Demo
{
    [Serializable]
    public class Prowling
    {
        #region Properties...

        public string AppKey { get; set; }

        public string Event { get; set; }

        public string Desc { get; set; }

        public int Prio { get; set; }

        public Proxy ProxySettings { get; set; }
        #endregion
    }
}
