using System;
using System.Text;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Security.LWSSO;
using System.Web;
using belvozo;

namespace IXVEVO.PC.Security.Context
{
    /// <summary>
    /// Provides methods to create a new LWSSO Security Context, validate an existing LWSSO Security Context from a token or HTTP Request.
    /// The following steps should be completed sequentially to use this object:<p>
    /// <ol>
    /// <li> create a LWSSOSecurityContext using on of the following methods: </li>
    /// <list type="bullet">
    /// <item><see cref="LWSSOSecurityContext(LWSSOContextConfig, String)"/></item>
    /// <item><see cref="LWSSOSecurityContext(LWSSOContextConfig, HttpRequest)"/></item>
    /// </list>
    /// <li> Call Validate to validate current credentials in LWSSO Context for example taken from cookie. </li>
    /// <li> You may use any getter to obtain credential information.</li>
    /// </ol></p>
    /// </summary>
    public class LWSSOSecurityContext : TokenBasedSecurityContext
    {
        #region Constants
        /// <summary>
        /// Name of the cookie part of token,
        /// that contains the URLs and Domains prefixs of all the other LWSSO-integrated applications that run on the same domain as the server the issued the token.
        /// </summary>
        protected const string COOKIE_ISSUER = "c_i";

        /// <summary>
        /// Name of the cookie part of token,
        /// that indicates one that token is created.
        /// </summary>
        protected const string CREATION_TIME = "tme";

        /// <summary>
        /// A character that delimits tokens within cookie,
        /// Use it to save values of cookies.
        /// </summary>
        protected const char DIFFERENT_TOKEN_DELIMITER = '>';

        /// <summary>
        /// Key in cookie to save LWSSO token.
        /// </summary>
        public const String LWSSO_COOKIE_KEY = "LWSSO_COOKIE_KEY";

        /// <summary>
        /// Name of the LWSSO cookie.
        /// </summary>
        protected const string LWSSO_TOKEN = "lwt";

        /// <summary>
        /// Name of the cookie part of token,
        /// that contains the list of Domains the will access to the cookie.
        /// Usually this list contains only one element - Domain of the LWSSO-integrated application on which the LWSSO cookie was issued.
        /// </summary>
        protected const string LWSSO_TOKEN_DOMAIN = "dmn";

        /// <summary>
        /// Name of the cookie part of token,
        /// that contains time when token will be expired in MINUTES.
        /// Expiration will be checked in all LWSSO-integrated applications
        /// to reduce token creation logic. Instead of creating expiration date
        /// LWSSO token stores replacement time and deadline time and only
        /// compares these values in integrated applications.
        /// </summary>
        protected const string LWSSO_TOKEN_EXPIRATION = "exp";

        /// <summary>
        /// Version of LWSSO token.
        /// </summary>
        protected const string LWSSO_TOKEN_VERSION = "1.0";

        /// <summary>
        /// Name of the cookie part of token,
        /// that contains version of LWSSO token.
        /// </summary>
        protected const string LWSSO_TOKEN_VERSION_NAME = "ver";

        /// <summary>
        /// Constant that indicates that time of some action is not available.
        /// </summary>
        private const Int64 NO_TIME = 0;
        #endregion Constants

        #region Members
        /// <summary>
        /// LWSSO config security is used in all contexts created by its factory.
        /// </summary>
        private readonly LWSSOContextConfig _contextConfig;

        /// <summary>
        /// Cookie that was found in http request.
        /// </summary>
        private HttpCookie _cookie;

        /// <summary>
        /// Time whet token was created.
        /// </summary>
        private Int64 _creationTime;

        /// <summary>
        /// LWSSO token part received from cookie.
        /// </summary>
        private String _lwssoToken;

        /// <summary>
        /// Token part that creates SecurityContextData.
        /// </summary>
        private String _scdToken;

        /// <summary>
        /// Version of token of LWSSO received from cookie.
        /// </summary>
        private String _tokenVersion;

        /// <summary>
        /// Indicates that auto-generated token is validated.
        /// </summary>
        private bool _validated;

        /// <summary>
        /// used to time of the token expiration in an LWSSO integrated application.
        /// </summary>
        private int _expiration = 1;

        /// <summary>
        /// Used to store time of the token expiration.
        /// </summary>
        private TimeSpan _timePassedFromTokenCreation = new TimeSpan(0);
        #endregion Members

