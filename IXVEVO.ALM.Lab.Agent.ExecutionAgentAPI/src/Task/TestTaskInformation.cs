using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task
{
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class TestTaskInformation
    {
        private string almServerURLField;

        private string serverVersionField;

        private string remoteAgentGuidField;

        private TestTaskInformationTaskPurpose taskPurposeField;

        private bool taskPurposeFieldSpecified;

        private string testTypeField;

        private string testSetPathField;

        private string testPathField;

        private string testerNameField;

        private string systemUserNameField;

        private string systemComputerNameField;

        private string hostNameField;

        private string pinnedBaseLineField;

        private string almDomainField;

        private string almProjectField;

        private string almDataBaseNameField;

        private string almUserNameField;

        private string almPasswordField;

        private int testSetIDField;

        private bool testSetIDFieldSpecified;

        private int testIDField;

        private bool testIDFieldSpecified;

        private int testInstanceIDField;

        private bool testInstanceIDFieldSpecified;

        private string testInstance_InstanceIDField;

        private string testInstanceOldIDField;

        private string testExecConfigurationField;

        private string testConfigIDField;

        private string testNameField;

        private string testSetNameField;

        private string testsLocationField;

        private string testConfigDataStateField;

        private string runResultDirField;

        private string responsibleField;

        private string planStatusField;

        private string subjectField;

        private string offlineExecutionField;

        private string isLastRunField;

        private string schedulerVersionField;

        private string testSetStartField;

        private int reservationIdField;

        private bool reservationIdFieldSpecified;

        private string extensionField;

        private string testFileSystemPathField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string almServerURL
        {
            get
            {
                return this.almServerURLField;
            }
            set
            {
                this.almServerURLField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string serverVersion
        {
            get
            {
                return this.serverVersionField;
            }
            set
            {
                this.serverVersionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string remoteAgentGuid
        {
            get
            {
                return this.remoteAgentGuidField;
            }
            set
            {
                this.remoteAgentGuidField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TestTaskInformationTaskPurpose taskPurpose
        {
            get
            {
                return this.taskPurposeField;
            }
            set
            {
                this.taskPurposeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool taskPurposeSpecified
        {
            get
            {
                return this.taskPurposeFieldSpecified;
            }
            set
            {
                this.taskPurposeFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string testType
        {
            get
            {
                return this.testTypeField;
            }
            set
            {
                this.testTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string testSetPath
        {
            get
            {
                return this.testSetPathField;
            }
            set
            {
                this.testSetPathField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string testPath
        {
            get
            {
                return this.testPathField;
            }
            set
            {
                this.testPathField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string testerName
        {
            get
            {
                return this.testerNameField;
            }
            set
            {
                this.testerNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string systemUserName
        {
            get
            {
                return this.systemUserNameField;
            }
            set
            {
                this.systemUserNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string systemComputerName
        {
            get
            {
                return this.systemComputerNameField;
            }
            set
            {
                this.systemComputerNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string hostName
        {
            get
            {
                return this.hostNameField;
            }
            set
            {
                this.hostNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string pinnedBaseLine
        {
            get
            {
                return this.pinnedBaseLineField;
            }
            set
            {
                this.pinnedBaseLineField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string almDomain
        {
            get
            {
                return this.almDomainField;
            }
            set
            {
                this.almDomainField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string almProject
        {
            get
            {
                return this.almProjectField;
            }
            set
            {
                this.almProjectField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string almDataBaseName
        {
            get
            {
                return this.almDataBaseNameField;
            }
            set
            {
                this.almDataBaseNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string almUserName
        {
            get
            {
                return this.almUserNameField;
            }
            set
            {
                this.almUserNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string almPassword
        {
            get
            {
                return this.almPasswordField;
            }
            set
            {
                this.almPasswordField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int testSetID
        {
            get
            {
                return this.testSetIDField;
            }
            set
            {
                this.testSetIDField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool testSetIDSpecified
        {
            get
            {
                return this.testSetIDFieldSpecified;
            }
            set
            {
                this.testSetIDFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int testID
        {
            get
            {
                return this.testIDField;
            }
            set
            {
                this.testIDField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool testIDSpecified
        {
            get
            {
                return this.testIDFieldSpecified;
            }
            set
            {
                this.testIDFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int testInstanceID
        {
            get
            {
                return this.testInstanceIDField;
            }
            set
            {
                this.testInstanceIDField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool testInstanceIDSpecified
        {
            get
            {
                return this.testInstanceIDFieldSpecified;
            }
            set
            {
                this.testInstanceIDFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string testInstance_InstanceID
        {
            get
            {
                return this.testInstance_InstanceIDField;
            }
            set
            {
                this.testInstance_InstanceIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string testInstanceOldID
        {
            get
            {
                return this.testInstanceOldIDField;
            }
            set
            {
                this.testInstanceOldIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string testExecConfiguration
        {
            get
            {
                return this.testExecConfigurationField;
            }
            set
            {
                this.testExecConfigurationField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string testConfigID
        {
            get
            {
                return this.testConfigIDField;
            }
            set
            {
                this.testConfigIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string testName
        {
            get
            {
                return this.testNameField;
            }
            set
            {
                this.testNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string testSetName
        {
            get
            {
                return this.testSetNameField;
            }
            set
            {
                this.testSetNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string testsLocation
        {
            get
            {
                return this.testsLocationField;
            }
            set
            {
                this.testsLocationField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string testConfigDataState
        {
            get
            {
                return this.testConfigDataStateField;
            }
            set
            {
                this.testConfigDataStateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string runResultDir
        {
            get
            {
                return this.runResultDirField;
            }
            set
            {
                this.runResultDirField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string responsible
        {
            get
            {
                return this.responsibleField;
            }
            set
            {
                this.responsibleField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string planStatus
        {
            get
            {
                return this.planStatusField;
            }
            set
            {
                this.planStatusField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string subject
        {
            get
            {
                return this.subjectField;
            }
            set
            {
                this.subjectField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string offlineExecution
        {
            get
            {
                return this.offlineExecutionField;
            }
            set
            {
                this.offlineExecutionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string isLastRun
        {
            get
            {
                return this.isLastRunField;
            }
            set
            {
                this.isLastRunField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string schedulerVersion
        {
            get
            {
                return this.schedulerVersionField;
            }
            set
            {
                this.schedulerVersionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string testSetStart
        {
            get
            {
                return this.testSetStartField;
            }
            set
            {
                this.testSetStartField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int reservationId
        {
            get
            {
                return this.reservationIdField;
            }
            set
            {
                this.reservationIdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool reservationIdSpecified
        {
            get
            {
                return this.reservationIdFieldSpecified;
            }
            set
            {
                this.reservationIdFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @extension
        {
            get
            {
                return this.extensionField;
            }
            set
            {
                this.extensionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string testFileSystemPath
        {
            get
            {
                return this.testFileSystemPathField;
            }
            set
            {
                this.testFileSystemPathField = value;
            }
        }
    }
}
