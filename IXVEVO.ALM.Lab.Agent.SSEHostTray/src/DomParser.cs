using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;

namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
	/// <summary>
	/// A class used to parse Html into an XML documents and to manipulate HTML tags.
	/// </summary>
	static class DomParser
	{
		#region Data

		private static IList<string> _supportedHtmlElementTypes = new List<string>() { "TD", "TR" };
		private static XmlDocument xmlDocument;
		#endregion // Data

		#region Construction and Initialization

		/// <summary>
		/// Constructor
		/// </summary>
		static DomParser()
		{
			xmlDocument = new XmlDocument();
			// External DTDs and entities in the markup are not fetched or expanded while loading.
			xmlDocument.XmlResolver = null;
		}

		/// <summary>
		/// Returns an HTML DOM element for the specified XML node.
		/// </summary>
		/// <param name="xmlNode">The XML node.</param>
		/// <returns>An HTML element with tag name the name as the XML node and with the same attributes.</returns>
		/// <remarks>By design this function does not support XML attribute nodes.</remarks>
		private static HtmlElement HtmlElememtFromXmlNode(HtmlDocument document, XmlNode xmlNode)
		{
			HtmlElement htmlElement = document.CreateElement(xmlNode.Name);

			// Only XmlElement nodes reach here, so Attributes is not null.
			foreach (XmlAttribute xmlAttribute in xmlNode.Attributes)
			{
				// By convention Class is called className, not class. Map accordingly.
				string attributeName = xmlAttribute.Name == "class" ? "className" : xmlAttribute.Name;
				htmlElement.SetAttribute(attributeName, xmlAttribute.Value);
			}

			return htmlElement;
		}

		/// <summary>
		/// Determines whether the specified HTML element type is supported by the Dom Parser class.
		/// </summary>
		/// <param name="htmlElementType">Type of the HTML element.</param>
		/// <returns><c>true</c> if is element tag is supported; otherwise, <c>false</c>.</returns>
		private static bool IsSupportedHtmlElementType(string htmlElementType)
		{
			// Tag names match in any case, e.g. "td".
			return _supportedHtmlElementTypes.Contains(htmlElementType.ToUpper());
		}

		/// <summary>
		/// Adds the specified XML node and all its descendant nodes to HTML document.
		/// </summary>
		/// <param name="document">The HTML document.</param>
		/// <param name="xmlNode">The XML node.</param>
		/// <param name="containerHtmlElement">The HTML element which should contain the XML node.</param>
		private static void AddXmlNodeToHtmlDocument(HtmlDocument document, XmlNode xmlNode, HtmlElement containerHtmlElement)
		{
			foreach (XmlNode childXmlNode in xmlNode.ChildNodes)
			{
				if ((childXmlNode is XmlElement) && IsSupportedHtmlElementType(childXmlNode.Name))
				{
					HtmlElement childHtmlElement = HtmlElememtFromXmlNode(document, childXmlNode);

					AddXmlNodeToHtmlDocument(document, childXmlNode, childHtmlElement);

					// The child is appended only after its whole subtree is built.
					containerHtmlElement.AppendChild(childHtmlElement);
				}
				else
				{
					// Text nodes and unsupported elements replace the container's content with the
					// whole text of the XML parent, so unsupported tags pass on only their text.
					containerHtmlElement.InnerText = childXmlNode.ParentNode.InnerText;
				}
			}
		}

		/// <summary>
		/// Parses XML string into specified HTML document element.
		/// </summary>
		/// <param name="htmlString">The XML string.</param>
		/// <param name="htmlElement">HTML document element which should contain the parsed string.</param>
		/// <returns><c>true</c> if the string was parsed; otherwise, <c>false</c>.</returns>
		public static bool ParseHtmlIntoDocumentElement(string htmlString, HtmlElement htmlElement)
		{
			// Any failure, including null input, returns false. Elements appended before the
			// failure stay in the page.
			try
			{
				// The markup needs one root element, so a bare run of sibling rows fails to parse.
				// A root other than TR or TD becomes plain text of the target.
				xmlDocument.LoadXml(htmlString);
				AddXmlNodeToHtmlDocument(htmlElement.Document, xmlDocument, htmlElement);
			}
			catch
			{
				return false;
			}

			return true;
		}
	}

	#endregion // Construction and Initialization
}
