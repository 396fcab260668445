/*
 * Plays a WAV file once or in a loop through WaveLib's WaveOutPlayer. The constructor opens the
 * file as a WaveStream and keeps it only when it is non-empty and PCM or float. Otherwise it logs
 * the error and closes the stream, so Play returns false. Play stops any previous player, rewinds
 * the stream and starts a new player whose Filler callback copies stream data into the device
 * buffers.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using WaveLib;

namespace Utilities
{
	using log4net;
	using log4net.Config;
	
	public class Sound
	{
		private readonly ILog logger;
		#region Dynamische Eigenschaften
		/// <summary>
		/// Popertie, welches den Dateinamen des Sounds angibt.
		/// </summary>
		public string FileName { get; set; }

		#endregion

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="fileName">Dateiname der wav-Datei</param>
		public Sound( string fileName )
		{
			this.logger = LogManager.GetLogger(typeof(Sound));
			XmlConfigurator.Configure();
			
			this.FileName = fileName;
			try
			{
				// Audio File analysieren
				WaveStream s = new WaveStream(this.FileName);
				// Assigned before the checks so that CloseFile can still close the stream when a
				// check throws.
				m_AudioStream = s;
				if (s.Length <= 0)
					throw new Exception("Invalid WAV file");
				m_Format = s.Format;
				if (((WaveFormats)m_Format.wFormatTag != WaveFormats.Pcm) && ((WaveFormats)m_Format.wFormatTag != WaveFormats.Float))
					// WAVE_FORMAT_PCM = 0x0001, WAVE_FORMAT_IEEE_FLOAT = 0x0003 
					throw new Exception("Olny PCM files are supported");
			}
			catch(Exception ex)
			{
				this.logger.Error(ex.Message);
				this.logger.Debug(ex.StackTrace);
				CloseFile();
			}
		}

		/// <summary>
		/// Funktion zum Stoppem des Sounds
		/// </summary>
		public void Stop()
		{
			// The player field is cleared in finally, so even a Dispose that throws leaves no
			// player behind.
			if (m_Player != null)
				try
				{
					m_Player.Dispose();
				}
				finally
				{
					m_Player = null;
				}
		}


		public bool Play()
		{
			return Play(false);
		}

		public bool Play(bool looping)
		{
			Stop();

			if (m_AudioStream != null)
			{
				try
				{
					m_AudioStream.Position = 0;
					// Open Wave Out Device in window mode
					m_Player = new WaveOutPlayer(-1, m_Format, 16384, 3, looping, new BufferFillEventHandler(Filler));
				}
				catch (Exception ex)
				{
					this.logger.Error(ex.Message);
					this.logger.Debug(ex.StackTrace);
					return false;
				}
			}
			else
				return false; // Datei nicht gefunden oder ungültig.

            return true;
		}

		private void CloseFile()
		{
			Stop();

			if (m_AudioStream != null)
				try
				{
					m_AudioStream.Close();
				}
				finally
				{
					m_AudioStream = null;
				}
		}

		private void Filler(IntPtr data, int size, ref bool finished)
		{
			// A new array is zero-filled, so any part not read from the stream plays as silence.
			byte[] b = new byte[size];
			if (m_AudioStream != null)
			{
				int pos = 0;
				while (pos < size)
				{
					int todo = size - pos;
					int done = m_AudioStream.Read(b, pos, todo);
					// A short read marks the end of the data and rewinds the stream to the start
					// for the next fill or Play.
					if (done < todo)
					{
						finished = true;
						m_AudioStream.Position = 0;
						break;
					}
					pos += done;
				}
			}
			else
				for (int i=0; i<b.Length; i++)
					b[i] = 0;

			// Copies exactly size bytes into the unmanaged buffer handed in by the player.
			System.Runtime.InteropServices.Marshal.Copy(b, 0, data, size);
		}

        private WaveOutPlayer m_Player = null;      // Instanz des Players
        private WaveFormat     m_Format = null;     // Format  des Players
        private Stream m_AudioStream = null;        // AudioStream der zu spielenden Datei
    }
}
