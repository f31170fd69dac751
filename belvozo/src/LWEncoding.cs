/*
 * Converts byte arrays to and from Base64 or its URL-safe variant, chosen once by name when the
 * object is constructed.
 */
using System;
using System.Text;
using Org.BouncyCastle.Utilities.Encoders;

namespace belvozo
{
    public class LWEncoding
    {

        protected string _encodingMode;

        public LWEncoding(string encodingMode)
        {
            // Only the exact names Base64 and Base64Url are accepted, matching the factory
            // constants. Any other value, including null, throws.
            if (!"Base64".Equals(encodingMode) && !"Base64Url".Equals(encodingMode))
            {
                throw new LWCryptoException("Encoding Mode " + encodingMode + " is not supported by the system");
            }
            
            this._encodingMode = encodingMode;
        }

        public byte[] encode(byte[] bytes) 
        {            
            if ("Base64".Equals(_encodingMode))
            {
                return Base64.Encode(bytes);
            }
            else
            {
                // Any mode other than Base64 must be Base64Url here, because the constructor
                // rejected every other value.
                return Org.BouncyCastle.Utilities.Encoders.UrlBase64.Encode(bytes);
            }
        }

        public byte[] decode(byte[] bytes) 
        {
            if ("Base64".Equals(_encodingMode)) 
            {
                return Base64.Decode(bytes);
            }
            else
            {
                return Org.BouncyCastle.Utilities.Encoders.UrlBase64.Decode(bytes);
            }
        }
    
    }
}
