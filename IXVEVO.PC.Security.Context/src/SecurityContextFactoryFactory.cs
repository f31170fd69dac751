/*
 * Exposes the internal singleton factory through the public interface.
 */
namespace IXVEVO.PC.Security.Context
{
	public class SecurityContextFactoryFactory
	{
		public static ISecurityContextFactory GetSecurityContextFactory()
		{
			return SecurityContextFactory.Instance;
		}
	}
}
