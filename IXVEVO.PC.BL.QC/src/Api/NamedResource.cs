namespace IXVEVO.PC.BL.QC.Api
{
    using IXVEVO.PC.BL.Api;
    using IXVEVO.PC.Rest;

    /// <summary>
    /// All ALM resources suffixed by id and has name
    /// </summary>
    public abstract class NamedResource : IdResource, INamedEntity
    {
        /// <summary>
        /// initialized suffix to named rest resource
        /// </summary>
        /// <param name="suffix">the rest path to these resources</param>
        protected NamedResource(string suffix) : base(suffix)
        {
        }

        #region INamedEntity Members

        /// <summary>
        /// Name of the resource.
        /// </summary>
        public abstract string Name { get; set; }

        #endregion
    }
}
