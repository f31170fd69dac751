/*
 * Defines the string constants used for token and cookie handling; two of them are built by
 * concatenating the shared prefix, so changing that prefix changes both.
 */
namespace IXVEVO.PC.Security.LWSSO
{
    public class Constants
    {
        public const string EQUALS = "=";
        public const string LWSSO_MDSSO_GET_SECURITY_TOKEN_4_URL = LWSSO_MDSSO_PREFIX + "_NRM";
        public const string LWSSO_MDSSO_PREFIX = "LWMDSSO";
        public const string LWSSO_NO_COOKIE_ISSUER = "NO_COOKIE_ISSUER";
        public const string LWSSO_OTA_TOKEN_PREFIX = LWSSO_MDSSO_PREFIX + "_NRM" + EQUALS;
    }
}
