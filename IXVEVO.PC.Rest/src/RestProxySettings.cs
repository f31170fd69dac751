using System;
using IXVEVO.PC.Rest.Configuration;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// Where a proxy sends its requests. Uri is the full base address; when it is not given, the
    /// proxy builds it from the active AppContext: UriPrefix + "/rest/" + "domains/{D}/projects/{P}/"
    /// (left out when ExcludeUriPrefix is set) + UriSuffix.
    /// </summary>
    public class RestProxySettings
    {
        public Uri Uri { get; set; }

        public string UriSuffix { get; set; }

        public bool ExcludeUriPrefix { get; set; }

        public ExternalProxySettings OutgoingExternalProxySettings { get; set; }
    }
}
