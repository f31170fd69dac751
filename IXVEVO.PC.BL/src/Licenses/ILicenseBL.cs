using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.Api.Attributes;

namespace IXVEVO.PC.BL.Licenses
{
    /// <summary>
    /// Represents Planned LOB for License.
    /// </summary>
    public enum PlannedProduct
    {
        /// <summary>
        /// PC
        /// </summary>
        PC = 5,

        /// <summary>
        /// LR
        /// </summary>
        LR = 1
    }

    /// <summary>
    /// Represents License init string
    /// </summary>
    public enum InitString
    {
        /// <summary>
        /// LicenseGen
        /// </summary>
        LicenseGen = 0,

        /// <summary>
        /// LoadRunner
        /// </summary>
        LoadRunner = 1
    }

    /// <summary>
    /// Limit options for top secret key to license.
    /// </summary>
    public enum TimeLimitedOptions
    {
        /// <summary>
        /// Time limit activation is off
        /// </summary>
        NO_START = 0,

        /// <summary>
        /// Start at specific date
        /// </summary>
        FIXED_START = 1,

        /// <summary>
        /// From the first use of any license
        /// </summary>
        FROM_FIRST_USE = 2,

        /// <summary>
        /// From installation date of top secret
        /// </summary>
        FROM_INSTALLED = 3
    }

    /// <summary>
    /// License property name prefix
    /// </summary>
    public enum LicenseNamePrefix
    {
        /// <summary>
        /// License name.
        /// </summary>
        License_ = 0,

        /// <summary>
        /// Vuser days license name.
        /// </summary>
        VuserDays_ = 1
    }

    /// <summary>
    /// BL for licenses.
    /// </summary>
    public interface ILicenseBL :
        IEntityBL<ILicense>,
        ICommandBL,
        IVersionedEntityBL,
        ILockableEntityBL<ILicense>
    {
        /// <summary>
        /// Gets a specific license
        /// </summary>
        /// <returns>A specific license.</returns>
        IList<ILicense> Get(LicenseType type);

        /// <summary>
        /// Gets all licenses sorted by date
        /// </summary>
        /// <returns>List of licenses sorted by date</returns>
        IList<ILicense> GetSortedByDate();
    }
}
