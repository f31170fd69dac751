/*
 * Checks how reasons XML is parsed into time slots filed by demand key, and how reason lists
 * report validity, headers and per-type summary messages. Load feeds XML and a demand-id map to a
 * ReasonDataManager, and the tests then query it by time and key or gather summaries over one
 * hour. Two tests build managers by hand with AddReason to probe slot reading from DummyTime and
 * reason-list validity. The last test finds every concrete SummaryReason type by reflection and
 * checks that each message template uses its labels' placeholders exactly and that a zero value
 * removes only its own line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using IXVEVO.PC.QC.Common.QCListNames;
using IXVEVO.PC.QC.Common.ReasonsManagement;
using Xunit;

namespace IXVEVO.Tests
{
    public class ReasonsTests
    {
        // Reasons XML as the server sends it: a reason class, its times and its properties.
        const string Xml = @"<Reasons>
  <Reason reasonClass='SpecificReasonHostInUse' startTime='2026-01-05 10:05:00' endTime='2026-01-05 10:20:00'>
    <Property name='SpecificHost' value='h1'/><Property name='Purpose' value='C'/><Property name='DemandID' value='7'/>
  </Reason>
  <Reason reasonClass='specificreasonhostinuse' startTime='2026-01-05 10:30:00' endTime='2026-01-05 10:30:00'>
    <Property name='SpecificHost' value='h2'/><Property name='Purpose' value='C'/><Property name='DemandID' value='7'/>
  </Reason>
  <Reason reasonClass='MachinesReason' startTime='2026-01-05 10:30:00' endTime='2026-01-05 10:30:00'>
    <Property name='SubclassIndicator' value='ExceedPoolTotal'/><Property name='Requested' value='5'/><Property name='Max' value='3'/>
  </Reason>
  <Reason reasonClass='TestInstanceNotSatisfiedReason'><Property name='TestName' value='t1'/><Property name='TestingHost' value='h9'/></Reason>
  <Reason reasonClass='FailReason' startTime='not a date'/>
  <Reason reasonClass='NoSuchReason'/>
</Reasons>";

        /// <summary>
        /// Ten is the start of the hour that Load passes as the query range, and the timed reasons
        /// in the XML fall inside that hour.
        /// </summary>
        static readonly DateTime Ten = new DateTime(2026, 1, 5, 10, 0, 0);

        static ReasonDataManager Load(string xml = Xml)
        {
            ReasonDataManager manager = new ReasonDataManager();
            // Demand id "7" is mapped to the key "LG", so reasons carrying DemandID 7 are filed
            // under LG; tests read reasons without a demand id under their reason type's full
            // name.
            manager.LoadReasonsFromXML(xml, new Dictionary<string, string> { { "7", "LG" } }, Ten, Ten.AddHours(1), TimeSpan.FromHours(1), Ten.AddHours(1), ReasonDataManager.DummyTime);
            return manager;
        }

        /// <summary>
        /// Joins the runtime type names of a list's reasons with commas, so an empty list gives an
        /// empty string that tests can compare directly.
        /// </summary>
        static string Names(BaseReasonList reasons) => string.Join(",", reasons.Select(r => r.GetType().Name));

        [Fact]
        public void ReasonsXmlLoadsIntoSlotsAndGivesReasonsValidityAndSummaryMessages()
        {
            ReasonDataManager manager = Load();
            // At 10:10 only the first reason, which runs from 10:05 to 10:20, covers the slot.
            BaseReasonList at1010 = manager.GetReasons(Ten.AddMinutes(10), "LG", false);
            Assert.Equal("SpecificReasonHostInUse", Names(at1010));
            // A host-in-use reason makes the list Invalid, and GetHeader(true) gives the
            // not-allocated header text exactly as the code produces it.
            Assert.Equal(Validity.Invalid, at1010.Validity());
            Assert.Equal("Reservation can no long be allocated: \n", at1010.GetHeader(true));
            string machines = typeof(MachinesReasonExceedPoolTotal).FullName;
            // The SubclassIndicator ExceedPoolTotal loads the machines reason as
            // MachinesReasonExceedPoolTotal, and the test finds it at the end of the loaded hour.
            Assert.Equal("MachinesReasonExceedPoolTotal", Names(manager.GetReasons(Ten.AddHours(1), machines, false)));
            // Both host-in-use reasons merge into one resource line even though the second has a
            // lower-cased class name in the XML, and Purpose C is shown as "controller".
            Assert.Equal(new[] { "Host is in use by another process/timeslot: h1 (controller), h2 (controller)", "Test instance test demands not satisfied:" },
                manager.GetReasonsSummaryByType(Ten, TimeSpan.FromHours(1), ReasonType.Resource));
            Assert.Equal(new[] { "Machines reason exceeds pool total:<br><br>5 - Requested<br>3 - Maximum<br>" },
                manager.GetReasonsSummaryByType(Ten, TimeSpan.FromHours(1), ReasonType.License));

            // Three summaries come back over the hour, with the two host-in-use reasons sharing a
            // single summary.
            List<SummaryReason> all = manager.GetAllSummaryReasons(Ten, TimeSpan.FromHours(1), ReasonDataManager.DummyTime);
            Assert.Equal(3, all.Count);
            SpecificSummaryReasonHostInUse hosts = all.OfType<SpecificSummaryReasonHostInUse>().Single();
            Assert.Equal("h1 (controller), h2 (controller)", hosts.HostsAsString);
            // The host summary has no sub-message, only its joined host list.
            Assert.Null(hosts.SubMessage);
            TestInstanceNotSatisfiedSummaryReason tests = all.OfType<TestInstanceNotSatisfiedSummaryReason>().Single();
            // The test-instance summary's bullet text ends with a newline and its error level is
            // Error.
            Assert.Equal("By test instance test set" + Environment.NewLine, tests.BulletMessages.GetMessageFromSummaryReason(tests));
            Assert.Equal(ErrorLevel.Error, tests.GetErrorLevel());
            // These two checks confirm that the list-name constants and the resource manager
            // lookups resolve in the current culture.
            Assert.Equal("Failed Collating Results", ListNames.RN_STATE_FAILED_COLLATING_RESULTS);
            Assert.Equal("Idle", ListNames.ResourceManager.GetString(ListNamesConstants.HOST_STATE_IDLE, ListNames.Culture));
        }

        // Reasons asked for from DummyTime: every demand key's reasons kept there are read, and a
        // manager holding only that slot gives them and ends.
        [Fact]
        public void ReasonsOverARangeReadEachDemandKeysDummySlot()
        {
            ReasonDataManager manager = new ReasonDataManager();
            // Key A has reasons both at DummyTime and at Ten, while key B has a reason only at
            // DummyTime.
            manager.AddReason(ReasonDataManager.DummyTime, "A", new EmptyReason());
            manager.AddReason(Ten, "A", new EmptyReason());
            manager.AddReason(ReasonDataManager.DummyTime, "B", new SpecificReasonHostInUse());
            // Asking from DummyTime over a quarter hour must still include B's reason, which is
            // held only in the DummyTime slot.
            Assert.Contains("SpecificReasonHostInUse", Names(manager.GetReasons(ReasonDataManager.DummyTime, TimeSpan.FromMinutes(15), false)));

            ReasonDataManager dummyOnly = new ReasonDataManager();
            dummyOnly.AddReason(ReasonDataManager.DummyTime, "A", new SpecificReasonHostInUse());
            // The call runs on a task and Wait(10000) limits it to ten seconds, so a read that
            // never returns fails the test instead of blocking the run.
            var reasons = System.Threading.Tasks.Task.Run(() => dummyOnly.GetReasons(ReasonDataManager.DummyTime, TimeSpan.FromMinutes(15), false));
            Assert.True(reasons.Wait(10000));
            Assert.Equal("SpecificReasonHostInUse", Names(reasons.Result));
        }

        [Fact]
        public void SummariesShowEachValueUnderItsOwnWords()
        {
            // The automatch reason carries DemandID 7 and so is filed under LG, while the machines
            // and test-set reasons carry no time.
            const string xml = @"<Reasons>
  <Reason reasonClass='AllocationReasonAutomatch' startTime='2026-01-05 10:00:00' endTime='2026-01-05 10:00:00'>
    <Property name='DemandID' value='7'/><Property name='Purpose' value='C'/><Property name='Filter' value='OS=Linux'/>
    <Property name='Requested' value='5'/><Property name='FeasibleAmount' value='2'/><Property name='TotalRequestedForDemandTypeAndFilter' value='5'/>
    <Property name='NonOperational' value='3'/><Property name='NotAvailable' value='0'/><Property name='InUseByThisProject' value='1'/>
    <Property name='InUseByOtherProjects' value='3'/><Property name='InUseByThisTimeslot' value='0'/>
  </Reason>
  <Reason reasonClass='MachinesReason'>
    <Property name='SubclassIndicator' value='ExceedProjectTotal'/><Property name='Requested' value='3'/><Property name='Max' value='6'/><Property name='InUseByOtherTimeslots' value='5'/>
  </Reason>
  <Reason reasonClass='TestSetInvalidReason'><Property name='TestSetId' value='9'/><Property name='TestSetName' value='nightly'/></Reason>
  <Reason reasonClass='TestSetInvalidReason'><Property name='TestSetId' value='12'/><Property name='TestSetName' value='smoke'/></Reason>
</Reasons>";
            List<SummaryReason> all = Load(xml).GetAllSummaryReasons(Ten, TimeSpan.FromHours(1), ReasonDataManager.DummyTime);
            SummaryReason automatch = all.OfType<AllocationAutomatchSummaryReasonCouldNotBeAllocated>().Single();
            // The main message shows the requested 5 for purpose C with its filter, then the
            // feasible amount 2.
            Assert.Equal("Automatch reason could not be allocated: <BR><br> 5 - Total requested for purpose C \nwith the properties:\n OS=Linux.<br> 2 - Total feasible amount.<br>",
                automatch.MainMessage.GetMessageFromSummaryReason(automatch));
            Assert.Equal("Automatch reason could not be allocated: <br> <br> <br>Details:<br><br> 7 - Total in pool for demand type and filter.<br><br>",
                automatch.SubMessage.GetMessageFromSummaryReason(automatch));
            // The zeros (not available, in use by this timeslot) hide their own lines only.
            Assert.Equal("Automatch reason could not be allocated: <br> <br> <br>Details:<br><br>\n3 - Not operational (in composition).<br>\n1 - In use by this project.<br>\n3 - In use by other projects.<br>\n",
                automatch.BulletMessages.GetMessageFromSummaryReason(automatch));
            SummaryReason machines = all.OfType<MachinesSummaryReasonExceedProjectTotal>().Single();
            // The total requested, 8, matches the requested 3 plus the 5 in use by other
            // timeslots, and the maximum 6 is shown under its own words.
            Assert.Equal("Machines reason exceeds project total: <br> <br> <br>Details:<br><br> 8 - Total requested.<br> 6 - Maximum.<br>",
                machines.MainMessage.GetMessageFromSummaryReason(machines));
            Assert.Equal("Machines reason exceeds project total.<br> <br>Details:<br><br>\n3 - Requested.<br>\n5 - In-use by other timeslots in the project.<br>\n",
                machines.BulletMessages.GetMessageFromSummaryReason(machines));
            SummaryReason testSets = all.OfType<TestSetInvalidSummaryReason>().Single();
            // Both invalid test sets merge into one message as links with their ids, with id 12
            // listed before id 9, the reverse of their order in the XML.
            Assert.Equal("Test instance contains invalid Test sets: <a href=\"ITestSet:12\">smoke</a> (ID 12), <a href=\"ITestSet:9\">nightly</a> (ID 9)",
                testSets.MainMessage.GetMessageFromSummaryReason(testSets));
        }

        /// <summary>
        /// Rounding down drops 10:37:20 to 10:30 and rounding up lifts it to 10:45, while a time
        /// already on a quarter hour stays put in both directions.
        /// </summary>
        [Theory]
        [InlineData("10:37:20", "10:30:00", "10:45:00")]
        [InlineData("10:45:00", "10:45:00", "10:45:00")]
        public void TimesRoundToQuarterHourSlots(string time, string down, string up)
        {
            DateTime t = DateTime.Parse("2026-01-05 " + time);
            Assert.Equal(DateTime.Parse("2026-01-05 " + down), ReasonDataManager.RoundDownToQuarterHour(t));
            Assert.Equal(DateTime.Parse("2026-01-05 " + up), ReasonDataManager.RoundUpToQuarterHour(t));
        }

        [Fact]
        public void SlotsAndValidityFollowTheReasonTimesAndKinds()
        {
            ReasonDataManager manager = Load();
            // 10:05-10:20 fills the 10:00 and 10:15 slots, 10:30 the next reason; 10:45 has no data for LG.
            Assert.Equal("SpecificReasonHostInUse", Names(manager.GetReasons(Ten.AddMinutes(19), "LG", false)));
            // The 10:45 slot holds no data for LG, so its list's validity is Unknown rather than
            // Valid.
            Assert.Equal(Validity.Unknown, manager.GetReasons(Ten.AddMinutes(45), "LG", false).Validity());
            // A time past the loaded range gives a list holding a single NullReason.
            Assert.Equal("NullReason", Names(manager.GetReasons(Ten.AddHours(2), "LG", false)));
            // Resource problems can be left out; a reason with no usable time spans the whole range.
            Assert.Equal("", Names(manager.GetReasons(Ten, "LG", true)));
            // FailReason's start time cannot be parsed, yet it is still found at the end of the
            // range under its type's full name.
            Assert.Equal("FailReason", Names(manager.GetReasons(Ten.AddHours(1), typeof(FailReason).FullName, false)));
            // The last date the manager lists is the end of the loaded hour.
            Assert.Equal(Ten.AddHours(1), manager.GetDateList().Last());

            BaseReasonList list = new BaseReasonList();
            // An empty list has Unknown validity, and adding an EmptyReason makes it Valid with
            // the success header.
            Assert.Equal(Validity.Unknown, list.Validity());
            list.Add(new EmptyReason());
            Assert.Equal(Validity.Valid, list.Validity());
            Assert.Equal("Reservation allocation succeeded", list.GetHeader(false));
        }

        [Fact]
        public void EveryTemplateShowsEachValueItsReasonNamesAndAZeroHidesOnlyItsOwnLine()
        {
            // These are the three message parts a summary can have, and any of them may be null
            // for a given type.
            var parts = new Func<SummaryReason, ReasonMessage>[] { r => r.MainMessage, r => r.SubMessage, r => r.BulletMessages };
            // Every concrete SummaryReason type in the assembly is checked, so a new summary type
            // is covered without editing this test.
            foreach (var type in typeof(SummaryReason).Assembly.GetTypes().Where(t => typeof(SummaryReason).IsAssignableFrom(t) && !t.IsAbstract))
            {
                // The constructor with the fewest parameters is invoked with default values for
                // value-type parameters and null for the others; create builds a fresh instance on
                // each call, so values set during one check do not carry into the next.
                var ctor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
                Func<SummaryReason> create = () => (SummaryReason)ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
                foreach (var message in parts.Select(part => part(create())).Where(m => m != null))
                {
                    // {n} takes the n-th label: every label has its placeholder and no other placeholder is left.
                    var labels = message.PropertiesLabelsForBlanks ?? new List<string>();
                    // Collects the distinct placeholder indices in the template, in ascending
                    // order.
                    var used = Regex.Matches(message.Text, @"\{(\d+)\}").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).Distinct().OrderBy(i => i);
                    // The indices must be exactly 0 to labels.Count - 1; a gap, an extra index or
                    // an unused label fails here.
                    Assert.True(used.SequenceEqual(Enumerable.Range(0, labels.Count)), type.Name + ": " + message.Text);
                }
                // Only parts that hide lines for zero values go through the zero-line check.
                foreach (var part in parts.Where(part => part(create())?.HideLinesIfValueIsZero == true))
                {
                    var labels = part(create()).PropertiesLabelsForBlanks;
                    for (int zero = 0; zero < labels.Count; zero++)
                    {
                        SummaryReason reason = create();
                        // One label gets "0" and the others get distinct non-zero values 11 * (i +
                        // 1); with three labels and zero = 1 this gives "11", "0", "33", so a
                        // value put under the wrong label shows up.
                        string[] values = labels.Select((label, i) => i == zero ? "0" : (11 * (i + 1)).ToString()).ToArray();
                        for (int i = 0; i < labels.Count; i++)
                            type.GetProperties().First(p => p.GetCustomAttributes<PropertyLabelAttribute>(true).Any(a => a.GetPropertyLabel() == labels[i])).SetValue(reason, values[i]);
                        // The zero's line, from its line start to its line end, is one "<br>" line and the only text that goes.
                        string template = part(reason).Text;
                        // start is the index after the newline before the placeholder, or 0 when
                        // there is none, and end is the index after the next newline, or 0 when
                        // the line runs to the end of the template.
                        int at = template.IndexOf("{" + zero + "}"), start = template.LastIndexOf('\n', at) + 1, end = template.IndexOf('\n', at) + 1;
                        // When end is 0 the zero's line runs to the end of the template.
                        string line = end > 0 ? template.Substring(start, end - start) : template.Substring(start);
                        Assert.True(line.EndsWith("<br>\n") && Regex.Matches(line, "<br>").Count == 1, type.Name + ": " + line);
                        // The expected text is the template with that one line removed and then
                        // formatted with every value.
                        Assert.Equal(string.Format(template.Remove(start, end - start), values), part(reason).GetMessageFromSummaryReason(reason));
                    }
                }
            }
        }
    }
}
