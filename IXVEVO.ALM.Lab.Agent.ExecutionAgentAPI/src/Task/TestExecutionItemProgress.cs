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
    public class TestExecutionItemProgress
    {
        private string executionItemIdField;

        private string progressDescriptionField;

        private ProgressStatus progressStatusField;

        [XmlElement(DataType = "integer")]
        public string ExecutionItemId
        {
            get
            {
                return this.executionItemIdField;
            }
            set
            {
                this.executionItemIdField = value;
            }
        }

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProgressDescription
        {
            get
            {
                return this.progressDescriptionField;
            }
            set
            {
                this.progressDescriptionField = value;
            }
        }

        public ProgressStatus ProgressStatus
        {
            get
            {
                return this.progressStatusField;
            }
            set
            {
                this.progressStatusField = value;
            }
        }
    }
}
