using System;

namespace Demo
{
    /// <summary>
    /// Proxy server for outgoing requests; used only when Active is set and Port is above 0.
    /// </summary>
    [Serializable]
    public class Proxy
    {
        public bool Active { get; set; }
        public string Url { get; set; }
        public int Port { get; set; }
        public string User { get; set; }
        public string Pass { get; set; }
    }
}
