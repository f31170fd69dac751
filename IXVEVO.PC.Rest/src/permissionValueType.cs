using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

[Serializable]
[GeneratedCode("xsd", "2.0.50727.3038")]
[XmlRoot("Create", Namespace = "", IsNullable = false)]
public enum permissionValueType
{
    Yes,
    No,
    OwnerOnly
}
