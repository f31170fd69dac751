using System;

namespace IXVEVO.PC.LT.Model.FileStorageManagemet
{
    /// <summary>
    /// Class which captures the args for a file progress notification
    /// </summary>
    [Serializable]
    public class FileProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Total is not checked, so callers computing a ratio must handle a zero total.
        /// </summary>
        public FileProgressEventArgs(long total, long current, string fileName)
        {
            Total = total;
            Current = current;
            FileName = fileName;
        }

        public long Total { get; set; }
        public long Current { get; set; }
        public string FileName { get; set; }

    }

    /// <summary>
    /// Class which captures the args for a file operation
    /// </summary>
    [Serializable]
    public class FileOperationEventArgs : EventArgs
    {
        public bool AllOperationsComplete { get; set; }
        /// <summary>
        /// Set the flag on the last file's notification to signal the whole batch has finished.
        /// </summary>
        public FileOperationEventArgs(string fileName, bool allOperationsComplete)
        {
            FileName = fileName;
            AllOperationsComplete = allOperationsComplete;
        }

        /// <summary>
        /// A single-file notification never claims that all operations are complete.
        /// </summary>
        public FileOperationEventArgs(string fileName)
        {
            FileName = fileName;
            AllOperationsComplete = false;
        }

        public string FileName { get; set; }
    }
}
