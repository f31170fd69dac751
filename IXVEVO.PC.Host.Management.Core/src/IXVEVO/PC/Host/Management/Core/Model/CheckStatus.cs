namespace IXVEVO.PC.Host.Management.Core.Model
{
    /// <summary>
    /// The status of a host check; <see cref="BaseCheck.StatusString"/> gives its text.
    /// </summary>
    public enum CheckStatus
    {
        NotSet,
        Passed,
        Failed,
        Warning,
        Error,
        Disabled
    }
}
