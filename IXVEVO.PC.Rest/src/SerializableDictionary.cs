/*
 * Lets XmlSerializer handle the dictionary through IXmlSerializable. WriteXml writes only the item
 * elements, because XmlSerializer writes the root element itself. ReadXml consumes the whole
 * element, including its start and end tags. Keys and values go through XmlSerializers for TKey
 * and TValue, which are created on each call.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// A dictionary that XmlSerializer can read and write:
    /// &lt;dictionary&gt;&lt;item&gt;&lt;key&gt;..&lt;/key&gt;&lt;value&gt;..&lt;/value&gt;&lt;/item&gt;..&lt;/dictionary&gt;, each key
    /// and value in its own XmlSerializer form.
    /// </summary>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        private const string ITEM = "item";
        private const string KEY = "key";
        private const string VALUE = "value";

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // The flag must be read before Read() moves past the start tag. An empty <dictionary/>
            // has no end tag, so returning here keeps ReadEndElement from running on the next
            // node.
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            if (isEmpty)
            {
                return;
            }

            // Skips whitespace, so the loop sees either the next item or the closing dictionary
            // tag.
            reader.MoveToContent();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement(ITEM);
                reader.ReadStartElement(KEY);
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement(VALUE);
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                // Add throws on a key that is already present, so XML that repeats a key fails
                // instead of overwriting the first value.
                Add(key, value);
                reader.MoveToContent();
            }
            // Consumes the closing tag, leaving the reader after the dictionary.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            // The empty prefix mapping keeps the xsi and xsd namespace declarations off each key
            // and value.
            XmlSerializerNamespaces noNamespaces = new XmlSerializerNamespaces();
            noNamespaces.Add(string.Empty, string.Empty);

            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                writer.WriteStartElement(ITEM);
                writer.WriteStartElement(KEY);
                keySerializer.Serialize(writer, pair.Key, noNamespaces);
                writer.WriteEndElement();
                writer.WriteStartElement(VALUE);
                valueSerializer.Serialize(writer, pair.Value, noNamespaces);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
