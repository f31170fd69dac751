/*
 * Declares a token-based context subclass that holds a logger and the "access_token" cookie key
 * constant but adds no behavior.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.Security.LWSSO;

namespace IXVEVO.PC.Security.Context
{
	public class SSOSecurityContext : TokenBasedSecurityContext
	{
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(SSOSecurityContext));

		public const string SSO_COOKIE_KEY = "access_token";

		public SSOSecurityContext()
		{
		}
	}
}
