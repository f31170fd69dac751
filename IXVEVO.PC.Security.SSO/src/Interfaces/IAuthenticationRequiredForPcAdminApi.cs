namespace IXVEVO.PC.Security.SSO.Interfaces
{
    /// <summary>
    /// Marks an HTTP handler of the admin site's REST API, gated by SSOHttpAdminModule.
    /// </summary>
    public interface IAuthenticationRequiredForPcAdminApi
    {
    }
}
