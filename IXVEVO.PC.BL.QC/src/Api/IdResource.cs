namespace IXVEVO.PC.BL.QC.Api
{
    using IXVEVO.PC.Rest;
    using IXVEVO.PC.Rest.SerializationAttributes;

    /// <summary>
    /// All ALM resources suffixed by id.
    /// </summary>
    public class IdResource : Resource
    {
        /// <summary>
        /// Name of the field in the rest path that is the name of the ALM resource.
        /// </summary>
        public const string Id = "id";

        /// <summary>
        /// overriden only in inherited constructors.
        /// </summary>
        /// <param name="suffix">the rest path to these resources</param>
        protected IdResource(string suffix) : base(suffix)
        {
        }

        /// <summary>
        /// Id of Resource.
        /// </summary>
        [ReadOnlyProperty]
        [FieldName(IdResource.Id)]
        public int ID { get; set; }
     }
}
