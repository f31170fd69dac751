/*
 * Describes one PAL report item: its context, data and time range, and its publish state, progress
 * and error.
 */
using IXVEVO.PC.BL.Api;
using System;

namespace IXVEVO.PC.BL.PAL
{
    // Enriched interfaces of base PAL report item entity
    //
    public interface IPALReportItem : IEntity
    {
        /// <summary>
        /// ReportId is a string here, unlike the int ReportID of IPALReportTab.
        /// </summary>
        string ReportId { get; set; }

        int ContextId { get; set; }

        int ContextType { get; set; }

        string Data { get; set; }

        /// <summary>
        /// StartTime and EndTime are not nullable, unlike the times on IPALDataSet.
        /// </summary>
        DateTime StartTime { get; set; }

        DateTime EndTime { get; set; }

        int PublishState { get; set; }

        int PublishProgress { get; set; }

        string ContextProject { get; set; }

        bool AbortPublish { get; set; }

        string ErrorDescription { get; set; }

        /// <summary>
        /// CreationTimestamp is a string, not a DateTime.
        /// </summary>
        string CreationTimestamp { get; set; }
    }
}
