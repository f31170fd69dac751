/*
 * Queries PAL report items on the "pal-report-items" resource. It finds items that match a context
 * and an exact time window, reads publish states for a set of ids, and groups all items by report
 * id to count context types. Each method builds a Filter from a NameValueCollection query and,
 * where needed, a field list, then calls Get.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.PAL.Model;
using IXVEVO.PC.Platform.Common;

namespace IXVEVO.PC.BL.QC.PAL
{
    public class PALReportItemBL : EntityBL<IPALReportItem, PALReportItem>, IPALReportItemBL
    {
        public const string CONTEXT_ID = "context-id";
        public const string CONTEXT_TYPE = "context-type";
        public const string START_TIME = "start-time";
        public const string END_TIME = "end-time";
        public const string PUBLISH_STATE = "publish-state";

        public PALReportItemBL() : base("pal-report-items")
        {
        }

        public IList<IPALReportItem> GetSimilarPALReportItems(ReportItemInfo itemInfo)
        {
            // A null itemInfo returns an empty list without querying.
            if (itemInfo != null)
            {
                // All four conditions go into one query, so only items with the same context id,
                // context type and exactly these start and end times match.
                var idParam = new NameValueCollection
                {
                    { CONTEXT_ID, itemInfo.ContextId.ToString() },
                    { CONTEXT_TYPE, ((int) itemInfo.ReportDataType).ToString() },
                    { START_TIME, String.Format("'{0}'", DateUtils.ToJavaDate(itemInfo.FromTimeFullDate)) },
                    { END_TIME, String.Format("'{0}'", DateUtils.ToJavaDate(itemInfo.ToTimeFullDate)) }
                };

                var filter = new Filter() { Query = idParam };

                return Get(filter);
            }

            return new List<IPALReportItem>();
        }

        public IList<IPALReportItem> GetReportItemsPublishState(List<int> ids)
        {
            var idParam = new NameValueCollection();

            // With null or empty ids, no id condition is added. The query is then not limited by
            // id, and only the field list narrows it.
            if (ids != null && ids.Count > 0)
            {
                // The ids are joined with " or ". For example, [3, 7, 9] gives "3 or 7 or 9".
                var inBuilder = new StringBuilder(ids[0].ToString());
                for (int i = 1; i < ids.Count; i++)
                {
                    inBuilder.Append(String.Format(" or {0}", ids[i]));
                }

                idParam.Add("id", inBuilder.ToString());
            }

            IList<string> fields = new List<string>()
            {
                "id", PALReportItem.PUBLISH_STATE
            };

            var filter = new Filter() { Query = idParam, Fields = fields };

            return Get(filter);
        }

        /// <summary>
        /// This method used to get the number of dedicated and legacy LG report items by report id.
        /// </summary>
        /// <returns>Dictionary where key is report id and value contains the number of dedicated and legacy LG report items.</returns>
        public Dictionary<string, Tuple<int, int>> GetReportItemsContextType()
        {
            // No query is set, so every report item is read, with just id, report-id and
            // context-type.
            var filter = new Filter() { Fields = new[] { "id", PALReportItem.REPORT_ID, PALReportItem.CONTEXT_TYPE } };
            var retVal = new Dictionary<string, Tuple<int, int>>();

            var reportItemsDictionary = new Dictionary<string, List<IPALReportItem>>();

            var reportItems = Get(filter).Where(a => !String.IsNullOrEmpty(a.ReportId));

            //fill report items in dictionary where key is report id and value is list of report items
            foreach (var reportItem in reportItems)
            {
                // An item that lists several report ids is counted under each of them. For
                // example, "4;6" adds the item under "4" and under "6". A trailing ';' also adds
                // it under an empty key.
                var ids = reportItem.ReportId.Split(';');
                foreach (var id in ids)
                {
                    if (reportItemsDictionary.ContainsKey(id))
                        reportItemsDictionary[id].Add(reportItem);
                    else
                        reportItemsDictionary.Add(id, new List<IPALReportItem> { reportItem });
                }
            }

            foreach (var item in reportItemsDictionary)
            {
                //get the number of dedicated (0) and legacy (1) LGs
                var dedicatedLgCount = item.Value.Count(a => a.ContextType == 0);
                // Items with any other context type stay in the list but are counted in neither
                // total.
                var legacyLgCount = item.Value.Count(a => a.ContextType == 1);
                retVal.Add(item.Key, Tuple.Create(dedicatedLgCount, legacyLgCount));
            }

            return retVal;
        }
    }
}
