/*
 * Defines the file-transfer contract for a run: script downloads, raw and analyzed result
 * transfers, error database and Vuser log uploads, and topology image upload, each given a
 * RunConfiguration. The transfer methods return void; progress, completion and cancellation are
 * reported through the three events declared here.
 */
#region Using directives

using IXVEVO.PC.LTOM.Model;

#endregion

namespace IXVEVO.PC.LT.Model.FileStorageManagemet
{
    /// <summary>
    /// Handler shapes for the ProgressUpdate and FileOperationEnd events, carrying
    /// FileProgressEventArgs and FileOperationEventArgs.
    /// </summary>
    public delegate void ProgressEventHandler(object sender, FileProgressEventArgs e);
    public delegate void FileOperationEndEventHandler(object sender, FileOperationEventArgs e);

    public interface IFileStorage
    {
        event ProgressEventHandler ProgressUpdate;
        event FileOperationEndEventHandler FileOperationEnd;
        event System.EventHandler OperationCanceled;

        void DownloadScript(RunConfiguration runsConfig, Script script);
        void DownloadScripts(RunConfiguration runsConfig);

        void UploadRawResults(RunConfiguration runsConfig);
        void DownloadRawResult(RunConfiguration runsConfig);
        void DownloadAnalyzedResult(RunConfiguration runsConfig);
        void UploadAnalyzedResults(RunConfiguration runsConfig, string fileNameToUpload, string resultType);
        void UploadResultsErrorDatabase(RunConfiguration runsConfig);
        void UploadVuserLogs(RunConfiguration runsConfig);

        void CreateOTAConnection(string uriPrefix, string domain, string project, bool keepConnection);

        void EnsureChannel(RunConfiguration runsConfig);
        void CloseChannel(RunConfiguration runsConfig);

        void Cancel();
        /// <summary>
        /// Answers directly with a bool, unlike the void transfer methods.
        /// </summary>
        bool CheckIfResultFileExistsInStorage(RunConfiguration runsConfig, string fileName);

        /// <summary>
        /// Uploads the given topology to the controller temp folder.
        /// </summary>
        /// <param name="runsConfig">Run Configuration</param>
        /// <param name="name">Name of the topology</param>
        /// <param name="exitOnComplete">Whether to exit the controller after the upload successfully completes</param>
        void UploadTopologyImage(RunConfiguration runsConfig, string name, bool exitOnComplete);
    }
}
