/*
 * Contract exposing a settable integer ID and string name.
 */
using System.Xml.Serialization;
namespace IXVEVO.PC.LTOM.Model
{
    [XmlRoot("IBasicProperties")]
    public interface IBasicProperties
    {
        int ID { get; set; }
        string Name { get; set; }
    }
}
