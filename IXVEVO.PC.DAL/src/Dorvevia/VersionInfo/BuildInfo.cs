using System.Data.Common;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Registry;
using System.Data.SqlClient;
using System.Data.OracleClient;
using IXVEVO.PC.Common;
using IXVEVO.PC.DAL.Util;
using IXVEVO.PC.Globalization;
namespace Dorvevia.VersionInfo
{
    ///<summary>
    /// Build number holder.
    ///</summary>
    internal class BuildInfo
    {
        /// <summary>
        /// Number and revision.
        /// </summary>
        public const string Number = "3501";

        ///<summary>
        /// Disable instance creation by default constructor.
        ///</summary>
        private BuildInfo()
        {
        }
    }

}
