/*
 * Supplies the values LRCryptography requests: an AES symmetric block cipher, a 256-bit key and
 * Base64 output; each name constant pairs with the value constant listed just after it.
 */
namespace IXVEVO.PC.Common.Security
{
    /// <summary>
    /// Names and values for the settings dictionary that LRCryptography passes to the belvozo
    /// cipher factory.
    /// </summary>
    class CryptographyConstants
    {
        internal const string CIPHER_TYPE_PROPERTY_NAME = "cipherType";
        internal const string CIPHER_TYPE = "symmetricBlockCipher";

        internal const string ENGINE_PROPERTY_NAME = "engineName";
        internal const string ENGINE_NAME = "AES";

        internal const string PADDING_MODE_PROPERTY_NAME = "paddingModeName";
        internal const string PADDING_MODE = "CBC";

        internal const string KEY_SIZE_PROPERTY_NAME = "keySize";
        /// <summary>
        /// Kept as a string because every entry in the settings dictionary maps a string to a
        /// string.
        /// </summary>
        internal const string KEY_SIZE = "256";

        internal const string ENCODING_MODE_PROPERTY_NAME = "encodingMode";
        internal const string ENCODING_MODE_BASE_64_URL= "Base64Url";
        internal const string ENCODING_MODE_BASE_64 = "Base64";
    }
}
