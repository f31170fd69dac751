#region Using Directives

using System;
using System.Security.Cryptography;
using System.Text;

#endregion

namespace IXVEVO.ALM.Lab.Agent.Common.Util
{
    /// <summary>
    /// Protects the passwords kept in the agent's config file with DPAPI (machine scope, so the
    /// service and the tray on the same host read what the other wrote). The protected form is
    /// Base64 text; the entropy string must be the same on both sides.
    /// </summary>
    public static class DPAPIUtilities
    {
        public static string ProtectString(string plainText, string entropy)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return plainText;
            }

            byte[] protectedBytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), GetEntropy(entropy), DataProtectionScope.LocalMachine);
            return Convert.ToBase64String(protectedBytes);
        }

        public static string UnprotectString(string protectedText, string entropy)
        {
            if (string.IsNullOrEmpty(protectedText))
            {
                return protectedText;
            }

            byte[] plainBytes = ProtectedData.Unprotect(Convert.FromBase64String(protectedText), GetEntropy(entropy), DataProtectionScope.LocalMachine);
            return Encoding.UTF8.GetString(plainBytes);
        }

        private static byte[] GetEntropy(string entropy)
        {
            return entropy == null ? null : Encoding.UTF8.GetBytes(entropy);
        }
    }
}
