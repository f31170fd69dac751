/*
 * Adds an HTTP Basic Authorization header: user name and password joined by a colon, UTF-8
 * encoded, then Base64. It replaces any existing Authorization header.
 */
using System;
using System.Net;
using System.Text;

namespace IXVEVO.PC.Rest.Authentication
{
    static class Helper
    {
        public static void AddBasicAuthenticationHeader(this HttpWebRequest request, string userName, string password)
        {
            var credentials = string.Format("{0}:{1}", userName, password);
            string cred = Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
            request.Headers["Authorization"] = "Basic " + cred;
        }
    }
}
