/*
 * Kinds of result data; IReporter.ReportEndOperation keys its result dictionary by these.
 */
namespace IXVEVO.PC.PAL.Model
{
    public enum ResultDataType
    {
        Traffic,
        Configuration,
        Metadata,
        Monitors,
        Diagnostics,
        Topology,
        File,
        Locations,
        Sessions
    }
}
