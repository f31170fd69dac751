using IXVEVO.PC.LT.Model;
using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// An error of uploading files.
    /// </summary>
    [Serializable]
    public class UploadFilesError : LTError
    {
        /// <summary>
        /// The file name is kept in a field of its own so callers can report which file failed to
        /// upload.
        /// </summary>
        string _fileToUpload = null;

        /// <summary>
        /// A constructor.
        /// </summary>
        /// <param name="PCRunId">PC Run id.</param>
        /// <param name="operation">Operation.</param>
        /// <param name="subOperation">Sub operation.</param>
        /// <param name="fileName">File name. (file to upload)</param>
        /// <param name="exception">Exception.</param>
        public UploadFilesError(int PCRunId, Operation operation, SubOperation subOperation, string fileName, Exception exception) : base(PCRunId, exception, operation, subOperation)
        {
            _fileToUpload = fileName;
        }

        /// <summary>
        /// A file to upload.
        /// </summary>
        public string FileToUpload { get { return _fileToUpload; } }
    }
}
