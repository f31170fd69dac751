namespace IXVEVO.PC.BL.Commands
{
    /// <summary>
    /// Represents a site param from the REST.
    /// </summary>
    public interface IGetSiteParam
    {
        /// <summary>
        /// Gets or sets the parameter name.
        /// </summary>
        /// <value>
        /// The parameter name.
        /// </value>
        string Param { get; set; }
    }
}
