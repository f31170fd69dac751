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
    public class TestExecutionToken
    {
        private TestExecutionItemProgressTestingTool testExecutionItemProgressTestingToolField;

        private string executionIdField;

        private TestExecutionTokenRequestedOperation requestedOperationField;

        private bool requestedOperationFieldSpecified;

        public TestExecutionItemProgressTestingTool TestExecutionItemProgressTestingTool
        {
            get
            {
                return this.testExecutionItemProgressTestingToolField;
            }
            set
            {
                this.testExecutionItemProgressTestingToolField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ExecutionId
        {
            get
            {
                return this.executionIdField;
            }
            set
            {
                this.executionIdField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TestExecutionTokenRequestedOperation RequestedOperation
        {
            get
            {
                return this.requestedOperationField;
            }
            set
            {
                this.requestedOperationField = value;
            }
        }

        [XmlIgnore()]
        public bool RequestedOperationSpecified
        {
            get
            {
                return this.requestedOperationFieldSpecified;
            }
            set
            {
                this.requestedOperationFieldSpecified = value;
            }
        }
    }
}
