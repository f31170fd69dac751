/*
 * PCServiceException subtype for a failed file upload that records the file name and path. Both
 * properties read and write the exception's Data dictionary rather than fields, so every
 * constructor stores them there and they travel with Data.
 */
using System;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class UploadFileException : PCServiceException
    {
        public UploadFileException(string fileName, string filePath)
        {
          FileName = fileName;
          FilePath = filePath;
        }

        public UploadFileException(string message, string fileName, string filePath) : base(message)
        {
          FileName = fileName;
          FilePath = filePath;
        }

        public UploadFileException(string message, Exception inner, string fileName, string filePath) :
          base(message, inner)
        {
          FileName = fileName;
          FilePath = filePath;
        }

        /// <summary>
        /// Sets nothing itself; after deserialization, FileName and FilePath read whatever the base
        /// restored into Data.
        /// </summary>
        protected UploadFileException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
          : base(info, context)
        {
        }

        public string FileName
        {
          get { return (string) Data["FileName"]; }
          set { Data["FileName"] = value; }
        }

        public string FilePath
        {
          get { return (string) Data["FilePath"]; }
          set { Data["FilePath"] = value; }
        }
    }
}
