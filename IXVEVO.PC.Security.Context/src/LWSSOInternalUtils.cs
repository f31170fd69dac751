using System;
using System.Collections.Generic;
using System.Text;
using IXVEVO.LT.Logger;
using System.Web;

namespace IXVEVO.PC.Security.Context
{
    /// <summary>
    /// Utility Class with static methods for LWSSO Security Context.
    /// </summary>
    internal class LWSSOInternalUtils
    {
        /// <summary>
        /// Returns a String with main information of request.
        /// Information will allow to find in log corresponding request.
        /// </summary>
        /// <param name="httpRequest">the http request.</param>
        /// <returns>String with main information of request. May be <code>null</code> if request is null.</returns>
        public static String GetRequestInfo4Log(HttpRequest httpRequest)
        {
            String buffer = null;

            // A null request is logged as "[null]" rather than throwing.
            if (httpRequest != null)
            {
                String requestURL = httpRequest.Url.ToString();
                // Url is read without a check, so a request whose Url is null would throw here.
                buffer = "RequestURL is [" + requestURL + "];";

                buffer = buffer + "RequestQuery is [" + GetRequestQuery(httpRequest) + "]";
            }
            else
            {
                buffer = "[null]";
            }
            return buffer;
        }

        /// <summary>
        /// Returns a String with all the parameters passed in the Http request in the format <i>paramName1=paramValue1&amp;paramName2=paramValue2</i> or <b>null</b> if the http request is null.
        /// </summary>
        /// <param name="httpRequest"></param>
        /// <returns>String with all the parameteres passed in the Http request or null</returns>
        public static String GetRequestQuery(HttpRequest httpRequest)
        {
            string buffer = null;

            if (httpRequest != null)
            {
                StringBuilder query = new StringBuilder();

                // Only the query string is listed; form and cookie values are not included.
                foreach (String key in httpRequest.QueryString.AllKeys)
                {
                    query.Append(key);
                    query.Append("=");

                    // Indexing by key returns the values of a repeated key joined by commas, so
                    // "a=1&a=2" is logged as "a=1,2".
                    query.Append(httpRequest.QueryString[key]);
                    query.Append("&");
                }
                // Drops the trailing '&' left by the loop; with no parameters the result is an
                // empty string, not null.
                if (query.Length > 0)
                {
                    query.Remove((query.Length - 1), 1);
                }
                buffer = query.ToString();
            }

            return buffer;
        }

        /// <summary>
        /// Return the value of the cookie.
        /// </summary>
        /// <param name="cookie">cookie whose value will be returned.</param>
        /// <returns>the value of cookie or <b>null</b> the cookie is <b>null</b>.</returns>
        protected internal static String GetCookieValue(HttpCookie cookie)
        {
            _logger.Debug("getCookieValue(HttpCookie) - start");

            String returnString = null;
            // A null cookie gives a null value, which later fails the empty-token check in
            // Validate.
            if (cookie != null)
            {
                returnString = cookie.Value;
                _logger.Debug("Success to get information from cookie.");
            }
            else
            {
                _logger.Debug("can not getCookieValue, cookie is null");
            }

            _logger.Debug("getCookieValue(HttpCookie) - end");
            return returnString;
        }


        /// <summary>
        /// Declared last but static, so it is set before any static method of the class runs.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(LWSSOInternalUtils));
    }
}
