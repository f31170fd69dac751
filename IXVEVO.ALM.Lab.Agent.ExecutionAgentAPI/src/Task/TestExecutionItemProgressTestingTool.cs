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
    public class TestExecutionItemProgressTestingTool
    {
        private TestExecutionItemProgress testExecutionItemProgressField;

        private int runIdField;

        private bool runIdFieldSpecified;

        private int failureCauseField;

        private bool failureCauseFieldSpecified;

        public TestExecutionItemProgress TestExecutionItemProgress
        {
            get
            {
                return this.testExecutionItemProgressField;
            }
            set
            {
                this.testExecutionItemProgressField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int RunId
        {
            get
            {
                return this.runIdField;
            }
            set
            {
                this.runIdField = value;
            }
        }

        [XmlIgnore()]
        public bool RunIdSpecified
        {
            get
            {
                return this.runIdFieldSpecified;
            }
            set
            {
                this.runIdFieldSpecified = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int FailureCause
        {
            get
            {
                return this.failureCauseField;
            }
            set
            {
                this.failureCauseField = value;
            }
        }

        [XmlIgnore()]
        public bool FailureCauseSpecified
        {
            get
            {
                return this.failureCauseFieldSpecified;
            }
            set
            {
                this.failureCauseFieldSpecified = value;
            }
        }
    }
}
