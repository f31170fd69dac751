namespace IXVEVO.PC.Common.Security
{
    /// <summary>
    /// Encrypts and decrypts short texts (the admin site's redirect marker and context cookie,
    /// secured command info) with the product's crypto server, through MessageSecurityManager.
    /// </summary>
    public class Cryptography
    {
        public string Encrypt(string data)
        {
            return MessageSecurityManager.EncryptMessage(data);
        }

        public string Decrypt(string data)
        {
            return MessageSecurityManager.DecryptMessage(data);
        }
    }
}
