/*
 * A PAL report whose items are kept as a string of ids, each followed by a semicolon, such as
 * "5;9;12;". The add, remove and move methods rewrite ReportItemIdsOrder and copy the same string
 * into ReportItemIDS, so the two always end equal. NumberOfPublishedReportItems counts the ids in
 * ReportItemIDS. GetReportItems parses the ordered string and loads the items through an
 * IPALReportItemBL resolved from BLRegistry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.PAL
{
    public class PALReport : NamedResource, IPALReport
    {
        public const string RESOURCE_TYPE = "type";
        public const string NAME = "name";
        public const string PARENT_ID = "parent-id";
        /// <summary>
        /// LAST_MODIFIED names the same "creation-date" field that CreationDate is mapped to.
        /// </summary>
        public const string LAST_MODIFIED = "creation-date";
        public const string CREATED_BY = "created-by";
        public const string DESCRIPTION = "description";
        public const string REPORT_ITEM_IDS = "report-item-ids";
        public const string REPORT_ITEM_IDS_ORDER = "report-item-ids-order";
        public const string REPORT_APPLICATION_ID = "app-ids";

        public PALReport() : base("pal-report")
        { }

        [FieldName("parent-id")]
        public int Parent { get; set; }

        [FieldName("name")]
        public override string Name { get; set; }

        [FieldName("description")]
        public string Description { get; set; }

        [FieldName("app-ids")]
        public string AppIDS { get; set; }

        [FieldName("report-item-ids")]
        public string ReportItemIDS { get; set; }

        [FieldName("report-item-ids-order")]
        public string ReportItemIdsOrder { get; set; }

        [FieldName("created-by")]
        public string CreatedBy { get; set; }
        
        [FieldName("creation-date")]
        public DateTime? CreationDate { get; set; }

        [FieldName("blob")]
        public string Blob { get; set; }

        public int NumberOfPublishedReportItems
        {
            get
            {
                if (!string.IsNullOrEmpty(ReportItemIDS))
                {
                    var reportItems = ReportItemIDS.Split(';');
                    // Empty tokens are dropped before counting. For example, "5;9;" splits into
                    // "5", "9" and "" and counts 2. Int32.Parse throws on any non-numeric token.
                    return reportItems.Where(id => !string.IsNullOrEmpty(id)).Select(id => Int32.Parse(id)).Count();
                }

                return 0;
            }
        }

        /// <summary>
        /// New ids are appended after the existing ones, so the current order is kept. For example,
        /// "5;9;" plus [9, 12] gives "5;9;12;".
        /// </summary>
        public void AddReportItems(List<int> items)
        {
            string reportItemIds = ReportItemIdsOrder;
            // With no stored order, every id in items is appended as given, without checking for
            // repeats.
            if (string.IsNullOrEmpty(reportItemIds))
            {
                reportItemIds = string.Empty;

                foreach (var reportItemId in items)
                {
                    reportItemIds += reportItemId + ";";
                }
            }
            else
            {
                var itemIds = reportItemIds.Split(';');

                foreach (var itemId in items)
                {
                    // The check is against the split of the stored string only. Ids appended
                    // earlier in this loop are not in itemIds.
                    if (!itemIds.Contains(itemId.ToString()))
                    {
                        reportItemIds += itemId + ";";
                    }
                }
            }

            this.ReportItemIdsOrder = reportItemIds;
            this.ReportItemIDS = reportItemIds;
        }

        /// <summary>
        /// Keeps every non-empty token that differs from the id, so all occurrences of the id go.
        /// For example, "5;9;12;" minus 9 gives "5;12;". An empty order stays empty.
        /// </summary>
        public void RemoveReportItem(int itemToRemove)
        {
            string reportItemIdsOrder = ReportItemIdsOrder;
            IList<string> idsList = new List<string>();
            if (!string.IsNullOrEmpty(reportItemIdsOrder))
            {
                var itemIds = reportItemIdsOrder.Split(';');

                foreach (var itemId in itemIds)
                {
                    if (!string.IsNullOrEmpty(itemId) && !itemToRemove.ToString().Equals(itemId))
                    {
                        idsList.Add(itemId);
                    }
                }
            }

            reportItemIdsOrder = string.Empty;
            foreach (var idItem in idsList)
            {
                reportItemIdsOrder += idItem + ";";
            }

            this.ReportItemIdsOrder = reportItemIdsOrder;
            this.ReportItemIDS = reportItemIdsOrder;
        }

        /// <summary>
        /// Swaps the first occurrence of the id with its neighbour, then rebuilds the string.
        /// Because of the trailing semicolon, the split ends in an empty token. Moving the last id
        /// down swaps it with that empty token: "5;9;" becomes "5", "", "9", and after the rebuild
        /// it is "5;9;" again.
        /// </summary>
        public void MoveReportItemOrder(int reportItemID, bool isMoveUp)
        {
            string reportItemIds = ReportItemIdsOrder;
            if (!string.IsNullOrEmpty(reportItemIds))
            {
                var itemIds = reportItemIds.Split(';');
                int index = 0;
                foreach (var itemId in itemIds)
                {
                    if (reportItemID.ToString().Equals(itemId))
                    {
                        break;
                    }

                    index++;
                }

                var temp = itemIds[index];
                //swap, move up and down
                if (isMoveUp)
                {
                    // The first id cannot move up, and returning here leaves both stored strings
                    // untouched.
                    if (index == 0)
                    {
                        return;
                    }

                    itemIds[index] = itemIds[index - 1];
                    itemIds[index - 1] = temp;
                }
                else
                {
                    itemIds[index] = itemIds[index + 1];
                    itemIds[index + 1] = temp;
                }

                // The rebuild skips empty tokens, which drops the blank token the swap may have
                // moved into the middle.
                reportItemIds = string.Empty;
                foreach (var idItem in itemIds)
                {
                    if (!string.IsNullOrEmpty(idItem))
                    {
                        reportItemIds = reportItemIds + idItem + ";";
                    }
                }

                this.ReportItemIdsOrder = reportItemIds;
                this.ReportItemIDS = reportItemIds;
            }
        }

        public List<IPALReportItem> GetReportItems()
        {
            if (string.IsNullOrEmpty(this.ReportItemIdsOrder))
            {
                return new List<IPALReportItem>();
            }

            List<IPALReportItem> reportItems = new List<IPALReportItem>();
            IPALReportItemBL palReportItemBL = BLRegistry.Resolve<IPALReportItemBL>();
            var itemIds = this.ReportItemIdsOrder.Split(';');
            // Empty tokens, including the one after the trailing semicolon, are filtered out
            // before parsing.
            var ids = itemIds.Where(id => !string.IsNullOrEmpty(id)).Select(id => Int32.Parse(id)).ToList();

            // The items are added in whatever order GetByIds returns them.
            reportItems.AddRange(palReportItemBL.GetByIds(ids));

            return reportItems;
        }

        /// <summary>
        /// The getter always returns "PALReport". The setter writes to the "type" field through the
        /// indexer, which this getter never reads.
        /// </summary>
        public string ResourceType { get { return "PALReport"; } set { this[RESOURCE_TYPE] = value; } }
    }
}
