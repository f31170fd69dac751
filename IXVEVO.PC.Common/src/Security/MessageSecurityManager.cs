/*
 * Encrypts and decrypts strings through a Crypto object created fresh for each call and held
 * inside a ComObjectScope. Both public methods follow the same path: they reject null, return
 * empty input unchanged, and wrap any failure in a general Exception whose inner exception is the
 * original error.
 */
using System;
using SNOrchidSecurity;
using IXVEVO.PC.Common.InteropServices;

namespace IXVEVO.PC.Common.Security
{
    public static class MessageSecurityManager
    {
        /// <summary>
        /// Encrypts a message.
        /// </summary>
        /// <param name="message">Message to be encrypted.</param>
        /// <returns>Encrypted message.</returns>
        public static string EncryptMessage(string message)
        {
            ValidateMessage(message);

            // Empty input returns early, so an empty string round-trips as empty and no Crypto
            // object is created.
            if (message == string.Empty)
            {
                return string.Empty;
            }

            try
            {
                Crypto crypto = new CryptoClass();
                // The using block disposes the scope even though the method returns from inside
                // it.
                using (new ComObjectScope(crypto))
                    return crypto.Encrypt(message);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to encrypt the message.", ex);
            }
        }

        /// <summary>
        /// Decrypts a message. 
        /// </summary>
        public static string DecryptMessage(string message)
        {
            ValidateMessage(message);

            if (message == string.Empty)
            {
                return string.Empty;
            }

            try
            {
                Crypto crypto = new CryptoClass();
                using (new ComObjectScope(crypto))
                    return crypto.Decrypt(message);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to decrypt the message: " + message, ex);
            }
        }

        /// <summary>
        /// Both public methods call this first, so null throws instead of being treated as empty.
        /// </summary>
        private static void ValidateMessage(string message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
        }
    }
}
