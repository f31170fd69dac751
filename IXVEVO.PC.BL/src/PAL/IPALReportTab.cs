using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.PAL
{
    // Enriched interfaces of base PAL report tab entity
    //
    public interface IPALReportTab : IEntity
    {
        int ReportID { get; set; }

        /// <summary>
        /// Name has no setter, so a tab cannot be renamed through this interface.
        /// </summary>
        string Name { get;}

        string XML { get; set; }

        int TabIndex { get; set; }
    }
}
