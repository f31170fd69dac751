/*
 * Holds string key constants for operation, file, size, run id, directory and timeout details;
 * each is a compile-time constant, so its text is copied into callers when they are built.
 */
namespace IXVEVO.PC.LT.Model.Exceptions
{
    public static class DataKey
    {
        public const string OPERATION = "Operation";
        public const string INNER_EXCEPTION_TYPE = "Inner Exception type";
        public const string FILE_NAME = "FileName";
        public const string FILE_PATH = "FilePath";
        public const string SIZE = "Size";
        public const string QC_RUN_ID = "QCRunID";
        public const string PC_RUN_ID = "PCCRunID";
        public const string SIZE_LIMIT = "SizeLimit";
        public const string ZOPPED_RESULT = "ZippedResult";
        public const string TARGET_DIR = "TargetDir";
        public const string TIME_OUT = "TimeOut";
    }
}
