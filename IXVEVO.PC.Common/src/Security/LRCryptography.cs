/*
 * Encrypts strings through one shared cipher object, which the static constructor builds before
 * first use from the CryptographyConstants settings and a fixed init string; Encrypt simply
 * forwards to that object.
 */
using System.Collections.Generic;
using belvozo;

namespace IXVEVO.PC.Common.Security
{
    public class LRCryptography
    {
        static LWCrypto _lrEncryptor;
        const string LW_CRYPTO_LR_INIT_STRING = "<LW_CRYPTO_LR_INIT_STRING>";

        /// <summary>
        /// Runs once per application domain; if the factory throws here, every later use of the
        /// class fails with TypeInitializationException.
        /// </summary>
        static LRCryptography()
        {
            _lrEncryptor = LWCryptoFactory.generatePBECipherForLR(
                new Dictionary<string, string>() {
                    {CryptographyConstants.CIPHER_TYPE_PROPERTY_NAME, CryptographyConstants.CIPHER_TYPE},                                                                 
                    {CryptographyConstants.ENGINE_PROPERTY_NAME, CryptographyConstants.ENGINE_NAME},
                    {CryptographyConstants.PADDING_MODE_PROPERTY_NAME, CryptographyConstants.PADDING_MODE},                    
                    {CryptographyConstants.KEY_SIZE_PROPERTY_NAME, CryptographyConstants.KEY_SIZE},
                    {CryptographyConstants.ENCODING_MODE_PROPERTY_NAME, CryptographyConstants.ENCODING_MODE_BASE_64} }, 
                LW_CRYPTO_LR_INIT_STRING,true);
        }

        public static string Encrypt(string data)
        {
            return _lrEncryptor.encrypt(data);
        }
        
    }
}
