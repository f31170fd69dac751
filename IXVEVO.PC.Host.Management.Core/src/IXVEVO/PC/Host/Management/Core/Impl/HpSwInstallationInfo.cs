using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace IXVEVO.PC.Host.Management.Core.Impl
{
	/// <summary>
	/// Installed MSI software (packages, patches, versions) tracking class
	/// </summary>
	public class HpSwInstallationInfo
	{
        /// <summary>
        /// IsPcProductName matches these entries as case-sensitive substrings of the MSI
        /// ProductName. A product counts as a PC product when its name contains any one of them.
        /// </summary>
        public static readonly string[] PC_PRODUCTS_KEYWORDS = { "IXVEVO Performance Center Host", "IXVEVO Performance Center Server", "HPE LoadRunner",
            "HPE Performance Center Server", "HPE NV for Performance Center Server", "HPE NV for Controller", "HPE NV for Load Generator" };

        /// <summary>
        /// IsPcProductCode matches these by substring. A code with surrounding braces or extra text
        /// still matches.
        /// </summary>
        public static readonly string[] PC_CODES_KEYWORDS = { "496B0CBD-10FA-451C-845B-B7B68F69ED61", "A28C120B-FD73-42D1-85C7-EBE74739B033" };

        public const string OLD_PRODUCT_NAME_LTS = "IXVEVO Performance Center Host";
        public const string OLD_PRODUCT_NAME_PCS = "IXVEVO Performance Center Server";
        public const string PRODUCT_NAME_LTS = "HPE LoadRunner";
        public const string PRODUCT_NAME_PCS = "HPE Performance Center Server";
        public const string PRODUCT_CODE_PCS = "496B0CBD-10FA-451C-845B-B7B68F69ED61";
        public const string PRODUCT_CODE_LTS = "A28C120B-FD73-42D1-85C7-EBE74739B033";
        public const string PRODUCT_NAME_NV_SERVER = "HPE NV for Performance Center Server";
        public const string PRODUCT_NAME_NV_CONTROLLER = "HPE NV for Controller";
        public const string PRODUCT_NAME_NV_LG = "HPE NV for Load Generator";

        #region Constants declarations

		private const string INSTALLPROPERTY_PRODUCTNAME		= "ProductName";
		private const string INSTALLPROPERTY_VERSIONSTRING		= "VersionString";
		private const string INSTALLPROPERTY_INSTALLLOCATION	= "InstallLocation";
		private const string INSTALLPROPERTY_INSTALLDATE		=	"InstallDate";
		private const string INSTALLPROPERTY_INSTALLEDLANGUAGE	="InstalledLanguage";
		private const string INSTALLPROPERTY_PUBLISHER			= "Publisher";
		private const string INSTALLPROPERTY_DISPLAYNAME		= "DisplayName";
		private const string INSTALLPROPERTY_PATCHTYPE			= "PatchType";
		private const string INSTALLPROPERTY_PATCHSTATE			= "State";
		private const string INSTALLPROPERTY_LANGUAGE			=	"Language";
		#endregion

		#region Private methods
		/// <summary>
		/// len goes in as the buffer capacity in characters and comes back changed. A zero return
		/// means success, and any other value leaves the buffer unusable.
		/// </summary>
		[DllImport("msi.dll",CharSet=CharSet.Unicode, SetLastError=false)]
		private static extern Int32 MsiGetProductInfo(string product, string property, [Out()]
			StringBuilder valueBuf, ref Int32 len);


		/// <summary>
		/// No CharSet is given, so strings are marshalled as ANSI. The buffer must hold a braced
		/// product code plus its terminator.
		/// </summary>
		[DllImport("msi.dll", SetLastError = true)]
		static extern Int32 MsiEnumProducts(int iProductIndex, StringBuilder lpProductBuf);

		//https://www.pinvoke.net/default.aspx/msi.MsiEnumPatchesEx
		[DllImport(@"msi.dll", EntryPoint = "MsiEnumPatchesExW", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
		private static extern uint MsiEnumPatchesEx(
			string szProductCode,
			string szUserSid,
			uint dwContext,
			uint dwFilter,
			uint dwIndex,
			StringBuilder szPatchCode,
			StringBuilder szTargetProductCode,
			out object pdwTargetProductContext,
			StringBuilder szTargetUserSid,
			ref uint pcchTargetUserSid);

		[DllImport("msi.dll", SetLastError = true)]
		private static extern uint MsiGetPatchInfoEx(string szPatchCode, string szProductCode, string szUserSid, uint dwContext, string szProperty, [Out] StringBuilder lpValue, ref uint pcchValue);
		#endregion

		#region Public methods

		/// <summary>
		/// Returns product name
		/// </summary>
		/// <param name="productCode">Product Code</param>
		/// <returns>Product Name</returns>
		public static string GetProductName(string productCode)
		{
			return GetProductInstallProperty(productCode, INSTALLPROPERTY_PRODUCTNAME);
		}


		/// <summary>
		/// Returns product version
		/// </summary>
		/// <param name="productCode">Product Code</param>
		/// <returns>Product Version</returns>
		public static string GetProductVersion(string productCode)
		{
			return GetProductInstallProperty(productCode, INSTALLPROPERTY_VERSIONSTRING);
		}


		/// <summary>
		/// Returns product install location
		/// </summary>
		/// <param name="productCode">Product Code</param>
		/// <returns>Product Install Location</returns>
		public static string GetProductInstallLocation(string productCode)
		{
			return GetProductInstallProperty(productCode, INSTALLPROPERTY_INSTALLLOCATION);
		}

		/// <summary>
		/// Returns product install date
		/// </summary>
		/// <param name="productCode">Product Code</param>
		/// <returns>Product Install Date</returns>
		public static string GetProductInstallDate(string productCode)
		{
			return GetProductInstallProperty(productCode, INSTALLPROPERTY_INSTALLDATE);
		}

		/// <summary>
		/// Returns product publisher
		/// </summary>
		/// <param name="productCode">Product Code</param>
		/// <returns>Product Publisher</returns>
		public static string GetProductPublisher(string productCode)
		{
			return GetProductInstallProperty(productCode, INSTALLPROPERTY_PUBLISHER);
		}

		/// <summary>
		/// Returns product language
		/// </summary>
		/// <param name="productCode">Product Code</param>
		/// <returns>Product Language</returns>
		public static string GetProductInstalledLanguage(string productCode)
		{
			return GetProductInstallProperty(productCode, INSTALLPROPERTY_INSTALLEDLANGUAGE);
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Queries the product info
		/// </summary>
		/// <param name="productCode">Product Code</param>
		/// <param name="installProperty">Install Property</param>
		/// <returns></returns>
		protected static string GetProductInstallProperty(string productCode, string installProperty)
		{   
			// Values longer than 1024 characters make the call return nonzero. Callers then get an
			// empty string, the same as for a missing property.
			Int32 len = 1024;
            StringBuilder sb = new StringBuilder(len);

			int ret = MsiGetProductInfo(productCode, installProperty, sb, ref len);
			// Every failure maps to string.Empty, never null. IsPcProductName depends on this,
			// because Contains on null would throw.
			if(ret != 0)
			{
				return string.Empty;
			}
			return sb.ToString();
		} 
		#endregion

		/// <summary>
		/// Enumerates the installed products
		/// </summary>
		/// <returns>List of product codes</returns>
		public static List<string> GetAllInstalledProductsCodes()
		{
			List<string> products = new List<string>();
            // 39 characters fit a 38-character braced GUID plus the terminator.
            StringBuilder sbProductCode = new StringBuilder(39);

			int count = 0;
			// The index starts at 0 and rises by one per call. The first nonzero return of any
			// kind ends the loop, so an error partway through yields a shorter list and no
			// exception.
			while(MsiEnumProducts(count++, sbProductCode) == 0)
			{
				products.Add(sbProductCode.ToString());
			}
			return products;
		}

		/// <summary>
		/// Enumerates a list of all patches for specific product
		/// </summary>
		/// <param name="productCode">Product Code</param>
		/// <returns>List of patch codes </returns>
		public static List<string> GetAllProductPatchCodes(string productCode)
		{
			List<string> patches = new List<string>();
            // Sized like the product-code buffer, for a braced GUID plus terminator.
            StringBuilder sbPatchCode = new StringBuilder(39);
            StringBuilder sbTargetProductCode = new StringBuilder(39);
            StringBuilder sbTargetUserSid = new StringBuilder(300);
            uint cchTargetSid = 300;
            object pdwContext = null;
			// The context value in the loop below must stay the same as the one
			// GetPatchInstallProperty passes. Enumeration stops at the first nonzero return.
			uint iPatchIndex = 0;

			//Available patches
			//https://docs.microsoft.com/en-us/windows/win32/msi/patch
			//https://docs.microsoft.com/en-us/windows/win32/msi/monitoring-installation-activity
			while (MsiEnumPatchesEx(productCode, null, 4u, 7u, iPatchIndex++, sbPatchCode, sbTargetProductCode, out pdwContext, sbTargetUserSid, ref cchTargetSid) == 0u)
			{
				patches.Add(sbPatchCode.ToString());
				cchTargetSid = 300;
			}
			return patches;
		}

		/// <summary>
		/// Returns a given patch name
		/// </summary>
		/// <param name="productCode">Available or installed Product Code (GUID)</param>
		/// <param name="patchCode">Available or installed Patch Code (GUID)</param>
		/// <returns>Patch Name</returns>
		public static string GetPatchName(string productCode, string patchCode)
		{
			return GetPatchInstallProperty(productCode, patchCode, INSTALLPROPERTY_DISPLAYNAME);
		}

		/// <summary>
		/// Returns a given patch type
		/// </summary>
		/// <param name="productCode">Available or installed Product Code (GUID)</param>
		/// <param name="patchCode">Available or installed Patch Code (GUID)</param>
		/// <returns>Patch Type</returns>
		public static string GetPatchType(string productCode, string patchCode)
		{
			return GetPatchInstallProperty(productCode, patchCode, INSTALLPROPERTY_PATCHTYPE);
		}

		/// <summary>
		/// Returns a given patch state
		/// </summary>
		/// <param name="productCode">Available or installed Product Code (GUID)</param>
		/// <param name="patchCode">Available or installed Patch Code (GUID)</param>
		/// <returns>Patch State</returns>
		public static string GetPatchState(string productCode, string patchCode)
		{
			return GetPatchInstallProperty(productCode, patchCode, INSTALLPROPERTY_PATCHSTATE);
		}

        /// <summary>
		/// Queries the patch info
		/// </summary>
		/// <param name="productCode">Available or installed Product Code (GUID)</param>
		/// <param name="patchCode">Available or installed Patch Code (GUID)</param>
		/// <param name="installProperty">Install Property</param>
		/// <returns></returns>
		protected static string GetPatchInstallProperty(string productCode, string patchCode, string installProperty)
		{
			// The buffer is capped at 1024 characters. iMaxLength is in/out, and a longer value
			// makes the call fail.
			uint iMaxLength = 1024;
			StringBuilder sb = new StringBuilder((int)iMaxLength); // Product Info buffer
			//https://docs.microsoft.com/en-us/windows/win32/msi/upgrading-patching-exceptions-to-standards

			uint ret = MsiGetPatchInfoEx(patchCode, productCode, null, 4u, installProperty, sb, ref iMaxLength);

			// An unknown patch, unknown property or too-small buffer all return string.Empty, so
			// GetPatchName can yield "".
			if (ret != 0u)
			{
				return string.Empty;
			}

			return sb.ToString();
		}

		/// <summary>
		/// Returns array of significant IXVEVO MSI Installations
		/// </summary>
		/// <returns>List of Product Codes (GUIDs) </returns>
		public static List<string> GetAllPcInstalledProductsCodes()
		{
			// Every installed MSI product gets a name lookup, so the cost grows with all products
			// on the machine, not only PC ones.
			List<string> productStrs = GetAllInstalledProductsCodes();
			List<string> PCStrs = new List<string>();
			string curProductName;
			foreach (string productStr in productStrs)
			{
				curProductName = GetProductName(productStr);
				// A name that cannot be read comes back empty. "".Contains(keyword) is false, so
				// that product is skipped.
				if (IsPcProductName(curProductName))
				{
					PCStrs.Add(productStr);
				}
			}
			return PCStrs;
		}

		/// <summary>
		/// Returns true if the Product Code (GUID) belongs to IXVEVO MSI Installation
		/// </summary>
		/// <param name="productCode">Available or installed Product Code (GUID)</param>
		/// <returns>first-match if it is an IXVEVO MSI Installation</returns>
		public static bool IsPcProductCode(string productCode)
		{
			// productCode must not be null, or Contains throws.
			return PC_CODES_KEYWORDS.Any(productCode.Contains);
		}

		/// <summary>
		/// Returns true if the Product Name belongs to IXVEVO MSI Installation
		/// </summary>
		/// <param name="productName">Product Name</param>
		/// <returns>first-match if it is an IXVEVO MSI Installation</returns>
		public static bool IsPcProductName(string productName)
		{
			// productName must not be null. The match is ordinal and case-sensitive: "HPE
			// LoadRunner 12" matches, "hpe loadrunner" does not.
			return PC_PRODUCTS_KEYWORDS.Any(productName.Contains);
		}

		/// <summary>
		/// Returns General Information about IXVEVO Installation based on Windows MSI (for HTML view)
		/// </summary>
		/// <returns>String representation of General Information about IXVEVO Installation</returns>
		public static string GetHpMsiProductInfo(bool htmlFormat, bool withTitle = false, bool identRetStrings = false)
		{
			// With no PC products the result is empty, and no title is written either.
			List<string> productStrs = GetAllPcInstalledProductsCodes();
			StringBuilder sb = new StringBuilder();
			if (productStrs.Count == 0)
			{
				return string.Empty;
			}
            // identRetStrings only controls identString. The version gap and the patch bullet are
            // always applied, as entities in HTML and as spaces in text.
            string identString = htmlFormat ? "&nbsp;&nbsp;&nbsp;&nbsp;" : "    ";
            string identVString = htmlFormat ? "&nbsp;&nbsp;" : "  ";
            string identPString = htmlFormat ? "&nbsp;&nbsp;&#45;&nbsp" : "  - ";
            if (!identRetStrings)
            {
                identString = string.Empty;
            }
			if (withTitle)
			{
				// In the selected format, the title has a line break both before and after it.
				sb.Append(htmlFormat ? "<br/>" : "\r\n");
				sb.Append(string.Format("{0}{1}", identString, Resources.Strings.MsiInfo));
				sb.Append(htmlFormat ? "<br/>" : "\r\n");
			}
			foreach (string prodStr in productStrs)
			{
				// One line per product: indent, name, two-space gap, the Version resource text,
				// then the version string.
				sb.Append(string.Format("{0}{1}{2}{3}{4}", identString, GetProductName(prodStr), identVString, Resources.Strings.Version,
					GetProductVersion(prodStr)));
				sb.Append(htmlFormat ? "<br/>" : "\r\n");
				List<string> patchStrs = GetAllProductPatchCodes(prodStr);
                // The Patches header and bullet lines appear only for products that have at least
                // one patch.
                if (patchStrs.Count != 0)
                {
                    sb.Append(string.Format("{0}{1}", identString, Resources.Strings.Patches));
                    sb.Append(htmlFormat ? "<br/>" : "\r\n");
                    foreach (string patchStr in patchStrs)
                    {
                        sb.Append(string.Format("{0}{1}{2}", identString, identPString, GetPatchName(prodStr, patchStr)));
                        sb.Append(htmlFormat ? "<br/>" : "\r\n");
                    }
                }
			}
			return sb.ToString();
		}

		/// <summary>
		/// Returns General Information about IXVEVO Installation based on Windows MSI (list of product/patch infos)
		/// </summary>
		/// <returns>List where the main product version is a key, and patch names are big string</returns>
		public static Dictionary<string, List<string>> GetHpMsiProductInfoList()
		{
			// Returns null when no PC product exists. Returns an empty dictionary when PC products
			// exist but none has "LoadRunner" in its name.
			Dictionary<string, List<string>> productDict = new Dictionary<string, List<string>>();
			List<string> productStrs = GetAllPcInstalledProductsCodes();
			if (productStrs.Count == 0)
			{
				return null;
			}
			string curProductName;
			foreach (string prodStr in productStrs)
			{
				curProductName = GetProductName(prodStr);
				// Case-sensitive match. Of the listed products, only the LoadRunner ones are
				// collected.
				if (curProductName.Contains("LoadRunner")) //NV and PC Server are kiss off
				{
					List<string> patchList = new List<string>();
					List<string> patchStrs = GetAllProductPatchCodes(prodStr);
					foreach (string patchStr in patchStrs)
					{
						patchList.Add(GetPatchName(prodStr, patchStr));
					}
					// Keyed by version string. If two products report the same version, or both
					// report an empty one, Add throws, and the SystemInfoHelper wrapper turns that
					// into null.
					productDict.Add(GetProductVersion(prodStr), patchList);
				}
			}
			return productDict;
		}
	}
}