        #region Constructors
        /// <summary>
        /// Builds a Security Context based on a Token.
        /// Will call <code>parseToken(String)</code> to validate input token.
        /// </summary>
        /// <param name="contextConfig">is the configuration to be used.</param>
        /// <param name="token">is token that is used to build current instance of Security Context.</param>
        protected internal LWSSOSecurityContext(LWSSOContextConfig contextConfig, String token)
            : this(contextConfig)
        {
            // contextConfig is checked first by this(contextConfig), so a null config throws
            // before parsing.
            _logger.Debug("LWSSOSecurityContext(LWSSOContextConfig, string) - start");

            // Parsing fails when decryption fails or when either the "lwt" or the "sdt" part is
            // missing, and that is the only case that throws.
            if (ParseToken(token))
            {
                // A NO_COOKIE or empty data part leaves the empty SecurityContextData from the
                // base constructor in place.
                if (!IsEmptyToken())
                {
                    // Only version "1.0" is accepted; a different version is logged but not
                    // thrown, so the context keeps empty data.
                    if ((_tokenVersion != null) && LWSSO_TOKEN_VERSION.Equals(_tokenVersion))
                    {
                        _logger.Debug("Token version is [" + _tokenVersion + "] and should be [" + LWSSO_TOKEN_VERSION + "]. Create SecurityContextData from token [" + _scdToken + "].");

                        _logger.Debug("Create SecurityContextData from token [" + _scdToken + "].");

                        try
                        {
                            // Builds the user data from the "sdt" part; the expiry is not checked
                            // by this constructor.
                            _securityContextData = new SecurityContextData(_scdToken);
                        }
                        catch (SecurityContextDataCreationException e)
                        {
                            String msg = "Can not create SecurityContextData from token.";
                            _logger.Warn(msg, e);
                            throw new SecurityContextCreationException(msg, e);
                        }
                    }
                    else
                    {
                        _logger.Warn("Can not create SecurityContextData from token. Token version is [" + _tokenVersion + "] and should be [" + LWSSO_TOKEN_VERSION + "].");
                    }
                }
                else
                {
                    _logger.Debug("Can not create SecurityContextData from token, received token is NO_COOKIE");
                }
            }
            else
            {
                String msg = "Can not create SecurityContextData from token.";
                _logger.Warn(msg);
                throw new SecurityContextCreationException(msg);
            }
            _logger.Debug("LWSSOSecurityContext(LWSSOContextConfig, SecurityContextData) - end");
        }

        /// <summary>
        /// Builds a Security Context based on a Security Context Data.
        /// </summary>
        /// <param name="contextConfig">is the configuration to be used.</param>
        /// <param name="securityContextData">is Security Context Data that is used to build current instance of Security Context.</param>
        protected internal LWSSOSecurityContext(LWSSOContextConfig contextConfig, SecurityContextData securityContextData)
            : this(contextConfig)
        {
            _logger.Debug("LWSSOSecurityContext(LWSSOContextConfig, SecurityContextData) - start");
            // Rejects null and empty data so that a token built from it always carries a user.
            if (securityContextData == null || securityContextData.IsEmpty())
            {
                throw new SecurityContextCreationException("SecurityContextData can not be null or empty");
            }
            _securityContextData = securityContextData;
            _logger.Debug("LWSSOSecurityContext(LWSSOContextConfig, SecurityContextData) - end");
        }

        /// <summary>
        /// Builds a Security Context based on cookies from the http request.
        /// If cookie with LWSSO TOKEN exist in cookie this Security Context will be created.
        /// </summary>
        /// <param name="contextConfig">is the configuration to be used.</param>
        /// <param name="httpRequest">is the http request.</param>
        public LWSSOSecurityContext(LWSSOContextConfig contextConfig, HttpRequest httpRequest)
        : this(contextConfig) 
        {
            _logger.Debug("LWSSOSecurityContext(LWSSOContextConfig, HttpRequest) - start");

            // Only stores the cookie; nothing is parsed or validated until Validate is called.
            _cookie = GetLWSSOCookie(httpRequest);

            _logger.Debug("LWSSOSecurityContext(LWSSOContextConfig, HttpRequest) - end");
        }

