/*
 * Mutable holder for a run's post-run state: its sub-status, the progress within that sub-status,
 * an asynchronous task id and the post-run action. The constructor stores all four values as
 * given, without range or consistency checks, and each can be replaced later through its property.
 */
namespace IXVEVO.PC.LT.Model.Execution
{
    public class PostRunInfo
    {
        private RunSubStatus _subStatus;
        /// <summary>
        /// Stored as given; nothing here limits it to a percentage range.
        /// </summary>
        private int _subStatusProgress;
        private int _qcAsyncTaskId;
        private PostRunAction _postRunAction;

        public PostRunInfo(RunSubStatus subStatus, int subStatusProgress, int qcAsyncTaskId, PostRunAction postRunAction)
        {
            _subStatus = subStatus;
            _subStatusProgress = subStatusProgress;
            _qcAsyncTaskId = qcAsyncTaskId;
            _postRunAction = postRunAction;
        }

        public RunSubStatus SubStatus
        {
            get { return _subStatus; }
            set { _subStatus = value; }
        }

        public int QcAsyncTaskId
        {
            get { return _qcAsyncTaskId; }
            set { _qcAsyncTaskId = value; }
        }

        public int SubStatusProgress
        {
            get { return _subStatusProgress; }
            set { _subStatusProgress = value; }
        }

        public PostRunAction PostRunAction
        {
            get { return _postRunAction; }
            set { _postRunAction = value; }
        }
    }
}
