/*
 * A bag of host properties in which each name maps to a list of string values. Add and Remove
 * change the lists, and the indexer returns a value list as a string array. ToString renders the
 * bag as filter text, which Demand uses as its Filter, so Demand equality and hashing depend on
 * that text. The custom IXmlSerializable code writes each value as its own HostProperty element,
 * with the property name as the attribute name, and reads such elements back into the bag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.Runtime.Serialization;


namespace IXVEVO.PC.LTOM.Model
{
    [Serializable()]
    [DataContract()]
    [XmlRoot("HostProperties")]
    public class HostProperties : IXmlSerializable
    {
        [DataMember()]
        int _id;
        [DataMember()]
        string _name;
        /// <summary>
        /// This has no DataMember, so DataContract serialization carries only ID and Name. The
        /// values travel in XML through WriteXml and ReadXml, or as the text Demand copies into its
        /// filter.
        /// </summary>
        Dictionary<string, ArrayList> _properties = new Dictionary<string, ArrayList>();

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlIgnore()]
        public Dictionary<string, ArrayList> Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }
        /// <summary>
        /// ArrayList.ToArray builds a new array, so changing the returned array does not change the
        /// bag. A name that is not in the bag gives null, not an empty array.
        /// </summary>
        public string[] this[string property]
        {
            get
            {
                if (_properties.ContainsKey(property))
                {
                    return (string[])_properties[property].ToArray(typeof(string));
                }
                return null;
            }
        }
        /// <summary>
        /// Duplicates are kept: adding "os"="win" twice stores ["win","win"]. A name's list is
        /// created on its first value, so every key has at least one value.
        /// </summary>
        public void Add(string propertyName, string propertyValue)
        {
            if (_properties.ContainsKey(propertyName))
            {
                _properties[propertyName].Add(propertyValue);
            }
            else
            {
                ArrayList vals = new ArrayList();
                vals.Add(propertyValue);
                _properties.Add(propertyName, vals);
            }
        }

        /// <summary>
        /// Keeps the rule that no key has an empty list. With os=[a,b], Remove("os","a") leaves
        /// [b], and a further Remove("os","b") deletes the key. With several values, only the first
        /// matching value is removed. An unknown name or a value that does not match does nothing.
        /// </summary>
        public void Remove(string propertyName, string propertyValue)
        {
            if (_properties.ContainsKey(propertyName))
            {
                if (_properties[propertyName].Count == 1)
                {
                    if (_properties[propertyName][0].ToString().Equals(propertyValue))
                        _properties.Remove(propertyName);
                }
                else
                    _properties[propertyName].Remove(propertyValue);
            }
        }

        /// <summary>
        /// Drops the name and all its values; a name that is absent is ignored.
        /// </summary>
        public void Remove(string propertyName)
        {
                if (_properties.ContainsKey(propertyName))
                {
                    _properties.Remove(propertyName);
                }
            
        }

        #region IXmlSerializable Members

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }
        /// <summary>
        /// Starts from an empty dictionary, so reading replaces the whole bag instead of merging
        /// into it. The ID attribute is optional and leaves _id as it was when absent.
        /// </summary>
        void IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            _properties = new Dictionary<string, ArrayList>();

            string idAttribute = reader.GetAttribute("ID");
            if (idAttribute != null)
                _id = XmlConvert.ToInt32(idAttribute);
            _name = reader.GetAttribute("Name");

            XmlReader propertyTreeReader = reader.ReadSubtree();
            // The first Read places the subtree reader on the HostProperties element itself, so
            // the loop below begins at its children.
            propertyTreeReader.Read();
            while (propertyTreeReader.Read())
            {
                if ((propertyTreeReader.NodeType == XmlNodeType.EndElement) ||
                    (propertyTreeReader.NodeType == XmlNodeType.None))
                {
                    break;
                }
                // Each attribute visited is passed to Add as a name and value pair, so repeated
                // HostProperty elements with the same name build up a list in document order.
                while (propertyTreeReader.MoveToNextAttribute())
                {
                    Add(reader.Name, reader.Value);
                }
            }
            // Moves the outer reader past the element, so the caller's reader ends after this
            // object, as XmlSerializer expects from ReadXml.
            reader.Read();
        }
        void IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            // ID and Name are written only when set, so a bag without them keeps its old form.
            if (_id != 0)
                writer.WriteAttributeString("ID", XmlConvert.ToString(_id));
            if (_name != null)
                writer.WriteAttributeString("Name", _name);
            // For example, os=[a,b] writes two elements, <HostProperty os="a"/> and <HostProperty
            // os="b"/>. The property names must be valid XML attribute names for the writer to
            // accept them.
            foreach (string prop in _properties.Keys)
            {
                foreach (string propValue in _properties[prop])
                {
                    writer.WriteStartElement("HostProperty");
                    writer.WriteAttributeString(prop, propValue);
                    writer.WriteEndElement();
                }
            }
        }

        #endregion

        /// <summary>
        /// Gives name[v1 And v2];name2[v] in dictionary enumeration order, with ";" only between
        /// keys. For example, os=[win,"red hat"] and cpu=[4] give os[win And "red hat"];cpu[4]. An
        /// empty bag gives "".
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            int keyCount = _properties.Keys.Count;
            StringBuilder propertyValueBuilder;
            foreach (string propertyName in _properties.Keys)
            {
                propertyValueBuilder = new StringBuilder();
                keyCount--;
                string[] propertyValues = this[propertyName];
                if (propertyValues != null)
                {
                    int valCount = propertyValues.Length;
                    foreach (string propertyValue in propertyValues)
                    {
                        valCount--;
                        // A value that contains a space is wrapped in double quotes, so it reads
                        // as one token in the filter text.
                        if (propertyValue.Contains(" "))
                        {
                            propertyValueBuilder.Append(String.Format("{0}{1}{2}", "\"", propertyValue, "\""));
                        }
                        else
                        {
                            // The format with two empty strings appends the value unchanged.
                            propertyValueBuilder.Append(string.Format("{0}{1}{2}", string.Empty, propertyValue, string.Empty));
                        }

                        if (valCount > 0)
                        {
                            propertyValueBuilder.Append(" And ");
                        }


                    }
                    builder.Append(string.Format("{0}[{1}]", propertyName, propertyValueBuilder));
                    if (keyCount > 0)
                    {
                        builder.Append(";");
                    }
                }
            }
            return builder.ToString();
        }

    }
}
