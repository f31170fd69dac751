/*
 * Models a lab server as a named resource. A few fields are bound to serialized names through
 * FieldName attributes, while most are read through the base indexer with the keys gathered in
 * QCSchemaParams, and several of those have only a getter. The password is marked ciphered and
 * read-only for serialization. State and SIS monitoring use typed values rather than text.
 */
using System;
using IXVEVO.PC.BL.PCServers;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.PCServers
{
	class PCServer : NamedResource, IPCServer
	{
		/// <summary>
		/// Collection segment for servers; it is the same text that PCServerBL passes to its base.
		/// </summary>
		public const string ENTITY_REST_POSTFIX = "servers";

		public PCServer()
			: base("Server")
		{
		}

		/// <summary>
		/// Case-insensitive check under the current culture. "true", "yes", "y" and "enable" give
		/// true, so "Yes" gives true. Null, empty and any other text give false, so "1" gives
		/// false.
		/// </summary>
		static bool isTrue(string str) {
			if (!string.IsNullOrEmpty(str))
			{
				
				if (str.Equals("true", StringComparison.CurrentCultureIgnoreCase)
					|| str.Equals("yes", StringComparison.CurrentCultureIgnoreCase)
					|| str.Equals("y", StringComparison.CurrentCultureIgnoreCase)
					|| str.Equals("enable", StringComparison.CurrentCultureIgnoreCase)
					)
				{
					return true;
				}
			}
			return false;
		} 

		/// <summary>
		/// Bound to the lowercase name field, the same key as QCSchemaParams.NAME.
		/// </summary>
		[FieldName("name")]
		public override string Name { get; set; }

		/// <summary> 
		/// Installed components
		/// </summary>
		public string InstalledComponents { get { return Convert.ToString(base[QCSchemaParams.INSTALLED_COMPONENTS]); } }

		/// <summary> 
		/// Is surveyer information system monitoring agent?
		/// </summary>
		[FieldName(QCSchemaParams.SIS_ENABLED)]
		public SisMonitoring SisEnabled { get; set; }

		/// <summary>
		/// Sis group
		/// </summary>
		public string SisGroup { get { return Convert.ToString(base[QCSchemaParams.SIS_GROUP]); } }


		/// <summary>
		/// Username
		/// </summary>
		public string UserName { get { return Convert.ToString(base[QCSchemaParams.USERNAME]); } set { this[QCSchemaParams.USERNAME] = value; } }
 
		/// <summary>
		/// Encrypted password
		/// </summary>
		[Ciphered]
        [ReadOnlyProperty]
        [FieldName(QCSchemaParams.PASSWORD)]
		public string Password { get; set; }

        /// <summary>
        /// Domain
        /// </summary>
        public string Domain { get { return Convert.ToString(base[QCSchemaParams.DOMAIN]); } }

        /// <summary>
        /// State
        /// </summary>
        [FieldName(QCSchemaParams.STATE)]
        public PCServerState State {get; set;}

		/// <summary>
		/// Status
		/// </summary>
		public string Status { get { return Convert.ToString(base[QCSchemaParams.STATUS]); } set { base[QCSchemaParams.STATUS] = value; } }
         
		/// <summary>
		/// Description
		/// </summary>
		public string Description { get { return Convert.ToString(base[QCSchemaParams.DESCRIPTION]); } set { base[QCSchemaParams.DESCRIPTION] = value; } }

		/// <summary>
		/// Purpose
		/// </summary>
		public string Purpose { get { return Convert.ToString(base[QCSchemaParams.PURPOSE]); } }

		/// <summary>
		/// Internal server URL. PCServerBL.Add copies it into the InternalUrl setting of PCS.config
		/// after creating the server.
		/// </summary>
		public string Url { get { return Convert.ToString(base[QCSchemaParams.URL]); } set { base[QCSchemaParams.URL] = value; } }

		public string External_Url { get { return Convert.ToString(base[QCSchemaParams.EXTERNAL_URL]); } set { base[QCSchemaParams.EXTERNAL_URL] = value; } }

		/// <summary>
		/// The install, performance, configuration and connection check results are exposed
		/// read-only, as text taken from the indexer.
		/// </summary>
		public string InstallationCheck { get { return Convert.ToString(base[QCSchemaParams.INSTALLCHECK]); } }

		public string PerformanceCheck { get { return Convert.ToString(base[QCSchemaParams.PERFORMANCECHECK]); } }

		public string ConfigurationCheck { get { return Convert.ToString(base[QCSchemaParams.CONFCHECK]); } }

		public string ConnectionCheck { get { return Convert.ToString(base[QCSchemaParams.CONNECTCHECK]); } }

		/// <summary>
		/// Key strings shared by the FieldName attributes and the indexer-backed properties, so
		/// both paths use the same serialized names.
		/// </summary>
		public static class QCSchemaParams
		{
			public const string DESCRIPTION = "description";
			public const string DOMAIN = "domain";
			public const string INSTALLED_COMPONENTS = "installed-components";
			public const string IP_ADDRESS = "ip";
			public const string NAME = "name";
			public const string PASSWORD = "password";
			public const string PURPOSE = "purpose";
			public const string SIS_ENABLED = "sis-enabled";
			public const string SIS_GROUP = "sis-group";
			public const string STATE = "state";
			public const string STATUS = "status";
			public const string TABLE_NAME = "LAB_SERVERS";
			public const string URL = "url";
			public const string EXTERNAL_URL = "external-url";
			public const string USERNAME = "username";
			public const string INSTALLCHECK = "install-check";
			public const string CONFCHECK = "conf-check";
			public const string PERFORMANCECHECK = "performance-check";
			public const string CONNECTCHECK = "connect-check";
		}
	}
}
