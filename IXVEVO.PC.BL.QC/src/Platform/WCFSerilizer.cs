using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace IXVEVO.PC.Platform.Common
{
    /// <summary>
    /// Reads DataContract (WCF) XML text back into an object.
    /// </summary>
    public static class WCFSerilizer
    {
        public static T DeSerialize<T>(string xml)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
            }
        }
    }
}
