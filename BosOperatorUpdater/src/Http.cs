/*
 * Sends a form-encoded POST and returns the trimmed response body. It returns null when no
 * response object comes back. Network errors are logged with their message and stack trace, then
 * rethrown as a plain Exception. The message ends in (1) when sending the body failed and in (2)
 * when reading the response failed.
 */
using System;
using System.Text;
using System.Net;
using System.IO;

namespace BosOperatorUpdater
{
    public static class Http
    {
        public static string HttpPost(string uri, string parameters)
        {
            var _logger = Globals.GetLogger();
            
            WebRequest req = WebRequest.Create(uri);
            
            req.ContentType = "application/x-www-form-urlencoded";
            
            req.Method = "POST"; 
            
            // Encoding.ASCII turns every non-ASCII character into '?', so the parameters must
            // already be percent-encoded.
            byte[] bytes = Encoding.ASCII.GetBytes(parameters);
            
            Stream os = null;

            try
            { // send the Post
                // ContentLength has to be set before GetRequestStream opens the body; it cannot
                // change once the body is open.
                req.ContentLength = bytes.Length;   //Count bytes to send
                os = req.GetRequestStream();
                os.Write(bytes, 0, bytes.Length);   //Send it
            }
            catch (WebException ex)
            {
                _logger.ErrorFormat("Excption in HttpPost #1: {0}", ex.Message);
                _logger.DebugFormat("StackTrace: {0}", ex.StackTrace);
                // The WebException is not kept as the inner exception, so callers see only this
                // message; the details are in the log.
                throw new Exception("Fehlerhafte Verbindung (1).");
            }
            finally
            { // Close the Stream object.
                if (os != null)
                {
                    os.Close();
                }
            }

            try
            { // get the response
                // HttpWebRequest.GetResponse throws WebException for 4xx and 5xx statuses, so
                // error statuses end in the (2) exception and never return a body.
                WebResponse resp = req.GetResponse();
                if (resp == null)
                {
                    _logger.Debug("WebResponse is null");
                    return null;
                }

                using (resp)
                using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                    return sr.ReadToEnd().Trim();
            }
            catch (WebException ex)
            {
                _logger.ErrorFormat("Excption in HttpPost #2: {0}", ex.Message);
                _logger.DebugFormat("StackTrace: {0}", ex.StackTrace);
                throw new Exception("Fehlerhafte Verbindung (2).");
            }
        }
    }
}
