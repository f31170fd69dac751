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
    public class MaintenanceTaskInformation
    {
        private string almServerURLField;

        private string serverVersionField;

        private string remoteAgentGuidField;

        private string taskPurposeField;

        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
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
        public string taskPurpose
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
    }
}
