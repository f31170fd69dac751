/*
 * Report request payload kept in the Resource indexer under the 'filterXML' and 'reportId' keys.
 */
using IXVEVO.PC.Rest;
using IXVEVO.PC.BL.Reports;

namespace IXVEVO.PC.BL.QC.Reports
{
    public class ReportData:Resource,IReportData
    {
        public string FilterXml
        {
            get
            {
                // Both getters call ToString on the stored value, so a null stored value throws
                // here instead of returning null.
                return this["filterXML"].ToString();
            }
            set
            {
                this["filterXML"] = value;
            }
        }

        public string ReportId
        {
            get
            {
                return this["reportId"].ToString();
            }
            set
            {
                this["reportId"] = value;
            }
        }
    }
}
