/*
 * Independent yes/no flags describing which features an entity type supports, such as history,
 * attachments, locking, workflow, version control and storage. Every flag is false until it is
 * set.
 */
namespace IXVEVO.PC.BL.Metadata
{
    public class Capabilities
    {
        public bool SupportsHistory { get; set; }
        public bool SupportsAttachment { get; set; }
        public bool SupportsLock { get; set; }
        public bool SupportsGrouping { get; set; }
        public bool SupportsMailing { get; set; }
        public bool SupportsMultiValue { get; set; }
        public bool SupportsWorkflow { get; set; }
        public bool SupportsDataHidingFilter { get; set; }
        public bool SupportsVC { get; set; }
        public bool SupportsSubtypes { get; set; }
        public bool SupportsCopying { get; set; }
        
        public bool SupportsStorage { get; set; }
    }
}
