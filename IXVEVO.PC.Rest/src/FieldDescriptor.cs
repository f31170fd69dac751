using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// One [FieldName] property of a Resource type: its flags and how a server string is put into
    /// it.
    /// </summary>
    public class FieldDescriptor
    {
        public FieldDescriptor(PropertyInfo property)
        {
            Property = property;
            Type underlying = Nullable.GetUnderlyingType(property.PropertyType);
            RealPropertyType = underlying ?? property.PropertyType;
            IsCanBeNull = !property.PropertyType.IsValueType || underlying != null;
            IsReadOnly = property.IsDefined(typeof(ReadOnlyPropertyAttribute), false);
            IsRequired = property.IsDefined(typeof(RequiredFieldAttribute), false);
            IsXmlField = RealPropertyType == typeof(XDocument);
        }

        public PropertyInfo Property { get; private set; }

        /// <summary>
        /// The property type, or T for a Nullable&lt;T&gt; property.
        /// </summary>
        public Type RealPropertyType { get; private set; }

        public bool IsReadOnly { get; private set; }

        public bool IsRequired { get; private set; }

        /// <summary>
        /// An XML document value, sent in CDATA.
        /// </summary>
        public bool IsXmlField { get; private set; }

        public bool IsCanBeNull { get; private set; }

        /// <summary>
        /// Converts the server text to the property type and sets it. Booleans accept the server's
        /// "Y"/"N" as well as "true"/"false"; dates are read in the server format
        /// "yyyy-MM-dd HH:mm:ss" first.
        /// </summary>
        public void SetValue(object target, string value)
        {
            Property.SetValue(target, value == null ? null : Convert(value), null);
        }

        private object Convert(string value)
        {
            Type type = RealPropertyType;
            if (type == typeof(string))
            {
                return value;
            }
            if (type == typeof(bool))
            {
                if (value == "Y" || value == "N")
                {
                    return value == "Y";
                }
                return bool.Parse(value);
            }
            if (type == typeof(DateTime))
            {
                DateTime date;
                if (DateTime.TryParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                {
                    return date;
                }
                return DateTime.Parse(value, CultureInfo.InvariantCulture);
            }
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
        }
    }
}
