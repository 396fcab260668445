/*
 * Serializable recording settings (device, line, sample rate, bitrate, volume, target directory
 * and duration) with no logic of their own.
 */
using System;

namespace Demo
{
    [Serializable]
    public class Rec
    {
        public string DeviceName { get; set; }
        public string Line { get; set; }
        public int Samplerate { get; set; }
        public int Bitrate { get; set; }
        public int Volume { get; set; }
        public string TargetDir { get; set; }
        public int Duration { get; set; }
    }
}
