/*
 * Builds the on-disk paths for a run's result files under one shared temporary storage folder.
 * Most path methods start from GetResultDirRootPath, which joins the storage root with the run's
 * domain, project and run id. They then append the Run_<id> assets folder from
 * GetResultAssetsDirName and a file or subfolder name. The storage root lives in one static field.
 * It is resolved from the product temp directory on first read unless it was set beforehand, so a
 * value set early applies to every path built afterwards. Two helpers work the other way,
 * extracting a root folder or a run id from an existing path.
 */
using System;
using System.IO;
using IXVEVO.PC.Common;
using IXVEVO.PC.Common.Configuration;
using ResourceManager = IXVEVO.PC.Globalization.ResourceManager;

namespace IXVEVO.PC.LT.Model.FileStorageManagemet
{
    public static class FileStorageHelperFunctions
    {
        /// <summary>
        /// File names placed directly in the run's assets folder through GetResultFileFullPath; for
        /// example RawResults.zip ends up at &lt;root&gt;Results\D_P_42\Run_42\RawResults.zip.
        /// </summary>
        public const string ZIPPED_RAW_RESULT_FILE_NAME = "RawResults.zip";
        public const string ZIPPED_ANALAYZED_RESULT_FILE_NAME = "Results.zip";
        public const string ANALAYZED_RESULT_FILE_NAME = "Results.lra";
        public const string RAW_RESULT_FILE_NAME = "Results.lrr";
        public const string ERROR_OUTPUT_DB_FILE_NAME = "output.mdb";
        public const string ERROR_OUTPUT_DB_ZIPPED_FILE_NAME = "output.mdb.zip";
        public const string HTML_REPORT_DIRECTORY = "Reports";
        public const string HTML_REPORTS_ZIPPED_FILE = "Reports.zip";
        public const string VUSER_LOGS_ZIPPED_FILE = "VuserLog.zip";
        /// <summary>
        /// 1024 cubed is 1,073,741,824, which still fits in an int.
        /// </summary>
        public const int NUMBER_OF_BYTES_IN_GIGABYTE = 1024 * 1024 * 1024;
        public const double MAX_UPLOAD_SIZE_LIMIT_IN_GB = 3.5;
        /// <summary>
        /// The int is promoted to double before multiplying, so this gives 3,758,096,384 bytes
        /// without integer overflow.
        /// </summary>
        public const double MAX_UPLOAD_SIZE_LIMIT = NUMBER_OF_BYTES_IN_GIGABYTE * MAX_UPLOAD_SIZE_LIMIT_IN_GB;
        /// <summary>
        /// Format string taking the run id, so run 42 gives HighLevelReport_42.xls.
        /// </summary>
        public const string HIGH_LEVEL_REPORT = "HighLevelReport_{0}.xls";
        /// <summary>
        /// Text labels for the kinds of result artifacts.
        /// </summary>
        public const string ANALYZED_RESULT = "Analyzed Result";
        public const string RAW_RESULT = "Raw Results";
        public const string HTML_REPORT = "HTML Report";
        public const string OUTOUT_LOG = "Output Log";
        public const string RICH_REPORT = "Rich Report";
        public const string TOPOLOGY_IMAGE = "User File";
        private const string REMOTE_RESULTS_FILE_NAME = "remote_results.txt";
        /// <summary>
        /// Backing field for TemporaryStorageRoot; null means the root has not been resolved yet.
        /// </summary>
        private static string _tempStorageRoot = null;
        public static string GetZippedRawResultFilePath(IRunStorageKey runStorageKey)
        {
            return GetResultFileFullPath(runStorageKey, ZIPPED_RAW_RESULT_FILE_NAME);
        }

        /// <summary>
        /// Get the result directory path associated with the run.
        /// </summary>
        /// <param name="runStorageKey">Unique run identifier.</param>
        /// <returns>Result directory path.</returns>
        public static string GetResultDirPath(IRunStorageKey runStorageKey)
        {
            // Strips the file name from the raw result path, leaving the res<id> folder, for
            // example ...\Run_42\res42.
            return Path.GetDirectoryName(GetRawResultFileName(runStorageKey));
        }

        /// <summary>
        /// Get the analyzed result directory path associated with the run.
        /// </summary>
        /// <param name="runStorageKey">Unique run identifier.</param>
        /// <returns>Result directory path.</returns>
        public static string GetAnalyzedResultDirPath(IRunStorageKey runStorageKey)
        {
            // Gives the Results subfolder of the assets folder, because the analyzed file lives at
            // ...\Run_42\Results\Results.lra.
            return Path.GetDirectoryName(GetAnalyzedResultFileName(runStorageKey));
        }

        public static string GetZippedAnalyzedResultFilePath(IRunStorageKey runStorageKey)
        {
            return GetResultFileFullPath(runStorageKey, ZIPPED_ANALAYZED_RESULT_FILE_NAME);
        }

        public static string GetZippedHTMLReportFilePath(IRunStorageKey runStorageKey)
        {
            return GetResultFileFullPath(runStorageKey, HTML_REPORTS_ZIPPED_FILE);
        }

