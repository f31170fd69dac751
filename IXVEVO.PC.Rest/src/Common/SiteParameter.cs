/*
 * XML shape of a site parameter: a Param element holding its Value.
 */
using System.Xml.Serialization;

namespace IXVEVO.PC.Rest.Common
{
    [XmlRoot("Param")]
    public class SiteParameter
    {
        public string Value { get; set; }
    }
}
