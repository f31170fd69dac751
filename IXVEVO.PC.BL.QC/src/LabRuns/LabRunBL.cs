/*
 * Queries lab runs of the "Performance Test" type through the inherited Get(Filter) and also sends
 * a revalidate command. Each query method builds a NameValueCollection of field-to-expression
 * pairs, appends the type restriction through AddPerformanceCenterRunTypeFilter, wraps the
 * collection in a Filter and hands it to Get. The only shared state is the constant and readonly
 * expression strings, which are built once per instance. When a field may take several values,
 * they are sent as one quoted OR expression. The cleanup queries combine conditions on non-empty
 * fields, state, deletion flags and age.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.LabRuns;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.QC.Common;
using QCListNames = IXVEVO.PC.QC.Common.QCListNames;

namespace IXVEVO.PC.BL.QC.LabRuns
{
    public class LabRunBL : Api.EntityBL<ILabRun, LabRun>, ILabRunBL
    {
        /// <summary>
        /// Wrapped in double quotes by AddPerformanceCenterRunTypeFilter before it becomes the
        /// value of the "type" filter.
        /// </summary>
        private const string LAB_RUN_PERFORMANCE_TEST_TYPE = "Performance Test";

        /// <summary>
        /// The "lab-runs" name is passed to the base EntityBL as the collection these queries
        /// address.
        /// </summary>
        public LabRunBL() : base("lab-runs")
        {
        }

        /// <summary>
        /// Terminal states: finished, before creating analysis data, failed creating analysis data,
        /// and canceled. Each is quoted and joined with OR into a single expression of the form "A"
        /// OR "B" OR "C" OR "D".
        /// </summary>
        private readonly string LAB_RUN_RESOURCE_STATE_VAL = string.Format("\"{0}\" OR \"{1}\" OR \"{2}\" OR \"{3}\"", QCListNames.ListNames.RN_STATE_FINISHED, QCListNames.ListNames.RN_STATE_BEFORE_CREATING_ANALYSIS_DATA, QCListNames.ListNames.RN_STATE_FAILED_CREATING_ANALYSIS_DATA, QCListNames.ListNames.RN_STATE_CANCELED);
        /// <summary>
        /// States of a run that is still in progress (initializing, running, stopping, collating
        /// results), matched by GetActiveRuns.
        /// </summary>
        private readonly string LAB_RUN_ACTIVE_RUNS = string.Format("\"{0}\" OR \"{1}\" OR \"{2}\" OR \"{3}\"", QCListNames.ListNames.RN_STATE_INITIALIZING, QCListNames.ListNames.RN_STATE_RUNNING, QCListNames.ListNames.RN_STATE_STOPPING, QCListNames.ListNames.RN_STATE_COLLATING_RESULTS);
        /// <summary>
        /// Only finished runs and runs before analysis data creation qualify for auto-trending.
        /// </summary>
        private readonly string LAB_RUNS_INTENDED_FOR_AUTO_TRENDING = string.Format("\"{0}\" OR \"{1}\"", QCListNames.ListNames.RN_STATE_BEFORE_CREATING_ANALYSIS_DATA, QCListNames.ListNames.RN_STATE_FINISHED);
        /// <summary>
        /// YES and NO values matched against the is-deleted and is-temp-result-deleted fields.
        /// IsTempResultsDeleted compares a run against the not-temp-result-deleted NO value.
        /// </summary>
        private const string LAB_RUN_RESOUREC_IS_DELETED_VAL = "YES";
        private const string LAB_RUN_RESOUREC_IS_NOT_DELETED_VAL = "NO";
        private const string LAB_RUN_RESOUREC_IS_NOT_TEMP_RESULT_DELETED_VAL = "NO";
        /// <summary>
        /// A less-than date expression whose placeholder GetResultCleaningRelevantOldDates fills
        /// with a cutoff date.
        /// </summary>
        private const string LAB_RUN_RESOUREC_OLD_DATE_VAL = "< '{0}'";
        /// <summary>
        /// Query expression that requires controller-name and temp-results-dir-path to hold a
        /// value.
        /// </summary>
        private readonly string NOT_EMPTY_FILTER = string.Format("NOT ''");
        /// <summary>
        /// GetRunsForAutoTrending wraps this text in asterisks and single quotes so that it matches
        /// as a substring of run-url.
        /// </summary>
        private const string LAN_RUN_STATE_TO_TREND = "ToTrend";

        /// <summary>
        /// Returns performance-test runs that are finished or before analysis data creation, whose
        /// run-url contains ToTrend and which are not deleted. Results are sorted by id ascending,
        /// so the lowest id comes first.
        /// </summary>
        public IList<ILabRun> GetRunsForAutoTrending()
        {
            var query = new NameValueCollection
            {
                {
                    "state",
                    LAB_RUNS_INTENDED_FOR_AUTO_TRENDING
                },
                {
                    "run-url",
                    $"'*{LAN_RUN_STATE_TO_TREND}*'"
                },
                {
                    "is-deleted",
                    LAB_RUN_RESOUREC_IS_NOT_DELETED_VAL
                }
            };
            AddPerformanceCenterRunTypeFilter(query);
            var filter = new Filter
            {
                Query = query,
                Sorting = new List<Filter.Sort>
                {
                    new Filter.Sort
                    {
                        Field = "id",
                        Order = Filter.Sort.Direction.ASC
                    }
                }
            };
            return Get(filter);
        }

        /// <summary>
        /// Returns performance-test runs in any of the in-progress states, with no sort order
        /// requested.
        /// </summary>
        public IList<ILabRun> GetActiveRuns()
        {
            var query = new NameValueCollection
            {
                {"state", LAB_RUN_ACTIVE_RUNS}
            };
            AddPerformanceCenterRunTypeFilter(query);
            var filter = new Filter
            {
                Query = query
            };
            return Get(filter);
        }

        /// <summary>
        /// Builds the end-date expression for runs older than numOfDays. With numOfDays 30 it
        /// subtracts 30 days from the local current time and yields &lt; '&lt;that date in
        /// ToJavaDate form&gt;'. Zero gives the current time, and a negative value moves the cutoff
        /// into the future.
        /// </summary>
        private string GetResultCleaningRelevantOldDates(int numOfDays)
        {
            var dt = DateTime.Now.AddDays((numOfDays)*-1);
            return string.Format(LAB_RUN_RESOUREC_OLD_DATE_VAL, dt.ToJavaDate());
        }

        /// <summary>
        /// Sends the revalidate command and returns the data written into the response, or an empty
        /// string when the response is null.
        /// </summary>
        public string Revalidate()
        {
            // The request and the response are resolved separately so that they are held in distinct
            // objects.
            IXVEVO.PC.BL.Commands.IInfo response = BLRegistry.Resolve<IXVEVO.PC.BL.Commands.IInfo>();
            IXVEVO.PC.BL.Commands.IInfo request = BLRegistry.Resolve<IXVEVO.PC.BL.Commands.IInfo>();
            request.Data = @"<REVALIDATE_SIGNATURE>";

            Execute("vuds/commands/revalidate", request, response);
            if (response == null)
            {
                return string.Empty;
            }
            return response.Data;
        }

        /// <summary>
        /// Looks up a performance-test run by project puid and numeric run id, with the id sent as
        /// its decimal string. When several runs match, only the first returned is used; when none
        /// match, it returns null.
        /// </summary>
        public ILabRun GetByPuidAndRunId(string puid, int runId)
        {
            var query = new NameValueCollection();
            query.Add("project-puid", puid);
            query.Add("run-id", runId.ToString());
            AddPerformanceCenterRunTypeFilter(query);

            Filter filter = new Filter
            {
                Query = query
            };

            var labRunsList = Get(filter);
            if (labRunsList.Count > 0)
            {
                return labRunsList[0];
            }

            return null;
        }

        /// <summary>
        /// A null run counts as not deleted. Otherwise any value other than exactly NO, including
        /// null, counts as deleted.
        /// </summary>
        public bool IsTempResultsDeleted(ILabRun labRun)
        {
            if (labRun == null)
                return false;

            return labRun.IsTempResultsDeleted != LAB_RUN_RESOUREC_IS_NOT_TEMP_RESULT_DELETED_VAL;
        }

        /// <summary>
        /// Returns performance-test runs in a terminal state that have both a controller name and a
        /// temp results directory path, whose temp results are not yet deleted and which are not
        /// themselves deleted.
        /// </summary>
        public IList<ILabRun> GetRunsForDeleteByState()
        {
            var query = new NameValueCollection();
            
            query.Add("controller-name", NOT_EMPTY_FILTER);
            query.Add("temp-results-dir-path", NOT_EMPTY_FILTER);
            query.Add("state", LAB_RUN_RESOURCE_STATE_VAL);
            query.Add("is-temp-result-deleted", LAB_RUN_RESOUREC_IS_NOT_TEMP_RESULT_DELETED_VAL);
            query.Add("is-deleted", LAB_RUN_RESOUREC_IS_NOT_DELETED_VAL);
            AddPerformanceCenterRunTypeFilter(query);
           
            var filter = new Filter
            {
                Query = query
            };
            return Get(filter);
        }

        /// <summary>
        /// Uses the same non-empty and temp-result conditions as GetRunsForDeleteByState, but
        /// selects runs already marked deleted. There is no state condition, so deleted runs match
        /// whatever their state.
        /// </summary>
        public IList<ILabRun> GetNewDeletedRuns()
        {
            var query = new NameValueCollection();
            
            query.Add("controller-name", NOT_EMPTY_FILTER);
            query.Add("temp-results-dir-path", NOT_EMPTY_FILTER);
            query.Add("is-deleted", LAB_RUN_RESOUREC_IS_DELETED_VAL);
            query.Add("is-temp-result-deleted", LAB_RUN_RESOUREC_IS_NOT_TEMP_RESULT_DELETED_VAL);
            AddPerformanceCenterRunTypeFilter(query);

            var filter = new Filter
            {
                Query = query
            };
            return Get(filter);
        }

        /// <summary>
        /// Selects by age alone: runs whose end-date is before now minus expiryDays and whose temp
        /// results remain, regardless of state or is-deleted. Its results can therefore overlap
        /// with those of the other two cleanup queries.
        /// </summary>
        public IList<ILabRun> GetLeftoverRuns(int expiryDays)
        {
            var query = new NameValueCollection();

            query.Add("controller-name", NOT_EMPTY_FILTER);
            query.Add("temp-results-dir-path", NOT_EMPTY_FILTER);
            query.Add("end-date", GetResultCleaningRelevantOldDates(expiryDays));
            query.Add("is-temp-result-deleted", LAB_RUN_RESOUREC_IS_NOT_TEMP_RESULT_DELETED_VAL);
            AddPerformanceCenterRunTypeFilter(query);

            var filter = new Filter
            {
                Query = query
            };
            return Get(filter);
        }

        /// <summary>
        /// Each of the six query methods calls this before building its Filter, so every returned
        /// run is restricted to the performance test type.
        /// </summary>
        private void AddPerformanceCenterRunTypeFilter(NameValueCollection query)
        {
            query.Add("type", $"\"{LAB_RUN_PERFORMANCE_TEST_TYPE}\"");
        }
    }
}
