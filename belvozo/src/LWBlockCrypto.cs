/*
 * Wraps a BouncyCastle buffered block cipher behind the LWCrypto interface, and fixes it to one
 * direction when the object is constructed. The string overloads turn text into UTF-8 bytes and go
 * through the byte overloads. They apply the LWEncoding text encoding after encryption or before
 * decryption. Each byte call locks the instance and runs ProcessBytes and then DoFinal on the
 * shared cipher, wrapping any CryptoException in LWCryptoException.
 */
using Org.BouncyCastle.Crypto;
using System;
using System.Text;
using Org.BouncyCastle.Utilities.Encoders;

namespace belvozo
{
    public class LWBlockCrypto : LWCrypto
    {
        private BufferedBlockCipher _cipher;
        /// <summary>
        /// This is set once in the constructor and checked by every public method, which throws
        /// LWCryptoException when called for the other direction.
        /// </summary>
        private bool _forEncryption;
        private LWEncoding _encoding;

        public LWBlockCrypto(BufferedBlockCipher cipher, LWEncoding encoding, ICipherParameters parameters, bool forEncryption) 
        {            
            _cipher = cipher;
            _forEncryption = forEncryption;
            _encoding = encoding;
            
            _cipher.Init(forEncryption, parameters);
        }

        public string encrypt(string text) 
        {
            if (!_forEncryption) {
                throw new LWCryptoException("The class initialized for decryption tried to be used for encryption");
            }
            
            byte[] textBytes = Encoding.UTF8.GetBytes(text);
            byte[] encryptedBytes = encrypt(textBytes);
            // Encoding the ciphertext makes it printable text. The encoded bytes are ASCII, so
            // reading them back as UTF-8 gives the same characters.
            byte[] encodedBytes = _encoding.encode(encryptedBytes);
            return Encoding.UTF8.GetString(encodedBytes);
        }

        public byte[] encrypt(byte[] bytes) 
        {
            // The lock stops concurrent callers from interleaving ProcessBytes and DoFinal on the
            // one cipher, whose buffered state spans both calls.
            lock(this)
            {
                if (!_forEncryption) {
                    throw new LWCryptoException("The class initialized for decryption tried to be used for encryption");
                }
            
                // GetOutputSize counts the padding. With a 16-byte block, 20 input bytes give 32,
                // and exactly 16 input bytes also give 32, because a whole padding block is added.
                byte[] encryptedBytes = new byte[_cipher.GetOutputSize(bytes.Length)];
            
                int encryptLength;
                try 
                {
                    encryptLength = _cipher.ProcessBytes(bytes, 0, bytes.Length, encryptedBytes, 0);
                } 
                catch (CryptoException e) 
                {
                    throw new LWCryptoException("Unable to process bytes bytes", e);
                }
            
                try 
                {
                    _cipher.DoFinal(encryptedBytes, encryptLength);
                } 
                catch (CryptoException e) 
                {
                    throw new LWCryptoException("Unable to finalize encryption", e);
                }

                return encryptedBytes;
            }
        }

        public string decrypt(string encryptedString) 
        {
            if (_forEncryption) {
                throw new LWCryptoException("The class initialized for encryption tried to be used for decryption");
            }
            
            // The text is expected in the configured encoding, so it is decoded back to raw
            // ciphertext before decryption.
            byte[] encryptedBytes = Encoding.UTF8.GetBytes(encryptedString);
            byte[] decodedBytes = _encoding.decode(encryptedBytes);
            byte[] decryptedBytes = decrypt(decodedBytes);
            return Encoding.UTF8.GetString(decryptedBytes);
        }

        public byte[] decrypt(byte[] encryptedBytes) 
        {

            lock(this)
            {
                if (_forEncryption) {
                    throw new LWCryptoException("The class initialized for encryption tried to be used for decryption");
                }
            
                // For decryption this is an upper bound that still counts the padding that will be
                // removed.
                int outputSize = _cipher.GetOutputSize(encryptedBytes.Length);
                byte[] decryptedBytes = new byte[outputSize];
            
                int outlen;
                try 
                {
                    outlen = _cipher.ProcessBytes(encryptedBytes, 0, encryptedBytes.Length, decryptedBytes, 0);
                } 
                catch (CryptoException e) 
                {
                    throw new LWCryptoException("Unable to process input encryptedBytes", e);
                }

                try 
                {
                    // A padding error raises InvalidCipherTextException, which is a
                    // CryptoException subclass, so it surfaces here as LWCryptoException.
                    outlen += _cipher.DoFinal(decryptedBytes, outlen);
                } 
                catch (CryptoException e) 
                {
                    throw new LWCryptoException("Unable to finalize encryption", e);
                }
            
                // DoFinal strips the padding, so outlen is usually shorter than the buffer. For
                // example, 32 ciphertext bytes holding 20 bytes of data give outlen 20, and only
                // those 20 bytes are copied out.
                if (outlen == outputSize) { 
                    return decryptedBytes;
                }
            
                byte[] returnBytes = new byte[outlen];
                Array.Copy(decryptedBytes, 0, returnBytes, 0, returnBytes.Length);
            
                return returnBytes;
            }
        }        
    }
}
