using System;

namespace ClassLibrary1.Ruling.ActionSettings
{
    /// <summary>
    /// Address and unit settings for an alarm tool; Port is 16-bit, so values above 32767 do not
    /// fit.
    /// </summary>
    [Serializable]
    public class  Alarmtool
    {
        public string IP { get; set; }
        public Int16 Port { get; set; }
        public string Einheit { get; set; }
    }
}
