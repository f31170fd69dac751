// Stand-in for the SNOrchidSecurity COM type library (the product's COM crypto server, which holds
// its own key and is not available here). It does the server's work with framework cryptography
// and a key of its own: AES-256-CBC, then HMAC-SHA256 over IV and cipher text, Base64 out. The key
// (32 bytes for AES, 32 for HMAC) is made at random on first use and kept in
// <LocalApplicationData>/SNOrchidSecurity/crypto.key, so every program of the same user on this
// machine shares it. Decrypt refuses a tampered message or one made with another key.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SNOrchidSecurity
{
    public interface Crypto
    {
        string Encrypt(string message);
        string Decrypt(string message);
    }

    public class CryptoClass : Crypto
    {
        private const int KeySize = 32;
        private const int IvSize = 16;
        private const int MacSize = 32;

        private readonly byte[] _encryptionKey;
        private readonly byte[] _macKey;

        public CryptoClass()
        {
            byte[] key = LoadOrCreateKey();
            _encryptionKey = new byte[KeySize];
            _macKey = new byte[KeySize];
            Buffer.BlockCopy(key, 0, _encryptionKey, 0, KeySize);
            Buffer.BlockCopy(key, KeySize, _macKey, 0, KeySize);
        }

        public string Encrypt(string message)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = _encryptionKey;
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(message);
                byte[] cipher;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                }
                byte[] result = new byte[IvSize + cipher.Length + MacSize];
                Buffer.BlockCopy(aes.IV, 0, result, 0, IvSize);
                Buffer.BlockCopy(cipher, 0, result, IvSize, cipher.Length);
                byte[] mac = ComputeMac(result, IvSize + cipher.Length);
                Buffer.BlockCopy(mac, 0, result, IvSize + cipher.Length, MacSize);
                return Convert.ToBase64String(result);
            }
        }

        public string Decrypt(string message)
        {
            byte[] data = Convert.FromBase64String(message);
            int cipherLength = data.Length - IvSize - MacSize;
            if (cipherLength <= 0 || cipherLength % IvSize != 0)
            {
                throw new CryptographicException("The message was not made by this crypto server.");
            }
            byte[] mac = ComputeMac(data, IvSize + cipherLength);
            int difference = 0;
            for (int i = 0; i < MacSize; i++)
            {
                difference |= mac[i] ^ data[IvSize + cipherLength + i];
            }
            if (difference != 0)
            {
                throw new CryptographicException("The message was changed or made with another key.");
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = _encryptionKey;
                byte[] iv = new byte[IvSize];
                Buffer.BlockCopy(data, 0, iv, 0, IvSize);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, IvSize, cipherLength);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private byte[] ComputeMac(byte[] data, int count)
        {
            using (var hmac = new HMACSHA256(_macKey))
            {
                return hmac.ComputeHash(data, 0, count);
            }
        }

        private static byte[] LoadOrCreateKey()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SNOrchidSecurity");
            string keyFile = Path.Combine(folder, "crypto.key");
            if (!File.Exists(keyFile))
            {
                Directory.CreateDirectory(folder);
                byte[] key = new byte[2 * KeySize];
                using (var random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(key);
                }
                string tempFile = keyFile + "." + Guid.NewGuid().ToString("N");
                File.WriteAllBytes(tempFile, key);
                try
                {
                    File.Move(tempFile, keyFile);
                }
                catch (IOException)
                {
                    // Another process made the key first: use that one.
                    File.Delete(tempFile);
                }
            }
            byte[] stored = File.ReadAllBytes(keyFile);
            if (stored.Length != 2 * KeySize)
            {
                throw new CryptographicException("The key file " + keyFile + " is damaged.");
            }
            return stored;
        }
    }
}
