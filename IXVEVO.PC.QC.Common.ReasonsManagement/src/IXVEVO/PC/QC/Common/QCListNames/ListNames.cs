/*
 * Display labels for post-run actions, host sources and run states, read from the ListNames
 * resource. Each static property passes its key from ListNamesConstants to Get, which looks it up
 * through one shared ResourceManager created on first use. Lookups use the culture set through
 * Culture, or the current UI culture while Culture is null.
 */
namespace IXVEVO.PC.QC.Common.QCListNames
{
    /// <summary>
    /// A strongly-typed resource class for the display labels of the list-name keys in
    /// ListNamesConstants (resource ListNames.resx, one label per key).
    /// </summary>
    public class ListNames
    {
        /// <summary>
        /// Created on the first read of ResourceManager and reused after that.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null until Culture is set; a null culture makes GetString use the current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Internal, so code outside this assembly cannot create instances; every member is static
        /// anyway.
        /// </summary>
        internal ListNames()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource's full name, or lookups throw
                    // MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("IXVEVO.PC.QC.Common.QCListNames.ListNames", typeof(ListNames).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            // The value is static, so setting it changes later lookups of every label at once.
            set { resourceCulture = value; }
        }

        public static string HOST_SOURCE_CLOUD { get { return Get(ListNamesConstants.HOST_SOURCE_CLOUD); } }

        public static string POST_RUN_ACTION_COLLATE { get { return Get(ListNamesConstants.POST_RUN_ACTION_COLLATE); } }

        public static string POST_RUN_ACTION_COLLATE_AND_ANALYZE { get { return Get(ListNamesConstants.POST_RUN_ACTION_COLLATE_AND_ANALYZE); } }

        public static string RN_STATE_BEFORE_COLLATING_RESULTS { get { return Get(ListNamesConstants.RN_STATE_BEFORE_COLLATING_RESULTS); } }

        public static string RN_STATE_BEFORE_CREATING_ANALYSIS_DATA { get { return Get(ListNamesConstants.RN_STATE_BEFORE_CREATING_ANALYSIS_DATA); } }

        public static string RN_STATE_CANCELED { get { return Get(ListNamesConstants.RN_STATE_CANCELED); } }

        public static string RN_STATE_COLLATING_RESULTS { get { return Get(ListNamesConstants.RN_STATE_COLLATING_RESULTS); } }

        public static string RN_STATE_CREATING_ANALYSIS_DATA { get { return Get(ListNamesConstants.RN_STATE_CREATING_ANALYSIS_DATA); } }

        public static string RN_STATE_FAILED_COLLATING_RESULTS { get { return Get(ListNamesConstants.RN_STATE_FAILED_COLLATING_RESULTS); } }

        public static string RN_STATE_FAILED_CREATING_ANALYSIS_DATA { get { return Get(ListNamesConstants.RN_STATE_FAILED_CREATING_ANALYSIS_DATA); } }

        public static string RN_STATE_FINISHED { get { return Get(ListNamesConstants.RN_STATE_FINISHED); } }

        public static string RN_STATE_INITIALIZING { get { return Get(ListNamesConstants.RN_STATE_INITIALIZING); } }

        public static string RN_STATE_PENDING_CREATING_ANALYSIS_DATA { get { return Get(ListNamesConstants.RN_STATE_PENDING_CREATING_ANALYSIS_DATA); } }

        public static string RN_STATE_RUN_FAILURE { get { return Get(ListNamesConstants.RN_STATE_RUN_FAILURE); } }

        public static string RN_STATE_RUNNING { get { return Get(ListNamesConstants.RN_STATE_RUNNING); } }

        public static string RN_STATE_STOPPING { get { return Get(ListNamesConstants.RN_STATE_STOPPING); } }

        private static string Get(string key)
        {
            // Gives null when the key has no entry in the resource for the culture or its
            // fallbacks.
            return ResourceManager.GetString(key, resourceCulture);
        }
    }
}
