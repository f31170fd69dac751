/*
 * Exposes the agent-facing task properties by passing each one through to a serializer backing
 * field, so the XML form and the interface view share their values. Most properties are plain
 * passthroughs. RemoteAgentGuid, TestConfigID and ReservationId convert between typed values and
 * the stored text or int. The integer ID setters also raise the matching Specified flag, so that
 * XmlSerializer writes those elements.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task
{
    /// <summary>
    /// The test task information as the agent uses it (ITestTaskInformation). The properties read
    /// and write the same fields as the XML properties; they are not serialized themselves.
    /// </summary>
    public partial class TestTaskInformation : ITestTaskInformation
    {
        /// <summary>
        /// These are plain private fields, not serializer backing fields. XmlSerializer writes only
        /// public members, so TaskPurpose, TestInstanceName and SupportTestSetEnd live only in this
        /// object and are not carried by its XML form.
        /// </summary>
        private TaskType _taskPurpose;
        private string _testInstanceName;
        private string _supportTestSetEnd;

        [XmlIgnore] public string ALMServerURL { get { return almServerURLField; } set { almServerURLField = value; } }
        [XmlIgnore] public string ServerVersion { get { return serverVersionField; } set { serverVersionField = value; } }

        [XmlIgnore]
        public Guid RemoteAgentGuid
        {
            // Null or empty text reads as Guid.Empty; any other text must parse as a Guid, or the
            // constructor throws FormatException. The setter stores the default hyphenated form,
            // which this getter parses back to the same value.
            get { return string.IsNullOrEmpty(remoteAgentGuidField) ? Guid.Empty : new Guid(remoteAgentGuidField); }
            set { remoteAgentGuidField = value.ToString(); }
        }

        [XmlIgnore] public TaskType TaskPurpose { get { return _taskPurpose; } set { _taskPurpose = value; } }
        [XmlIgnore] public string TestType { get { return testTypeField; } set { testTypeField = value; } }
        [XmlIgnore] public string TestSetPath { get { return testSetPathField; } set { testSetPathField = value; } }
        [XmlIgnore] public string TestPath { get { return testPathField; } set { testPathField = value; } }
        [XmlIgnore] public string TesterName { get { return testerNameField; } set { testerNameField = value; } }
        [XmlIgnore] public string SystemUserName { get { return systemUserNameField; } set { systemUserNameField = value; } }
        [XmlIgnore] public string SystemComputerName { get { return systemComputerNameField; } set { systemComputerNameField = value; } }
        [XmlIgnore] public string HostName { get { return hostNameField; } set { hostNameField = value; } }
        [XmlIgnore] public string PinnedBaseLine { get { return pinnedBaseLineField; } set { pinnedBaseLineField = value; } }
        [XmlIgnore] public string ALMDomain { get { return almDomainField; } set { almDomainField = value; } }
        [XmlIgnore] public string ALMProject { get { return almProjectField; } set { almProjectField = value; } }
        [XmlIgnore] public string ALMDataBaseName { get { return almDataBaseNameField; } set { almDataBaseNameField = value; } }
        [XmlIgnore] public string ALMUserName { get { return almUserNameField; } set { almUserNameField = value; } }
        [XmlIgnore] public string ALMPassword { get { return almPasswordField; } set { almPasswordField = value; } }
        /// <summary>
        /// Setting the value also marks it specified, following the XmlSerializer Specified
        /// convention, so the element is written even for 0. Nothing here clears the flag, and the
        /// getter returns the field whether or not it was ever set.
        /// </summary>
        [XmlIgnore] public int TestSetID { get { return testSetIDField; } set { testSetIDField = value; testSetIDFieldSpecified = true; } }
        [XmlIgnore] public int TestID { get { return testIDField; } set { testIDField = value; testIDFieldSpecified = true; } }
        [XmlIgnore] public int TestInstanceID { get { return testInstanceIDField; } set { testInstanceIDField = value; testInstanceIDFieldSpecified = true; } }
        [XmlIgnore] public string TestInstance_InstanceID { get { return testInstance_InstanceIDField; } set { testInstance_InstanceIDField = value; } }
        [XmlIgnore] public string TestInstanceOldID { get { return testInstanceOldIDField; } set { testInstanceOldIDField = value; } }
        [XmlIgnore] public string TestInstanceName { get { return _testInstanceName; } set { _testInstanceName = value; } }
        [XmlIgnore] public string TestExecConfiguration { get { return testExecConfigurationField; } set { testExecConfigurationField = value; } }

        [XmlIgnore]
        public int TestConfigID
        {
            // Empty text reads as 0. Otherwise invariant-culture parsing throws FormatException on
            // non-numeric text and OverflowException beyond the int range. The setter writes
            // invariant text, so 42 is stored as "42" and -5 as "-5" on any machine.
            get { return string.IsNullOrEmpty(testConfigIDField) ? 0 : int.Parse(testConfigIDField, CultureInfo.InvariantCulture); }
            set { testConfigIDField = value.ToString(CultureInfo.InvariantCulture); }
        }

        [XmlIgnore] public string TestName { get { return testNameField; } set { testNameField = value; } }
        [XmlIgnore] public string TestSetName { get { return testSetNameField; } set { testSetNameField = value; } }
        [XmlIgnore] public string TestsLocation { get { return testsLocationField; } set { testsLocationField = value; } }
        [XmlIgnore] public string TestConfigDataState { get { return testConfigDataStateField; } set { testConfigDataStateField = value; } }
        [XmlIgnore] public string RunResultDir { get { return runResultDirField; } set { runResultDirField = value; } }
        [XmlIgnore] public string Responsible { get { return responsibleField; } set { responsibleField = value; } }
        [XmlIgnore] public string PlanStatus { get { return planStatusField; } set { planStatusField = value; } }
        [XmlIgnore] public string Subject { get { return subjectField; } set { subjectField = value; } }
        [XmlIgnore] public string OfflineExecution { get { return offlineExecutionField; } set { offlineExecutionField = value; } }
        [XmlIgnore] public string IsLastRun { get { return isLastRunField; } set { isLastRunField = value; } }
        [XmlIgnore] public string SchedulerVersion { get { return schedulerVersionField; } set { schedulerVersionField = value; } }
        [XmlIgnore] public string TestSetStart { get { return testSetStartField; } set { testSetStartField = value; } }

        /// <summary>
        /// The reservation id as text; an empty or missing id leaves the XML reservation id unset.
        /// </summary>
        [XmlIgnore]
        public string ReservationId
        {
            // Returns null while unset, otherwise the stored number as invariant text; for
            // example, 7 gives "7".
            get { return reservationIdFieldSpecified ? reservationIdField.ToString(CultureInfo.InvariantCulture) : null; }
            set
            {
                int id;
                // The flag follows the parse result. " 15 " sets 15 and marks it specified,
                // because NumberStyles.Integer allows surrounding whitespace and a sign. Null,
                // "abc" or "99999999999" leave TryParse's out value of 0 in the field and clear
                // the flag, so the getter then returns null.
                reservationIdFieldSpecified = int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out id);
                reservationIdField = id;
            }
        }

        [XmlIgnore] public string Extension { get { return extensionField; } set { extensionField = value; } }
        [XmlIgnore] public string SupportTestSetEnd { get { return _supportTestSetEnd; } set { _supportTestSetEnd = value; } }
    }
}
