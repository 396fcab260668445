// Stand-in for the Prowl client library, which is not in this repository: posts a notification
// to the Prowl public API call "add".
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace Prowl
{
    public enum ProwlNotificationPriority
    {
        VeryLow = -2,
        Moderate = -1,
        Normal = 0,
        High = 1,
        Emergency = 2
    }

    public class ProwlClientConfiguration
    {
        public string ApiKeychain { get; set; }
        public string ApplicationName { get; set; }
    }

    public class ProwlNotification
    {
        public string Description { get; set; }
        public string Event { get; set; }
        public ProwlNotificationPriority Priority { get; set; }
    }

    public class ProwlClient
    {
        private const string ADD_URL = "http://api.prowlapp.com/publicapi/add";

        private readonly ProwlClientConfiguration _configuration;

        public ProwlClient(ProwlClientConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>Null sends through the default proxy.</summary>
        public IWebProxy Proxy { get; set; }

        /// <summary>
        /// Throws the WebException of an error status, for example "(401) Unauthorized" for an
        /// unknown key.
        /// </summary>
        public void PostNotification(ProwlNotification notification)
        {
            string body = string.Format("apikey={0}&application={1}&event={2}&description={3}&priority={4}",
                HttpUtility.UrlEncode(_configuration.ApiKeychain),
                HttpUtility.UrlEncode(_configuration.ApplicationName),
                HttpUtility.UrlEncode(notification.Event),
                HttpUtility.UrlEncode(notification.Description),
                (int)notification.Priority);
            byte[] bytes = Encoding.ASCII.GetBytes(body);

            var request = (HttpWebRequest)WebRequest.Create(ADD_URL);
            if (Proxy != null)
                request.Proxy = Proxy;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = bytes.Length;
            using (Stream s = request.GetRequestStream())
                s.Write(bytes, 0, bytes.Length);
            try
            {
                request.GetResponse().Close();
            }
            catch (WebException ex)
            {
                // Frees the connection of the error answer before the caller gets the exception.
                if (ex.Response != null)
                    ex.Response.Close();
                throw;
            }
        }
    }
}
