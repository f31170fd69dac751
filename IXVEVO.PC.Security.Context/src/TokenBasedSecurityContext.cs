using System;

namespace IXVEVO.PC.Security.Context
{
    /// <summary>
    /// A subclass security context specific to Token.
    /// </summary>
    /// <seealso cref="SecurityContext"/>
    public class TokenBasedSecurityContext : BaseSecurityContext
    {
        /// <summary>
        /// The SecurityContext Token. This member should be set to a value with the call to the constructor.
        /// </summary>
        protected string _token;

        /// <summary>
        /// name of token.
        /// </summary>
        protected string _tokenName;

        /// <summary>
        /// Name of the SecurityContext Token. Implementations must ensure this value is always set.
        /// </summary>
        /// <returns></returns>
        public virtual String TokenName
        {
            // Subclasses set _tokenName in their constructors; this base class never assigns it.
            get { return _tokenName; }
        }

        /// <summary>
        /// Returns the SecurityContext Token.
        /// </summary>
        /// <returns>the SecurityContext Token. It should never be <b>null</b></returns>
        public virtual string GetToken()
        {
            // Returns the stored field as is; LWSSOSecurityContext overrides this to build a new
            // token on every call.
            return _token;
        }
    }
}
