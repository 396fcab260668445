/*
 * Serializable settings that name a target file, a line of text and whether to append it.
 */
using System;

namespace Demo
{
    [Serializable]
    public class FileWriterSettings
	{
        #region Properties...
        
        public string File { get; set; }
        public string Line { get; set; }
        public bool Append { get; set; }

        #endregion
    }
}
