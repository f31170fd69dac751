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
    public class ExecutionItemIds
    {
        private string[] executionItemIdField;

        [XmlElement("ExecutionItemId", DataType = "integer")]
        public string[] ExecutionItemId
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
    }
}
