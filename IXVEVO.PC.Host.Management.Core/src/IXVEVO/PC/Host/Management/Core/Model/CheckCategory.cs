namespace IXVEVO.PC.Host.Management.Core.Model
{
    /// <summary>
    /// The category of a host check; <see cref="BaseCheck.CategoryString"/> gives its text.
    /// </summary>
    public enum CheckCategory
    {
        Software,
        Configuration,
        Installation,
        Hardware,
        Performance,
        NetworkOut,
        NetworkIn
    }
}
