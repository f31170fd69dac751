/*
 * XML helpers that serialize an object into a string and read it back, plus the next free group
 * ID.
 */
using IXVEVO.PC.LTOM.Model;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using System.Xml;
using System.Xml.Serialization;

namespace IXVEVO.PC.BL.LoadTests.Wrappers.Helpers
{
    public static class Helper
    {
        public static T DeSerializeFromCLOB<T>(this string clob) where T: class
        {

            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            // DTDs are prohibited and no resolver is set, so the text can't pull in outside
            // entities. A result that isn't a T comes back as null.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(new StringReader(clob), settings))
            {
                return xmlSerializer.Deserialize(reader) as T;
            }
        }

        /// <summary>
        /// Returns the highest group ID plus one: IDs 3 and 7 give 8, and an empty list gives 1.
        /// </summary>
        public static int GenerateGroupID(this IList<Group> groups)
        {
            int highestID = 0;
            foreach (Group group in groups)
            {
                highestID = highestID < group.ID ? group.ID : highestID;
            }
            highestID++;
            return highestID;
        }

        /// <summary>
        /// The serializer is built for T, not for the object's runtime type, so the object must be
        /// a T.
        /// </summary>
        public static string SerialzeToCLOB<T>(this object objToSerialize) where T : class
        {
            StringWriter writer = new StringWriter();
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            xmlSerializer.Serialize(writer, objToSerialize);

            return writer.ToString();
        }
    }
}