        /// <summary>
        /// Builds a Security Context base on context config.
        /// Value LWSSO cookie key is set to <b>LWSSO_COOKIE_KEY</b>.
        /// Protected constructor to be called by the factory.
        /// </summary>
        /// <param name="contextConfig">is the configuration to be used.</param>
        protected internal LWSSOSecurityContext(LWSSOContextConfig contextConfig)
        {
            _logger.Debug("LWSSOSecurityContext(LWSSOContextConfig) - start");
            this._contextConfig = contextConfig;
            // The field is assigned before the null check, but the exception keeps any instance
            // with a null config from being used.
            if (contextConfig == null)
            {
                throw new SecurityContextCreationException("Configuration is not set. Can not instantiate LWSSOSecurityContext.");
            }

            _tokenName = LWSSO_COOKIE_KEY;
            // New contexts carry the current version, so tokens they create pass the version check
            // on read.
            _tokenVersion = LWSSO_TOKEN_VERSION;

            _logger.Debug("LWSSOSecurityContext(LWSSOContextConfig) - end");
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Returns cookie issuer URLs and Domains.
        /// </summary>
        public string CookieIssuer
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the LWSSO-cookies' Domain.
        /// </summary>
        public string Domain
        {
            get;
            private set;
        }

        /// <summary>
        /// Set only by CheckTokenExpiration when the token has not yet expired; it stays zero
        /// otherwise.
        /// </summary>
        private TimeSpan TimePassedFromTokenCreation
        {
            get { return _timePassedFromTokenCreation; }
        }
        #endregion Properties

        /// <summary>
        /// Creates the LWSSO token to be used as a cookie.
        /// </summary>
        /// <param name="userName">The name of the user - this is used only when creating a new token.</param>
        /// <returns>Returns token that can be used as a cookie or null if token cannot be created.</returns>
        public String CreateToken(String userName)
        {
            _logger.Debug("CreateToken(userName) - start");

            // Cleared first so that a failed build or encryption returns null instead of an older
            // token.
            _token = null;

            // Resets the creation time to now and the expiration from config, so every new token
            // restarts its lifetime.
            InitToken();

            // An empty userName keeps the user name already stored in the security context data.
            String tokenCandidate = BuildToken(userName);

            String encryptedValue = null;
            if (!string.IsNullOrEmpty(tokenCandidate))
            {
                {
                    LWCrypto encryptor = _contextConfig.Encryptor;
                    try
                    {
                        // Without an encryptor no token is produced; the null result is returned
                        // and only a warning is logged.
                        if (null != encryptor)
                        {
                            _logger.Debug(() => "encrypt Token [" + tokenCandidate + "] with encryptor [" + encryptor + "] from contextConfig [" + this._contextConfig + "].");
                            encryptedValue = encryptor.encrypt(tokenCandidate);
                        }
                        else
                        {
                            encryptedValue = null;
                            _logger.Warn("cannot encrypt _token [" + tokenCandidate + "], encryptor is null.");
                        }
                        // This message is also logged when the encryptor was null and nothing was
                        // encrypted.
                        _logger.Debug(() => "Success to encrypt _token [" + tokenCandidate + "].");
                    }
                    catch (LWCryptoException e)
                    {
                        // A crypto failure is swallowed, leaving encryptedValue null so the caller
                        // gets null.
                        _logger.Warn("cannot encrypt _token [" + tokenCandidate + "] with encryptor [" + encryptor + "], crypto problem.", e);
                    }
                }
            }
            _token = encryptedValue;

            _logger.Debug(()=>"CreateToken(userName) - end.");
            return _token;
        }

        /// <summary>
        /// Get LWSSO credential information in a token.
        /// It will set new token to the object and will return it.
        /// </summary>
        /// <returns>Token that can be used in a user-agent as a cookie or a URL parameter.</returns>
        public override string GetToken()
        {
            _logger.Debug("getToken() - start");

            // Each call creates and encrypts a new token with a fresh creation time, so two calls
            // return different values.
            _token = CreateToken(string.Empty);

            _logger.Debug("getToken() - end.");

            return _token;
        }

        /// <summary>
        /// Called by clients to determine if the cookie contained no authentication information.
        /// When a session is destroyed, clients can send a cookie
        /// with a no-op marker. If this marker is present, this method returns <code>false</code>.
        /// A <code>false</code> response indicates that the token was parsed properly
        /// and contains user credentials but does not mean authentication will succeed.
        /// </summary>
        /// <returns><code>True</code> if the cookie was empty; <code>false</code> otherwise.</returns>
        public bool IsEmptyToken()
        {
            bool empty = false;
            // "NO_COOKIE" is the marker sent after a session ends; it and a missing data part both
            // count as empty.
            if (string.IsNullOrEmpty(_scdToken) || "NO_COOKIE".Equals(_scdToken))
            {
                empty = true;
            }
            return empty;
        }
                
        /// <summary>
        /// Returns a string object representing this Security Context.
        /// </summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            StringBuilder buffer = new StringBuilder(this.GetType().Name);
            
            buffer.Append("@");
            buffer.Append(this.GetHashCode().ToString("X8"));
            
            buffer.Append(" [");
            // BuildToken writes the plain token, user data included, into this string; passing
            // empty keeps the stored user name unchanged.
            buffer.Append(BuildToken(string.Empty));
            buffer.Append("].");

            return buffer.ToString();
        }

