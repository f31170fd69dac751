/*
 * Maps the error XML a server returns to a class that XmlSerializer fills: an id, a title, the
 * server stack trace and a list of named property values.
 */
using System;
using System.Xml.Serialization;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// The error a server sends: &lt;QCRestException&gt;&lt;Id/&gt;&lt;Title/&gt;&lt;StackTrace/&gt;&lt;ExceptionProperties&gt;&lt;ExceptionProperty Name=".." Value=".."/&gt;&lt;/ExceptionProperties&gt;&lt;/QCRestException&gt;.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot("QCRestException", Namespace = "", IsNullable = false)]
    public class QCRestException
    {
        /// <summary>
        /// With no attribute, the child element names come from the property names.
        /// </summary>
        public string Id { get; set; }

        public string Title { get; set; }

        public string StackTrace { get; set; }

        /// <summary>
        /// Each ExceptionProperty gives its name and value as attributes, not as text.
        /// </summary>
        [XmlArray("ExceptionProperties")]
        [XmlArrayItem("ExceptionProperty", IsNullable = false)]
        public QCRestExceptionExceptionProperty[] ExceptionProperties { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class QCRestExceptionExceptionProperty
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }
}
