using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Locations
{
    /// <summary>
    /// Represents a location from the REST.
    /// </summary>
    public interface ILocation : INamedEntity
    {
        /// <summary>
        /// Gets or sets the comments.
        /// </summary>
        /// <value>
        /// The comments.
        /// </value>
        string Comments
        {
            // Free-form comments on the location.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the location is over firewall.
        /// </summary>
        /// <value>true if location is behind firewall, otherwise false</value>
        string IsOverFireWall
        {
            // A string despite its true/false meaning, so callers compare text rather than test a
            // bool.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The location description.
        /// </value>
        string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Cloud provider.
        /// </summary>
        /// <value>
        /// The Cloud provider.
        /// </value>
        string CloudProvider
        {
            // The cloud properties are for cloud-backed locations and may be empty for others.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Cloud provider location id.
        /// </summary>
        /// <value>
        /// The Cloud provider location id.
        /// </value>
        string CloudProviderLocationId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the cloud location type.
        /// </summary>
        /// <value>
        /// The cloud location type.
        /// </value>
        string CloudLocationType
        {
            get;
            set;
        }
    }
}
