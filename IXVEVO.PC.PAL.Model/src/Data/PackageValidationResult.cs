using System.Runtime.Serialization;

namespace IXVEVO.PC.PAL.Model.Data
{
    /// <summary>
    /// Content validation of a data-set package, stored as a DataContract blob with the data set
    /// (see PackageValidationMessages).
    /// </summary>
    [DataContract]
    public class PackageValidationResult
    {
    }
}
