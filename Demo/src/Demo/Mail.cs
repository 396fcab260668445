using System;
using System.Collections.Generic;

namespace Demo
{
    /// <summary>
    /// Mail action: sender, recipients, subject and body, and the SMTP server to send through.
    /// </summary>
    [Serializable]
    public class Mail
    {
        public string From { get; set; }
        public List<string> To { get; set; }
        public string Subject { get; set; }
        public string Content { get; set; }

        public string SmtpServer { get; set; }
        public int Port { get; set; }
        public string User { get; set; }
        public string Pass { get; set; }
        public bool Ssl { get; set; }
    }
}
