/*
 * Tests loading of server reason XML into a ReasonDataManager and the queries on it. Reasons are
 * filed into quarter-hour slots under a key, either the loaded name mapped from their demand id or
 * the full name of their reason type. They are then read back as reason lists with a validity and
 * header, or as merged summary reasons with messages. A last test builds every concrete
 * SummaryReason and checks that its message templates only use placeholders it has labels for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
        /// Every test time is an offset from this base time.
        /// </summary>
        static readonly DateTime Ten = new DateTime(2026, 1, 5, 10, 0, 0);

        static ReasonDataManager Load()
        {
            ReasonDataManager manager = new ReasonDataManager();
            // The dictionary files demand id 7 under "LG", so both host reasons are looked up by
            // that key; the loaded range runs from Ten to one hour later.
            manager.LoadReasonsFromXML(Xml, new Dictionary<string, string> { { "7", "LG" } }, Ten, Ten.AddHours(1), TimeSpan.FromHours(1), Ten.AddHours(1), ReasonDataManager.DummyTime);
            return manager;
        }

        /// <summary>
        /// Joining runtime type names lets a single assertion check both which reasons are in a
        /// slot and how many.
        /// </summary>
        static string Names(BaseReasonList reasons) => string.Join(",", reasons.Select(r => r.GetType().Name));

        [Fact]
        public void ReasonsXmlLoadsIntoSlotsAndGivesReasonsValidityAndSummaryMessages()
        {
            ReasonDataManager manager = Load();
            BaseReasonList at1010 = manager.GetReasons(Ten.AddMinutes(10), "LG", false);
            // At 10:10 only the first host reason is in the slot; the second starts at 10:30.
            Assert.Equal("SpecificReasonHostInUse", Names(at1010));
            // A host in use makes the slot invalid.
            Assert.Equal(Validity.Invalid, at1010.Validity());
            Assert.Equal("Reservation can no long be allocated: \n", at1010.GetHeader(true));
            string machines = typeof(MachinesReasonExceedPoolTotal).FullName;
            // Reasons without a demand are keyed by the full name of their type; the machines
            // reason with SubclassIndicator ExceedPoolTotal loads as
            // MachinesReasonExceedPoolTotal.
            Assert.Equal("MachinesReasonExceedPoolTotal", Names(manager.GetReasons(Ten.AddHours(1), machines, false)));
            Assert.Equal(new[] { "Host is in use by another process/timeslot", "Test instance test demands not satisfied:" },
                manager.GetReasonsSummaryByType(Ten, TimeSpan.FromHours(1), ReasonType.Resource));
            Assert.Equal(new[] { "Machines reason exceeds pool total:<br><br>5 - Requested<br>3 - Maximum<br>" },
                manager.GetReasonsSummaryByType(Ten, TimeSpan.FromHours(1), ReasonType.License));

            List<SummaryReason> all = manager.GetAllSummaryReasons(Ten, TimeSpan.FromHours(1), ReasonDataManager.DummyTime);
            // The two host-in-use reasons, whose class names differ only in case, become one
            // summary, so there are three in all.
            Assert.Equal(3, all.Count);
            SpecificSummaryReasonHostInUse hosts = all.OfType<SpecificSummaryReasonHostInUse>().Single();
            // Both hosts are listed in load order, with Purpose "C" shown as controller.
            Assert.Equal("h1 (controller), h2 (controller)", hosts.HostsAsString);
            Assert.Null(hosts.SubMessage);
            TestInstanceNotSatisfiedSummaryReason tests = all.OfType<TestInstanceNotSatisfiedSummaryReason>().Single();
            Assert.Equal("By test instance test set" + Environment.NewLine, tests.BulletMessages.GetMessageFromSummaryReason(tests));
            Assert.Equal(ErrorLevel.Error, tests.GetErrorLevel());
            Assert.Equal("Failed Collating Results", ListNames.RN_STATE_FAILED_COLLATING_RESULTS);
            Assert.Equal("Idle", ListNames.ResourceManager.GetString(ListNamesConstants.HOST_STATE_IDLE, ListNames.Culture));
        }

        [Theory]
        [InlineData("10:37:20", "10:30:00", "10:45:00")]
        [InlineData("10:45:00", "10:45:00", "10:45:00")]
        public void TimesRoundToQuarterHourSlots(string time, string down, string up)
        {
            DateTime t = DateTime.Parse("2026-01-05 " + time);
            // 10:37:20 falls in the 10:30 slot and rounds up to 10:45; a time already on a quarter
            // hour stays where it is both ways.
            Assert.Equal(DateTime.Parse("2026-01-05 " + down), ReasonDataManager.RoundDownToQuarterHour(t));
            Assert.Equal(DateTime.Parse("2026-01-05 " + up), ReasonDataManager.RoundUpToQuarterHour(t));
        }

        [Fact]
        public void SlotsAndValidityFollowTheReasonTimesAndKinds()
        {
            ReasonDataManager manager = Load();
            // 10:05-10:20 fills the 10:00 and 10:15 slots, 10:30 the next reason; 10:45 has no data for LG.
            Assert.Equal("SpecificReasonHostInUse", Names(manager.GetReasons(Ten.AddMinutes(19), "LG", false)));
            // The 10:45 slot lies inside the loaded range but holds nothing for LG, which gives
            // Unknown rather than a NullReason.
            Assert.Equal(Validity.Unknown, manager.GetReasons(Ten.AddMinutes(45), "LG", false).Validity());
            // Outside the loaded range the lookup yields a NullReason.
            Assert.Equal("NullReason", Names(manager.GetReasons(Ten.AddHours(2), "LG", false)));
            // Resource problems can be left out; a reason with no usable time spans the whole range.
            Assert.Equal("NullReason", Names(manager.GetReasons(Ten, "LG", true)));
            // The FailReason has an unparseable start time, yet it is still found at the end of
            // the range.
            Assert.Equal("FailReason", Names(manager.GetReasons(Ten.AddHours(1), typeof(FailReason).FullName, false)));
            // The date list runs up to and including the range end.
            Assert.Equal(Ten.AddHours(1), manager.GetDateList().Last());

            BaseReasonList list = new BaseReasonList();
            // An empty list has Unknown validity; adding an EmptyReason makes it Valid.
            Assert.Equal(Validity.Unknown, list.Validity());
            list.Add(new EmptyReason());
            Assert.Equal(Validity.Valid, list.Validity());
            Assert.Equal("Reservation allocation succeeded", list.GetHeader(false));
        }

        [Fact]
        public void EveryTemplateAsksOnlyForTheValuesItsReasonNames()
        {
            // Covers every concrete SummaryReason in the assembly, so a new subclass is checked
            // without changing this test.
            foreach (var type in typeof(SummaryReason).Assembly.GetTypes().Where(t => typeof(SummaryReason).IsAssignableFrom(t) && !t.IsAbstract))
            {
                // The constructor with the fewest parameters is called with default values for
                // value types and null for everything else.
                var ctor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
                var reason = (SummaryReason)ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
                foreach (var message in new[] { reason.MainMessage, reason.SubMessage, reason.BulletMessages }.Where(m => m != null && m.PropertiesLabelsForBlanks != null))
                {
                    // Collects the index of every {n} placeholder in the message text; a null text
                    // counts as no placeholders.
                    var used = System.Text.RegularExpressions.Regex.Matches(message.Text ?? "", @"\{(\d+)\}").Cast<System.Text.RegularExpressions.Match>().Select(m => int.Parse(m.Groups[1].Value));
                    // Each index must be below the label count, or formatting the message would
                    // run out of values.
                    Assert.True(used.All(index => index < message.PropertiesLabelsForBlanks.Count), type.Name + ": " + message.Text);
                }
            }
        }
    }
}
