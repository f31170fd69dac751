/*
 * Constant key strings for a report item ID and a fatal flag.
 */
using System;

namespace IXVEVO.PC.PAL.Model.Exceptions
{
    public static class DataKey
    {
        public const String REPORT_ITEM_ID = "ReportItemID";
        public const String IS_FATAL = "IsFatal";
    }
}