        /// <summary>
        /// Checks if the token is validated in a corresponding LWSSO Security Context.
        /// to validate the token is expired time and this token is not modified.
        /// This method called by LWSSO filters for non-Web server applications to validate LWSSO cookie.
        /// </summary>
        /// <param name="token">the token for validation</param>
        /// <returns><code>true</code> if token is validated, otherwise <code>false</code></returns>
        public bool Validate(String token)
        {
            // A null request only affects log text; the expiry is always checked on this path.
            return Validate(null, true, token);
        }

        /// <summary>
        /// Checks if request is validated in a corresponding LWSSO Integrated partner application.
        /// To validate the request cookies should exist and an expired time that is set in the lwsso configuration
        /// should not be passed from last creation of this cookie.
        /// If validated request existing cookie will modified to update an expiration time.
        /// </summary>
        /// <param name="httpRequest">is the http request as received by a partner application.</param>
        /// <param name="httpResponse">is the http response that is forwarded to the client by the partner application.</param>
        /// <returns><code>true</code> if request is validated, otherwise <code>false</code></returns>
        public bool Validate(HttpRequest httpRequest, HttpResponse httpResponse)
        {
            _logger.Debug("validate() - start. RequestInfo is [" + LWSSOInternalUtils.GetRequestInfo4Log(httpRequest) + "].");

            bool isValid = Validate(httpRequest, httpResponse, true);

            _logger.Debug("validate() - end. Ret [" + isValid + "].");

            return isValid;
        }

        /// <summary>
        /// Checks if request is validated in a corresponding LWSSO Integrated partner application.
        /// To validate the request cookies should exist. The expired time is checking only if <code>checkExpiration</code> is true.
        /// If validated request existing cookie will modified to update an expiration time.
        /// Usually this method is called by another methods of this class because the cookie is modified.
        /// </summary>
        /// <param name="httpRequest">is the http request as received by a partner application.</param>
        /// <param name="httpResponse">is the http response that is forwarded to the client by the partner application.</param>
        /// <param name="checkExpiration">check or not a passed time from start of the LWSSO cookie.</param>
        /// <returns><code>true</code> if request is validated, otherwise <code>false</code></returns>
        public bool Validate(HttpRequest httpRequest, HttpResponse httpResponse, bool checkExpiration)
        {
            _logger.Debug("validate() - start. RequestInfo is [" + LWSSOInternalUtils.GetRequestInfo4Log(httpRequest) + "].");

            // A missing cookie gives a null value, which Validate treats as not valid.
            HttpCookie lwssoCookie = GetLWSSOCookie(httpRequest);

            String tokenValue = LWSSOInternalUtils.GetCookieValue(lwssoCookie);
            return Validate(httpRequest, checkExpiration, tokenValue);
        }

        /// <summary>
        /// Include in full token for all securityContexData.
        /// Before building of LWSSO cookie is required that securityContexData will be set to handler.
        /// </summary>
        /// <param name="userName">user name that will added to SecurityContextData.</param>
        /// <returns>full encrypted token content or empty string</returns>
        private String BuildToken(String userName)
        {
            String buffer = null;
            StringBuilder tokenBuilder = new StringBuilder();

            if (!String.IsNullOrEmpty(userName))
            {
                // This changes the stored context data, not only the token text.
                _securityContextData.UserName = userName;
            }

            String scdToken = _securityContextData.GetToken();
            if (scdToken != null)
            {
                // The NO_COOKIE marker is sent without the "lwt" part, so that marker token
                // carries no creation time or expiry.
                if (!scdToken.Equals("sdt=NO_COOKIE"))
                {
                    String lwssoToken = CalculateLWSSOToken();
                    if (lwssoToken != null)
                    {
                        tokenBuilder.Append(LWSSO_TOKEN);
                        tokenBuilder.Append("=");
                        tokenBuilder.Append(lwssoToken);
                        // '>' separates the "lwt" part from the "sdt" part; ParseToken splits on
                        // the same character.
                        tokenBuilder.Append(DIFFERENT_TOKEN_DELIMITER);
                    }
                }
                // The "sdt" part is always last and holds the data token as returned by GetToken.
                tokenBuilder.Append("sdt");
                tokenBuilder.Append("=");
                tokenBuilder.Append(scdToken);
            }
            if (tokenBuilder.Length > 0)
            {
                buffer = tokenBuilder.ToString();
            }

            return buffer;
        }

