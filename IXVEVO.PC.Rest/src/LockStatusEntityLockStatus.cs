using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

[Serializable]
[GeneratedCode("xsd", "2.0.50727.42")]
[XmlType(AnonymousType = true)]
public enum LockStatusEntityLockStatus
{
    UNLOCKED,
    LOCKED_BY_ME,
    LOCKED_BY_OTHER
}
