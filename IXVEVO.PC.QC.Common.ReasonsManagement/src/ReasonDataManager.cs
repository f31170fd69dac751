/*
 * Keeps a grid of reason lists indexed by 15-minute time slot and by demand key, filled from
 * reasons XML or by direct calls. AddReason rounds each time down to its slot and creates a
 * missing slot's column with a seed UnknownReason for each known demand key, while AddNewDemandKey
 * seeds existing columns, so columns stay in step with the demand key list. LoadReasonsFromXML
 * turns each child element into a reason object by reflection, resets filler-only slots and adds
 * the reason across its time span. Readers get a slot's list, a NullReason placeholder where
 * nothing is stored, or summaries built by feeding a range into a ReasonCounter.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using IXVEVO.PC.Platform.Common;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class ReasonDataManager
    {
        #region Delegates

        public delegate string DFilterTranslator(string s);

        #endregion

        /// <summary>
        /// One time slot's reasons, one list per demand key.
        /// </summary>
        public class ReasonColumn
        {
            private static readonly UnknownReason _noDataReason = new UnknownReason();
            private readonly Dictionary<string, BaseReasonList> _reasonList = new Dictionary<string, BaseReasonList>();

            public ReasonColumn(IEnumerable<string> demandKeys)
            {
                foreach (var demandKey in demandKeys)
                {
                    // Each key gets its own list, but every list starts with the same static
                    // UnknownReason object.
                    _reasonList[demandKey] = new BaseReasonList {_noDataReason};
                }
            }

            public BaseReasonList this[string key]
            {
                // The getter throws for an unknown key; TryGetValue is the path for keys that may
                // be missing.
                get { return _reasonList[key]; }
                set { _reasonList[key] = value; }
            }

            /// <summary>
            /// A key that is already present keeps its list, so repeated calls change nothing.
            /// </summary>
            public void AddNewReasonKey(string reasonKey)
            {
                if (_reasonList.ContainsKey(reasonKey))
                    return;

                _reasonList[reasonKey] = new BaseReasonList {_noDataReason};
            }

            public void DeleteReason(string reasonKey)
            {
                _reasonList.Remove(reasonKey);
            }

            /// <summary>
            /// With excludeResourceProblems the caller gets a filtered copy; otherwise it gets the
            /// stored list itself, so clearing the result clears the slot. On a missing key it
            /// returns false with a new empty list.
            /// </summary>
            public bool TryGetValue(string reasonKey, bool excludeResourceProblems, out BaseReasonList reasons)
            {
                // TryGetValue overwrites storedReasons, so the list made for it here is never used.
                var storedReasons = new BaseReasonList();
                reasons = new BaseReasonList();
                var keyFound = _reasonList.TryGetValue(reasonKey, out storedReasons);
                if (keyFound)
                {
                    if (excludeResourceProblems)
                    {
                        reasons = storedReasons.CopyToNewReasonList();
                        reasons.RemoveAll(r => r.ReasonType == ReasonType.Resource);
                    }
                    else
                        reasons = storedReasons;
                }
                return keyFound;
            }
        }

        /// <summary>
        /// Sorted ascending, so the first key is the earliest slot; DummyTime, being
        /// DateTime.MinValue, sorts first when present.
        /// </summary>
        private readonly SortedDictionary<DateTime, ReasonColumn> _timeTable = new SortedDictionary<DateTime, ReasonColumn>();

        /// <summary>
        /// Only the keys are read; AddNewDemandKey stores 0 as each value.
        /// </summary>
        protected readonly Dictionary<string, int> _demandKeyList = new Dictionary<string, int>();
        /// <summary>
        /// Used both as a slot key and as the "no reservation" value for reservationStartTime.
        /// </summary>
        public static readonly DateTime DummyTime = DateTime.MinValue;
        private static readonly NullReason _nullReason = new NullReason();
        private static readonly EmptyReason _emptyReason = new EmptyReason();
        private static readonly UnknownReason _unknownReason = new UnknownReason();
        /// <summary>
        /// Slot length in minutes; the rounding helpers and every slot loop step by it.
        /// </summary>
        public const int TS_MINS = 15;

        public string LastXML { get; private set; } //Legacy code. Its only purpose is view only for logging and debugging

        /// <summary>
        /// ClearTimesList, unlike this, keeps the demand keys, so later columns are still seeded
        /// with them.
        /// </summary>
        public virtual void Clear()
        {
            _timeTable.Clear();
            _demandKeyList.Clear();
        }

        public void ClearTimesList()
        {
            _timeTable.Clear();
        }

        public void AddReason(DateTime time, string demandKey, BaseReason reason)
        {
            // Example: 10:37:20 rounds to 10:30:00, so every time in [10:30, 10:45) shares one
            // column.
            var roundedTime = RoundDownToQuarterHour(time);

            if (!_demandKeyList.ContainsKey(demandKey))
            {
                AddNewDemandKey(demandKey);
            }

            ReasonColumn column;
            if (_timeTable.ContainsKey(roundedTime))
            {
                column = _timeTable[roundedTime];
            }
            else
            {
                // A new column is seeded with every key known so far, including demandKey added
                // just above, so the indexer below finds it.
                var keys = new List<string>(_demandKeyList.Count);
                foreach (var kvp in _demandKeyList)
                {
                    keys.Add(kvp.Key);
                }
                column = new ReasonColumn(keys);
                _timeTable[roundedTime] = column;
            }
            
            // Appends rather than replaces, so a fresh slot's list becomes the seed UnknownReason
            // followed by this reason.
            column[demandKey].Add(reason);
        }

        public BaseReasonList GetReasons(DateTime time, string demandkey, bool excludeResourceProblems)
        {
            time = RoundDownToQuarterHour(time);

            ReasonColumn column;
            if (_timeTable.TryGetValue(time, out column))
            {
                return GetReasonFromColumn(column, demandkey, excludeResourceProblems);
            }

            // No slot at this time: a one-element list holding the shared NullReason, which the
            // range reader later drops.
            var list = new BaseReasonList();
            list.Add(_nullReason);
            return list;
        }

        public SortedDictionary<DateTime, ReasonColumn>.KeyCollection GetDateList() { return _timeTable.Keys; }
        public Dictionary<string, int>.KeyCollection GetDemandKeyList() { return _demandKeyList.Keys; }


        /// <summary>
        /// Subtracts the remainder of the ticks modulo one slot and keeps Kind. Example: 10:44:59.9
        /// gives 10:30; 10:45:00 stays 10:45.
        /// </summary>
        public static DateTime RoundDownToQuarterHour(DateTime dateTime)
        {
            const long ticksPerTimeSlot = TimeSpan.TicksPerMinute*TS_MINS;
            return new DateTime((dateTime.Ticks - dateTime.Ticks%ticksPerTimeSlot), dateTime.Kind);
        }

        /// <summary>
        /// Only times off a boundary move: 10:31 becomes 10:45, while 10:45 stays.
        /// </summary>
        public static DateTime RoundUpToQuarterHour(DateTime dateTime)
        {
            const long ticksPerTimeSlot = TimeSpan.TicksPerMinute*TS_MINS;
            if (dateTime.Ticks%ticksPerTimeSlot != 0)
            {
                return new DateTime((dateTime.Ticks + (ticksPerTimeSlot - dateTime.Ticks%ticksPerTimeSlot)), dateTime.Kind);
            }
            return dateTime;
        }

        /// <summary>
        /// Method to chop the start times to minutes resolution instead of milliseconds
        /// </summary>
        /// <param name="startTime"> Start Time that varies in seconds & milliseconds </param>
        /// <returns> The startTime without its seconds & milliseconds </returns>
        public static DateTime ChopToMinutesResolution(DateTime startTime)
        {
            // Rebuilding from components drops seconds and all smaller ticks, and the result has
            // Kind Unspecified.
            return new DateTime(startTime.Year, startTime.Month, startTime.Day,
                startTime.Hour, startTime.Minute, 0);
        }

        /// <summary>
        /// New Resource that was checked after the list was populated.
        /// </summary>
        /// <param name="key">Demand key of the new resource</param>
        public void FillMissingTimeSlotsWithUnknownForNewResource(string key)
        {
            // The key is added first so existing columns get it seeded; slot keys are already
            // rounded, so each AddReason only appends and the dictionary being iterated gains no
            // entries.
            AddNewDemandKey(key);
            foreach (var myDate in _timeTable.Keys)
            {
                AddReason(myDate, key, _unknownReason);
            }
        }

        public virtual List<string> GetReasonsSummaryByType(DateTime startTime, TimeSpan duration, ReasonType reasonType)
        {
            // CreateTimesList yields DummyTime before the range, so the dummy slot is always
            // counted.
            return GetReasonsSummaryByType(CreateTimesList(startTime, duration), startTime, reasonType);
        }

        public virtual List<string> GetReasonsSummaryByType(IEnumerable<DateTime> times, DateTime startTime, ReasonType reasonType)
        {
            var summaryReasons = CreateReasonCounter();
            // DummyTime as reservation start turns off resource exclusion.
            AccumulateAllReasonsInRange(times, startTime, DummyTime, ref summaryReasons);

            return summaryReasons.GetMainSummaryReasonsByReasonType(reasonType);
        }


        public virtual List<SummaryReason> GetAllResourceAndLicenseSummaryReasons()
        {
            var listOfSummaryReasons = new List<SummaryReason>();

            var reasonCounter = CreateReasonCounter();
            // Walks every stored slot, the dummy slot included, with no exclusion.
            AccumulateAllReasonsInRange(_timeTable.Keys, DummyTime, DummyTime, ref reasonCounter);

            listOfSummaryReasons.AddRange(reasonCounter.GetSummaryReasonsByType(ReasonType.Resource));
            listOfSummaryReasons.AddRange(reasonCounter.GetSummaryReasonsByType(ReasonType.License));

            return listOfSummaryReasons;
        }

        public virtual List<SummaryReason> GetAllSummaryReasons(DateTime startTime, TimeSpan duration, DateTime reservationStartTime)
        {
            var listOfSummaryReasons = new List<SummaryReason>();

            var reasonCounter = CreateReasonCounter();
            AccumulateAllReasonsInRange(CreateTimesList(startTime, duration), startTime, reservationStartTime,
                ref reasonCounter);

            listOfSummaryReasons.AddRange(reasonCounter.GetSummaryReasonsByType(ReasonType.Resource));
            listOfSummaryReasons.AddRange(reasonCounter.GetSummaryReasonsByType(ReasonType.License));
            listOfSummaryReasons.AddRange(reasonCounter.GetSummaryReasonsByType(ReasonType.LinkedEntity));

            return listOfSummaryReasons;
        }

        /// <summary>
        /// For each demand key, walks slots from startTime's slot while before startTime +
        /// duration, gathers all their reasons, then drops NullReason entries.
        /// </summary>
        public BaseReasonList GetReasons(DateTime startTime, TimeSpan duration, bool excludeResourceProblems)
        {
            var reasonList = new BaseReasonList();
            var filteredReasonList = new BaseReasonList();
            foreach (var demandKey in GetDemandKeyList())
            {
                var keyStartTime = startTime;
                var keyDuration = duration;
                var currentReasonTime = RoundDownToQuarterHour(keyStartTime);
                while (currentReasonTime < keyStartTime + keyDuration)
                {
                    var currentReasons = GetReasons(currentReasonTime, demandKey, excludeResourceProblems);
                    reasonList.AddRange(currentReasons);

                    // Example: with startTime = DummyTime and 15 minutes, the first slot is in
                    // year 1, so the window is recomputed from the stored slots skipping the dummy
                    // and the walk jumps to the first real slot.
                    if (currentReasonTime.Year == DummyTime.Year)
                    {
                        DateTime absoluteStartTime;
                        GetAbsoluteStartTimeAndDurationSkipDummyIfPossible(out keyDuration, out absoluteStartTime);
                        keyStartTime = absoluteStartTime;
                        // The extra second lets the strict comparison above include the last
                        // stored slot.
                        keyDuration = keyDuration.Add(TimeSpan.FromSeconds(1));
                        if (absoluteStartTime > currentReasonTime)
                        {
                            currentReasonTime = absoluteStartTime;
                            continue;
                        }
                    }
                    currentReasonTime = currentReasonTime.AddMinutes(TS_MINS);
                }
            }
            foreach (var reason in reasonList)
            {
                // Removes placeholders, including any NullReason subclass, so callers see only
                // stored reasons.
                if (!(reason is NullReason))
                {
                    filteredReasonList.Add(reason);
                }
            }
            return filteredReasonList;
        }

        public void LoadReasonsFromXML(string xml,
            DateTime rangeStartTime, DateTime rangeEndTime, TimeSpan duration,
            DateTime summaryReasonsRangeEndTime, DateTime reservationStartTime)
        {
            LoadReasonsFromXML(xml, rangeStartTime, rangeEndTime, duration,
                summaryReasonsRangeEndTime, reservationStartTime, false);
        }

        public void LoadReasonsFromXML(string xml,
            DateTime rangeStartTime, DateTime rangeEndTime, TimeSpan duration,
            DateTime summaryReasonsRangeEndTime, DateTime reservationStartTime,
            bool forceIgnoreTimeFromXML) 
        {
            LoadReasonsFromXML(xml, new Dictionary<string, string>(), rangeStartTime, rangeEndTime, duration,
                summaryReasonsRangeEndTime, reservationStartTime, forceIgnoreTimeFromXML);
        }

        public void LoadReasonsFromXML(string xml)
        {
            LoadReasonsFromXML(xml, false);
        }
        /// <summary>
        /// Without an explicit range it uses the span of the slots already stored, or DummyTime and
        /// 15 minutes when there are none, with no reservation and no demand ID mapping.
        /// </summary>
        public void LoadReasonsFromXML(string xml, bool forceIgnoreTimeFromXML)
        {
            TimeSpan duration;
            DateTime startTime;
            GetAbsoluteStartTimeAndDuration(out duration, out startTime);

            LoadReasonsFromXML(xml, startTime, startTime + duration, duration, startTime + duration, DummyTime, forceIgnoreTimeFromXML);
        }
        

        public void LoadReasonsFromXML(string xml, IDictionary<string, string> demandIDtoDemandKey,
            DateTime rangeStartTime, DateTime rangeEndTime, TimeSpan duration,
            DateTime summaryReasonsRangeEndTime, DateTime reservationStartTime)
        {
            LoadReasonsFromXML(xml, demandIDtoDemandKey, rangeStartTime, rangeEndTime, duration,
                summaryReasonsRangeEndTime, reservationStartTime, false);
        }

        public void LoadReasonsFromXML(string xml, IDictionary<string, string> demandIDtoDemandKey,
            DateTime rangeStartTime, DateTime rangeEndTime, TimeSpan duration,
            DateTime summaryReasonsRangeEndTime, DateTime reservationStartTime, bool forceIgnoreTimeFromXML)
        {
            // Set before any check, so it also holds empty or malformed input.
            LastXML = xml;

            if (string.IsNullOrEmpty(xml))
                return;

            var doc = new XmlDocument();
            // No resolver means DTDs and external entities are not fetched while parsing.
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(xml);
            }
            catch(Exception ex)
            {
                // The parser's exception is kept as the inner exception.
                throw new Exception(Messages.WRONG_REASONS_XML_FORMAT, ex);
            }

            var root = doc.DocumentElement;
            if (root == null)
            {
                return;
            }

            // Each child element is one reason; elements whose class cannot be resolved are
            // skipped.
            foreach (XmlNode node in root.ChildNodes)
            {
                var reasonType = GetReasonTypeFromNode(node);
                if (reasonType != null)
                {
                    DateTime startTime, endTime;
                    string demandID;
                    var reason = CreateReasonFromNode(node, reasonType, rangeStartTime, rangeEndTime, forceIgnoreTimeFromXML, out startTime, out endTime, out demandID);

                    var demandKey = GetDemandKeyForReason(demandIDtoDemandKey, reason, demandID);
                    // Slots for this demand that hold only filler (only EmptyReason: Valid) are reset to
                    // NullReason first, so the new reason replaces filler instead of being
                    // appended to it.
                    DeleteReason(startTime, endTime, demandKey, true);
                    // spanAll is true, so the same reason object goes into every slot from
                    // startTime's slot through endTime's slot inclusive.
                    AddReason(startTime, endTime, true, demandKey, reason);

                    // Example: reservation at 10:00 for 50 minutes ends at 10:50, off a boundary,
                    // giving 10:30 here; a qualifying resource reason starting at 10:46 sits in
                    // slot 10:45 and is also added to 10:30.
                    var normalizedEnd = reservationStartTime + duration;
                    var normalizedEndMinusResolution = RoundDownToQuarterHour(normalizedEnd - TimeSpan.FromMinutes(TS_MINS));
                    if (normalizedEnd != RoundDownToQuarterHour(normalizedEnd)
                        && reason.ReasonType == ReasonType.Resource
                        && reservationStartTime != DummyTime
                        && reason.CausesFailureWhenOverlapsReservation
                        && normalizedEnd > startTime
                        && startTime > reservationStartTime)
                    {
                        AddReason(normalizedEndMinusResolution, normalizedEndMinusResolution, true, demandKey, reason);
                    }
                }
            }

            // Runs once after every element; the base version does nothing.
            UpdateSummaryReasonsInRange(rangeStartTime, summaryReasonsRangeEndTime, duration);
        }

        /// <summary>
        /// Expects a reasonClass attribute on each element and name/value attributes on each child.
        /// The class is looked up case-insensitively in BaseReason's namespace, giving null rather
        /// than an exception. The first TimeslotType or SubclassIndicator child appends its value
        /// to pick a subclass; if none resolves the base type stays, and later children are not
        /// checked.
        /// </summary>
        private static Type GetReasonTypeFromNode(XmlNode node)
        {
            var className = typeof (BaseReason).Namespace + "." + node.Attributes["reasonClass"].Value;
            var reasonType = Type.GetType(className, false, true);
            foreach (XmlNode subnode in node.ChildNodes)
            {
                var subname = subnode.Attributes["name"].Value;
                var subvalue = subnode.Attributes["value"].Value;
                if (subname == "TimeslotType" || subname == "SubclassIndicator")
                {
                    var subclassType = Type.GetType(className + subvalue, false, true);
                    if (subclassType != null)
                    {
                        reasonType = subclassType;
                    }
                    break;
                }
            }
            return reasonType;
        }

        /// <summary>
        /// Example: slots 10:00, 10:15 and 11:00 give 10:00 and 60 minutes; a single slot gives 0,
        /// raised to 15 minutes. A DummyTime slot counts as the start here.
        /// </summary>
        public void GetAbsoluteStartTimeAndDuration(out TimeSpan absoluteDuration, out DateTime absoluteStartTime)
        {
            var times = new DateTime[_timeTable.Keys.Count];
            if (times.Length == 0)
            {
                absoluteStartTime = DummyTime;
                absoluteDuration = TimeSpan.FromMinutes(TS_MINS);
                return;
            }

            _timeTable.Keys.CopyTo(times, 0);

            absoluteStartTime = times[0];
            absoluteDuration = times[times.Length - 1] - times[0];
            if (absoluteDuration < TimeSpan.FromMinutes(TS_MINS))
            {
                absoluteDuration = TimeSpan.FromMinutes(TS_MINS);
            }
        }

        /// <summary>
        /// A column without the key yields the shared NullReason placeholder.
        /// </summary>
        private static BaseReasonList GetReasonFromColumn(ReasonColumn column, string demandkey, bool excludeResourceProblems)
        {
            BaseReasonList reasons;
            if (column.TryGetValue(demandkey, excludeResourceProblems, out reasons))
                return reasons;

            var list = new BaseReasonList();
            list.Add(_nullReason);
            return list;
        }

        /// <summary>
        /// Order tried: the mapped demand ID, the raw demand ID, the subclass hook, then the
        /// reason's runtime type name.
        /// </summary>
        private string GetDemandKeyForReason(IDictionary<string, string> demandIDtoDemandKey, BaseReason reason, string demandID)
        {
            string demandKey;
            if (demandID != null)
            {
                demandKey = demandIDtoDemandKey.ContainsKey(demandID) ? demandIDtoDemandKey[demandID] : demandID;
            }
            else
            {
                demandKey = GetDemandKeyForReason(reason);
                if (demandKey == null)
                {
                    demandKey = reason.GetType().ToString();
                }
            }
            if (demandKey == null)
            {
                throw new Exception(Messages.CANT_ASSIGN_REASON_TO_DEMAND);
            }
            return demandKey;
        }

        /// <summary>
        /// The end is exclusive, unlike AddReason: with endTime 10:45 the 10:45 slot is not reset.
        /// Only slots whose list is Valid are reset to a single NullReason; absent slots stay
        /// absent.
        /// </summary>
        private void DeleteReason(DateTime startTime, DateTime endTime, string demandKey, bool onlyIfEmpty)
        {
            for (var time = RoundDownToQuarterHour(startTime); time < endTime; time += TimeSpan.FromMinutes( TS_MINS))
            {
                if (onlyIfEmpty && GetReasons(time, demandKey, false).Validity() == Validity.Valid)
                {
                    DeleteReason(time, demandKey);
                }
            }
        }

        private void AccumulateAllReasonsInRange(IEnumerable<DateTime> times, DateTime startTime, DateTime reservationStartTime,
                                                 ref ReasonCounter reasonCounter)
        {
            foreach (var demandKey in GetDemandKeyList())
            {
                foreach (var time in times)
                {
                    // Resource reasons count only in the slot holding the reservation start;
                    // DummyTime as reservation start turns this off.
                    var excludeResourceProblems =
                        reservationStartTime != DummyTime && RoundDownToQuarterHour(time) != RoundDownToQuarterHour(reservationStartTime);
                    var currentReasons = GetReasons(time, demandKey, excludeResourceProblems);
                    reasonCounter.AddReasonsToCount(currentReasons, demandKey);
                }
            }
        }

        private ReasonCounter CreateReasonCounter()
        {
            // Finds the method by name on the runtime type, so a subclass override is what the
            // counter calls; it must keep the string(string) shape of DFilterTranslator.
            var methodInfo = GetType().GetMethod("GetLogicalRepresentationForPhysicalFilter", BindingFlags.FlattenHierarchy | BindingFlags.NonPublic | BindingFlags.Instance);
            var translatorDelegate = Delegate.CreateDelegate(typeof(DFilterTranslator), this, methodInfo);
            return new ReasonCounter(translatorDelegate);
        }

        /// <summary>
        /// Lazy sequence. Example: start 10:00, duration 30 minutes yields DummyTime, 10:00, 10:15,
        /// 10:30; startTime is not rounded here, readers round each value.
        /// </summary>
        private static IEnumerable<DateTime> CreateTimesList(DateTime startTime, TimeSpan duration)
        {
            yield return DummyTime;
            var endTime = startTime + duration;
            var curTime = startTime;
            while (curTime <= endTime)
            {
                yield return curTime;
                curTime += TimeSpan.FromMinutes(TS_MINS);
            }
        }

        /// <summary>
        /// Example: slots MinValue, MinValue + 15 minutes, 10:00 and 11:00 give 10:00 and one hour;
        /// with only a dummy slot and one other slot, the start is that other slot.
        /// </summary>
        private void GetAbsoluteStartTimeAndDurationSkipDummyIfPossible(out TimeSpan absoluteDuration, out DateTime absoluteStartTime)
        {
            var times = new DateTime[_timeTable.Keys.Count];
            if (times.Length == 0)
            {
                absoluteStartTime = DummyTime;
                absoluteDuration = TimeSpan.FromMinutes(TS_MINS);
                return;
            }

            _timeTable.Keys.CopyTo(times, 0);
            if (times[0] == DummyTime && times.Length > 1)
            {
                if (times[1].Year == DummyTime.Year && times.Length > 2)
                {
                    absoluteStartTime = times[2];
                    absoluteDuration = times[times.Length - 1] - times[2];
                }
                else
                {
                    absoluteStartTime = times[1];
                    absoluteDuration = times[times.Length - 1] - times[1];
                }
            }
            else
            {
                absoluteStartTime = times[0];
                absoluteDuration = times[times.Length - 1] - times[0];
            }
            if (absoluteDuration < TimeSpan.FromMinutes(TS_MINS))
            {
                absoluteDuration = TimeSpan.FromMinutes(TS_MINS);
            }
        }

        private BaseReason CreateReasonFromNode(XmlNode node, Type reasonType, DateTime rangeStartTime, DateTime rangeEndTime, bool forceIgnoreTimeFromXML, out DateTime startTime, out DateTime endTime, out string demandID)
        {
            // The reason type needs a public parameterless constructor.
            var reason = (BaseReason)reasonType.GetConstructor(Type.EmptyTypes).Invoke(new object[] { });

            // Times in the XML are used only when the reason type asks for them and nothing forces
            // them off; a missing or unparsable attribute falls back to the range bound.
            if (!reason.UseStartTimeFromXML || forceIgnoreTimeFromXML)
                startTime = rangeStartTime;
            else
            {
                try
                {
                    // Passed through the ToClientTimeZone hook, which the base version returns
                    // unchanged.
                    startTime = ToClientTimeZone(DateUtils.FromJavaDate(node.Attributes["startTime"].Value));
                }
                catch
                {
                    startTime = rangeStartTime;
                }
            }
            if (!reason.UseEndTimeFromXML || forceIgnoreTimeFromXML)
                endTime = rangeEndTime;
            else
            {
                try
                {
                    endTime = ToClientTimeZone(DateUtils.FromJavaDate(node.Attributes["endTime"].Value));
                }
                catch
                {
                    endTime = rangeEndTime;
                }
            }
            demandID = null;
            // A child whose name matches a member of the reason type must name a writable string
            // property, since the raw string is assigned. DemandID is captured either way, and a
            // later DemandID child overrides an earlier one.
            foreach (XmlNode subnode in node.ChildNodes)
            {
                var subname = subnode.Attributes["name"].Value;
                var subvalue = subnode.Attributes["value"].Value;
                if (reasonType.GetMember(subname).Length > 0)
                {
                    reasonType.GetProperty(subname).SetValue(reason, subvalue, null);
                }
                if (subname == "DemandID")
                {
                    demandID = subvalue;
                }
            }
            return reason;
        }

        protected virtual DateTime ToClientTimeZone(DateTime serverTime) { return serverTime; }

        /// <summary>
        /// A duplicate key is ignored; a new one is also seeded into every existing column.
        /// </summary>
        protected void AddNewDemandKey(string key)
        {
            if (_demandKeyList.ContainsKey(key))
                return;

            _demandKeyList.Add(key, 0);
            foreach (var column in _timeTable.Values)
                column.AddNewReasonKey(key);
        }

        /// <summary>
        /// Example: 10:05 to 10:40 covers slots 10:00, 10:15 and 10:30. With spanAll false only the
        /// first slot gets the reason and the rest get EmptyReason filler.
        /// </summary>
        protected void AddReason(DateTime startTime, DateTime endTime, bool spanAll, string demandKey, BaseReason reason)
        {
            var fromTime = RoundDownToQuarterHour(startTime);
            var toTime = RoundDownToQuarterHour(endTime);

            for (var time = fromTime; time <= toTime; time = time.AddMinutes(TS_MINS))
            {
                AddReason(time, demandKey, reason);
                if (!spanAll)
                {
                    reason = _emptyReason;
                }
            }
        }

        /// <summary>
        /// An absent slot is left absent rather than created.
        /// </summary>
        protected void DeleteReason(DateTime time, string demandkey)
        {
            var roundedTime = RoundDownToQuarterHour(time);

            if (_timeTable.ContainsKey(roundedTime))
                DeleteReason(_timeTable[roundedTime], demandkey);
        }
        
        /// <summary>
        /// Clears the slot's stored list in place and leaves one new NullReason; when the column
        /// lacks the key the cleared list is a throwaway placeholder, so nothing changes.
        /// </summary>
        protected static void DeleteReason(ReasonColumn column, string demandkey)
        {
            var list = GetReasonFromColumn(column, demandkey, false);
            list.Clear();
            list.Add(new NullReason());
        }

        protected virtual void UpdateSummaryReasonsInRange(DateTime rangeStartTime, DateTime rangeEndTime, TimeSpan duration)
        {
        }

        /// <summary>
        /// Returning null makes the caller fall back to the reason's type name.
        /// </summary>
        protected virtual string GetDemandKeyForReason(BaseReason reason)
        {
            return null;
        }

        /// <summary>
        /// Each known key in each slot ends up as a NullReason followed by an UnknownReason.
        /// </summary>
        protected void FillAllTimeSlotsWithUnknown()
        {
            foreach (var column in _timeTable)
            {
                foreach (var demandkeyKVP in _demandKeyList)
                {
                    DeleteReason(column.Value, demandkeyKVP.Key);
                    AddReason(column.Key, demandkeyKVP.Key, _unknownReason);
                }
            }
        }



        /// <summary>
        /// Reached through CreateReasonCounter; the result starts with a space before the localized
        /// text.
        /// </summary>
        protected virtual string GetLogicalRepresentationForPhysicalFilter(string filter)
        {
            return String.Format(" {0} {1}", Strings.WithTheProperties, filter);
        }
    }
}
