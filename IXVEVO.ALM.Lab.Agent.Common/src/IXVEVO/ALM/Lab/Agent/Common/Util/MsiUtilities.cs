#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

/*
 * This class allows to query product information
 * 
 * */
namespace IXVEVO.ALM.Lab.Agent.Common.Util
{
    /// <summary>
    /// 
    /// This class allows to query product information
    /// 
    /// </summary>
    public class MsiUtilities
    {
        /// <summary>
        /// Features are only queried under this one product code.
        /// </summary>
        private const string PRODUCT_CODE = "{6964697E-7190-4B1E-9094-63F2563577A1}";

        /// <summary>
        /// CharSet.Auto picks the Unicode entry point on NT-based Windows.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        private static extern UInt32 MsiQueryFeatureState(String product, String feature);


        /// <summary>
        /// Values follow the native MSI install state codes. Removed shares 1 with Advertised, so
        /// the two compare equal.
        /// </summary>
        private enum InstallState
        {
            NotUsed = -7,  // component disabled 
            BadConfig = -6,  // configuration data corrupt 
            Incomplete = -5,  // installation suspended or in progress 
            SourceAbsent = -4,  // run from source, source is unavailable 
            MoreData = -3,  // return buffer overflow 
            InvalidArg = -2,  // invalid function argument 
            Unknown = -1,  // unrecognized product or feature 
            Broken = 0,  // broken 
            Advertised = 1,  // advertised feature 
            Removed = 1,  // component being removed (action state, not settable) 
            Absent = 2,  // uninstalled (or action state absent but clients remain) 
            Local = 3,  // installed on local drive 
            Source = 4,  // run from source, CD or net 
            Default = 5,  // use default, local or source 
        }

        #region Support methods

        private static InstallState QueryFeatureState(string product, string feature)
        {

            UInt32 res = MsiQueryFeatureState(product, feature);

            // The native code is signed. Under the default unchecked conversion, negative codes
            // land on the negative members.
            return (InstallState)res;
        }

        #endregion

        #region Public Members

        public static bool IsFeatureInstalled(string feature)
        {
            // Only Local counts. Source, Default, Advertised and an unknown product or feature all
            // return false.
            return (QueryFeatureState(PRODUCT_CODE, feature) == InstallState.Local);
        }

        #endregion
    }
}
