/*
 * Abstract base for reasons about one named host, carrying a demand ID and a purpose.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public abstract class SpecificReason : BaseReason, IReasonWithDemandIDPurposeAndFilter
    {
        public string SpecificHost { get; set; }
        public string DemandID { get; set; }
        public string Purpose { get; set; }

        /// <summary>
        /// Always returns DefaultFilter; assigned values are discarded.
        /// </summary>
        public string Filter
        {
            get
            {
                return DefaultFilter;
            }

            set
            {
                
            }
        }
    }
}
