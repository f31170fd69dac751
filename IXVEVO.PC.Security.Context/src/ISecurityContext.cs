/*
 * Exposes a security context's user data as read-only SecurityContextData.
 */
namespace IXVEVO.PC.Security.Context
{
	public interface ISecurityContext
	{
		SecurityContextData SecurityContextData
		{
			get;
		}
	}
}
