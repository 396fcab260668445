using System;

namespace Demo
{
    /// <summary>
    /// A mic; MicGroup.AddMic stamps it with the name of its group.
    /// </summary>
    [Serializable]
    public class Mic
    {
        public String GroupName { get; set; }
    }
}
