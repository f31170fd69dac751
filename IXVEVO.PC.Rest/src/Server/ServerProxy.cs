/*
 * Issues server-level REST calls: it reads the server time, downloads the archived log into a
 * local path, reads site parameters, and hands attributed commands to an inner proxy built in the
 * constructor. Site-parameter reads build an internal REST URI with GetByFullUriSuffix, send a
 * GET, and deserialize a SiteParameter XML body. The limited-projects list is fetched as one
 * site-parameter string and then split into domain/project pairs by ParseLimitedProjects.
 * InnerProxy is set in the constructor, so the forwarding methods can rely on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Xml;
using System.Xml.Serialization;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.BL.Server;
using IXVEVO.PC.Rest.Common;
using IXVEVO.PC.Rest.SerializationAttributes;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.Rest.Server
{
    /// <summary>
    /// Server-level calls; some build requests directly, the attributed ones forward to a generated
    /// inner proxy.
    /// </summary>
    public class ServerProxy : AuthenticatedProxy, IServerProxy
    {
        /// <summary>
        /// Shared by all instances; used for entry/exit tracing, empty-response errors and parse
        /// warnings.
        /// </summary>
        private static readonly ILTLogger Logger = LTLogger.GetLogger(typeof(ServerProxy));
        /// <summary>
        /// Passed as UriSuffix in the base settings, unlike the inner proxy's settings, which set
        /// none.
        /// </summary>
        private const string SERVER_URI_SUFFIX = "server";
        private const string TIME_URI_SUFFIX = "/time";
        private const string LOGS_URI_SUFFIX = "/archivedlogresource";
        private const string SITE_PARAMS = "site-params";
        /// <summary>
        /// Site parameter names go after SITE_PARAMS in the path, for example
        /// "site-params/PC_LIMITED_PROJECTS".
        /// </summary>
        private const string PC_LIMITED_PROJECTS = "PC_LIMITED_PROJECTS";
        private const string USE_LOCAL_HELP = "USE_LOCAL_HELP";
        /// <summary>
        /// ';' separates entries and ',' separates domain from project inside one entry, as
        /// ParseLimitedProjects reads them.
        /// </summary>
        private const Char PC_LIMITED_PROJECTS_EXTERNAL_SEPARATOR = ';';
        private const Char PC_LIMITED_PROJECTS_INTERNAL_SEPARATOR = ',';
     
        /// <summary>
        /// Set once in the constructor; GetSiteParam, ChangeServerLogLevel and SetMockStatus hand
        /// their calls to it.
        /// </summary>
        private IServerProxy InnerProxy {get;set;}

        public ServerProxy()
            : base(new RestProxySettings()
                       {
                           UriSuffix = SERVER_URI_SUFFIX,
                           ExcludeUriPrefix = true
                       })
        {
            // The inner proxy carries the RestCommandUri routes and excludes the URI prefix, like
            // the outer settings.
            RestCommandProxyHelper<IServerProxy, ServerProxy> helper = new RestCommandProxyHelper<IServerProxy, ServerProxy>();
            // No UriSuffix is given here, because each RestCommandUri route already starts with
            // "/server/".
            InnerProxy = helper.CreateProxy(new RestProxySettings() { ExcludeUriPrefix = true });
        }

        /// <summary>
        /// Queries for the server's time
        /// </summary>
        /// <returns>Returns an object of type <code>ServerTime</code></returns>
        public ServerTime GetTime()
        {

            // XML is both the request content type and the accepted type; "/time" is the path
            // argument.
            HttpWebRequest request = CreateRequest(XML_CONTENT_TYPE, TIME_URI_SUFFIX, XML_CONTENT_TYPE);

            // GET with an empty body; the response is disposed only after the ServerTime has been
            // built from it.
            using (HttpWebResponse response = ExecuteRequest(HTTP_GET, string.Empty, request))
            {
                using (XmlReader reader = XmlReader.Create(response.GetResponseStream()))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(QCServerTime));
                    // A body that deserializes to another type gives null here and then a
                    // NullReferenceException.
                    QCServerTime time = serializer.Deserialize(reader) as QCServerTime;
                    // TimeInMillis is copied as is, while the textual date goes through
                    // DateUtils.FromJavaDate.
                    return new ServerTime
                    {
                        TimeInMillis = time.TimeInMillis,
                        Time = DateUtils.FromJavaDate(time.DateTime)
                    };
                }
            }
        }

        /// <summary>
        /// Returns whatever integer ExecuteFileRequest gives for fetching the archived log resource
        /// into localPath.
        /// </summary>
        public int GetServerLog(string localPath)
        {
            return (ExecuteFileRequest(LOGS_URI_SUFFIX, localPath));
        }

        /// <summary>
        /// Parse failures are logged and rethrown by ParseLimitedProjects, so the Exit trace is
        /// skipped in that case.
        /// </summary>
        public List<KeyValuePair<string, string>> GetTLimitedProjects()
        {
            Logger.Entry("GetTLimitedProjects");
            
            // An empty site parameter gives an empty list.
            var ret = ParseLimitedProjects(GetLimitedProjects());
            
            Logger.Exit("GetTLimitedProjects");
            return ret;
        }

        /// <summary>
        /// The attribute maps the call to this route and the argument to input "Param"; the body
        /// only hands it to InnerProxy, which performs the request.
        /// </summary>
        [RestCommandUri("/server/getsiteparam")]
        public string GetSiteParam([RestCommandInput("Param")]string param)
        {
            return InnerProxy.GetSiteParam(param);
        }

        [RestCommandUri("/server/changeloglevel")]
        public string ChangeServerLogLevel([RestCommandInput("LogLevel")]string newLevel)
        {
            return InnerProxy.ChangeServerLogLevel(newLevel);
        }

        [RestCommandUri("/server/setmockstatus")]
        public void SetMockStatus([RestCommandInput("Enabled")]bool enabled)
        {
            InnerProxy.SetMockStatus(enabled);
        }

        /// <summary>
        /// Unlike GetSiteParam, this builds the internal site-params URI directly; for
        /// "USE_LOCAL_HELP" the path ends in "site-params/USE_LOCAL_HELP".
        /// </summary>
        public string GetSiteParameter(string parameterName)
        {
            String ret = string.Empty;
            // Gives back an empty string when the response has no stream or the parameter value is
            // null.
            Uri uri = GetByFullUriSuffix($"{SITE_PARAMS}/{parameterName}", true);
            HttpWebRequest request = CreateInternalRestRequest(XML_CONTENT_TYPE, uri, XML_CONTENT_TYPE);
            using (var response = ExecuteRequest(HTTP_GET, String.Empty, request))
            {
                using (var responseStream = response.GetResponseStream())
                {
                    if (responseStream == null)
                    {
                        Logger.Error("GetSiteParameter: response result is empty");
                        return ret;
                    }

                    using (XmlReader reader = XmlReader.Create(responseStream))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(SiteParameter));
                        SiteParameter siteParam = serializer.Deserialize(reader) as SiteParameter;
                        if (siteParam != null)
                        {
                            if (siteParam.Value != null)
                            {
                                ret = siteParam.Value;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends the same request as GetSiteParameter(PC_LIMITED_PROJECTS) but adds entry/exit
        /// tracing; its result feeds ParseLimitedProjects.
        /// </summary>
        private String GetLimitedProjects()
        {
            Logger.Entry("GetLimitedProjects");

            // Starts empty, so a missing stream or missing value parses to an empty list.
            String ret = String.Empty;
            var uri = GetByFullUriSuffix($"{SITE_PARAMS}/{PC_LIMITED_PROJECTS}", true);
            HttpWebRequest request = CreateInternalRestRequest(XML_CONTENT_TYPE, uri, XML_CONTENT_TYPE);
            using (var response = ExecuteRequest(HTTP_GET, String.Empty, request))
            {
                using (var responseStream = response.GetResponseStream())
                {
                    if (responseStream == null)
                    {
                        Logger.Error("GetLimitedProjects: response result is empty");
                        return ret;
                    }

                    using (XmlReader reader = XmlReader.Create(responseStream))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(SiteParameter));
                        SiteParameter siteParam = serializer.Deserialize(reader) as SiteParameter;
                        if (siteParam != null)
                        {
                            if (siteParam.Value != null)
                            {
                                // Value is already a non-null string here, so ToString leaves it
                                // unchanged.
                                ret = siteParam.Value?.ToString();
                            }
                        }
                    }
                }
            }

            Logger.Exit("GetLimitedProjects");
            return ret;
        }
        public bool IsUseLocalHelp()
        {
            Logger.Entry("IsUseLocalHelp");
            bool ret = false;
            // Same site-params request as GetSiteParameter, but the value is turned into a flag.
            var uri = GetByFullUriSuffix($"{SITE_PARAMS}/{USE_LOCAL_HELP}", true);
            HttpWebRequest request = CreateInternalRestRequest(XML_CONTENT_TYPE, uri, XML_CONTENT_TYPE);
            using (var response = ExecuteRequest(HTTP_GET, String.Empty, request))
            {
                using (var responseStream = response.GetResponseStream())
                {
                    if (responseStream == null)
                    {
                        Logger.Error("IsUseLocalHelp: response result is empty");
                        ret = false;
                    }
                    else
                    {
                        // A stream being present counts as true until the parameter value
                        // overrides it.
                        ret = true;
                    }

                    // When the body holds a parameter whose Value is null, ret stays true from the
                    // stream check above.
                    using (XmlReader reader = XmlReader.Create(responseStream))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(SiteParameter));
                        SiteParameter siteParam = serializer.Deserialize(reader) as SiteParameter;
                        if (siteParam != null)
                        {
                            // For example "y" becomes "Y" and gives true, while "yes" becomes
                            // "YES" and gives false.
                            if (siteParam.Value != null)
                            {
                                // Only "Y" in any letter case means true; every other value is
                                // false.
                                ret = siteParam.Value.ToUpper() == "Y";
                            }
                        }
                    }
                }
            }
            Logger.Exit("IsUseLocalHelp");
            return ret;
        }

        /// <summary>
        /// Keeps the settings URI up to the end of the REST suffix and appends the given suffix. If
        /// the suffix is absent, IndexOf gives -1, and the Substring then cuts at the suffix length
        /// minus one.
        /// </summary>
        private Uri GetByFullUriSuffix(string fullUriSuffix, bool internalRest)
        {
            // The URI is taken as text, so the cut below is plain string slicing.
            string uri = Settings.Uri.ToString();
            int pos = uri.IndexOf(PCQC_URI_REST_SUFFIX, StringComparison.Ordinal);
            // IndexOf finds the first match, so for a URI of the form A + PCQC_URI_REST_SUFFIX +
            // B, everything in B is dropped. The result is A + PCQC_URI_REST_SUFFIX +
            // PCQC_URI_INTERNAL_REST (only when internalRest is set) + fullUriSuffix.
            return new Uri(uri.Substring(0, pos + PCQC_URI_REST_SUFFIX.Length) + (internalRest? PCQC_URI_INTERNAL_REST : "") + fullUriSuffix);
        }

        /// <summary>
        /// Parses "dom1,proj1;dom2,proj2" into (dom1,proj1) and (dom2,proj2). Entries that do not
        /// have exactly two non-blank parts are logged and skipped.
        /// </summary>
        private static List<KeyValuePair<String, String>> ParseLimitedProjects(String limitedProjectsStr)
        {
            // Pairs keep the input order, and duplicate pairs are not removed.
            var ret = new List<KeyValuePair<String, String>>();
                  
            try
            {
                // A null input throws here; it is logged and rethrown.
                var pairs = limitedProjectsStr.Split(new char[] { PC_LIMITED_PROJECTS_EXTERNAL_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
                // RemoveEmptyEntries drops the empty segments from ";;" or a trailing ';', so
                // "d,p;" yields one entry.
                foreach (var pair in pairs)
                {
                    // Entries made only of whitespace, such as " ", are skipped without a warning.
                    if (!String.IsNullOrWhiteSpace(pair))
                    {
                        // RemoveEmptyEntries shapes the part count: "d,p,x" gives three parts and
                        // "d," gives one, so both are rejected below.
                        var parts = pair.Split(new char[] { PC_LIMITED_PROJECTS_INTERNAL_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
                        // An entry like " ,p" has two parts, but its blank first part still gets
                        // it rejected.
                        if ((parts.Length != 2) || (String.IsNullOrWhiteSpace(parts[0])) || (String.IsNullOrWhiteSpace(parts[1])))
                        {
                            Logger.Warn($"Invalid domain/project pair: {pair}, ignoring this value");
                        }
                        else
                        {
                            // Only spaces are trimmed, so tabs and other whitespace are kept.
                            ret.Add(new KeyValuePair<string, string>(parts[0].Trim(new char[] { ' ' }), parts[1].Trim(new char[] { ' ' })));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The catch variable is not named; the bare throw keeps the original exception and
                // stack trace for the caller.
                Logger.Error($"Failed to parse limited projects string: {limitedProjectsStr}");
                throw;
            }
            // Empty input, or input made only of separators, gives an empty list.
            return ret;
        }
    }
}