        /// <summary>
        /// Calculates value of LWSSO token.
        /// </summary>
        /// <returns>URL encoded LWSSO token.</returns>
        private String CalculateLWSSOToken()
        {
            String tokenContent = null;
            StringBuilder tokenBuilder = new StringBuilder();

            // Parts are joined with '&' and read back by CreateLWSSOFromToken by prefix, so their
            // order does not matter on read.
            tokenBuilder.Append(CREATION_TIME);
            tokenBuilder.Append("=");
            tokenBuilder.Append(_creationTime);
            tokenBuilder.Append('&');

            tokenBuilder.Append(LWSSO_TOKEN_VERSION_NAME);
            tokenBuilder.Append("=");
            tokenBuilder.Append(_tokenVersion);
            tokenBuilder.Append('&');

            tokenBuilder.Append(LWSSO_TOKEN_DOMAIN);
            tokenBuilder.Append("=");
            // A null Domain is written as an empty value, e.g. "dmn=".
            tokenBuilder.Append(Domain);
            tokenBuilder.Append('&');

            tokenBuilder.Append(LWSSO_TOKEN_EXPIRATION);
            tokenBuilder.Append("=");
            // Expiration is in minutes; 0 means the token never expires in CheckTokenExpiration.
            tokenBuilder.Append(_expiration);

            // The issuer is written only when set, so "c_i" may be missing from the token.
            if (CookieIssuer != null)
            {
                tokenBuilder.Append('&');
                tokenBuilder.Append(COOKIE_ISSUER);
                tokenBuilder.Append("=");
                tokenBuilder.Append(CookieIssuer);
            }

            // This is always true since the parts above are always appended; the null return is
            // never reached.
            if (tokenBuilder.Length > 0)
            {
                tokenContent = tokenBuilder.ToString();
            }

            return tokenContent;
        }

        /// <summary>
        /// Checks time of LWSSO cookie expiration.
        /// </summary>
        /// <returns><code>true</code> if expiration is valid, otherwise <code>false</code></returns>
        private bool CheckTokenExpiration()
        {
            _logger.Debug("checkTokenExpirationAntRecreate() - start.");

            Boolean returnValue = false;

            int expiration = this._expiration;
            // An expiration of zero disables the deadline and leaves the elapsed time at zero.
            if (expiration == 0)
            {
                _logger.Debug("Token expiration time is unlimited");
                returnValue = true;
            }
            else
            {
                // _creationTime is in milliseconds, UTC, as set by InitToken or read from the
                // token.
                DateTime creationTime = Utilities.MillisToDate(this._creationTime);
                
                //deadlineTime is the creation time of the token + expiration time.
                //This is the time beyond which the token is denied
                //all times are measured with respect to UTC
                DateTime deadlineTime = creationTime.AddMinutes(this._expiration);
                // Example: created at 10:00 with expiration 60 gives a deadline of 11:00.
                long deadlineTimeInMillis = Utilities.ToMillis(deadlineTime);

                //replacementTime is the creation time of the token plus
                //1/20 of the expiration time
                int NUM_BUCKETS = 20;
                int SECONDS_PER_MINUTE = 60;
                // Integer arithmetic: 60 minutes gives 60*60/20 = 180 seconds; 1 minute gives 3
                // seconds. This value is only logged here.
                int tokenReplacementInSeconds = this._expiration * SECONDS_PER_MINUTE / NUM_BUCKETS;

                DateTime replacementTime = creationTime.AddSeconds(tokenReplacementInSeconds);
                long replacementTimeInMillis = Utilities.ToMillis(replacementTime);

                //'current time' is the time right now
                DateTime currentTime = DateTime.UtcNow;
                // The current time is UTC, like the creation time, so both are compared on the
                // same scale.
                long currentTimeInMillis = Utilities.ToMillis(currentTime);

                _logger.Debug("currentTime [" + DateTime.UtcNow + "], " + "creationTokenTime [" + Utilities.MillisToDate(_creationTime) + "], " + "replaceTokenTime [" + Utilities.MillisToDate(replacementTimeInMillis) + "], " + "deadlineTime [" + Utilities.MillisToDate(deadlineTimeInMillis) + "], " + "expiration in Minutes [" + this._expiration + "]. ");

                // A token exactly at its deadline is still accepted; only a later time counts as
                // expired.
                if (currentTimeInMillis > deadlineTimeInMillis)
                {//token expired
                    if (this._cookie != null)
                    {
                        _logger.Warn("Token is expired. Token should not be recreated.");
                        // Dropping the cookie makes a later Validate treat the same token as new
                        // and parse it again.
                        this._cookie = null;
                    }
                    returnValue = false;
                }
                else
                {
                    // The elapsed time is kept for ShouldExtendToken; on expiry it keeps its older
                    // value.
                    this._timePassedFromTokenCreation = currentTime - creationTime; // should result in a TimeSpan
                    returnValue = true;
                }
            }
            _logger.Debug("checkTokenExpirationAntRecreate() - end. Ret [" + returnValue + "].");
            return returnValue;
        }

