/*
 * Maps a named location entity, including cloud provider details. LocationBL exposes it with the
 * "locations" collection name and adds no operations of its own.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locations;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.Locations
{
    public class Location : Api.NamedResource, ILocation
    {
        public Location() : base("Location")
        {
        }

        [FieldName("name")]
        public override string Name { get; set; }

        /// <summary>
        /// The ofw field is kept as a raw string rather than a bool, so callers interpret its text
        /// themselves.
        /// </summary>
        [FieldName("ofw")]
        public string IsOverFireWall { get; set; }

        [FieldName("comments")]
        public string Comments { get; set; }

        [FieldName("description")]
        public string Description { get; set; }

        [FieldName("cloud-provider")]
        public string CloudProvider { get; set; }

        [FieldName("provider-location-id")]
        public string CloudProviderLocationId { get; set; }

        [FieldName("location-type")]
        public string CloudLocationType { get; set; }
    }

    public class LocationBL : Api.EntityBL<ILocation, Location>, ILocationBL
    {
        public LocationBL() : base("locations")
        {
        }
    }
}
