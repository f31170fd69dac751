namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task
{
    using System.Xml.Serialization;

   

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class HostPurposeInfo {
        
        private Check[] checksField;
        
        private string purposeField;
        
        private HostPurposeStatus hostPurposeStatusField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Check", IsNullable=false)]
        public Check[] Checks {
            get {
                return this.checksField;
            }
            set {
                this.checksField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Purpose {
            get {
                return this.purposeField;
            }
            set {
                this.purposeField = value;
            }
        }
        
        public HostPurposeStatus HostPurposeStatus {
            get {
                return this.hostPurposeStatusField;
            }
            set {
                this.hostPurposeStatusField = value;
            }
        }
    }
}