        /// <summary>
        /// Sets parameters that are stored in LWSSO token to members.
        /// </summary>
        /// <param name="token">is token content that is encoded with LWEncoding workspace.</param>
        private void CreateLWSSOFromToken(String token)
        {
            // No check for a missing '=': a part equal to its bare name makes Substring throw, and
            // bad numbers make Parse throw a FormatException.
            String[] parts = token.Split('&');
            foreach (String part in parts)
            {
                // "c_i" does not start with any other part name, so the order of these prefix
                // checks does not mix up parts.
                if (part.StartsWith(CREATION_TIME))
                {
                    String creaTimeString = part.Substring(CREATION_TIME.Length + "=".Length);
                    _creationTime = Int64.Parse(creaTimeString);
                }
                else if (part.StartsWith(LWSSO_TOKEN_VERSION_NAME))
                {
                    _tokenVersion = part.Substring(LWSSO_TOKEN_VERSION_NAME.Length + "=".Length);
                }
                else if (part.StartsWith(LWSSO_TOKEN_DOMAIN))
                {
                    Domain = part.Substring(LWSSO_TOKEN_DOMAIN.Length + "=".Length);
                }
                else if (part.StartsWith(COOKIE_ISSUER))
                {
                    CookieIssuer = part.Substring(COOKIE_ISSUER.Length + "=".Length);
                }
                else if (part.StartsWith(LWSSO_TOKEN_EXPIRATION))
                {
                    String expirationString = part.Substring(LWSSO_TOKEN_EXPIRATION.Length + "=".Length);
                    // Sets the lifetime in minutes read from the token, which overrides the one
                    // from config.
                    int expiration = int.Parse(expirationString);
                    _expiration = expiration;
                }
            }

            // A default issuer is set so that a token with no "c_i" part gets "NO_COOKIE_ISSUER"
            // when it is built again.
            if (CookieIssuer == null)
            {
                CookieIssuer = "NO_COOKIE_ISSUER";
            }
        }

        /// <summary>
        /// returns LWSSO cookie from the request.
        /// If such cookie does not exist, the method returns <code>null.</code>
        /// </summary>
        /// <param name="httpRequest">that includes cookies.</param>
        /// <returns>lwsso cookie or <code>null.</code></returns>
        private static HttpCookie GetLWSSOCookie(HttpRequest httpRequest)
        {
            _logger.Debug("getLWSSOCookie(HttpRequest) - start");

            HttpCookie returnCookie = null;

            // httpRequest is used without a null check, so a null request throws here.
            HttpCookieCollection cookies = httpRequest.Cookies;
            if (cookies != null && cookies.Count != 0)
            {
                _logger.Debug("Found [" + cookies.Count + "] cookies.");
                // Check through the cookies for a custom one
                for (int i = 0; i < cookies.Count; i++)
                {
                    String name = cookies[i].Name;
                    if (_logger.IsDebugEnabled())
                    {
                        _logger.Debug("cookie [" + i + "] has name [" + name + "]");
                    }

                    // If the cookie contains the LWSSO name, return it
                    if (name.IndexOf(LWSSO_COOKIE_KEY) >= 0)
                    {
                        returnCookie = cookies[i];
                        if (_logger.IsDebugEnabled())
                        {
                            String domain = cookies[i].Domain;
                            DateTime maxAge = cookies[i].Expires;
                            _logger.Debug("Found LWSSO cookie in the request with " + "domain [" + domain + "] and MaxAge [" + maxAge + "]. " + "RequestInfo is [" + LWSSOInternalUtils.GetRequestInfo4Log(httpRequest) + "].");
                        }
                    }
                }
            }

            _logger.Debug("getLWSSOCookie(HttpRequest) - end. Ret [" + returnCookie + "].");

            return returnCookie;
        }

        /// <summary>
        /// Method initializes all needed fields for generate token at server side.
        /// Auto-generate creation time of LWSSO session 
        /// and gets context config to use it by token generation methods.
        /// </summary>
        private void InitToken()
        {
            _logger.Debug("initToken() - start");
            // Creation time in UTC milliseconds; CheckTokenExpiration reads it back the same way.
            _creationTime = Utilities.ToMillis(DateTime.UtcNow);
            // The lifetime comes from config in minutes; 0 makes new tokens never expire.
            this._expiration = _contextConfig.ExpirationPeriod;

            _logger.Debug(() => "initToken() - end");
        }

