/*
 * Describes a PAL data set as an extension of IPALDataSetFolder, with its times, application,
 * configuration and validation data, and two methods that return model objects.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.PAL.Model.Data;
using System;

namespace IXVEVO.PC.BL.PAL
{
   // Enriched interfaces of base PAL data set entity
   //
    public interface IPALDataSet : IPALDataSetFolder
    {        
        /// <summary>
        /// Nullable, so a data set can have no parent ID.
        /// </summary>
        int? ParentID { get; set; }
        bool IsNode { get; set; }        
        string Description { get; set; }
        /// <summary>
        /// All three times are nullable DateTime values, so readers must handle a missing value.
        /// </summary>
        DateTime? CreationDate { get; set; }
        DateTime? StartTime { get; set; }
        DateTime? EndTime { get; set; }
        string Application { get; set; }     
        string Configuration { get; set; }
        string SiSTemplatesConfig { get; set; }        
        string ContentValidationMsgs { get; set; }
        int ALMApplicationId { get; set; }
        /// <summary>
        /// These return model types, while ContentValidationMsgs above is a plain string.
        /// </summary>
        PackageValidationResult GetContentValidationMsgs();
        PackageManifest GetPackageManifest();
    }
}
