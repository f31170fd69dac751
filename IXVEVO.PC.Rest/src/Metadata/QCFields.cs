/*
 * XmlSerializer reads a Fields document into these two classes. Each Field element becomes one
 * QCFieldsField, whose PhysicalName, Name and Label come from XML attributes and whose other
 * properties come from child elements.
 */
using System;
using System.Xml.Serialization;

namespace IXVEVO.PC.Rest.Metadata
{
    /// <summary>
    /// The fields of an entity type: &lt;Fields&gt;&lt;Field Name=".." PhysicalName=".." Label=".."&gt;&lt;Size/&gt;..&lt;/Field&gt;&lt;/Fields&gt;.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot("Fields", Namespace = "", IsNullable = false)]
    public class QCFields
    {
        /// <summary>
        /// Field elements sit directly under the root with no wrapping array element, and they keep
        /// their document order.
        /// </summary>
        [XmlElement("Field")]
        public QCFieldsField[] Field { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class QCFieldsField
    {
        public string Size { get; set; }

        /// <summary>
        /// Boolean child elements must hold true, false, 1 or 0, and a missing element leaves
        /// false.
        /// </summary>
        public bool History { get; set; }

        public string ListId { get; set; }

        public bool Required { get; set; }

        public bool System { get; set; }

        public string Type { get; set; }

        public bool Verify { get; set; }

        public bool Virtual { get; set; }

        [XmlAttribute]
        public string PhysicalName { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Label { get; set; }
    }
}
