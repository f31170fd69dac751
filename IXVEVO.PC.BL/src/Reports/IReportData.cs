namespace IXVEVO.PC.BL.Reports
{
    // Enriched interfaces of base report data entity
    //
    public interface IReportData
    {
        string FilterXml { get; set; }
        string ReportId { get; set; }
    }
}
