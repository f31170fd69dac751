/*
 * Represents one tab of a report as a resource. The tab's markup is kept as a raw XML string, and
 * the tab is tied to its report by ReportID and ordered by TabIndex. The display name is not
 * stored in its own field; it is parsed out of that XML each time Name is read.
 */
using System.Xml;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.PAL;
using IXVEVO.PC.Rest.SerializationAttributes;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest;

namespace IXVEVO.PC.BL.QC.PAL
{
	/// <summary>
	/// implementation of the IPALReportTab interface.
	/// </summary>
	public class PALReportTab : IdResource, IPALReportTab
	{
		private const string XML_ELEMENT_TAB = "tab";

		private const string XML_ATTRIBUTE_TAB_NAME = "name"; 

		/// <summary>
		/// Public because PALReportTabBL uses this same field name as the query key when it
		/// collects the tabs of one report.
		/// </summary>
		public const string REPORT_ID = "report-id";
		
		/// <summary>
		/// constructs a new report tab instance.
		/// </summary>
		public PALReportTab()
			: base("pal-report-tab")
		{
		}

		[FieldName(REPORT_ID)]
		public int ReportID { get; set; }

		[FieldName("tab-xml")]
		public string XML { get; set; }

		[FieldName("tab-index")]
		public int TabIndex { get; set; }

		/// <summary>
		/// Parses XML on every read. SelectSingleNode("tab") on the document picks the root element
		/// only when that root is named tab, so "&lt;tab name=\"Summary\"/&gt;" gives "Summary". An
		/// empty string comes back when XML is null or empty, when the root has another name, or
		/// when the name attribute is missing. Malformed XML makes LoadXml throw.
		/// </summary>
		public string Name
		{
			get
			{
				string retVal = string.Empty;
				if (!string.IsNullOrEmpty(XML))
				{
					XmlDocument dom = new XmlDocument();
					dom.LoadXml(XML);
					XmlNode tabElement = dom.SelectSingleNode(XML_ELEMENT_TAB);
					if (tabElement != null && tabElement.Attributes != null && tabElement.Attributes[XML_ATTRIBUTE_TAB_NAME] != null)
					{
						retVal = tabElement.Attributes[XML_ATTRIBUTE_TAB_NAME].Value;
					}
				}

				return retVal;
			}
		}
	}
}
