namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task
{
    using System.Xml.Serialization;

   

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class Checks {
        
        private Check[] checkField;
        
        [System.Xml.Serialization.XmlElementAttribute("Check")]
        public Check[] Check {
            get {
                return this.checkField;
            }
            set {
                this.checkField = value;
            }
        }
    }
}
