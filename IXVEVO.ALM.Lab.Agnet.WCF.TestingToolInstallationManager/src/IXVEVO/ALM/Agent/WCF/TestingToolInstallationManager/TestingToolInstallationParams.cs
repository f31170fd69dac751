namespace IXVEVO.ALM.Agent.WCF.TestingToolInstallationManager {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class TestingToolInstallationParams {
        
        private string installationPathField;
        
        private string almServerField;
        
        private int wCFVersionField;
        
        public string InstallationPath {
            get {
                return this.installationPathField;
            }
            set {
                this.installationPathField = value;
            }
        }
        
        public string AlmServer {
            get {
                return this.almServerField;
            }
            set {
                this.almServerField = value;
            }
        }
        
        public int WCFVersion {
            get {
                return this.wCFVersionField;
            }
            set {
                this.wCFVersionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class InstalledTestingTools {
        
        private TestingTool[] testingToolField;
        
        [System.Xml.Serialization.XmlElementAttribute("TestingTool")]
        public TestingTool[] TestingTool {
            get {
                return this.testingToolField;
            }
            set {
                this.testingToolField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class TestingTool {
        
        private string testingToolIdField;
        
        private TestingToolInstallationParams[] testingToolInstallationParamsField;
        
        public string TestingToolId {
            get {
                return this.testingToolIdField;
            }
            set {
                this.testingToolIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("TestingToolInstallationParams")]
        public TestingToolInstallationParams[] TestingToolInstallationParams {
            get {
                return this.testingToolInstallationParamsField;
            }
            set {
                this.testingToolInstallationParamsField = value;
            }
        }
    }
}
