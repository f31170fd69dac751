using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.AD
{
    // Enriched interfaces of base analysis dashboard reference entity
    //
    public interface IAnalysisDashboardObject : IEntity
    {
        /// <summary>
        /// Guid is kept as a string here, so callers compare and store it as text rather than as a
        /// System.Guid.
        /// </summary>
        string Guid { get; set; }

        int RelatedEntityId { get; set; }

        int FilterChartId { get; set; }
    }
}
