using System;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.PAL.Model
{
   /// <summary>
   /// Data structure to store report-related data as ReportName/ReportTitle, reportType and, context ids that this report was computed for.
   /// ReportType are all global variables, defined only once. ReportName is built for all local scenario reports when needed. 
   /// So the same report could have several ReportItemInfo entries (for results of different scenarios) stored in the report/report result list.
   /// </summary>
   [Serializable]
   public class ReportItemInfo
   {
      #region Constructors

      /// <summary>
      /// ReportItemId is not set here and stays 0 until assigned.
      /// </summary>
      public ReportItemInfo(DataType reportDataType, int contextId, 
         DateTime fromTimeFullDate, DateTime toTimeFullDate)
      {
         ReportDataType = reportDataType;
         ContextId = contextId;
         FromTimeFullDate = fromTimeFullDate;
         ToTimeFullDate = toTimeFullDate;

         //if report type is FromTimeFirstToLatest, the whole time range should be used to generate report.
         if (reportDataType == DataType.FromTimeFirstToLatest)
         {
            IsWholeTimeRange = true;
         }
      }

      #endregion


      #region Instance properties
      public DataType ReportDataType { get; set; }
      public int ReportItemId { get; set; }
      public int ContextId { get; set; }
      public string ContextProject { get; set; }
      public DateTime FromTimeFullDate { get; set; }
      public DateTime ToTimeFullDate { get; set; }

      /// <summary>
      /// The setter is public, so this may differ from what the constructor derived.
      /// </summary>
      public bool IsWholeTimeRange { get; set; }
      #endregion
   }
}
