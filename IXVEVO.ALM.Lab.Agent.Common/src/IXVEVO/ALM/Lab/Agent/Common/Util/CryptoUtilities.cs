#region Using Directives

using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

#endregion

namespace IXVEVO.ALM.Lab.Agent.Common.Util
{
    /// <summary>
    /// The host's RSA key pair, kept in the machine key container ALMSSEKeyContainer (made on
    /// first use). The host sends the public key to the server when it registers; the server
    /// encrypts the execution items it hands to the host with it: the UTF-8 text in blocks of at
    /// most (key size / 8 - 42) bytes, each block RSA-encrypted with OAEP padding, the encrypted
    /// blocks joined and sent as Base64. Only the matching private key decrypts them;
    /// any other key gives a CryptographicException.
    /// </summary>
    public static class CryptoUtilities
    {
        private const string KEY_CONTAINER_NAME = "ALMSSEKeyContainer";
        private const int KEY_SIZE = 2048;

        /// <summary>
        /// A provider over the host's key container; the key pair persists in the container.
        /// </summary>
        public static RSACryptoServiceProvider CryptoServiceProvider
        {
            get
            {
                CspParameters csp = new CspParameters();
                csp.Flags |= CspProviderFlags.UseMachineKeyStore;
                csp.KeyContainerName = KEY_CONTAINER_NAME;

                return new RSACryptoServiceProvider(KEY_SIZE, csp);
            }
        }

        public static string Decrypt(string encryptedText)
        {
            byte[] encrypted = Convert.FromBase64String(encryptedText.Trim());

            using (RSACryptoServiceProvider rsa = CryptoServiceProvider)
            using (MemoryStream plain = new MemoryStream())
            {
                int blockSize = rsa.KeySize / 8;
                if (encrypted.Length == 0 || encrypted.Length % blockSize != 0)
                {
                    throw new CryptographicException(string.Format("The encrypted text is not made of {0}-byte blocks of this host's key", blockSize));
                }

                for (int offset = 0; offset < encrypted.Length; offset += blockSize)
                {
                    byte[] block = new byte[blockSize];
                    Buffer.BlockCopy(encrypted, offset, block, 0, blockSize);
                    byte[] decrypted = rsa.Decrypt(block, true);
                    plain.Write(decrypted, 0, decrypted.Length);
                }

                return Encoding.UTF8.GetString(plain.ToArray());
            }
        }
    }
}
