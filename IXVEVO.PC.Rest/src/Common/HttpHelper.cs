/*
 * Helpers for reading HTTP response bodies and adding cookies. When debug logging is on,
 * LogHttpResponseStream copies the response into a MemoryStream and puts the copy into the
 * caller's variable. It returns the copy's text, so the caller can still read the body afterwards.
 */
using IXVEVO.LT.Logger;
using System.IO;
using System.Net;

namespace IXVEVO.PC.Rest.Common
{
    internal static class HttpHelper
    {
        public static string GetHttpStreamAsString(Stream responseStream)
        {
            // Rewinds before and after reading, so the stream must be seekable and is left at its
            // start for the next reader.
            responseStream.Seek(0, SeekOrigin.Begin);
            string result = new StreamReader(responseStream).ReadToEnd();
            responseStream.Seek(0, SeekOrigin.Begin);
            return result;
        }

        public static string LogHttpResponseStream(ILTLogger logger, ref Stream responseStream)
        {
            //logger: null checks are not need here, since LTLogger extension methods support this issue.
            try
            {
                if (!logger.IsDebugEnabled())
                {
                    return string.Empty;
                }

                logger.Debug("Printing HttpResponseStream start.");

                if (responseStream == null)
                {
                    logger.Debug("Printing HttpResponseStream end. Received Empty stream");
                    return string.Empty;
                }

                var newStream = new MemoryStream();
                responseStream.CopyTo(newStream);
                // The original stream has been read to its end by CopyTo, so the caller must go on
                // with the seekable copy handed back through ref.
                responseStream = newStream;

                var responseAsString = GetHttpStreamAsString(responseStream);
                logger.Debug("Printing HttpResponseStream end.");
                return responseAsString;
            }
            catch (System.Exception)
            {
                // Any failure is logged and gives an empty string; if it happens after the swap,
                // responseStream already points to the copy.
                logger.Error("Failed logging the response stream");
                return string.Empty;
            }
        }

        public static void AddCookie(this HttpWebRequest httpWebRequest, string cookieName, string value)
        {
            // Requires the request's CookieContainer to be set; the cookie is scoped to the
            // request URI.
            httpWebRequest.CookieContainer.Add(httpWebRequest.RequestUri, new Cookie(cookieName, value));
        }
    }
}
