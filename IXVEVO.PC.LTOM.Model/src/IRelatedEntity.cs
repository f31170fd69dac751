using System.Xml.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    [XmlRoot("IRelatedEntity")]
    public interface IRelatedEntity : IBasicProperties
    {
        /// <summary>
        /// Gets or sets the unique order identifier.
        /// </summary>
        /// <value>
        /// The unique order identifier.
        /// </value>
        int UniqueOrderID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the related record exists.
        /// </summary>
        /// <value>
        /// <c>true</c> if exists; otherwise, <c>false</c>.
        /// </value>
        bool Exists { get; set; }
    }
}
