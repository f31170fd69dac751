/*
 * Gives access to report tabs through the generic entity base, which is bound to the
 * pal-report-tabs collection, and adds a lookup of every tab belonging to one report.
 */
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.Locking;
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using System.Collections.Specialized;

namespace IXVEVO.PC.BL.QC.PAL
{
	/// <summary>
	/// Implementation of the IPALReportTabBL interface.
	/// </summary>
	public class PALReportTabBL : EntityBL<IPALReportTab, PALReportTab>, IPALReportTabBL
	{
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
        public PALReportTabBL()
			: base("pal-report-tabs")
		{
		}

		/// <summary>
		/// Builds a filter with a single report-id criterion and returns the list the base Get
		/// yields for it. For example, reportId 7 becomes the query report-id=7.
		/// </summary>
		public IList<IPALReportTab> GetRelatedTabs(int reportId)
		{
			NameValueCollection Query = new NameValueCollection();
			Query.Add(PALReportTab.REPORT_ID, reportId.ToString());

			var filter = new Filter()
			{
				Query = Query
			};

			return Get(filter);
		}
	}
}
