/*
 * Maps a Param XML element with a Value child to one string.
 */
using System.Xml.Serialization;

namespace IXVEVO.PC.BL.Server
{
    [XmlRoot("Param")]
    public class SiteParameter
    {
        public  string Value {get; set;}
    }
}
