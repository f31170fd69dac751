/*
 * Reports a disk shortfall by keeping the free and required byte counts in the exception's Data
 * dictionary rather than in fields, so the values stay with the exception's own state. The KB and
 * MB properties are worked out from those byte values, and every public constructor sets both
 * counts.
 */
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// An exception that is thrown when the Agent machine does not have enough disk space to 
    /// download the required files, i.e. results, script, diagnostics or logs.
    /// </summary>
    [System.Serializable]
    public class NotEnoughDiskSpaceException : NotEnoughRunResourcesException
    {
        public NotEnoughDiskSpaceException(ulong freeSpace, ulong requiredSpace)
        {
            FreeSpaceInBytes = freeSpace;
            RequiredSpaceBytes = requiredSpace;
        }

        public NotEnoughDiskSpaceException(string message, ulong freeSpace, ulong requiredSpace)
            : base(message)
        {
            FreeSpaceInBytes = freeSpace;
            RequiredSpaceBytes = requiredSpace;
        }

        public NotEnoughDiskSpaceException(string message, System.Exception inner, ulong freeSpace, ulong requiredSpace)
            : base(message, inner)
        {
            FreeSpaceInBytes = freeSpace;
            RequiredSpaceBytes = requiredSpace;
        }

        protected NotEnoughDiskSpaceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// The getter unboxes the Data entry straight to ulong, so the stored value must be a
        /// ulong, which the setter ensures.
        /// </summary>
        public ulong FreeSpaceInBytes
        {
            get { return (ulong)(this.Data["freeSpaceInBytes"]); }
            set { this.Data["freeSpaceInBytes"] = value; }
        }

        public ulong RequiredSpaceBytes
        {
            get { return (ulong)(this.Data["requiredSpaceInBytes"]); }
            set { this.Data["requiredSpaceInBytes"] = value; }
        }

        public ulong FreeSpaceInKB
        {
            // Shifting right by 10 divides by 1024 and drops the remainder: 5,242,880 bytes gives
            // 5120 KB, and 1023 bytes gives 0.
            get { return FreeSpaceInBytes >> 10; }
        }

        public ulong RequiredSpaceInKB
        {
            get { return RequiredSpaceBytes >> 10; }
        }

        /// <summary>
        /// Shifting by 20 divides by 1,048,576 with the remainder dropped: 5,242,880 bytes is 5 MB,
        /// while 1,048,575 bytes reports 0 MB.
        /// </summary>
        public ulong FreeSpaceInMB
        {
            get { return FreeSpaceInBytes >> 20; }
        }

        public ulong RequiredSpaceInMB
        {
            get { return RequiredSpaceBytes >> 20; }
        }
    }
}