        public static string GetZippedVuserLogFilePath(IRunStorageKey runStorageKey)
        {
            return GetResultFileFullPath(runStorageKey, VUSER_LOGS_ZIPPED_FILE);
        }

        public static string GetZippedErrorsDBPath(IRunStorageKey runStorageKey)
        {
            return GetResultFileFullPath(runStorageKey, ERROR_OUTPUT_DB_ZIPPED_FILE_NAME);
        }

        public static string GetRawResultFileName(IRunStorageKey runStorageKey)
        {
            // The res folder and the file name both repeat the run id: run 42 in domain D and
            // project P gives <root>Results\D_P_42\Run_42\res42\res42.lrr.
            return string.Format("{0}\\{1}\\res{2}\\res{2}.lrr", GetResultDirRootPath(runStorageKey), GetResultAssetsDirName(runStorageKey.QCRunId), runStorageKey.QCRunId);
        }

        public static string GetErrorDBFileName(IRunStorageKey runStorageKey)
        {
            return string.Format("{0}\\{1}\\res{2}\\{3}", GetResultDirRootPath(runStorageKey), GetResultAssetsDirName(runStorageKey.QCRunId), runStorageKey.QCRunId, ERROR_OUTPUT_DB_FILE_NAME);
        }

        public static string GetVUserLogsDirName(IRunStorageKey runStorageKey)
        {
            return string.Format("{0}\\{1}\\res{2}\\log", GetResultDirRootPath(runStorageKey), GetResultAssetsDirName(runStorageKey.QCRunId), runStorageKey.QCRunId);
        }

        /// <summary>
        /// Unlike GetVUserLogsDirName, this puts the log folder directly in Run_&lt;id&gt; rather
        /// than inside res&lt;id&gt;.
        /// </summary>
        public static string GetUpdatedVUserLogsDirName(IRunStorageKey runStorageKey)
        {
            return string.Format("{0}\\{1}\\log", GetResultDirRootPath(runStorageKey), GetResultAssetsDirName(runStorageKey.QCRunId));
        }

        public static string GetAnalyzedResultFileName(IRunStorageKey runStorageKey)
        {
            return string.Format("{0}\\{1}\\Results\\{2}", GetResultDirRootPath(runStorageKey), GetResultAssetsDirName(runStorageKey.QCRunId), ANALAYZED_RESULT_FILE_NAME);
        }

        public static string GetHighLevelReportOriginalName(IRunStorageKey runStorageKey)
        {
            // The localized report name is concatenated into the format string itself, and the
            // file is expected under the Results subfolder. GetHighLevelReportTargetName instead
            // places HighLevelReport_<id>.xls directly in the assets folder.
            return string.Format("{0}\\{1}\\Results\\" + ResourceManager.Messages[Globalization.StringKey.MSG_HIGH_LEVEL_REPORT_FILE_NAME] + ".xls", GetResultDirRootPath(runStorageKey), GetResultAssetsDirName(runStorageKey.QCRunId));
        }
        public static string GetHighLevelReportTargetName(IRunStorageKey runStorageKey)
        {
            return GetResultFileFullPath(runStorageKey, GetHighLevelReportFileName(runStorageKey));
        }

        public static string GetHighLevelReportFileName(IRunStorageKey runStorageKey)
        {            
            return string.Format(HIGH_LEVEL_REPORT, runStorageKey.QCRunId);
        }

        public static string GetAnalyzedResultFileNameWOZip(IRunStorageKey runStorageKey)
        {
            // Same file name as GetAnalyzedResultFileName, but directly in the assets folder
            // without the Results subfolder.
            return string.Format("{0}\\{1}\\{2}", GetResultDirRootPath(runStorageKey), GetResultAssetsDirName(runStorageKey.QCRunId), ANALAYZED_RESULT_FILE_NAME);
        }

        public static string GetHTMLReportFileName(IRunStorageKey runStorageKey)
        {
            return string.Format("{0}\\{1}\\{2}\\Report.html", GetResultDirRootPath(runStorageKey), GetResultAssetsDirName(runStorageKey.QCRunId), HTML_REPORT_DIRECTORY);
        }

        /// <summary>
        /// Given a result directory path to a specific run, get the run's result directory path
        /// </summary>
        /// <param name="resultsDirPath">Results directory path.</param>
        /// <returns>Result root directory path.</returns>
        public static string GetRootDirFromResultDirPath(string resultsDirPath)
        {
            // Drops the last two backslash-separated segments, so ...\D_P_42\Run_42\res42 becomes
            // ...\D_P_42. With a trailing backslash only one real segment is removed. With fewer
            // than two backslashes, LastIndexOf returns -1 and Substring throws.
            int index = resultsDirPath.LastIndexOf("\\");
            string parentPath = resultsDirPath.Substring(0, index);
            index = parentPath.LastIndexOf("\\");
            return parentPath.Substring(0, index);
        }

