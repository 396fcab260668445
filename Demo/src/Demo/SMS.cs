using System;
using System.Collections.Generic;

namespace Demo
{
    /// <summary>
    /// SMS action: the general SMS settings plus the recipients, the text and the send options.
    /// </summary>
    [Serializable]
    public class SMS : GeneralSMS
    {
        public List<string> to { get; set; }
        public string text { get; set; }
        public bool flash { get; set; }
        public bool notify { get; set; }
    }
}
