/*
 * Yes/no values whose XML text is fixed to "yes" and "no".
 */
using System.Xml.Serialization;

namespace IXVEVO.PC.PAL.Model.Data
{
    public enum YesNoValues
    {
        [XmlEnum("yes")] yes,
        [XmlEnum("no")] no,
    }

}
