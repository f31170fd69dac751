/*
 * Type name string for PAL reports.
 */
namespace IXVEVO.PC.BL.PAL
{
    public static class PALReportConsts
    {
        public const string PAL_REPORT_TYPE = "PALReport";
    }
}
