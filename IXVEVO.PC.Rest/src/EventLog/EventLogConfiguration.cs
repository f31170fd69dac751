/*
 * Maps the EventLogConfiguration XML element to classes that XmlSerializer fills: a template name
 * plus lists of action, context and description parameters, where each part holds only element
 * text.
 */
using System;
using System.Xml.Serialization;

namespace IXVEVO.PC.Rest.EventLog
{
    /// <summary>
    /// An event-log entry: &lt;EventLogConfiguration&gt;&lt;TemplateName&gt;..&lt;/TemplateName&gt;&lt;ActionParams&gt;&lt;ActionParam&gt;..&lt;/ActionParam&gt;&lt;/ActionParams&gt;
    /// &lt;ContextParams/&gt;&lt;DescriptionParams/&gt;&lt;/EventLogConfiguration&gt;.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot("EventLogConfiguration", Namespace = "", IsNullable = false)]
    public class EventLogConfiguration
    {
        /// <summary>
        /// With no attribute, the element name is the property name, TemplateName.
        /// </summary>
        public TemplateName TemplateName { get; set; }

        /// <summary>
        /// With no XmlArray attribute, the wrapper element takes the property name ActionParams,
        /// and each entry is one ActionParam element.
        /// </summary>
        [XmlArrayItem("ActionParam", IsNullable = false)]
        public ActionParam[] ActionParams { get; set; }

        /// <summary>
        /// Built the same way as ActionParams, with a ContextParams wrapper around ContextParam
        /// items.
        /// </summary>
        [XmlArrayItem("ContextParam", IsNullable = false)]
        public ContextParam[] ContextParams { get; set; }

        [XmlArrayItem("DescriptionParam", IsNullable = false)]
        public DescriptionParam[] DescriptionParams { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class TemplateName
    {
        /// <summary>
        /// XmlText puts the element's text content here rather than in a child element; the other
        /// three parameter classes below read their text the same way.
        /// </summary>
        [XmlText]
        public string[] Text { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class ActionParam
    {
        [XmlText]
        public string[] Text { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class ContextParam
    {
        [XmlText]
        public string[] Text { get; set; }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class DescriptionParam
    {
        [XmlText]
        public string[] Text { get; set; }
    }
}
