namespace IXVEVO.PC.BL.QC.Resources
{
    using IXVEVO.LT.Logger;
    using IXVEVO.PC.BL.Api;
    using IXVEVO.PC.BL.QC.Api;
    using IXVEVO.PC.BL.Resources;
    using IXVEVO.PC.BL.Versions;
    using IXVEVO.PC.Common.Exceptions;
    using IXVEVO.PC.Rest;

    /// <summary>
    /// basic implementation of BL for ALM resource type
    /// </summary>
    /// <typeparam name="TResource"></typeparam>
    public class ResourceBL<TEntityResource, TResource> : EntityBL<TEntityResource, TResource>,
                                                     IResourceBL<TEntityResource>
        where TEntityResource : class, IResource
        where TResource : Resources.Resource, TEntityResource, new()
    {
        /// <summary>
        /// Entity name in singular form, next to the plural collection path used by the
        /// constructor.
        /// </summary>
        internal const string ENTITY_NAME = "resource";
        /// <summary>
        /// Plural REST collection path passed to the base service for all resource types.
        /// </summary>
        internal const string RESOURCES_TYPE = "resources";

        /// <summary>
        /// constructor to be used in derived classes to invoke the specific type of ALM resource type
        /// </summary>
        public ResourceBL()
            : base(RESOURCES_TYPE)
        {
        }
    }
}
