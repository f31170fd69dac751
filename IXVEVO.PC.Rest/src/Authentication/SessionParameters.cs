/*
 * Maps the session-parameters XML element to a class that XmlSerializer reads and writes, with the
 * client type as its only child.
 */
using System;
using System.Xml.Serialization;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// The parameters of a site session: &lt;session-parameters&gt;&lt;client-type&gt;..&lt;/client-type&gt;&lt;/session-parameters&gt;.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot("session-parameters", Namespace = "", IsNullable = false)]
    public class SessionParameters
    {
        /// <summary>
        /// Written as the client-type child element, which is left out when the value is null.
        /// </summary>
        [XmlElement("client-type")]
        public string ClientType { get; set; }
    }
}
