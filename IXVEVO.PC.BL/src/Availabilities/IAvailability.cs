using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Availabilities
{
    /// <summary>
    /// Availability business logic
    /// </summary>
    public interface IAvailability : IEntity
    {
        /// <summary>
        /// Gets/Sets the SearchDurationty
        /// </summary>
        int SearchDuration { get; set; }

        /// <summary>
        /// Gets/Sets the Start Time
        /// </summary>
        string StartTime { get; set; }

        /// <summary>
        /// Gets/Sets the Search duration
        /// </summary>
        int Granularity { get; set; }

        /// <summary>
        /// Gets/Sets the topology
        /// </summary>
        System.Xml.Linq.XDocument Resevation { get; set; }

        /// <summary>
        /// Gets/Sets the Demand
        /// </summary>
        System.Xml.Linq.XDocument Demand { get; set; }

        /// <summary>
        /// Gets/Sets the EnvConfiguration
        /// </summary>
        System.Xml.Linq.XDocument EnvConfiguration { get; set; }

        /// <summary>
        /// Gets/Sets the AvailabilityConflicts
        /// </summary>
        System.Xml.Linq.XDocument AvailabilityConflicts { get; set; }
    }
}
