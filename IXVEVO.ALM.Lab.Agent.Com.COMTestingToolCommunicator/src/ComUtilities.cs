/*
 * Maps the status codes of a COM testing tool to the agent's view: which codes end a run, which
 * agent progress each code reads as, and whether an exception means the remote agent lacks a
 * member. It also builds the test set record handed to the tool and compares strings ignoring case
 * in the invariant culture.
 */
using System;
using System.Runtime.InteropServices;
using AgentProgresses = IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Progresses;

namespace IXVEVO.ALM.Lab.Agent.Com.COMTestingToolCommunicator
{
    /// <summary>
    /// Helpers shared by the COM executers.
    /// </summary>
    public static class ComUtilities
    {
        /// <summary>
        /// The HRESULT as a signed int, matching COMException.ErrorCode; unchecked lets the
        /// high-bit value fit.
        /// </summary>
        private const int DISP_E_UNKNOWNNAME = unchecked((int)0x80020006);

        /// <summary>
        /// The remote agent codes that end a run.
        /// </summary>
        public static bool GetRunFinishedByProgress(Progresses progress)
        {
            // The aliases RunFinished and UserStopped share the values of RUN_FINISHED and
            // AGENT_STOPPED and so return true; the executer's own states, such as RunError or
            // TaskAborted, fall to default and return false.
            switch (progress)
            {
                case Progresses.RUN_FINISHED:
                case Progresses.RUN_FINISHED_WITH_WARNING:
                case Progresses.RUN_COMPLETED:
                case Progresses.RUN_FAILED:
                case Progresses.AGENT_STOPPED:
                case Progresses.TEST_INVALID:
                case Progresses.EXE_ERROR:
                case Progresses.END:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A member the remote agent lacks: MissingMethodException, or DISP_E_UNKNOWNNAME from COM.
        /// </summary>
        public static bool IsMissingMethodException(Exception exception)
        {
            var comException = exception as COMException;
            // Any other exception type, a COMException with another code, or a null exception
            // gives false.
            return exception is MissingMethodException || (comException != null && comException.ErrorCode == DISP_E_UNKNOWNNAME);
        }

        public static bool Compare(string str1, string str2)
        {
            // Two nulls compare equal; null and an empty string do not.
            return string.Equals(str1, str2, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The test set record the tool expects, e.g. path Root\Sets, name Smoke and instance 5
        /// give {test_set: "Root\Sets\Smoke", testcycle_id: "5"} on CRLF-separated lines.
        /// </summary>
        public static string CreateFRecForTestSetContext(string testSetPath, string testSetName, int testInstanceId)
        {
            // The path and name go in exactly as given, joined by one backslash; the instance id
            // is written in decimal.
            return "{\r\ntest_set: \"" + testSetPath + @"\" + testSetName + "\",\r\ntestcycle_id: \"" + testInstanceId + "\"\r\n}\r\n";
        }

        /// <summary>
        /// The agent's progress for a COM progress.
        /// </summary>
        public static AgentProgresses ToAgentProgress(Progresses progress)
        {
            // Aliases resolve to the case of their shared value, so RunStarted gives
            // LogicalRunning; UNKNOWN and any unlisted value give Undefined.
            switch (progress)
            {
                case Progresses.STARTED:
                    return AgentProgresses.Executing;
                case Progresses.WAITS_FOR_HOST:
                case Progresses.WaitingForHostToBeReady:
                    return AgentProgresses.HostNotReady;
                case Progresses.TestingToolIsBusy:
                    return AgentProgresses.Busy;
                case Progresses.RUN_INIT:
                    return AgentProgresses.Initializing;
                case Progresses.RUN_STARTED:
                    return AgentProgresses.LogicalRunning;
                case Progresses.RUN_FINISHED:
                case Progresses.RUN_FINISHED_WITH_WARNING:
                case Progresses.RUN_COMPLETED:
                    return AgentProgresses.RunEnded;
                case Progresses.RUN_FAILED:
                case Progresses.RunError:
                case Progresses.ExecutionTimeOut:
                    return AgentProgresses.Failed;
                case Progresses.AGENT_STOPPED:
                case Progresses.TaskCanceled:
                    return AgentProgresses.Stopped;
                case Progresses.END:
                // Both the remote agent's END and the executer's TaskAborted read as Aborted.
                case Progresses.TaskAborted:
                    return AgentProgresses.Aborted;
                case Progresses.TEST_INVALID:
                    return AgentProgresses.TestNotValid;
                case Progresses.EXE_ERROR:
                    return AgentProgresses.TestingToolNonOperational;
                default:
                    return AgentProgresses.Undefined;
            }
        }
    }
}