        /// <summary>
        /// Method parses token to set values to members.
        /// </summary>
        /// <param name="cookieValue">received from client LWSSO cookie.</param>
        /// <returns>true if parsing is successfully completed</returns>
        private bool ParseToken(String cookieValue)
        {
            Boolean isParsed = false;

            String decryptedText = null;
            // The NO_COOKIE marker travels unencrypted, so it is used as plain text without
            // decrypting.
            if (!"sdt=NO_COOKIE".Equals(cookieValue))
            {
                {
                    LWCrypto decryptor = _contextConfig.Decryptor;
                    try
                    {
                        if (decryptor != null)
                        {
                            _logger.Debug(()=> "decrypt cookie value " + "with Decryptor [" + decryptor + "] from contextConfig [" + this._contextConfig + "].");
                            decryptedText = decryptor.decrypt(cookieValue);
                            _logger.Debug(()=>  "Success to decrypt cookie value to [" + decryptedText + "].");
                        }
                        else
                        {
                            decryptedText = null;
                            _logger.Warn("cannot decrypt from token. decryptor is null.");
                        }
                    }
                    catch (LWCryptoException e)
                    {
                        _logger.Warn("cannot decrypt from token. Decryptor [" + decryptor + "]. Crypto problem.", e);
                    }
                }
            }
            else
            {
                decryptedText = cookieValue;
            }
            if (decryptedText != null)
            {
                _logger.Debug(()=>"Build tokens from decryptedText [" + decryptedText + "].");
                Boolean isLWSSOTokenValid = false;
                Boolean isSCDTokenValid = false;

                // A marker token "sdt=NO_COOKIE" has no "lwt" part, so it fails here and is
                // returned as not parsed.
                String[] parts = decryptedText.Split(DIFFERENT_TOKEN_DELIMITER);
                foreach (String part in parts)
                {
                    // Checked before "sdt"; a part that starts with neither name is ignored.
                    if (part.StartsWith(LWSSO_TOKEN))
                    {
                        // Parsing fills the creation time, version, domain and expiration, which
                        // overwrite the values from the constructor.
                        _lwssoToken = part.Substring(LWSSO_TOKEN.Length + "=".Length);
                        CreateLWSSOFromToken(_lwssoToken);
                        isLWSSOTokenValid = true;
                    }
                    else if (part.StartsWith("sdt"))
                    {
                        _scdToken = part.Substring("sdt".Length + "=".Length);
                        isSCDTokenValid = true;
                    }
                }

                // Both parts must be present; a token with only one of them is rejected.
                if (isLWSSOTokenValid && isSCDTokenValid == true)
                {
                    isParsed = true;
                }
                else
                {
                    _logger.Warn("cannot parse decryptedText [" + decryptedText + "].");
                }
            }

            return isParsed;
        }

