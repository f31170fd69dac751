using System;

namespace IXVEVO.PC.Rest.SerializationAttributes
{
    /// <summary>
    /// This attribute is designated for class fields to be able to set the property field name
    /// This name is going to be used in the REST query of the specific entity
    /// </summary>
    [global::System.AttributeUsage(
        AttributeTargets.Property,
        Inherited = false,
        AllowMultiple = false)
    ]
    public class FieldNameAttribute : Attribute
    {
        public FieldNameAttribute(string fieldName)
        {
            this.FieldName = fieldName;
            // Defaults to a plain value; set ReferenceValue in the attribute initializer to mark a
            // reference.
            this.ReferenceValue = false;
        }

        public string FieldName { get; private set; }
        /// <summary>
        /// Settable in the attribute usage, unlike FieldName, which is fixed by the constructor.
        /// </summary>
        public bool ReferenceValue { get; set; }
    }

    /// <summary>
    /// This attribute is used to indicate the given member variable as ciphered.</summary>
    [global::System.AttributeUsage(
        AttributeTargets.Property,
        Inherited = false,
        AllowMultiple = false)
    ]
    public class CipheredAttribute : Attribute
    {
        public CipheredAttribute()
        {
        }
    }

    /// <summary>
    /// This attribute is designated for class fields to be able to set the property field as required for creation when this type of an entity is created
    /// </summary>
    [global::System.AttributeUsage(
        AttributeTargets.Property,
        Inherited = false,
        AllowMultiple = false)
    ]
    public class RequiredFieldAttribute : Attribute
    {
        public RequiredFieldAttribute()
        {
        }
    }

    /// <summary>
    /// This attribute is designated for class fields to be able to set the property as Read Only and will not be sent to the server in the REST XML request.
    /// </summary>
    [global::System.AttributeUsage(
        AttributeTargets.Property,
        Inherited = false,
        AllowMultiple = false)
    ]
    public class ReadOnlyPropertyAttribute : Attribute
    {
        public ReadOnlyPropertyAttribute()
        {
        }
    }

    /// <summary>
    /// This attribute is designated for class fields to be able to set the relation types
    /// </summary>
    [global::System.AttributeUsage(
        AttributeTargets.Property,
        Inherited = false,
        AllowMultiple = false)
    ]
    public class RelationNameAttribute : Attribute
    {
        /// <summary>
        /// Associates the property with a named relation and the entity type on its other side.
        /// </summary>
        public RelationNameAttribute(string name, Type type)
        {
            this.Name = name;
            this.RelatedType = type;
        }

        public string Name { get; private set; }
        public Type RelatedType { get; private set; }
    }
}
