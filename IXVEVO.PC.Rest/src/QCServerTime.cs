/*
 * XmlSerializer reads a ServerTime document into this class, taking both values from child
 * elements.
 */
using System;
using System.Xml.Serialization;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// The server clock: &lt;ServerTime&gt;&lt;DateTime&gt;yyyy-MM-dd HH:mm:ss&lt;/DateTime&gt;&lt;TimeInMillis&gt;..&lt;/TimeInMillis&gt;&lt;/ServerTime&gt;.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot("ServerTime", Namespace = "", IsNullable = false)]
    public class QCServerTime
    {
        /// <summary>
        /// Kept as the raw text, not parsed into a DateTime.
        /// </summary>
        public string DateTime { get; set; }

        public long TimeInMillis { get; set; }
    }
}
