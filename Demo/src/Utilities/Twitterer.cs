/*
 * Posts a status text to a web service as a form-encoded POST with network credentials, and counts
 * any response that parses as XML as success. The constructor only stores the settings. Update
 * rereads text, user and password on every call and reports an exception message through
 * returncode on failure.
 */
using Demo;
using log4net;
using log4net.Config;
using ObjectDumperManager;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;

namespace Utilities
{
    public class Twitterer
    {
        private readonly ILog logger;

        private Twitter _twitter;

        public Twitterer(Twitter twitter)
        {
            logger = LogManager.GetLogger(typeof(Twitterer));
            XmlConfigurator.Configure();

            if (logger.IsDebugEnabled)
                ObjectDumper.DumpObject(twitter, "Twitter", true);

            _twitter = twitter;
        }

        public bool Update(out string returncode)
        {
            returncode = "";
            string message = _twitter.Text;


            string url = "http://twitter.com/statuses/update.xml";

            // Sends the body together with the headers instead of waiting for a 100-continue
            // reply. This is a process-wide setting, so later requests elsewhere in the program
            // are affected too.
            ServicePointManager.Expect100Continue = false;
            // Create a new HTTP Web Request and associate it with your 
            // NetworkCredentials 
            HttpWebRequest HTTPRequest = WebRequest.Create(url) as HttpWebRequest;
            // Uses the system default proxy, unlike the settings-based proxy in SmsSender.
            HTTPRequest.Proxy = WebRequest.DefaultWebProxy;
            HTTPRequest.Credentials = new NetworkCredential(_twitter.User, _twitter.Pass);


            // URL-Encode the status message 
            message = HttpUtility.UrlEncode(message);

            HTTPRequest.Method = "POST";
            HTTPRequest.ContentType = "application/x-www-form-urlencoded";

            // Make up the request string.  
            string requestString = "status=" + message;
            string addsourceparameter = "&source=" + _twitter.User;
            // ContentLength must equal the bytes written, and ASCII gives one byte per character.
            // For example, user x posting "a b" writes status=a+b&source=x, which is 19 bytes.
            HTTPRequest.ContentLength = requestString.Length + addsourceparameter.Length;
            // Opening the request stream happens outside the try, so a failure to connect throws
            // to the caller instead of filling returncode.
            StreamWriter requestWriter = new StreamWriter(HTTPRequest.GetRequestStream(), Encoding.ASCII);
            requestWriter.Write(requestString);
            requestWriter.Write(addsourceparameter);
            requestWriter.Close();

            // Get the web response
            try
            {
                using (HttpWebResponse HTTPResponse = HTTPRequest.GetResponse() as HttpWebResponse)
                {
                    StreamReader responseReader = new StreamReader(HTTPResponse.GetResponseStream());

                    // Load the response from Twitter as a new XmlDocument object. 
                    // This allows us to programmatically examine and manipulate this 
                    // response. 
                    XmlDocument responseDocument = new XmlDocument();
                    // A null resolver keeps the parser from fetching external DTDs or entities
                    // named in the reply.
                    responseDocument.XmlResolver = null;
                    // Loading only proves the reply is well-formed XML; its content is never
                    // examined.
                    responseDocument.Load(responseReader);
                }
            }
            catch (Exception e)
            {
                // Frees the connection of a refused request.
                (e as WebException)?.Response?.Close();
                // The exception message becomes the returncode; no partial result is kept.
                returncode = e.Message;
                return false;
            }
            return true;
        }
    }

}
