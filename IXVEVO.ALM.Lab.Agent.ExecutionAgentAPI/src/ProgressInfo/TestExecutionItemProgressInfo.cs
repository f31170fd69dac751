/*
 * Turns agent task progress and run results into progress records for a test execution item. A run
 * result is mapped to a Progresses value and packed into an AgentTaskProgress. That progress
 * becomes an instance of this class, which then builds a TestExecutionItemProgress for an item id.
 */
using System;
using System.Diagnostics;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo
{
	public class TestExecutionItemProgressInfo : IExecutionItemProgressInfo
	{
		public readonly ProgressStatus ProgressStatus;
		public readonly string Description;

		public TestExecutionItemProgressInfo(ProgressStatus progressStatus, string description)
		{
			ProgressStatus = progressStatus;
			Description = description;
		}

		public TestExecutionItemProgressInfo(ProgressStatus progressStatus)
			: this(progressStatus, String.Empty)
		{
		}

		public object GetExecutionItemProgressClass(int executionItemId)
		{
			var testExecutionProgress = new TestExecutionItemProgress();
			testExecutionProgress.ExecutionItemId = executionItemId.ToString();
			testExecutionProgress.ProgressStatus = ProgressStatus;
			// A null description leaves ProgressDescription unset. The default empty one gives
			// "<![CDATA[]]>". NUL characters are stripped because XML forbids them even inside
			// CDATA, so "a\0b" for item 7 gives "7" and "<![CDATA[ab]]>".
			if (Description != null)
			{
				testExecutionProgress.ProgressDescription = string.Format("<![CDATA[{0}]]>", Description.Replace("\0", String.Empty));
			}
			return testExecutionProgress;
		}

		public static TestExecutionItemProgressInfo CreateTestProgressInfoFromTaskProgress(AgentTaskProgress taskProgress)
		{
		    // A missing status produces a trace warning and a null return, so callers must handle
		    // null.
		    if (taskProgress.ProgressStatus == null)
		    {
				Trace.TraceWarning("taskProgress.ProgressStatus is null. This progress can't be sent.");
				return null;
		    }
			return new TestExecutionItemProgressInfo(taskProgress.ProgressStatus.Value, taskProgress.ProgressDescription);
		}


		public static AgentProgressEventArgs ProgressFromRunResult(RunResultEventArgs runResultEventArgs)
		{
			Progresses progress;
			// Succeeded maps to RunEnded. Any status other than Stopped, Aborted or Succeeded
			// becomes Failed.
			switch (runResultEventArgs.Result.RunResultStatus)
			{
				case Results.Stopped:
					progress = Progresses.Stopped;
					break;
				case Results.Aborted:
					progress = Progresses.Aborted;
					break;
				case Results.Succeeded:
					progress = Progresses.RunEnded;
					break;
				default:
					progress = Progresses.Failed;
					break;
			}
			var taskProgress = new AgentTaskProgress(runResultEventArgs.Result.ResultDesciption, runResultEventArgs.Result.RunId, progress);
			return new AgentProgressEventArgs(CreateTestProgressInfoFromTaskProgress(taskProgress),taskProgress);
		}

	}
}
