using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Security.SSO
{
    /// <summary>
    /// Validates the LWSSO token of an incoming request or message.
    /// </summary>
    public static class SSOInspectionUtils
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(SSOInspectionUtils));

        /// <summary>
        /// True when the token is a valid, unexpired LWSSO token; userName is then its user.
        /// The key names the request or operation for the log.
        /// </summary>
        public static bool ValidateAuthenticationToken(string token, string key, out string userName)
        {
            userName = null;
            if (string.IsNullOrEmpty(token))
            {
                _logger.Debug(() => string.Format("No authentication token for {0}", key));
                return false;
            }

            string user;
            bool valid = SSOWrapper.Instance.Validate(token, out user);
            if (valid)
            {
                userName = user;
            }
            _logger.Debug(() => string.Format("Authentication token for {0} is {1}", key, valid ? "valid" : "not valid"));
            return valid;
        }
    }
}
