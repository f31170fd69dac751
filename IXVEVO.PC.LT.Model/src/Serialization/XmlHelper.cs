using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace IXVEVO.PC.Common.Serialization
{
    /// <summary>
    /// XmlSerializer round trip of an object to and from its XML text.
    /// </summary>
    public static class XmlHelper
    {
        public static string Serialize<T>(T obj)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            using (StringWriter writer = new StringWriter())
            {
                xmlSerializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static T DeSerialize<T>(string xml)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            // No DTDs and no resolver, so the text cannot pull in outside entities.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
            {
                return (T)xmlSerializer.Deserialize(reader);
            }
        }
    }
}
