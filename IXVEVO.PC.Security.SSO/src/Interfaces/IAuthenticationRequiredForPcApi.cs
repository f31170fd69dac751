namespace IXVEVO.PC.Security.SSO.Interfaces
{
    /// <summary>
    /// Marks an HTTP handler of the PC REST API: the SSO module takes its context from the
    /// LWSSO_COOKIE_KEY and QCSession cookies and answers 401 when it has none.
    /// </summary>
    public interface IAuthenticationRequiredForPcApi
    {
    }
}
