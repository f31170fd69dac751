/*
 * Extends IFileStorage with callbacks for an operation's start, progress, end and cancellation,
 * taking the same argument types as its events.
 */
#region using

using System;

#endregion

namespace IXVEVO.PC.LT.Model.FileStorageManagemet
{
    public interface IFileStorageReturnCalls : IFileStorage
    {
        void FileStorageOperationStarted();

        void OTAOperationEnded(FileOperationEventArgs e);
        void OTAOperationProgress(FileProgressEventArgs e);
        void OTAOperationCanceled(EventArgs e);
    }
}
