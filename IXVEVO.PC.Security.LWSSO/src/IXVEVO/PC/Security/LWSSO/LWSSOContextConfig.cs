/*
 * Collects the cipher settings, init string and expiration period for single sign-on and, when
 * enabled, builds a matching encryptor and decryptor through LWCryptoFactory. The constructor puts
 * the five cipher settings in a dictionary, checks the init string, then calls CreateCrypto, which
 * reads both. A missing init string or a factory error makes construction fail with
 * LWSSOConfigurationException. When the config is disabled, no ciphers are built and both
 * accessors return null.
 */
using IXVEVO.LT.Logger;
using belvozo;
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.Security.LWSSO
{
    public class LWSSOContextConfig
    {
        /// <summary>
        /// Keyed by cipherType, engineName, paddingModeName, keySize and encodingMode; the same
        /// dictionary is passed to the factory for both ciphers.
        /// </summary>
        private readonly Dictionary<string, string> _cryptoProperties;
        /// <summary>
        /// Stays null unless the config was constructed enabled.
        /// </summary>
        private LWCrypto _decryptor;
        private readonly string _domain;
        private LWCrypto _encryptor;
        private readonly int _expirationPeriod;
        private readonly string _initString;
        private readonly static ILTLogger _logger = LTLogger.GetLogger(typeof(LWSSOContextConfig));

        public LWSSOContextConfig(String domain, String cipherType, String engineName, String paddingModeName, String keySize, String encodingMode, String initString, int expirationPeriod, bool enabled)
        {
            _logger.Debug(() => @"LWSSOContextConfig(all values) - start");
            _domain = domain;
            _logger.Debug(@"domain is [" + _domain + @"]");
            _cryptoProperties = new Dictionary<String, String>();
            _cryptoProperties.Add("cipherType", cipherType);
            _logger.Debug(@"cipherType is [" + cipherType + @"]");
            _cryptoProperties.Add("engineName", engineName);
            _logger.Debug(@"engineName is [" + engineName + @"]");
            _cryptoProperties.Add("paddingModeName", paddingModeName);
            _logger.Debug(@"paddingModeName is [" + paddingModeName + @"]");
            _cryptoProperties.Add("keySize", keySize);
            _logger.Debug(@"keySize is [" + keySize + @"]");
            _cryptoProperties.Add("encodingMode", encodingMode);
            _logger.Debug(@"encodingMode is [" + encodingMode + @"]");
            _initString = initString;
            // Only an enabled config requires an init string, so enabled false with a null
            // initString still constructs.
            if (enabled)
            {
                if (initString == null || "".Equals(initString))
                {
                    String message = @"Can not configure: initString is not set.";
                    _logger.Error(message);
                    throw new LWSSOConfigurationException(message);
                }
            }
            _logger.Debug(@"initString is not empty");
            if (enabled)
            {
                // Must come after the dictionary and _initString are filled, because CreateCrypto
                // reads both.
                CreateCrypto();
            }
            // Stored as given, with no range check.
            _expirationPeriod = expirationPeriod;
            _logger.Debug(@"expirationPeriod is [" + expirationPeriod + @"]");
            _logger.Debug(() => @"LWSSOContextConfig(all values) - end");
        }
        public LWCrypto Decryptor
        {
            get
            {
                return _decryptor;
            }
        }
        public LWCrypto Encryptor
        {
            get
            {
                return _encryptor;
            }
        }
        public int ExpirationPeriod
        {
            get
            {
                return _expirationPeriod;
            }
        }

        private void CreateCrypto()
        {
            _logger.Debug(() => @"createCrypto(Properties) - start");
            // If the decryptor call fails after the encryptor succeeded, the rethrown exception
            // still aborts the constructor.
            _encryptor = null;
            _decryptor = null;
            try
            {
                _logger.Debug(@"Get encryptor from LWCryptoFactory");
                // The boolean selects the direction: true for the encryptor here, false for the
                // decryptor below, with identical properties and init string.
                _encryptor = LWCryptoFactory.generatePBECipher(_cryptoProperties, _initString, true);
                _logger.Debug(() => @"Success to get encryptor [" + _encryptor + @"] from LWCryptoFactory");
                _logger.Debug(@"Get decryptor from LWCryptoFactory");
                _decryptor = LWCryptoFactory.generatePBECipher(_cryptoProperties, _initString, false);
                _logger.Debug(() => @"Success to get decryptor [" + _decryptor + @"] from LWCryptoFactory");
            }
            catch (LWCryptoException e)
            {
                String message = @"Can not create encryptor or decryptor";
                _logger.Error(message, e);
                throw new LWSSOConfigurationException(message, e);
            }
            _logger.Debug(() => @"createCrypto(Properties) - end");
        }
    }
}
