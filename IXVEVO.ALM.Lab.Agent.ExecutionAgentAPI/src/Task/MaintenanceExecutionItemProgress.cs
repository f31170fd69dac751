namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task
{
    using System.Xml.Serialization;

   

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class MaintenanceExecutionItemProgress {
        
        private string executionItemIdField;
        
        private string progressDescriptionField;
        
        private string progressPercentField;
        
        private HostPurposeInfo[] hostPurposeInfoField;
        
        private MessageType progressStatusField;

        public MaintenanceExecutionItemProgress()
        {
            this.progressStatusField = IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task.MessageType.Info;
        }
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string ExecutionItemId {
            get {
                return this.executionItemIdField;
            }
            set {
                this.executionItemIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProgressDescription {
            get {
                return this.progressDescriptionField;
            }
            set {
                this.progressDescriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string ProgressPercent {
            get {
                return this.progressPercentField;
            }
            set {
                this.progressPercentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("HostPurposeInfo")]
        public HostPurposeInfo[] HostPurposeInfo {
            get {
                return this.hostPurposeInfoField;
            }
            set {
                this.hostPurposeInfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public MessageType ProgressStatus {
            get {
                return this.progressStatusField;
            }
            set {
                this.progressStatusField = value;
            }
        }
    }
}
