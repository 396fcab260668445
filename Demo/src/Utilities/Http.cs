using log4net;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Utilities
{
    /// <summary>
    /// Static helper for HTTP POST requests that sends the fixed user agent and returns the
    /// response body as text.
    /// </summary>
    public static class Http
    {
        private const string USER_AGENT = "Radio Operator";

        /// <summary>
        /// Form-encoded overload; same as calling the main overload with json set to false.
        /// </summary>
        public static string HttpPost(string uri, string parameters, out HttpStatusCode code)
        {
            return HttpPost(uri, parameters, out code, false);
        }

        /// <summary>
        /// Execute a HTTP Post request with urlencoded parameters.
        /// </summary>
        /// <param name="uri">Uri must point to the target REST API endpoint</param>
        /// <param name="parameters">Parameters must be encoded with <see cref="UrlEncode">UrlEncode</see> before</param>
        /// <returns>Returns the response body, if any. May return null, if no response body is sent.</returns>
        public static string HttpPost(string uri, string parameters, out HttpStatusCode code, bool json)
        {
            ILog _logger = LogManager.GetLogger(typeof(Http));
            // Stays Unused if no response of any kind arrives, so callers can tell a network
            // failure from an HTTP error status.
            code = HttpStatusCode.Unused;

            // Create HTTP Web Request
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.UserAgent = USER_AGENT;
            if (json)
            {
                // JSON mode replaces the form content type set above, so this assignment must come
                // after it.
                request.ContentType = "application/json; charset=utf-8";
                request.Accept = "application/json";
            }
            byte[] bytes;
            // Form bodies are encoded as ASCII, so any character outside ASCII must already be
            // percent-encoded by the caller.
            if (json)
                bytes = Encoding.UTF8.GetBytes(parameters);
            else
                bytes = Encoding.ASCII.GetBytes(parameters);

            // Set HTTP Body
            Stream body = null;
            try
            {
                // ContentLength is the byte count, not the character count; for UTF-8 JSON the two
                // differ once non-ASCII text is present.
                request.ContentLength = bytes.Length;
                body = request.GetRequestStream();
                body.Write(bytes, 0, bytes.Length);
            }
            catch (WebException wex)
            {
                // A failed write is only logged; the code still goes on to request a response.
                _logger.ErrorFormat("WebException in HttpPost: {0}", wex.Message);
            }
            finally
            {
                if (body != null)
                    body.Close();
            }

            // Get Status Code
            WebResponse response;
            StreamReader reader; // Response Body
            try
            {
                response = request.GetResponse();
                if (response == null)
                    code = HttpStatusCode.NotFound;
                else
                    code = ((HttpWebResponse)response).StatusCode;

                // Parse Response Body
                using (reader = new StreamReader(response.GetResponseStream()))
                    return reader.ReadToEnd().Trim();
            }
            catch (WebException wex)
            {
                // An error status such as 4xx or 5xx raises WebException, so the status code and
                // error body are taken from the exception's response.
                if (wex.Response != null)
                {
                    code = ((HttpWebResponse)wex.Response).StatusCode;
                    using (StreamReader sr = new StreamReader(wex.Response.GetResponseStream()))
                        return sr.ReadToEnd().Trim();
                }
            }

            // Reached only when the exception carries no response at all, for example on a
            // connection failure.
            return null;
        }
    }
}