        /// <summary>
        /// Checks if received token is validated in a corresponding LWSSO Security Context.
        /// To validate the token should be not null, expired time should not pass from creation of this token and not modified, if toke is not created here.
        /// </summary>
        /// <param name="httpRequest">is the HttpRequest to get a URL that is used in log messages in case of failure.</param>
        /// <param name="checkExpiration">flag that indicates if expiration of token should be check or not.</param>
        /// <param name="token">to validate</param>
        /// <returns><code>true</code> if token is validated, otherwise <code>false</code></returns>
        private bool Validate(HttpRequest httpRequest, bool checkExpiration, String token)
        {
            bool valid = false;

            if (!String.IsNullOrEmpty(token))
            {
                // A context validated before is checked again only when the same cookie value
                // comes in, which skips decrypting it again.
                if (_validated)
                {
                    _logger.Debug("Security Context already validated.");

                    // _cookie is set only by the HttpRequest constructor, so contexts built any
                    // other way always parse the token again.
                    if (_cookie != null && token.Equals(_cookie.Value))
                    {
                        _logger.Debug("Cookie token is same as Security Context token");

                        valid = checkExpiration ? this.CheckTokenExpiration() : true;
                    }
                    else
                    {
                        _logger.Debug("Cookie token is different from a Security Context token. Validate new token.");
                        _validated = false;
                    }
                }

                // Also reached right after the check above cleared _validated, so a changed token
                // is fully parsed.
                if (!_validated)
                {//this means either a) we just created the Security Context from a token (no need to validate even if "_validated" is false) or b) that a Security Context was validated but then the cookie was changed (we need to check it is a valid LWSSO cookie)

                    _logger.Debug("Security Context was not validated, so validate it now.");

                    if (ParseToken(token))
                    {
                        if (!IsEmptyToken())
                        {
                            if ((_tokenVersion != null) && _tokenVersion.Equals(LWSSO_TOKEN_VERSION))
                            {
                                _logger.Debug("Token version is [" + _tokenVersion + "] and should be [" + LWSSO_TOKEN_VERSION + "]. Create SecurityContextData from token [" + _scdToken + "].");

                                try
                                {
                                    // The data is replaced before the expiry check, so an expired
                                    // token leaves the NO_COOKIE data set below, not the user's
                                    // data.
                                    _securityContextData = new SecurityContextData(_scdToken);
                                    valid = true;
                                    // Skipping the expiry check accepts any token that decrypts
                                    // and has the right version.
                                    bool tokenExpired = checkExpiration ? !this.CheckTokenExpiration() : false;
                                    if (tokenExpired)
                                    {
                                        _logger.Warn("validation cannot be performed, Token is expired. RequestInfo is [" + LWSSOInternalUtils.GetRequestInfo4Log(httpRequest) + "].");
                                        this._securityContextData = new SecurityContextData("NO_COOKIE");
                                        valid = false;
                                    }
                                }
                                catch (SecurityContextDataCreationException e)
                                {
                                    _logger.Warn("validation cannot be performed, cannot create SecurityContextData from token. RequestInfo is [" + LWSSOInternalUtils.GetRequestInfo4Log(httpRequest) + "].", e);
                                }
                            }
                            else
                            {
                                _logger.Warn("Validation cannot be performed. Token version is [" + _tokenVersion + "] and should be [" + LWSSO_TOKEN_VERSION + "]. RequestInfo is [" + LWSSOInternalUtils.GetRequestInfo4Log(httpRequest) + "].");
                            }
                        }
                        else
                        {
                            _logger.Debug("validation should not be performed, received token is NO_COOKIE");
                        }
                    }
                    else
                    {
                        _logger.Warn("validation cannot be performed, cannot parse token. RequestInfo is [" + LWSSOInternalUtils.GetRequestInfo4Log(httpRequest) + "].");
                    }
                }

                // The result is stored so that the next call with the same cookie can take the
                // short path above.
                _validated = valid;
            }
            else
            {
                // A null or empty token leaves _validated and the stored data unchanged.
                _logger.Info("validation should not be performed, LWSSO cookie value is empty. RequestInfo is [" + LWSSOInternalUtils.GetRequestInfo4Log(httpRequest) + "].");
            }

            _logger.Debug("validate() - end. Ret [" + valid + "].");

            return valid;
        }

        /// <summary>
        /// Decides whether the token should be extended.
        /// The token will be extended if it would expire at within the time given by the timeForTokenRenewalInMinutes parameter.
        /// </summary>
        /// <param name="token">The LWSSO token.</param>
        /// <param name="timeForTokenRenewalInMinutes">Time in minutes before token expiration at which point the token would be extended (usually about 7 minutes).</param>
        /// <returns>True if the token should be extended.</returns>
        public bool ShouldExtendToken(String token, int timeForTokenRenewalInMinutes)
        {
            // Negative windows are rejected before validating, so the context state is not
            // changed.
            if (timeForTokenRenewalInMinutes < 0)
            {
                _logger.Error(String.Format("Invalid negative value for timeForTokenRenewalInMinutes: {0}. Token will not be extended", timeForTokenRenewalInMinutes));
                return false;
            }

            // This fills _expiration and the elapsed time from the token; extension is only
            // decided for a valid token that has not expired.
            var valid = this.Validate(token);
            if (!valid)
            {
                return false;
            }

            // A window longer than the lifetime is refused; with expiration 0 any positive window
            // is refused.
            if (timeForTokenRenewalInMinutes > this._expiration)
            {
                _logger.Error(String.Format("Invalid value for timeForTokenRenewalInMinutes: {0}. Token will not be extended", timeForTokenRenewalInMinutes));
                return false;
            }

            int timeForTokenRenewalInSeconds = timeForTokenRenewalInMinutes * 60;

            // Example: 7 minutes gives 420 seconds, so a token with less than 7 minutes left
            // before its deadline should be extended.
            double remainingSeconds = this._expiration * 60 - TimePassedFromTokenCreation.TotalSeconds;
            if (remainingSeconds < timeForTokenRenewalInSeconds)
            {
                return true;
            }

            return false;
        }

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(LWSSOSecurityContext));
    }
}
