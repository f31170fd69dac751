/*
 * Stores an application's performance measurements (actions, transactions and grouped
 * measurements, each keyed by name) and serves values computed from them. PopulateTransactions and
 * AddActions take raw rows, build a time series per name, and aggregate the rows through
 * TrafficAggregator over the Start–End window. FinalizeCalculations should run after loading: it
 * renames transactions that clash with action names, then computes distribution percentages.
 * GroupMeasurments builds group aggregates and marks their members. GetMeasurementNames returns
 * the ungrouped names plus the group names, optionally trimmed by share of hits. Lookups by name
 * check groups first, then actions, then transactions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;

namespace IXVEVO.PC.PAL.Model.Data
{
    /// <summary>
    /// The private dictionaries and Groups are data members too, so they are serialized along with
    /// the public properties.
    /// </summary>
    [DataContract]
    [KnownType(typeof(double[]))]
    public class Application
    {
        #region Members

        [DataMember]
        private Dictionary<string, Action> Actions { get; set; }

        /// <summary>
        /// Start and End are set only by the start/end constructor and are passed to
        /// AggregateStatistics as the time window.
        /// </summary>
        [DataMember]
        public DateTime Start { get; private set; }

        [DataMember]
        public DateTime End { get; private set; }

        [DataMember]
        private Dictionary<string, Transaction> Transactions { get; set; }

        [DataMember]
        private Dictionary<string, GroupedMesurement> GroupedMesurements { get; set; }

        /// <summary>
        /// Holds the deferred Where sequence from GroupMeasurments, so it is re-filtered each time
        /// it is enumerated.
        /// </summary>
        [DataMember]
        private IEnumerable<Group> Groups { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Maps a measurement type name to the aggregations offered for it;
        /// GetMeasurementAggregators reads it.
        /// </summary>
        [DataMember]
        public Dictionary<string, MeasurementValueType[]> AvailableMeasurmentTypes { get; private set; }

        /// <summary>
        /// Collects (type name, aggregation) pairs from every header set read so far;
        /// AvailableMeasurmentTypes is rebuilt from it on each load.
        /// </summary>
        private IEnumerable<Tuple<string, MeasurementValueType>> mesurmentsNames = new Tuple<string, MeasurementValueType>[0];

        /// <summary>
        /// Result of the last GetMeasurementNames call; GroupMeasurments clears it.
        /// </summary>
        private List<string> _measurements;

        /// <summary>
        /// Hits percentage on a 0–100 scale from the last filter; null after regrouping.
        /// </summary>
        private double? _filteredByHitsDistributionPercentage;

        #endregion Members

        #region Construction

        /// <summary>
        /// Starts every collection empty so lookups never meet null; Start and End keep their
        /// default DateTime values.
        /// </summary>
        public Application()
        {
            _measurements = new List<string>();
            Actions = new Dictionary<string, Action>();
            Transactions = new Dictionary<string, Transaction>();
            GroupedMesurements = new Dictionary<string, GroupedMesurement>();
            AvailableMeasurmentTypes = new Dictionary<string, MeasurementValueType[]>();
        }

        /// <summary>
        /// Uses the given dictionary itself and installs a fixed set of measurement types, where
        /// Response Time and TPS share one aggregation array.
        /// </summary>
        public Application(Dictionary<string, Transaction> transactions)
            : this()
        {
            Transactions = transactions;
            GroupedMesurements = new Dictionary<string, GroupedMesurement>();

            var responseTimeAggregations = new[]
            {
                MeasurementValueType.Average,
                MeasurementValueType.Maximum,
                MeasurementValueType.Minimum,
                MeasurementValueType.StdDeviation
            };

            AvailableMeasurmentTypes = new Dictionary<string, MeasurementValueType[]>
            {
                { "Hits", new[]{ MeasurementValueType.Total} },
                { "Hits Distribution", new[]{ MeasurementValueType.Total} },
                { "Time In System", new[]{ MeasurementValueType.Average } },
                { "Users", new[]{ MeasurementValueType.Average} },
                { "Users Distribution", new[]{ MeasurementValueType.Average} },
                { "Response Time", responseTimeAggregations},
                { "TPS", responseTimeAggregations},
            };
        }

        public Application(DateTime start, DateTime end)
            : this()
        {
            // Equal start and end times are accepted.
            if (start > end)
            {
                throw new ArgumentException("Start time is greater that end time.");
            }

            Start = start;
            End = end;
        }

        #endregion Construction

        #region Methods

        public List<string> GetMeasurementTypes()
        {
            if (AvailableMeasurmentTypes == null)
            {
                return new List<string>();
            }

            return AvailableMeasurmentTypes.Keys.ToList();
        }

        /// <summary>
        /// An unknown type gives an empty array; a null type makes ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public MeasurementValueType[] GetMeasurementAggregators(string measurmentType)
        {
            if (!AvailableMeasurmentTypes.ContainsKey(measurmentType))
            {
                return new MeasurementValueType[0];
            }

            return AvailableMeasurmentTypes[measurmentType];
        }

        /// <summary>
        /// Each action and transaction is tested against every group of the given type. PartOfGroup
        /// is reset first, so membership from an earlier call does not persist. A name that matches
        /// several groups adds one item per group. The items are aggregated per group and keyed by
        /// group name.
        /// </summary>
        public void GroupMeasurments(IEnumerable<Group> groups, DataType contextType)
        {
            Groups = groups.Where(a => a.GroupType == contextType);
            var items = new List<GroupedMesurement>();
            foreach (var action in Actions.Values)
            {
                action.PartOfGroup = false;
                foreach (var group in Groups)
                {
                    // Since && binds tighter than ||, a name matches when the group's regex is set
                    // and matches it without regard to case, or when the group lists the name
                    // explicitly.
                    if (!string.IsNullOrEmpty(group.Regex) && Regex.IsMatch(action.Name, group.Regex, RegexOptions.IgnoreCase) || group.Measurments.Contains(action.Name))
                    {
                        items.Add(new GroupedMesurement(action) { stringId = group.Name, Name = group.Name });
                        action.PartOfGroup = true;
                    }
                }
            }
            foreach (var tran in Transactions.Values)
            {
                tran.PartOfGroup = false;
                foreach (var group in Groups)
                {
                    if (!string.IsNullOrEmpty(group.Regex) && Regex.IsMatch(tran.Name, group.Regex, RegexOptions.IgnoreCase) || group.Measurments.Contains(tran.Name))
                    {
                        items.Add(new GroupedMesurement(tran) { stringId = group.Name, Name = group.Name });
                        tran.PartOfGroup = true;
                    }
                }
            }

            // reset applied filtering
            _measurements = new List<string>();
            _filteredByHitsDistributionPercentage = null;
            // ToDictionary throws ArgumentException if two aggregated items share a Name.
            GroupedMesurements = TrafficAggregator.AggregateForGrouping(items).ToDictionary(a=>a.Name);
        }

        /// <summary>
        /// When a regex is set, the explicit list is ignored; matching transactions are yielded
        /// before matching actions. A name present in both dictionaries is yielded twice.
        /// </summary>
        public IEnumerable<string> GetMeasurementsInGroup(Group group)
        {
            if (!string.IsNullOrEmpty(group.Regex))
            {
                foreach (var a in Transactions.Keys.Where(item => Regex.IsMatch(item, group.Regex, RegexOptions.IgnoreCase)))
                {
                    yield return a;
                }
                foreach (var a in Actions.Keys.Where(item => Regex.IsMatch(item, group.Regex, RegexOptions.IgnoreCase)))
                {
                    yield return a;
                }
            }
            else
            {
                foreach (var item in group.Measurments)
                {
                    if (Transactions.ContainsKey(item))
                    {
                        yield return Transactions[item].Name;
                    }
                    if (Actions.ContainsKey(item))
                    {
                        yield return Actions[item].Name;
                    }
                }
            }        

        }

        /// <summary>
        /// A share of 1 means 100%, so no trimming happens and no names are forced.
        /// </summary>
        public IList<string> GetNotFilteredMeasurementNames()
        {
            return GetMeasurementNames(Tuple.Create(1d, new HashSet<string>()));
        }

        /// <summary>return names of all valid mestruments</summary> 
        public IList<string> GetMeasurementNames(Tuple<double, HashSet<string>> filter)
        {
            if (filter.Item1 < 0 || filter.Item1 > 1)
            {
                throw new ArgumentException("Value represents percentage in decimal form and need to be between 0 and 1");
            }

            // Converts to the percent scale used by Hits Distribution, e.g. 0.8 becomes 80.
            var hitsPercentage = filter.Item1 * 100;

            // Valid means ungrouped actions and transactions plus the group aggregates. The query
            // is lazy and is re-run on each enumeration below.
            var validMeasurements = Actions.Values.Union<BaseMeasurement>(Transactions.Values)
                                            .Where(a => a.PartOfGroup == false)
                                            .Union(GroupedMesurements.Values);

            // This first pass makes Hits Distribution relative to the valid set, which the
            // trimming loop reads.
            RecalculateStatistics(validMeasurements);

            _measurements = validMeasurements.Select(a => a.Name).Distinct().ToList();
            _filteredByHitsDistributionPercentage = hitsPercentage;

            if (_filteredByHitsDistributionPercentage < 100 && _filteredByHitsDistributionPercentage.HasValue)
            {
                var forseToKeepTransactions = filter.Item2;

                // Measurements whose hits distribution is NaN are dropped; the rest are sorted by
                // hits, largest first.
                var filteredMesurmentsAndHits = _measurements.Select(measurement => new { measurement, value = GetMeasurementValue(measurement, "Hits Distribution", MeasurementValueType.Total) })
                                                                    .Where(a => !double.IsNaN(a.value))
                                                                    .OrderByDescending(a => a.value).Select(a => Tuple.Create(a.measurement, a.value));

                // Keeps names until the running total passes the limit. With hits 50, 30, 15, 5
                // and a limit of 80, the totals are 50 and 80 (kept), then 95 and 100 (skipped).
                // Forced names are kept anyway, and their hits still count toward the total.
                var runtimeHits = 0d;
                _measurements = new List<string>();
                foreach (var msr in filteredMesurmentsAndHits)
                {
                    runtimeHits += msr.Item2;

                    if (!forseToKeepTransactions.Contains(msr.Item1) && (runtimeHits > _filteredByHitsDistributionPercentage))
                    {
                        continue;
                    }
                    _measurements.Add(msr.Item1);
                }
            }

            // Maps each kept name back to its measurement object. Each name came from
            // validMeasurements, so First has a match.
            var measurementsGroup = _measurements.GroupJoin(validMeasurements,
                                                            name => name,
                                                            mes => mes.Name,
                                                            (name, mes) => mes.First());

            // The second pass rescales distributions over only the kept measurements: kept hits of
            // 50 and 30 become 62.5 and 37.5. It changes the shared objects in place.
            RecalculateStatistics(measurementsGroup);


            return _measurements;
        }

        /// <summary>
        /// Returns an empty array, not null, for an unknown name or a measurement without series.
        /// </summary>
        public TimeBasedData[] GetTimeBasedData(string name)
        {
            var msr = GetMeasurement(name);
            if (msr == null || msr.TimeBasedData == null)
            {
                return new TimeBasedData[0];
            }

            return msr.TimeBasedData;
        }

        /// <summary>
        /// Returns NaN when no measurement has this name.
        /// </summary>
        public double GetMeasurementValue(string name, string msrType, MeasurementValueType msrValueType)
        {
            var msr = GetMeasurement(name);
            if (msr == null)
            {
                return double.NaN;
            }

            if (msr.Measurements[msrType] != null)
                return msr.Measurements[msrType][msrValueType];

            return double.NaN;
        }

        /// <summary>
        /// Because groups are checked first, a group name shadows an action or transaction with the
        /// same name.
        /// </summary>
        public BaseMeasurement GetMeasurement(string name)
        {
            if (name == null)
            {
                return null;
            }

            if (GroupedMesurements.ContainsKey(name))
            {
                return GroupedMesurements[name];
            }
            if (Actions.ContainsKey(name))
            {
                return Actions[name];
            }
            if (Transactions.ContainsKey(name))
            {
                return Transactions[name];
            }

            return null;
        }

        /// <summary>
        /// With an empty list, the method returns before touching the measurement types.
        /// Transactions.Add throws if a name is already stored.
        /// </summary>
        public void PopulateTransactions(List<Transaction> transactions, string[] lastReadHeaders)
        {
            if (!transactions.Any())
            {
                return;
            }

            // Built from the raw rows before aggregation collapses them into one object per name.
            var measurementsTimeBasedData = GetTimeBasedData(transactions);

            mesurmentsNames = mesurmentsNames.Concat(BaseMeasurement.GetMeasurmentsNames(lastReadHeaders));

            AvailableMeasurmentTypes = mesurmentsNames.GroupBy(a => a.Item1)
                                                      .ToDictionary(a => a.Key,
                                                                    a => a.Select(b => b.Item2).Distinct().ToArray());

            foreach (var transaction in TrafficAggregator.AggregateStatistics(transactions, Start, End))
            {
                Transactions.Add(transaction.Name, transaction);
                // Assumes every aggregated transaction keeps a name found in the raw rows;
                // otherwise the indexer throws KeyNotFoundException.
                transaction.TimeBasedData = measurementsTimeBasedData[transaction.Name];
            }
        }

        /// <summary>
        /// Rows with Id below zero are discarded first. When a name already exists, the stored
        /// action is kept and the series is set only on the newly aggregated object.
        /// </summary>
        public void AddActions(List<Action> actions, string[] lastReadHeaders)
        {
            actions = actions.Where(a => a.Id > -1).ToList();

            if (!actions.Any())
            {
                return;
            }

            mesurmentsNames = mesurmentsNames.Concat(BaseMeasurement.GetMeasurmentsNames(lastReadHeaders));

            AvailableMeasurmentTypes = mesurmentsNames.GroupBy(a => a.Item1)
                                                      .ToDictionary(a => a.Key,
                                                                    a => a.Select(b => b.Item2).Distinct().ToArray());

            var measurementsTimeBasedData = GetTimeBasedData(actions);

            foreach (var action in TrafficAggregator.AggregateStatistics(actions, Start, End))
            {
                if (!Actions.ContainsKey(action.Name))
                {
                    Actions.Add(action.Name, action);
                }
                action.TimeBasedData = measurementsTimeBasedData[action.Name];
            }
        }

        /// <summary>
        /// Runs is cast to int, which drops any fraction; each series is sorted by start time.
        /// </summary>
        private static Dictionary<string, TimeBasedData[]> GetTimeBasedData(IEnumerable<BaseMeasurement> measurements)
        {
            return measurements.GroupBy(trn => trn.Name, trn => new TimeBasedData { Runs = (int)trn.Runs, Start = trn.TimeStamp })
                               .ToDictionary(trnGrp => trnGrp.Key, trnGrp => trnGrp.OrderBy(trn => trn.Start).ToArray());
        }

        /// <summary>
        /// The rename must run first so that names are unique across both sets. Distributions are
        /// then computed over all transactions and actions together.
        /// </summary>
        public void FinalizeCalculations()
        {
            RenameDuplicateTransactions();

            var measurements = Transactions.Values.Concat<BaseMeasurement>(Actions.Values);
            RecalculateStatistics(measurements);
        }

        /// <summary>
        /// The first pass totals runs and sessions with Calculator.Sum, which skips NaN values. The
        /// second pass sets percentages, e.g. runs of 30 and 10 give 75 and 25. A zero total gives
        /// NaN. Time in system is runs times average response, e.g. 10 × 0.5 = 5.
        /// </summary>
        private static void RecalculateStatistics(IEnumerable<BaseMeasurement> measurments)
        {
            var actionsSessions = 0d;
            var actionsRuns = 0d;

            foreach (var action in measurments)
            {
                actionsRuns = Calculator.Sum(actionsRuns, action.Runs);
                actionsSessions = Calculator.Sum(actionsSessions, action.ActiveSessions);
            }

            foreach (var action in measurments)
            {
                action.HitsDistribution = actionsRuns != 0 ? (action.Runs / actionsRuns) * 100 : double.NaN;
                action.UsersDistribution = actionsSessions != 0 ? (action.ActiveSessions / actionsSessions) * 100 : double.NaN;
                action.AverageTimeInSystem = action.Runs * action.AverageResponseTime;
            }
        }

        /// <summary>
        /// Renames transactions that have same name as actions in order to get around issues with mdbs.
        /// </summary>
        private void RenameDuplicateTransactions()
        {
            // ToList materializes the matches before the loop changes the dictionary.
            var duplicateTransactions = Transactions
                                        .Where(transaction => Actions.ContainsKey(transaction.Key))
                                        .Select(transaction=>transaction.Value).ToList();

            foreach (var transaction in duplicateTransactions)
            {
                Transactions.Remove(transaction.Name);
                // For example, "Login" becomes "(Transaction) Login"; Add throws if that name is
                // already present.
                transaction.Name = "(Transaction) " + transaction.Name;
                Transactions.Add(transaction.Name, transaction);
            }
        }
        #endregion  Methods
    }
}
