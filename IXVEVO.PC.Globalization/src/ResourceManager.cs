/*
 * Looks up localized strings by enum key from one of four resource catalogues embedded in this
 * assembly. Each enum value is turned into its member name with ToString, and that name is the
 * resource key, so the numeric values play no part in lookup. The static catalogue properties hand
 * out one cached wrapper per catalogue, and the Get overloads and indexers forward to
 * System.Resources.ResourceManager.GetString, using either the current UI culture or a culture the
 * caller passes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;

namespace IXVEVO.PC.Globalization
{
    /// <summary>
    /// Lookup uses the member name, so renaming a member changes the key it reads, while changing
    /// its number does not.
    /// </summary>
    public enum AdminApiExceptionsStringKey
    {
        FAILED_TO_ADD_PCSERVER = 3000,

        FAILED_TO_CHANGE_ALM_CONNECTION = 3001,

        FAILED_TO_PING_MACHINE = 3002,

        FAILED_COMUNICATION_TOKEN = 3003,

        FAILED_TO_CHANGE_ALM_CONNECTION_WRONG_INPUT = 3004,

        FAILED_TO_CREATE_NEW_HOST = 4000,

        FAILED_TO_CONFIGURE_OVFW_HOST = 4001,

        FAILED_TO_UPDATE_HOST = 4002,

        FAILED_TO_RECONFIGURE_HOST = 4003,

        FAILED_TO_CREATE_HOST_PLEASE_CHECK_LOG_MESSAGE = 4004,

        CHEK_LOG_FILES_MESSAGE = 4005,

        INVALID_ENTITY_NAME = 4006,

        REBOOT_VERIFY_STRING = 4100,
    }



	public class ResourceManager
	{
		#region const

        /// <summary>
        /// These names are appended to the namespace prefix in the constructor and also serve as
        /// the cache keys.
        /// </summary>
        private const string PC_API_EXCEPTION_MESSAGES_RESOURCE = "PcApiExceptionMessages";
        private const string ADMIN_API_EXCEPTION_MESSAGES_RESOURCE = "AdminApiExceptionMessage";

        private const string EXCEPTION_MESSAGES_RESOURCE = "ExceptionMessages";
		private const string MESSAGES_RESOURCE = "Messages";

		#endregion

		#region Members

        private static readonly object _lockObject = new object();
        /// <summary>
        /// Entries are added but never removed, so each catalogue wrapper lives for the rest of the
        /// process.
        /// </summary>
        private static readonly Dictionary<string, ResourceManager> _resourceManagerss = new Dictionary<string, ResourceManager>();
		private readonly System.Resources.ResourceManager _resourceManager;

		#endregion

		#region Constructors

		/// <summary>
		/// The catalogue must be embedded in this assembly as "IXVEVO.PC.Globalization." plus the
		/// name, e.g. "IXVEVO.PC.Globalization.Messages"; a wrong name fails only when the first
		/// string is looked up.
		/// </summary>
		private ResourceManager(string resFileName)
		{
			this._resourceManager = new System.Resources.ResourceManager(String.Concat("IXVEVO.PC.Globalization.", resFileName), System.Reflection.Assembly.GetExecutingAssembly());
		}

		#endregion

		#region Public Methods

        public string Get(StringKey key)
		{
			// GetString uses the current UI culture and falls back through parent cultures to the
			// neutral resources; it returns null when no culture holds the name. For example, a
			// member named Foo reads the resource "Foo".
			return this._resourceManager.GetString(key.ToString());
		}

        public string Get(PcApiExceptionsStringKey key)
        {
            return this._resourceManager.GetString(key.ToString());
        }

        public string Get(AdminApiExceptionsStringKey key)
        {
            return this._resourceManager.GetString(key.ToString());
        }

        public string Get(StringKey key, CultureInfo ci)
		{
			// Passing a null culture makes GetString use the current UI culture, the same as the
			// one-argument overload.
			return this._resourceManager.GetString(key.ToString(), ci);
		}

        public string Get(PcApiExceptionsStringKey key, CultureInfo ci)
        {
            return this._resourceManager.GetString(key.ToString(), ci);
        }

		#endregion

		#region Public Properties

        /// <summary>
        /// The indexers only forward to Get, so ResourceManager.Messages[key] and
        /// ResourceManager.Messages.Get(key) return the same string.
        /// </summary>
        public string this[StringKey key]
		{
			get
			{
				return this.Get(key);
			}
		}

        public string this[PcApiExceptionsStringKey key]
        {
            get
            {
                return this.Get(key);
            }
        }

        public string this[AdminApiExceptionsStringKey key]
        {
            get
            {
                return this.Get(key);
            }
        }

        public string this[StringKey key, CultureInfo ci]
		{
			get
			{
				return this.Get(key, ci);
			}
		}

        public string this[PcApiExceptionsStringKey key, CultureInfo ci]
        {
            get
            {
                return this.Get(key, ci);
            }
        }

        /// <summary>
        /// Every read of a catalogue property takes the shared lock, but after the first read it
        /// returns the same cached instance.
        /// </summary>
        public static ResourceManager Messages
        {
            get
            {
                return ResourceManager.GetResourceManager(MESSAGES_RESOURCE);
            }
        }

        public static ResourceManager ExceptionMessages
        {
            get
            {
                return ResourceManager.GetResourceManager(EXCEPTION_MESSAGES_RESOURCE);
            }
        }

        public static ResourceManager PcApiExceptionMessages
        {
            get
            {
                return ResourceManager.GetResourceManager(PC_API_EXCEPTION_MESSAGES_RESOURCE);
            }
        }

        /// <summary>
        /// For AdminApiExceptionsStringKey only the current-UI-culture overloads are defined, so
        /// Get(key) and this[key] are the only lookups for it.
        /// </summary>
        public static ResourceManager AdminApiExceptionMessages
        {
            get
            {
                return ResourceManager.GetResourceManager(ADMIN_API_EXCEPTION_MESSAGES_RESOURCE);
            }
        }

		#endregion

		#region Private Static Methods

		/// <summary>
		/// Returns one shared wrapper per catalogue name, created on first use. The check, the add
		/// and the read all run under the lock, so two threads cannot both add the same name, which
		/// would make Dictionary.Add throw.
		/// </summary>
		private static ResourceManager GetResourceManager(string resourceName)
		{
			lock (ResourceManager._lockObject)
			{
				if (!ResourceManager._resourceManagerss.ContainsKey(resourceName))
				{
                    ResourceManager._resourceManagerss.Add(resourceName, new ResourceManager(resourceName));
				}
                // The read sits inside the lock, so it always follows a completed add and finds
                // the entry.
                return ResourceManager._resourceManagerss[resourceName];
			}
		}

		#endregion
	}
}
