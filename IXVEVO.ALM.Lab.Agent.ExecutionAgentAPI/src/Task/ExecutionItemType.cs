namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ExecutionItemType {
        
        [System.Xml.Serialization.XmlEnumAttribute("hp.alm.test-execution")]
        hpalmtestexecution,
        
        [System.Xml.Serialization.XmlEnumAttribute("hp.alm.check-host")]
        hpalmcheckhost,
        
        [System.Xml.Serialization.XmlEnumAttribute("hp.alm.recover-host")]
        hpalmrecoverhost,
        
        [System.Xml.Serialization.XmlEnumAttribute("hp.alm.reboot")]
        hpalmreboot,
        
        [System.Xml.Serialization.XmlEnumAttribute("hp.alm.deploy-host")]
        hpalmdeployhost,
    }
}
