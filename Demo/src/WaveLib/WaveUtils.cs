using System;

namespace WaveLib
{
	/// <summary>
	/// Called to fill an audio buffer of size bytes at data; setting finished ends playback.
	/// </summary>
	public delegate void BufferFillEventHandler(IntPtr data, int size, ref bool finished);

	/// <summary>
	/// This enum is used to specify different audio-formats.
	/// </summary>
	public enum WaveFormats
	{
	    /// <summary>
	    /// Values match the WAVE format tags for integer PCM and IEEE float.
	    /// </summary>
	    Pcm = 0x01,
	    Float = 0x03
	};
}
