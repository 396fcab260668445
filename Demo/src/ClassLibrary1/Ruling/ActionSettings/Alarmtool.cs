using System;

namespace ClassLibrary1.Ruling.ActionSettings
{
    /// <summary>
    /// Address and unit settings for an alarm tool.
    /// </summary>
    [Serializable]
    public class  Alarmtool
    {
        public string IP { get; set; }
        public int Port { get; set; }
        public string Einheit { get; set; }
    }
}
