/*
 * Query layer for PAL reports on the "pal-reports" resource. It reads a report's application id
 * and loads report headers with a fixed field set. An empty date range is widened to a wide window
 * before the header query.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Platform.Common;

namespace IXVEVO.PC.BL.QC.PAL
{
    public class PALReportBL : EntityBL<IPALReport, PALReport>, IPALReportBL
    {
        internal const string PAL_REPORTS_TYPE = "pal-reports";

        public PALReportBL() : base(PAL_REPORTS_TYPE)
        {
        }

        public int GetReportApplicationID(int id)
        {
            var idParam = new NameValueCollection();
            idParam.Add("id", id.ToString());

            IList<string> fields = new List<string>()
            {
                "id", "app-ids"
            };

            // Only the id and app-ids fields are requested, which keeps the response small.
            var filter = new Filter() { Query = idParam, Fields = fields };

            var reports = Get(filter);

            if (reports.Count > 0)
            {
                int applicationID;
                // If the parse fails, applicationID stays 0. Non-numeric app-ids text therefore
                // returns 0, and -1 is returned only when no report matches.
                Int32.TryParse(reports[0].AppIDS, out applicationID);
                return applicationID;
            }

            return -1;
        }

        public override IList<IPALReport> GetHeaders(DateRange filter)
        {
            IList<string> fields = new List<string>() { "id", "name", "created-by", "creation-date",
                PALReport.PARENT_ID, PALReport.DESCRIPTION, PALReport.REPORT_ITEM_IDS, PALReport.REPORT_APPLICATION_ID};

            // An empty range is replaced by one running from 15 years before now to 2 hours after
            // now. For example, a call at 10:00 gets an upper bound of 12:00 today.
            if (DateRange.Empty.Equals(filter))
            {
                //get all the reports for max 15 years
                var now = System.DateTime.Now;
                filter = new DateRange(now.AddYears(-15), System.DateTime.Now.AddHours(2));
            }

            return GetHeaders(filter, fields, "creation-date");
        }
    }
}
