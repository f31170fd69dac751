using System;
using System.Xml.Serialization;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// One entity of a REST message: &lt;Entity Type=".."&gt;&lt;Fields&gt;&lt;Field
    /// Name=".."&gt;&lt;Value&gt;..&lt;/Value&gt;&lt;/Field&gt;&lt;/Fields&gt;[&lt;RelatedEntities&gt;..]&lt;/Entity&gt;.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot("Entity", Namespace = "", IsNullable = false)]
    public class Entity
    {
        [XmlArray("Fields")]
        [XmlArrayItem("Field", IsNullable = false)]
        public EntityField[] Fields { get; set; }

        [XmlArray("RelatedEntities")]
        [XmlArrayItem("Relation", IsNullable = false)]
        public Relation[] RelatedEntities { get; set; }

        [XmlAttribute]
        public string Type { get; set; }
    }

    /// <summary>
    /// A named field with one or more values. ReferenceValue holds the ReferenceValue attributes of
    /// the values that carry one.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class EntityField
    {
        [XmlElement("Value")]
        public string[] Value { get; set; }

        [XmlIgnore]
        public string[] ReferenceValue { get; set; }

        [XmlAttribute]
        public string Name { get; set; }
    }

    /// <summary>
    /// A related entity under the alias the relation has on its owner.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    public class Relation
    {
        public Entity Entity { get; set; }

        [XmlAttribute]
        public string Alias { get; set; }
    }

    /// <summary>
    /// A collection of entities: &lt;Entities TotalResults="n"&gt;&lt;Entity/&gt;..&lt;/Entities&gt;.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot("Entities", Namespace = "", IsNullable = false)]
    public class QCEntities
    {
        [XmlElement("Entity")]
        public Entity[] Entity { get; set; }

        [XmlAttribute]
        public int TotalResults { get; set; }
    }
}
