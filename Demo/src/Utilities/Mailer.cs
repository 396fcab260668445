/*
 * Sends one mail text to several receivers over SMTP. The constructor copies the Mail settings
 * into a single MailMessage and SmtpClient and catches any failure into _error. Send then reuses
 * that message for each receiver in turn, replacing placeholders in body and subject before each
 * send. It stops at the first error and reports that error's message in resp.
 */
using log4net;
using log4net.Config;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Text;
using Demo;

namespace Utilities
{
    public class Mailer
    {
        private readonly ILog logger;
        private SmtpClient _smtpClient;
        private MailMessage _message;
        private List<string> _receivers = new List<string>();
        private string _error;

        /// <summary>
        /// A failure while building the message or client is logged and kept; Send then returns
        /// false with it.
        /// </summary>
        public Mailer(Mail m)
        {
            logger = LogManager.GetLogger(typeof(Mailer));
            // Loads log4net settings from the application's configuration file each time a Mailer
            // is built.
            XmlConfigurator.Configure();

            if(logger.IsDebugEnabled)
                ObjectDumperManager.ObjectDumper.DumpObject(m, "Mail", true);

            _message = new MailMessage();

            try
            {
                _message.From = new MailAddress(m.From);
                _receivers.AddRange(m.To);
                _message.Subject = m.Subject;
                _message.Body = m.Content;
                _message.BodyEncoding = Encoding.UTF8;

                _smtpClient = new SmtpClient(m.SmtpServer);
                // Port 25 is used unless the Mail gives a positive port.
                _smtpClient.Port = 25;

                //allow different ports for SMTP server
                if (m.Port > 0)
                    _smtpClient.Port = m.Port;


                // Credentials are set only for a non-empty user; otherwise the client keeps its
                // default credentials setting.
                if (m.User != "")
                {
                    _smtpClient.UseDefaultCredentials = false;
                    var basicCredential = new NetworkCredential(m.User, m.Pass);
                    _smtpClient.Credentials = basicCredential;
                }

                _smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                _smtpClient.EnableSsl = m.Ssl;
                
            }
            catch (System.Exception ex)
            {
                logger.Error(ex.Message);
                logger.Debug(ex.StackTrace);
                _error = ex.Message;
            }
        }

        public bool Send(Dictionary<string, string> wildCards, out string resp)
        {
            resp = "";
            // A failure in the constructor can leave the client unbuilt, so it is reported before
            // any send is tried.
            if (_error != null)
            {
                resp = _error;
                return false;
            }
            foreach (string to in _receivers)
            {
                // clear previous users
                _message.To.Clear();
                // Each receiver gets its own send with a single To address; clearing first keeps
                // earlier receivers off the next send.
                _message.To.Add(to.CutBraces());

                if (wildCards?.Count > 0)
                {
                    // Body
                    foreach (var item in wildCards)
                    {
                        // Replacements change the shared message itself. After the first receiver
                        // the placeholders are gone, so every later receiver gets the same
                        // already-filled text.
                        _message.Body = _message.Body.Replace(item.Key, item.Value);
                    }

                    // Subject
                    foreach (var item in wildCards)
                    {
                        _message.Subject = _message.Subject.Replace(item.Key, item.Value);
                    }
                }

                // A failed send returns at once: receivers before it have already been sent to,
                // and later ones are skipped.
                try
                {
                    _smtpClient.Send(_message);
                    logger.InfoFormat("Mail from {0} to {1} was sent", _message.From, _message.To);
                
                }
                catch (System.Exception ex)
                {
                    logger.Error(ex.Message);
                    logger.Debug(ex.StackTrace);
                    resp = ex.Message;
                    return false;
                }
            }

            return true;
        }
    }
}
