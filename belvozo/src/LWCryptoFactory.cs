/*
 * Builds LWCrypto instances from a dictionary of string options and a passphrase. The two public
 * entry points differ only in how the passphrase is turned into bytes before key derivation. Both
 * go through one private builder that fills in defaults. The builder then combines an engine, a
 * CBC mode wrapper, padding through PaddedBufferedBlockCipher, an LWEncoding and the derived key
 * parameters into an LWBlockCrypto. Unsupported option values throw LWCryptoException.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Digests;
using System;
using System.Collections.Generic;
using System.Text;

namespace belvozo
{    
    public class LWCryptoFactory
    {
        /// <summary>
        /// These are the iteration count and salt source for PKCS#12 derivation. The salt string is
        /// also appended to the passphrase to form the DES and 3DES key material.
        /// </summary>
        private const int PBE_COUNT = 20;
        private const string PBE_INIT = "PLACEHOLDER_PBE_SALT_VALUE_XXXX";
        
        public const string AES_ENGINE = "AES";
        public const string DES_ENGINE = "DES";
        public const string BLOWFISH_ENGINE = "Blowfish";
        public const string DESEDE_ENGINE = "3DES";
        public const string NULL_ENGINE = "Null";

        public const string BASE_64_ENCODING = "Base64";
        public const string BASE_64_URL_ENCODING = "Base64Url";

        public const string CBC_CIPHER_MODE = "CBC";

        public static LWCrypto generatePBECipher(Dictionary<string, string> cryptoParameters, string initData, bool forEncryption)
        {
            return generatePBECipher(cryptoParameters, initData, forEncryption, false);
        }

        /// <summary>
        /// This variant passes the passphrase to derivation as plain ASCII bytes instead of the
        /// PKCS#12 password form, so the same passphrase yields a different key than
        /// generatePBECipher.
        /// </summary>
        public static LWCrypto generatePBECipherForLR(Dictionary<string, string> cryptoParameters, string initData, bool forEncryption)
        {
            return generatePBECipher(cryptoParameters, initData, forEncryption, true);
        }

        private static LWCrypto generatePBECipher(Dictionary<string, string> cryptoParameters, string initData, bool forEncryption, bool generateLRCipher)
        {
            LWCrypto pbeCipher;

            String cipherType;
            // Missing keys fall back to defaults: a symmetric block cipher using AES, CBC, a
            // 256-bit key and Base64 output.
            if (cryptoParameters.ContainsKey("cipherType")) 
            {
                cipherType = cryptoParameters["cipherType"];

            }
            else
            {
                cipherType = "symmetricBlockCipher";
            }

            if (cipherType.Equals("symmetricBlockCipher"))
            {

                String engineName;
                if (cryptoParameters.ContainsKey("engineName"))
                {
                    engineName = cryptoParameters["engineName"];
                } 
                else 
                {
                    engineName = AES_ENGINE;
                }

                String paddingModeName;
                if (cryptoParameters.ContainsKey("paddingModeName"))
                {
                    paddingModeName = cryptoParameters["paddingModeName"];
                } 
                else 
                {
                    paddingModeName = CBC_CIPHER_MODE;
                }

                int keySize;
                if (cryptoParameters.ContainsKey("keySize"))
                {
                    // Int32.Parse throws FormatException for a non-numeric value, not
                    // LWCryptoException.
                    keySize = Int32.Parse(cryptoParameters["keySize"]);
                } 
                else 
                {
                    keySize = 256;
                }

                String encodingMode;
                if (cryptoParameters.ContainsKey("encodingMode"))
                {
                    encodingMode = cryptoParameters["encodingMode"];
                } 
                else 
                {
                    encodingMode = BASE_64_ENCODING;
                }

                pbeCipher = generateBlockCipher(engineName, keySize, paddingModeName, encodingMode, initData,
                        forEncryption, generateLRCipher);
            } 
            else 
            {
                throw new LWCryptoException("cipher type " + cipherType + " is not supported");
            }
            
            return pbeCipher;
        }

        private static LWCrypto generateBlockCipher(string engineName, int keySize, string paddingModeName,
                                                    string encodingMode, string passphrase, bool forEncryption,
                                                    bool generateLRCipher)
        {
            // The engine, mode and encoding names are each validated here, before any key material
            // is derived.
            IBlockCipher engine = generateBlockCipherEngine(engineName);
            IBlockCipher engineMode = generateCipherEngineMode(paddingModeName, engine);
            LWEncoding encoding = new LWEncoding(encodingMode);

            // PaddedBufferedBlockCipher defaults to PKCS7 padding, so input of any length is
            // accepted and the ciphertext is always a whole number of blocks.
            BufferedBlockCipher blockCipher = new PaddedBufferedBlockCipher(engineMode);
                
            ICipherParameters cipherParameters = generateCipherParams(engineName, keySize,
                    passphrase, generateLRCipher);
                
            return new LWBlockCrypto(blockCipher, encoding, cipherParameters, forEncryption);
        }

        private static ICipherParameters generateCipherParams(string engineName, int keySize, string initData,
                                                              bool generateLRCipher)
        {
            ICipherParameters cipherParameters;

            if (initData == null) {
                initData = "";
            }

            if (engineName == null) {
                engineName = NULL_ENGINE;
            }

            if (engineName.Equals(AES_ENGINE) || engineName.Equals(BLOWFISH_ENGINE)) 
            {
                // AES and Blowfish share one PKCS#12 derivation with SHA-1, which requests a key
                // of keySize bits under the AES algorithm name.
                PbeParametersGenerator pGen = new Pkcs12ParametersGenerator(new Sha1Digest());

                if (generateLRCipher) {
                    // Encoding.ASCII replaces each non-ASCII character with '?', so passphrases
                    // that differ only in such characters derive the same key on this path.
                    pGen.Init(Encoding.ASCII.GetBytes(initData), Encoding.UTF8.GetBytes(PBE_INIT), PBE_COUNT);
                } else {
                    // Pkcs12PasswordToBytes gives the big-endian UTF-16 form of the password
                    // followed by two zero bytes.
                    pGen.Init(PbeParametersGenerator.Pkcs12PasswordToBytes(initData.ToCharArray()), Encoding.UTF8.GetBytes(PBE_INIT), PBE_COUNT);
                }


                // With the default settings this derives 256 bits, or 32 bytes, of key.
                cipherParameters = pGen.GenerateDerivedParameters(AES_ENGINE, keySize);

            } 
            else if (engineName.Equals(DES_ENGINE)) 
            {
                cipherParameters = new DesParameters(Encoding.UTF8.GetBytes(initData + PBE_INIT));
            } 
            else if (engineName.Equals(DESEDE_ENGINE))
            {
                // The 3DES key is the first 24 bytes of the passphrase plus the salt string. If
                // the two together encode to fewer than 24 UTF-8 bytes, Array.Copy throws
                // ArgumentException.
                byte[] keyMaterial = Encoding.UTF8.GetBytes(initData + PBE_INIT);
                byte[] bytes = new byte[24];
                Array.Copy(keyMaterial, 0, bytes, 0, bytes.Length);
                cipherParameters = new DesEdeParameters(bytes);
            } 
            else if (engineName.Equals(NULL_ENGINE)) 
            {
                // The Null engine takes no key, so null parameters are passed to the cipher's
                // Init.
                cipherParameters = null;
            } 
            else 
            {
                throw new LWCryptoException("Block cipher " + engineName + " is not supported");
            }

            return cipherParameters;
        }

        private static IBlockCipher generateCipherEngineMode(string paddingModeName, IBlockCipher engine)
        {
            // CBC is the only supported mode, and it is selected through the dictionary key named
            // paddingModeName.
            if (paddingModeName.Equals(CBC_CIPHER_MODE))
            {
                return new CbcBlockCipher(engine);
            }
            else throw new LWCryptoException("Unsupported block cipher mode: " + paddingModeName);
        }

        /// <summary>
        /// Maps each engine name constant to a new BouncyCastle engine. Names are compared
        /// case-sensitively.
        /// </summary>
        private static IBlockCipher generateBlockCipherEngine(string engine)
        {
            if (engine.Equals(AES_ENGINE))
            {
                return new AesEngine();
            } 
            else if (engine.Equals(DES_ENGINE))
            {
                return new DesEngine();
            } 
            else if (engine.Equals(DESEDE_ENGINE))
            {
                return new DesEdeEngine();
            } 
            else if (engine.Equals(BLOWFISH_ENGINE))
            {
                return new BlowfishEngine();
            } 
            else if (engine.Equals(NULL_ENGINE))
            {
                return new NullEngine();
            }
            else throw new LWCryptoException("Block cipher " + engine + " is not supported");
        }
    }
}
