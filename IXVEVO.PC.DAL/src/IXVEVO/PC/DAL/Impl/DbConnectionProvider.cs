using System;
using System.Globalization;
using System.IO;
using System.Xml;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Configuration;

namespace IXVEVO.PC.DAL.Impl
{
    /// <summary>
    /// Reads the database connection settings from an XML settings file (by default
    /// DbConnections.xml in the dat folder, named by IXVEVO.PC.DAL.xml). The file holds one
    /// &lt;lab&gt; element for the lab project database and &lt;project&gt; elements for the
    /// project databases: a &lt;project name="..."&gt; serves that project, a &lt;project&gt;
    /// without a name serves any other project and the context opened without one. Each element
    /// carries provider (MSSQL or ORACLE), server, port, database (the catalog on SQL Server; the
    /// service, SID or TNS name on Oracle), identifierType (SERVICE_NAME, SID or TNSServerName),
    /// user, password, integratedSecurity, pooling, loadBalanceTimeout, idleConnectionTimeout and
    /// url.
    /// </summary>
    public class DbConnectionProvider : IDbConnectionProvider
    {
        private const string DEFAULT_SETTINGS_FILE = "DbConnections.xml";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(DbConnectionProvider));
        private readonly string _settingsFile;

        public DbConnectionProvider() : this(DEFAULT_SETTINGS_FILE)
        {
        }

        /// <summary>
        /// A relative file name is looked up in the dat folder.
        /// </summary>
        public DbConnectionProvider(string settingsFile)
        {
            _settingsFile = settingsFile;
        }

        public bool IsLoaded { get; private set; }
        public string DataSource { get; private set; }
        public string UserID { get; private set; }
        public string Password { get; private set; }
        public string InitialCatalog { get; private set; }
        public bool IntegratedSecurity { get; private set; }
        public int LoadBalanceTimeout { get; private set; }
        public int IdleConnectionTimeout { get; private set; }
        public bool Pooling { get; private set; }
        public string Provider { get; private set; }
        public string DbUrl { get; private set; }
        public string ServerNameAndPort { get; private set; }
        public string DbIdentifierType { get; private set; }

        public void Load(bool isLabProject)
        {
            Load(isLabProject, null);
        }

        public void Load(bool isLabProject, string project)
        {
            string path = Path.IsPathRooted(_settingsFile) ? _settingsFile : LocalInstallation.GetDatDirectoryPath() + _settingsFile;
            _logger.DebugEx("loading database settings from {0} (lab: {1}, project: {2})", path, isLabProject, project);
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlElement entry = isLabProject ? doc.SelectSingleNode("/dbConnections/lab") as XmlElement : FindProject(doc, project);
            if (entry == null)
            {
                throw new InvalidOperationException(string.Format("{0} holds no database settings for the {1}", path,
                    isLabProject ? "lab project" : "project " + project));
            }
            Provider = entry.GetAttribute("provider").ToUpperInvariant();
            string server = entry.GetAttribute("server");
            string port = entry.GetAttribute("port");
            string database = entry.GetAttribute("database");
            ServerNameAndPort = server + "," + port;
            if (Provider == "ORACLE")
            {
                DataSource = database;
                InitialCatalog = string.Empty;
            }
            else
            {
                DataSource = string.IsNullOrEmpty(port) ? server : ServerNameAndPort;
                InitialCatalog = database;
            }
            DbIdentifierType = Text(entry, "identifierType", "SERVICE_NAME");
            UserID = entry.GetAttribute("user");
            Password = entry.GetAttribute("password");
            IntegratedSecurity = bool.Parse(Text(entry, "integratedSecurity", "false"));
            Pooling = bool.Parse(Text(entry, "pooling", "true"));
            LoadBalanceTimeout = int.Parse(Text(entry, "loadBalanceTimeout", "0"), CultureInfo.InvariantCulture);
            IdleConnectionTimeout = int.Parse(Text(entry, "idleConnectionTimeout", "0"), CultureInfo.InvariantCulture);
            DbUrl = entry.GetAttribute("url");
            IsLoaded = true;
        }

        private static XmlElement FindProject(XmlDocument doc, string project)
        {
            XmlElement fallback = null;
            foreach (XmlElement element in doc.SelectNodes("/dbConnections/project"))
            {
                string name = element.GetAttribute("name");
                if (string.IsNullOrEmpty(name))
                {
                    fallback = fallback ?? element;
                }
                else if (project != null && string.Equals(name, project, StringComparison.OrdinalIgnoreCase))
                {
                    return element;
                }
            }
            return fallback;
        }

        private static string Text(XmlElement element, string attribute, string defaultValue)
        {
            string value = element.GetAttribute(attribute);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
