/*
 * Translates run states between the test-management tool's string labels and the RunStatus enum in
 * both directions, and turns SLARunStatus values into result strings. Label to enum goes through a
 * static case-insensitive dictionary first, then an exact-match switch for a few extra labels, and
 * otherwise logs the known keys and throws. Enum to label goes through Enum.GetName and then a
 * switch on the name; names with no case pass through unchanged. GetListOfQCRunStates keeps its
 * own fixed ordering of the same labels. The dictionary and the logger are the only shared state,
 * and the shown code only reads the dictionary, so no call order is required.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.LT.Logger;
using IXVEVO.PC.LT.Model.DataProcessor;
using IXVEVO.PC.LT.Model.Exceptions;
using IXVEVO.PC.QC.Common;
using QCListNames = IXVEVO.PC.QC.Common.QCListNames;

#endregion

namespace IXVEVO.PC.LT.Model.Utils
{
    /// <summary>
    /// Static only, with no per-instance state; all members can be called directly without setup.
    /// </summary>
    public static class RunStatesConverter
    {
        #region Fields
        /// <summary>
        /// Case-insensitive lookup from the tool's state labels to RunStatus; Unknown, resources
        /// validation, Aborted and deletion states have no entry here.
        /// </summary>
        private static Dictionary<string, RunStatus> qcRunStateToPCRunStatusMap = new Dictionary<string, RunStatus>(StringComparer.OrdinalIgnoreCase) 
        { { QCListNames.ListNames.RN_STATE_BEFORE_COLLATING_RESULTS, RunStatus.BeforeCollatingResults },
          { QCListNames.ListNames.RN_STATE_COLLATING_RESULTS        , RunStatus.CollatingResults },
          { QCListNames.ListNames.RN_STATE_FAILED_COLLATING_RESULTS , RunStatus.FailedCollatingResults },
          { QCListNames.ListNames.RN_STATE_BEFORE_CREATING_ANALYSIS_DATA , RunStatus.BeforeCreatingAnalysisData },
          { QCListNames.ListNames.RN_STATE_CREATING_ANALYSIS_DATA        , RunStatus.CreatingAnalysisData },
          { QCListNames.ListNames.RN_STATE_FAILED_CREATING_ANALYSIS_DATA , RunStatus.FailedCreatingAnalysisData },
          { QCListNames.ListNames.RN_STATE_FINISHED                 , RunStatus.Finished },
          { QCListNames.ListNames.RN_STATE_RUN_FAILURE              , RunStatus.RunFailure },
          { QCListNames.ListNames.RN_STATE_PENDING_CREATING_ANALYSIS_DATA , RunStatus.PendingCreatingAnalysisData},
          { QCListNames.ListNames.RN_STATE_CANCELED                       , RunStatus.Canceled},
          { QCListNames.ListNames.RN_STATE_INITIALIZING                   , RunStatus.Initializing},
          { QCListNames.ListNames.RN_STATE_STOPPING                       , RunStatus.Stopping},
          { QCListNames.ListNames.RN_STATE_RUNNING                        ,RunStatus.Running}
        };

        /// <summary>
        /// Used only on the failure path of ConvertQCRunStateToPCRunStatus, just before it throws.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RunStatesConverter));

        #endregion

        #region methods
        
        /// <summary>
        /// Order here sets the order of the returned list, separate from the map above; keep both
        /// in step when adding a state.
        /// </summary>
        public static string[] GetListOfQCRunStates()
        {
            // A fresh array is built on every call, so a caller that reorders or edits the result
            // does not affect other callers.
            return new string[]
            {
                QCListNames.ListNames.RN_STATE_RUN_FAILURE,
                QCListNames.ListNames.RN_STATE_BEFORE_COLLATING_RESULTS,
                QCListNames.ListNames.RN_STATE_COLLATING_RESULTS,
                QCListNames.ListNames.RN_STATE_FAILED_COLLATING_RESULTS,
                QCListNames.ListNames.RN_STATE_BEFORE_CREATING_ANALYSIS_DATA,
                QCListNames.ListNames.RN_STATE_CREATING_ANALYSIS_DATA,
                QCListNames.ListNames.RN_STATE_FAILED_CREATING_ANALYSIS_DATA,
                QCListNames.ListNames.RN_STATE_PENDING_CREATING_ANALYSIS_DATA,
                QCListNames.ListNames.RN_STATE_INITIALIZING,
                QCListNames.ListNames.RN_STATE_RUNNING,
                QCListNames.ListNames.RN_STATE_STOPPING,
                QCListNames.ListNames.RN_STATE_FINISHED,
                QCListNames.ListNames.RN_STATE_CANCELED
            };
        }

        /// <summary>
        /// Maps a RunStatus name to the tool's label; names without a case, like Aborted, are
        /// returned unchanged.
        /// </summary>
        public static string ConvertPCRunStateToQCRunStateString(string pcRunState)
        {
            // A string switch compares exactly and case-sensitively, so "running" does not hit the
            // Running case and comes back as "running".
            switch (pcRunState)
            { 
                case "RunFailure":
                    return QCListNames.ListNames.RN_STATE_RUN_FAILURE;
                case "BeforeCollatingResults":
                    return QCListNames.ListNames.RN_STATE_BEFORE_COLLATING_RESULTS;
                case "CollatingResults":
                    return QCListNames.ListNames.RN_STATE_COLLATING_RESULTS;
                case "FailedCollatingResults":
                    return QCListNames.ListNames.RN_STATE_FAILED_COLLATING_RESULTS;
                case "BeforeCreatingAnalysisData":
                    return QCListNames.ListNames.RN_STATE_BEFORE_CREATING_ANALYSIS_DATA;
                case "CreatingAnalysisData":
                    return QCListNames.ListNames.RN_STATE_CREATING_ANALYSIS_DATA;
                case "FailedCreatingAnalysisData":
                    return QCListNames.ListNames.RN_STATE_FAILED_CREATING_ANALYSIS_DATA;
                case "PendingCreatingAnalysisData":
                    return QCListNames.ListNames.RN_STATE_PENDING_CREATING_ANALYSIS_DATA;
                case "Initializing":
                    return QCListNames.ListNames.RN_STATE_INITIALIZING;
                case "Running":
                    return QCListNames.ListNames.RN_STATE_RUNNING;
                case "Stopping":
                    return QCListNames.ListNames.RN_STATE_STOPPING;
                case "Finished":
                    return QCListNames.ListNames.RN_STATE_FINISHED;
                case "Canceled":
                    return QCListNames.ListNames.RN_STATE_CANCELED;
                // Worked round trip: RunStatus.Aborted gives "Aborted" here, and
                // ConvertQCRunStateToPCRunStatus maps "Aborted" back to RunStatus.Aborted through
                // its fallback switch.
                default:
                    return pcRunState;
            }
        }

        /// <summary>
        /// Enum.GetName gives null for a value not in RunStatus, and null falls through to the
        /// default and comes back as null.
        /// </summary>
        public static string ConvertPCRunStateToQCRunStateString(RunStatus pcRunState) {
            // For a defined value the name is the enum member's identifier, for example
            // RunStatus.Running gives "Running", which the switch then turns into
            // RN_STATE_RUNNING.
            string pcRunStateStr = Enum.GetName(typeof (RunStatus), pcRunState);
            return ConvertPCRunStateToQCRunStateString(pcRunStateStr);
        }
      
        /// <summary>
        /// Throws InvalidRunStateException for labels the map and the fallback cases don't know.
        /// </summary>
        public static RunStatus ConvertQCRunStateToPCRunStatus(string qcRunState)
        {
            // Only KeyNotFoundException is caught; a null qcRunState makes the dictionary indexer
            // throw ArgumentNullException, which escapes this method instead of reaching the
            // fallback.
            try
            {
                // Because the map uses OrdinalIgnoreCase, a label that differs from a key only in
                // letter case still resolves here.
                return qcRunStateToPCRunStatusMap[qcRunState];
            }
            catch (KeyNotFoundException)
            {
                // Fallback labels matched exactly and case-sensitively, unlike the map.
                switch (qcRunState)
                {
                    // Reached only when the map found no case-insensitive match, so this accepts
                    // the enum-name spelling of the state as an extra input form.
                    case "FailedCollatingResults":
                        return RunStatus.FailedCollatingResults;

                    // The more specific "Resources Validation Error" label is a separate exact
                    // string, so it never matches the "Resources Validation" case below.
                    case "Resources Validation Error":
                        return RunStatus.ResourcesValidationError;

                    case "Resources Validation":
                        return RunStatus.ResourcesValidation;
                    // Case For Abort
                    case "Aborted":
                        return RunStatus.Aborted;
                    default:

                        // Example: keys "A" and "B" produce ", A, B" with a leading separator.
                        string keys = qcRunStateToPCRunStatusMap.Keys.Aggregate("", (acc, curr) => acc + ", " + curr);
                        // Environment.StackTrace records the caller chain at logging time; the
                        // thrown exception carries no message, so this log line is the only place
                        // the bad key and the known keys appear.
                        _logger.ErrorEx("Key {0} is missing in dictionary {1}. Stacktrace: {2}", qcRunState, keys, Environment.StackTrace);
                        throw new InvalidRunStateException();
                }
            }
        }

        /// <summary>
        /// Any value outside the three known ones is reported as Not Completed.
        /// </summary>
        public static string ConvertRunStatusToQCRunStatusString(SLARunStatus runStatus)
        {
            // NotCompleted and every undefined value, such as an int cast to SLARunStatus, both
            // produce "Not Completed", so the returned string cannot tell them apart.
            switch (runStatus)
            {
                case SLARunStatus.NotCompleted:
                    return "Not Completed";
                case SLARunStatus.Passed:
                    return "Passed";
                case SLARunStatus.Failed:
                    return "Failed";
                default:
                    return "Not Completed";

            }
        }
        #endregion
    }
}
