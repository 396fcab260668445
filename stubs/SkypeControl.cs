// Stand-in for the SkypeControl library, which talks to a running Skype client: Skype is a host
// program that this repository can't have, so the proxy only logs the commands it is given.
using log4net;

namespace SkypeControl
{
    public class SkypeProxy
    {
        private readonly ILog logger = LogManager.GetLogger(typeof(SkypeProxy));

        public bool Conect()
        {
            logger.Info("Skype stand-in: connected");
            return true;
        }

        public void Command(string command)
        {
            logger.InfoFormat("Skype stand-in: command {0}", command);
        }
    }
}
