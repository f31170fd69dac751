/*
 * One PAL report item mapped to REST fields. It records the report ids it belongs to, the context
 * it came from, its time window, its data blob and its publishing status. The constants name
 * fields that PALReportItemBL puts in its field lists.
 */
using System;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.PAL
{
    public class PALReportItem : IdResource, IPALReportItem
    {
        public const string PUBLISH_STATE = "publish-state";
        public const string REPORT_ID = "report-id";        
        public const string CONTEXT_TYPE = "context-type";

        public PALReportItem() : base("pal-report-item")
        {
        }

        [FieldName("report-id")]
        public string ReportId { get; set; }

        [FieldName("context-id")]
        public int ContextId { get; set; }

        /// <summary>
        /// GetReportItemsContextType counts 0 as a dedicated LG and 1 as a legacy LG.
        /// </summary>
        [FieldName("context-type")]
        public int ContextType { get; set; }

        [FieldName("blob")]
        public string Data { get; set; }

        [FieldName("start-time")]
        public DateTime StartTime { get; set; }

        [FieldName("end-time")]
        public DateTime EndTime { get; set; }

        [FieldName("publish-state")]
        public int PublishState { get; set; }

        [FieldName("publish-progress")]
        public int PublishProgress { get; set; }

        [FieldName("analysis-machine")]
        public string ContextProject { get; set; }

        [FieldName("abort-publish")]
        public bool AbortPublish { get; set; }

        [FieldName("error-description")]
        public string ErrorDescription { get; set; }

        /// <summary>
        /// Despite the property name, this maps to the "last-update" field and holds the raw text.
        /// </summary>
        [FieldName("last-update")]
        public string CreationTimestamp { get; set; }
    }
}
