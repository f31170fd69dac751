/*
 * Exercises the load-test model: run configuration merging and change events, run state and
 * post-run action conversions, progress event merging, statistics serialization, result folder
 * layout, settings sections and exceptions carried through serialization. The constructor sets
 * AppContext.Current to a fresh context and creates a unique temp folder. Dispose restores the
 * previous context and deletes that folder, so each test starts with a known context and an empty
 * folder. Tests that change other static state, such as the storage root, restore it in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.LT.Model;
using IXVEVO.PC.LT.Model.Configuration;
using IXVEVO.PC.LT.Model.Events;
using IXVEVO.PC.LT.Model.Exceptions;
using IXVEVO.PC.LT.Model.FileStorageManagemet;
using IXVEVO.PC.LT.Model.RunStats;
using IXVEVO.PC.LT.Model.Utils;
using Xunit;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

namespace IXVEVO.Tests
{
    public class LtModelTests : IDisposable
    {
        /// <summary>
        /// Captured in a field initializer, which runs before the constructor replaces Current, so
        /// Dispose can put the earlier context back.
        /// </summary>
        readonly AppContext _previousContext = AppContext.Current;
        /// <summary>
        /// The N format gives 32 hex digits without hyphens, a unique folder name for each test
        /// instance.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "lt-" + Guid.NewGuid().ToString("N"));

        public LtModelTests()
        {
            AppContext.Current = new AppContext("http://alm", "DOM", "PROJ", "user");
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            AppContext.Current = _previousContext;
            // The recursive delete also removes the Results tree that the result-folder test
            // writes under this folder.
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void RunConfigurationMergesUpdatesRaisesChangesAndKeepsAPropertyBag()
        {
            // The arguments are the QC run id 5, the PC run id 7 and the PCS URL, as the later
            // checks on QCRunId, the PCRunID in events and PCSUrl show.
            var run = new RunConfiguration(5, 7, "http://pcs");
            run.QCDomain = "OTHER";
            Assert.Equal("DOM", AppContext.Current.Domain);   // the run works on a clone
            run.Context.SetQCRunId(5);
            int qcRunId;
            Assert.True(run.Context.TryGetQcRunId(out qcRunId) && qcRunId == 5);

            var changes = new List<int>();
            // Each change event records the PC run id, so the list shows how many events fired.
            run.RunDataUpdated += (s, e) => changes.Add(e.PCRunID);
            run.Status = RunStatus.Initializing;               // events are off by default
            run.EnableEvents = true;
            run.Status = RunStatus.Running;
            run.Status = RunStatus.Running;                    // no change, no event
            // Only the first Running assignment, made after events were enabled, fires, so the
            // list holds a single 7.
            Assert.Equal(new[] { 7 }, changes);

            // The indexer is a property bag keyed by RunProps; assigning null makes the next read
            // return null.
            run[RunProps.UPLOAD_ERROR_DB_ACTIVITY] = "activity";
            Assert.Equal("activity", run[RunProps.UPLOAD_ERROR_DB_ACTIVITY]);
            run[RunProps.UPLOAD_ERROR_DB_ACTIVITY] = null;
            Assert.Null(run[RunProps.UPLOAD_ERROR_DB_ACTIVITY]);
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, run);
            stream.Position = 0;
            var copy = (RunConfiguration)formatter.Deserialize(stream);   // the bag is not serialized
            // The bag's contents are not carried, yet the deserialized copy must still accept and
            // return values, so its bag has to exist after deserialization.
            copy[RunProps.UPLOAD_ERROR_DB_ACTIVITY] = "activity";
            Assert.Equal("activity", copy[RunProps.UPLOAD_ERROR_DB_ACTIVITY]);

            // Empty, -1 and Unknown mean "keep"; post-run action is always taken.
            var update = new RunConfiguration(-1, 7, "") { QCDomain = "", PostRunActions = PostRunAction.CollateOnly };
            update.LastReportedRunStatistics.UpdateStat(RunStatistics.VusersMaxStatistic, 3);
            // The update carries -1 for the QC run id and empty URL and domain, so the run keeps
            // 5, its URL and OTHER, and keeps Running; only the post-run action and statistics
            // come through.
            run.Update(update);
            Assert.Equal(new object[] { "http://pcs", 5, "OTHER", RunStatus.Running, PostRunAction.CollateOnly },
                new object[] { run.PCSUrl, run.QCRunId, run.QCDomain, run.Status, run.PostRunActions });
            // Statistics are copied, not shared: the run keeps its own object but now holds the
            // maximum Vusers value of 3.
            Assert.NotSame(update.LastReportedRunStatistics, run.LastReportedRunStatistics);
            Assert.Equal(3, run.LastReportedRunStatistics.RunStatistics[RunStatistics.VusersMaxStatistic]);

            // Stopping still counts as in progress, while Canceled counts as finished.
            Assert.False(RunStateHelper.IsRunInFinishedState(RunStatus.Stopping));
            Assert.True(RunStateHelper.IsRunInFinishedState(RunStatus.Canceled));
        }

        [Fact]
        public void RunStatesConvertToAndFromTheirLabels()
        {
            // Every QC label must come back unchanged after converting it to a RunStatus and back
            // to a label.
            foreach (string label in RunStatesConverter.GetListOfQCRunStates())
                Assert.Equal(label, RunStatesConverter.ConvertPCRunStateToQCRunStateString(RunStatesConverter.ConvertQCRunStateToPCRunStatus(label)));
            // Exactly 13 labels and no duplicates, so no two statuses share one label.
            Assert.Equal(13, RunStatesConverter.GetListOfQCRunStates().Distinct().Count());
            // A fully lower-case label is accepted here, and a title-case one on the next line.
            Assert.Equal(RunStatus.BeforeCollatingResults, RunStatesConverter.ConvertQCRunStateToPCRunStatus("before collating results"));
            Assert.Equal(RunStatus.ResourcesValidationError, RunStatesConverter.ConvertQCRunStateToPCRunStatus("Resources Validation Error"));
            Assert.Equal("Aborted", RunStatesConverter.ConvertPCRunStateToQCRunStateString(RunStatus.Aborted));
            // An unknown label throws InvalidRunStateException rather than falling back to some
            // default status.
            Assert.Throws<InvalidRunStateException>(() => RunStatesConverter.ConvertQCRunStateToPCRunStatus("No such state"));

            // The two known labels map to their actions, and null maps to DoNothing.
            Assert.Equal(new[] { PostRunAction.CollateAnalyze, PostRunAction.CollateOnly, PostRunAction.DoNothing },
                new[] { "Collate and Analyze", "Collate", null }.Select(PostRunActionConverter.Convert).ToArray());
        }

        [Fact]
        public void ProgressEventsMergeOnlyForwardAndNeverWhenTheyMustArrive()
        {
            // The arguments are run id, operation, total progress, step and step progress; the
            // later event has more total progress and a comment.
            var first = new ProgressEvent(7, Operation.Collating, 10, OperationStep.Collating, 50);
            var later = new ProgressEvent(7, Operation.Collating, 40, OperationStep.Compressing, 20) { Comment = "zip" };
            Assert.True(first.CanMergeWith(later));
            // After the merge, the earlier event holds the later event's total and step progress,
            // its step and its comment.
            first.Merge(later);
            Assert.Equal(new object[] { 40, 20, OperationStep.Compressing, "zip" }, new object[] { first.TotalProgress, first.StepProgress, first.Step, first.Comment });

            Assert.False(later.CanMergeWith(new ProgressEvent(7, Operation.Collating, 30, OperationStep.Collating, 0)));     // progress drops
            Assert.False(first.CanMergeWith(new ProgressEvent(8, Operation.Collating, 90, OperationStep.Collating, 0)));     // other run
            Assert.False(first.CanMergeWith(new ProgressEvent(7, Operation.Collating, 90, OperationStep.Collating, 0, 3)));  // other task
            // A Terminating step at 100 makes the event MustArrive, and such an event is never
            // merged away.
            var terminating = new ProgressEvent(7, Operation.Collating, 100, OperationStep.Terminating, 100);
            Assert.True(terminating.MustArrive);
            Assert.False(first.CanMergeWith(terminating));
            // Merge refuses with InvalidOperationException, and the message contains the refused
            // event's ToString text.
            var refused = Assert.Throws<InvalidOperationException>(() => first.Merge(terminating));
            Assert.Contains(terminating.ToString(), refused.Message);

            var publish = new PublishProgressEvent(7, Operation.Collating, 50, OperationStep.Collating, 0, IXVEVO.PC.LT.Model.DataProcessor.PublishState.HANDLED_BY_DP);
            // A publish event merges into a plain progress event, but a plain event does not merge
            // into a publish event, even with progress rising.
            Assert.True(first.CanMergeWith(publish));
            Assert.False(publish.CanMergeWith(new ProgressEvent(7, Operation.Collating, 60, OperationStep.Collating, 0)));
        }

        [Fact]
        public void RunStatisticsRoundTripAsXmlAndDataContract()
        {
            var records = new RunProtocolGranularityRecords();
            records.Protocols.Add(new RunProtocolGranularityRecord { ProtocolType = "HTTP", RunningVusersMax = 9, RunningVusersAggregated = 30, HitCount = 10, ScriptsCount = 2 });
            // ToString yields XML that FromXml reads back; the indexer finds a record by its
            // protocol type.
            RunProtocolGranularityRecords read = RunProtocolGranularityRecords.FromXml(records.ToString());
            // No average was set, yet 3 is read back, which equals the 30 aggregated Vusers
            // divided by the 10 hits.
            Assert.Equal(3, read["HTTP"].RunningVusersAvg);
            Assert.Equal(new long[] { 9, 30, 10, 2 }, new long[] { read["HTTP"].RunningVusersMax, read["HTTP"].RunningVusersAggregated, read["HTTP"].HitCount, read["HTTP"].ScriptsCount });
            Assert.False(read.ContainsProtocol("SAP"));

            var stats = new RunStatisticsClassArgs { VusersPerHostStatistics = "h1:3" };
            stats.UpdateStat(RunStatistics.TotalErrorsStatistic, 4);
            // UpdateStat overwrites the stored value, so setting 4 and then 5 leaves 5 to be
            // serialized.
            stats.UpdateStat(RunStatistics.TotalErrorsStatistic, 5);
            var serializer = new DataContractSerializer(typeof(RunStatisticsClassArgs));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, stats);
            stream.Position = 0;
            var back = (RunStatisticsClassArgs)serializer.ReadObject(stream);
            Assert.Equal(5, back.RunStatistics[RunStatistics.TotalErrorsStatistic]);
            Assert.Equal("h1:3", back.VusersPerHostStatistics);
        }

        [Fact]
        public void ResultFoldersFollowTheRunKey()
        {
            // TemporaryStorageRoot is static, so it is saved here and restored in finally for the
            // other tests.
            string previousRoot = FileStorageHelperFunctions.TemporaryStorageRoot;
            // The expected paths are built by string concatenation, so the root ends in a
            // backslash to give exactly one separator.
            FileStorageHelperFunctions.TemporaryStorageRoot = _dir + "\\";
            try
            {
                var key = new RunStorageKey { QCDomain = "D", QCProjectName = "P", QCRunId = 5 };
                // A key's folder is Results, then the domain, project and QC run id joined by
                // underscores: D, P and 5 give D_P_5, with Run_5 below it.
                string root = _dir + "\\Results\\D_P_5";
                Assert.Equal(root + "\\Run_5\\res5\\res5.lrr", FileStorageHelperFunctions.GetRawResultFileName(key));
                Assert.Equal(root + "\\Run_5\\Results\\Results.lra", FileStorageHelperFunctions.GetAnalyzedResultFileName(key));
                Assert.Equal(root + "\\Run_5\\HighLevelReport_5.xls", FileStorageHelperFunctions.GetHighLevelReportTargetName(key));
                // From a run folder the root is two levels up, past Run_5 and D_P_5, to Results.
                Assert.Equal(_dir + "\\Results", FileStorageHelperFunctions.GetRootDirFromResultDirPath(root + "\\Run_5"));

                // ValidateFile throws FileNotFoundException while the zip is absent and returns
                // its full path once the file exists.
                Assert.Throws<FileNotFoundException>(() => FileStorageHelperFunctions.ValidateFile(key, "RawResults.zip"));
                string zip = FileStorageHelperFunctions.GetZippedRawResultFilePath(key);
                // The backslashes are turned into forward slashes before touching the disk, so the
                // folder and file are created as real nested paths on systems that separate with
                // forward slashes.
                Directory.CreateDirectory(Path.GetDirectoryName(zip.Replace('\\', '/')));
                File.WriteAllText(zip.Replace('\\', '/'), "zip");
                Assert.Equal(zip, FileStorageHelperFunctions.ValidateFile(key, "RawResults.zip"));
            }
            finally
            {
                FileStorageHelperFunctions.TemporaryStorageRoot = previousRoot;
            }
        }

        [Fact]
        public void SettingsSectionsReadTheirKeysAndDefaults()
        {
            string file = Path.Combine(_dir, "lt.config");
            File.WriteAllText(file, "<configuration><configSections>" +
                "<section name=\"LTSSettings\" type=\"" + typeof(LTSSettings).AssemblyQualifiedName + "\"/>" +
                "<section name=\"PCSSettings\" type=\"" + typeof(PCSSettings).AssemblyQualifiedName + "\"/></configSections>" +
                "<LTSSettings ltopName=\"lt1\" ActivitySchedulerInterval=\"45\" CollateTimeOut=\"60\"/>" +
                "<PCSSettings ltopPortNumber=\"8731\" ltopIsSecured=\"true\"/></configuration>");
            // A mapped exe configuration reads the temp file instead of the test host's own config
            // file.
            System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = file }, ConfigurationUserLevel.None);

            var lts = (LTSSettings)config.GetSection("LTSSettings");
            Assert.Equal("lt1", lts.Name);
            Assert.Equal(Environment.MachineName, new LTSSettings().Name);   // no ltopName: the machine name
            // The ActivitySchedulerInterval attribute feeds SchedulerInterval.
            Assert.Equal(45, lts.SchedulerInterval);
            // WatchDogCheckInterval, StartRunMaxRetry and DPPendingTimeout are absent from the
            // file, so these checks pin their defaults of 300, 3 and 2880.
            Assert.Equal(300, lts.WatchDogCheckInterval);
            Assert.Equal(60, lts.CollateTimeOut);
            var pcs = (PCSSettings)config.GetSection("PCSSettings");
            Assert.Equal(8731, pcs.LTOPPortNumber);
            Assert.True(pcs.LTOPIsSecured);
            Assert.Equal(3, pcs.StartRunMaxRetry);
            Assert.Equal(2880, pcs.DPPendingTimeout);
        }

        [Fact]
        public void ReservationExceptionsKeepTheirHostIdsAcrossSerialization()
        {
            // Both exceptions go into one stream and must be read back in the order they were
            // written.
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, new MissingLGSInReservationException(new List<int> { 3, 7, 12 }, "no load generators"));
            formatter.Serialize(stream, new MissingControllerInReservationException(4));
            stream.Position = 0;
            // The host id list comes back as one string, joined with a comma and a space.
            Assert.Equal("3, 7, 12", ((MissingLGSInReservationException)formatter.Deserialize(stream)).HostIdsStr);
            Assert.Equal(4, ((MissingControllerInReservationException)formatter.Deserialize(stream)).HostID);
        }

        [Theory]
        [InlineData(typeof(RunDoesNotExistFault))]
        [InlineData(typeof(RunInitializationFault))]
        public void ExceptionsTravelAsTheirFaultsWithTheirText(Type faultType)
        {
            // Each theory case picks an exception whose DataContractType must equal the fault type
            // given in InlineData.
            PCServiceException thrown = faultType == typeof(RunDoesNotExistFault)
                ? (PCServiceException)new RunDoesNotExistException(12, "D", "P")
                : new ScriptDownloadingTimeOutException("scripts late");
            Assert.Equal(faultType, thrown.DataContractType);

            var serializer = new DataContractSerializer(thrown.DataContractType);
            var stream = new MemoryStream();
            // As in a service reply, the fault contract object is built from the exception; it is
            // then read back as PCServiceExceptionData, whose Type names the class to recreate.
            serializer.WriteObject(stream, Activator.CreateInstance(thrown.DataContractType, thrown));
            stream.Position = 0;
            var data = (PCServiceExceptionData)serializer.ReadObject(stream);
            var rebuilt = (PCServiceException)Activator.CreateInstance(Type.GetType(data.Type));
            rebuilt.SetBasicData(data.Message, data.StackTrace, data.HelpLink);
            Assert.Equal(thrown.GetType(), rebuilt.GetType());
            Assert.Equal(thrown.Message, rebuilt.Message);
            if (thrown is RunDoesNotExistException)
                Assert.Equal("Run 12 does not exist in domain D, project P.", thrown.Message);
        }
    }
}
