namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task
{
    using System.Xml.Serialization;

 
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public enum StateOperation {
        
        StopRequested,
        
        AbortRequested,
    }
}