        public static string GetResultAssetsDirName(int id)
        {
            return string.Format("Run_{0}", id);
        }

        public static string GetResultFileFullPath(IRunStorageKey runStorageKey, string fileName)
        {
            // Shared by the zipped-file getters and ValidateFile; fileName is inserted unchanged,
            // so it may carry subfolders of its own.
            return  string.Format("{0}\\{1}\\{2}", GetResultDirRootPath(runStorageKey), GetResultAssetsDirName(runStorageKey.QCRunId), fileName);
        }

        public static string GetRawResultInfoFileName(IRunStorageKey runStorageKey)
        {
            return string.Format("{0}\\{1}\\res{2}\\RunInfo.ini", GetResultDirRootPath(runStorageKey), GetResultAssetsDirName(runStorageKey.QCRunId), runStorageKey.QCRunId);
        }

        /// <summary>
        /// Validate that file name is correct and exists.
        /// This function converts relative path to absolute path.
        /// </summary>
        /// <param name="runStorageKey">Storage identification key.</param>
        /// <param name="fileName">File name relative or absolute</param>
        /// <returns>Absolute file name path.</returns>
        public static string ValidateFile(IRunStorageKey runStorageKey, string fileName)
        {
            // get absolute path in case of relative
            string fileFullPath;
            // A rooted path is used as given; a relative one is resolved against the run's assets
            // folder, not the current directory.
            if (Path.IsPathRooted(fileName))
            {
                fileFullPath = fileName;
            }
            else
            {
                fileFullPath = FileStorageHelperFunctions.GetResultFileFullPath(runStorageKey, fileName);
            }

            // The exception message is the resolved full path, which shows the caller where the
            // file was looked for.
            if (!File.Exists(fileFullPath))
                throw new FileNotFoundException(fileFullPath);

            return fileFullPath;
        }

        public static string GetResultDirRootPath(IRunStorageKey runStorageKey)
        {
            // No separator is inserted between the storage root and Results, so the root must end
            // with a backslash to give a nested folder. Domain D, project P and run 42 give
            // <root>Results\D_P_42.
            return string.Format("{3}Results\\{0}_{1}_{2}",
                runStorageKey.QCDomain,
                runStorageKey.QCProjectName,
                runStorageKey.QCRunId,
                TemporaryStorageRoot);
        }
        public static string GetResultDirRootPathInLabContext(RunConfiguration runConfig)
        {
            // Same layout as GetResultDirRootPath, but domain and project come from the
            // configuration's QCDomain and QCProjectName keys and the run id from QCRunId. Both
            // methods produce the same folder when these values agree.
            return string.Format("{3}Results\\{0}_{1}_{2}",
                runConfig["QCDomain"],
                runConfig["QCProjectName"],
                runConfig.QCRunId,
                TemporaryStorageRoot);
        }
        public static string TemporaryStorageRoot
        {
            get
            {
                // Resolved lazily on the first read and then cached; assigning null through the
                // setter makes the next read resolve it again.
                if (_tempStorageRoot == null)
                {
                    _tempStorageRoot = LocalInstallation.GetProductTempDirectoryPath();
                }

                return FileStorageHelperFunctions._tempStorageRoot;
            }
            // A value set here replaces the product temp directory for every path built later,
            // because each builder reads this property on every call.
            set { FileStorageHelperFunctions._tempStorageRoot = value; }
        }

        /// <summary>
        /// Parses a result directory path to retrieve the PC Run ID.
        /// </summary>
        /// <param name="resultDirPath"></param>
        /// <param name="pcRunID"></param>
        public static void RetrievePCRunIDFromResultDirPath(string resultDirPath, out string pcRunID)
        {            
            // Starting empty lets the check after the loop detect that no segment produced an id.
            pcRunID = "";
            string[] resultDirTokens = resultDirPath.Split(new char[] { '\\' });
            int index;
            foreach (string dir in resultDirTokens)
            {
                // Each segment containing PC_PROJECT_ is examined and the text after its last
                // underscore is kept, so the last matching segment wins; for
                // ...\PC_PROJECT_7_123\res the id is 123.
                if (dir.Contains("PC_PROJECT_"))
                {
                    index = dir.LastIndexOf("_");
                    if (index != -1)
                        pcRunID = dir.Substring(index + 1);
                }
            }

            // Throws when no segment matched, or when the last matching segment ended with an
            // underscore and left an empty id.
            if (string.IsNullOrEmpty(pcRunID))
            {
                throw new ArgumentException("Invalid argument: " + resultDirPath, "resultDirPath");
            }
        }

        public static string GetRemoteResultsFileName(RunConfiguration runConfiguration)
        {
            // Built from the lab-context root, giving ...\Run_42\res42\remote_results.txt beside
            // the raw results.
            return string.Format("{0}\\{1}\\res{2}\\{3}", GetResultDirRootPathInLabContext(runConfiguration), GetResultAssetsDirName(runConfiguration.QCRunId), runConfiguration.QCRunId, REMOTE_RESULTS_FILE_NAME);
        }
    }
}
