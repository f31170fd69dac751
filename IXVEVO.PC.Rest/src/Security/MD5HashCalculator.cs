using System.Security.Cryptography;
using System.Text;

namespace IXVEVO.PC.Security.Common.Utils
{
    /// <summary>
    /// MD5 of a text, as lower-case hex of the hash of its bytes in the given encoding.
    /// </summary>
    public static class MD5HashCalculator
    {
        public static string ComputeHashValue(string value, string encodingName)
        {
            byte[] bytes = Encoding.GetEncoding(encodingName).GetBytes(value);
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder hex = new StringBuilder();
                foreach (byte b in md5.ComputeHash(bytes))
                {
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }
    }
}
