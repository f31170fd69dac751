using System;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Api.Attributes;


namespace IXVEVO.PC.BL.Licenses
{
    /// <summary>
    /// License type
    /// </summary>
    [EnumRepresentation(EnumRepresentations.Text)]
    public enum LicenseType
    {
        /// <summary>
        /// PC licence
        /// </summary>
        [EnumDescription("PC")]
        PC, 
        
        /// <summary>
        /// LR license (Legacy LoadRunner)
        /// </summary>
        [EnumDescription("LR")]
        LR,

        /// <summary>
        /// This license type is paired with the VuserDays_ name prefix in ILicenseBL.
        /// </summary>
        [EnumDescription("PC_VUDS")]
        PC_VUDS
    }

    /// <summary>
    /// Represents a license from the REST.
    /// </summary>
    public interface ILicense : IEntity
    {
        /// <summary>
        /// Gets or sets the assigned date.
        /// </summary>
        /// <value>
        /// The assigned date.
        /// </value>
        DateTime AssignedDate
        {
            // ValidFromDate and ExpirationDate bound the license's validity. Both are
            // non-nullable, so every license has a validity window.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the concurrent runs.
        /// </summary>
        /// <value>
        /// The concurrent runs.
        /// </value>
        int ConcurrentRuns
        {
            // ConcurrentRuns and Vusers are plain ints; this contract does not say what zero
            // means.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the expiration date.
        /// </summary>
        /// <value>
        /// The expiration date.
        /// </value>
        DateTime ExpirationDate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the facotry license.
        /// </summary>
        /// <value>The facotry license.</value>
        string FacotryLicense
        {
            // The misspelled name is part of the contract; keep it as is for implementers.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating license type 
        /// </summary>
        /// <value>
        /// License type.
        /// </value>
        LicenseType LicenseType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the valid from date.
        /// </summary>
        /// <value>
        /// The valid from date.
        /// </value>
        DateTime ValidFromDate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Vusers.
        /// </summary>
        /// <value>
        /// The Vusers.
        /// </value>
        int Vusers
        {
            get;
            set;
        }
    }
}
