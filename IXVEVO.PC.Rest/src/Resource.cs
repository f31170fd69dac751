/*
 * Holds a REST entity as a string-keyed map whose entries are backed either by a subclass property
 * marked with FieldNameAttribute or by a loose value kept only in _fields. The attribute scan for
 * each runtime type is cached in the static derivedClassesProperties map. The type-string
 * constructor copies that scan into per-instance tables and seeds _fields with every property key.
 * UpdateEntity rebuilds the instance from an Entity, converting strings into typed properties and
 * filling related resources recursively, while GetEntity turns every key back into single-string
 * fields. Changes are tracked through _dirtyBits for loose keys and, for property keys, by
 * comparing the property against the string snapshot left in _fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.QC.Common.MaintenanceTaskManagement;
using IXVEVO.PC.Rest.Exceptions;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.Rest
{
    public class Resource : IRestResource, IDictionary<string, object>
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Resource));
        /// <summary>
        /// Shared by all instances and filled at most once per runtime type; entries are never
        /// removed, so later instances of a type reuse the first scan.
        /// </summary>
        private static readonly Dictionary<Type, ResourceDescriptor> derivedClassesProperties = new Dictionary<Type, ResourceDescriptor>();

        /// <summary>
        /// Changed flags for loose keys only; property-backed keys never get an entry here and are
        /// checked against their _fields snapshot instead.
        /// </summary>
        private readonly Dictionary<string, bool> _dirtyBits = new Dictionary<string, bool>();
        /// <summary>
        /// Every known key: loose values as given, and for property-backed keys the last synced
        /// string snapshot, which is null right after construction.
        /// </summary>
        private readonly Dictionary<string, object> _fields = new Dictionary<string, object>();
        /// <summary>
        /// Per-instance copies of the cached descriptor tables; they stay empty under the
        /// parameterless constructor, which skips BuildPropertyCollection, so every key is then
        /// treated as loose.
        /// </summary>
        private Dictionary<string, FieldDescriptor> _selfProperties = new Dictionary<string, FieldDescriptor>();
        private Dictionary<string, FieldDescriptor> _selfRefValueProps = new Dictionary<string, FieldDescriptor>();

        public string ResType { get; private set; }

        public Resource()
        {
            PopulateProperties(GetType());
        }

        public Resource(string type)
        {
            ResType = type;
            PopulateProperties(GetType());
            // Must run after PopulateProperties, since it reads the cache entry for GetType().
            BuildPropertyCollection();
        }

        /// <summary>
        /// Scans the public properties of ownType once. A FieldNameAttribute files the property
        /// under its field name in Fields, or in ReferenceValueFields when ReferenceValue is set. A
        /// RelationNameAttribute registers a creator under the relation name.
        /// </summary>
        private static void PopulateProperties(Type ownType)
        {
            if (derivedClassesProperties.ContainsKey(ownType))
            {
                return;
            }

            ResourceDescriptor descriptor = new ResourceDescriptor();
            derivedClassesProperties.Add(ownType, descriptor);

            foreach (PropertyInfo property in ownType.GetProperties())
            {
                FieldNameAttribute fieldName = AttributeHelper.GetCustomAttribute<FieldNameAttribute>(property);
                if (fieldName != null)
                {
                    FieldDescriptor fieldDescriptor = new FieldDescriptor(property);
                    if (fieldName.ReferenceValue)
                    {
                        descriptor.ReferenceValueFields.TryAdd(fieldName.FieldName, fieldDescriptor);
                    }
                    else
                    {
                        descriptor.Fields.TryAdd(fieldName.FieldName, fieldDescriptor);
                    }
                }

                // A property carrying both attributes is registered both as a field and as a
                // relation.
                RelationNameAttribute relationName = AttributeHelper.GetCustomAttribute<RelationNameAttribute>(property);
                if (relationName != null)
                {
                    descriptor.Relations.TryAdd(relationName.Name, new ResourceCreator(relationName.RelatedType, property));
                }
            }
        }

        /// <summary>
        /// Copies the cached tables for the runtime type and seeds _fields with a null snapshot for
        /// each property key; any exception is logged and swallowed, leaving the tables as they
        /// were.
        /// </summary>
        private void BuildPropertyCollection()
        {
            try
            {
                _selfProperties = derivedClassesProperties[GetType()].Fields.ToDictionary(pair => pair.Key, pair => pair.Value);
                _selfRefValueProps = derivedClassesProperties[GetType()].ReferenceValueFields.ToDictionary(pair => pair.Key, pair => pair.Value);

                foreach (string key in _selfProperties.Keys)
                {
                    if (!_fields.ContainsKey(key))
                    {
                        _fields.Add(key, null);
                    }
                    else
                    {
                        _logger.Error(string.Concat(new object[] { "Duplicate fields type ", GetType(), " field ", key }));
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Resource.BuildPropertyCollection failed to build property collection", ex);
            }
        }

        /// <summary>
        /// Emits one field per key in _fields. Property-backed keys are read from the property
        /// itself, so their snapshot plays no part here. A null value becomes a single empty
        /// string, e.g. a null Name yields Value = [""].
        /// </summary>
        public Entity GetEntity()
        {
            Entity entity = new Entity { Type = ResType };
            List<EntityField> entityFields = new List<EntityField>();

            foreach (KeyValuePair<string, object> pair in _fields)
            {
                EntityField entityField = new EntityField { Name = pair.Key };
                object value = GetValueAccordingToProperty(pair.Key);
                entityField.Value = value == null ? new[] { string.Empty } : new[] { value.ToString() };
                entityFields.Add(entityField);
            }

            entity.Fields = entityFields.ToArray();
            return entity;
        }

        public void UpdateEntity(Entity entity)
        {
            // Clearing first is required: AddInternal uses Dictionary.Add for property-backed
            // keys, which would throw on the null snapshots seeded by BuildPropertyCollection. A
            // property name repeated within entity.Fields still throws.
            Clear();

            foreach (EntityField entityField in entity.Fields)
            {
                string value = GetEntityFieldValue(entityField);
                // Property-backed keys set the property and store the received string as the
                // snapshot that HasFieldChanged compares against.
                bool isProperty = AddInternal(entityField.Name, value);

                // A reference-value property is filled from the field's ReferenceValue, collapsed
                // and converted by the same rules as an ordinary property.
                if (_selfRefValueProps.ContainsKey(entityField.Name) && entityField.ReferenceValue != null)
                {
                    UpdatePropertyWithValue(_selfRefValueProps[entityField.Name], GetEntityFieldValue(entityField.ReferenceValue));
                }

                // AddInternal has just flagged loose keys dirty; values received from the entity
                // are reset to unchanged.
                if (!isProperty)
                {
                    _dirtyBits[entityField.Name] = false;
                }
            }

            if (entity.RelatedEntities != null)
            {
                // Only aliased relations are processed, and each alias must be registered through
                // a RelationNameAttribute on this type.
                foreach (Relation relation in entity.RelatedEntities.Where(r => r.Alias != null))
                {
                    ResourceCreator creator = derivedClassesProperties[GetType()].Relations[relation.Alias];
                    // Each related resource is created fresh, filled recursively through its own
                    // UpdateEntity, then handed to the creator to set the annotated property.
                    IRestResource related = creator.Create();
                    related.UpdateEntity(relation.Entity);
                    creator.Assign(this, related);
                }
            }

            if (_logger.IsWarnEnabled())
            {
                // Computed only when warnings are enabled; e.g. property keys {Id, Name, Owner}
                // with received fields {Id} give "Name; Owner".
                List<string> missingKeys = _selfProperties.Keys.Except(entity.Fields.Select(f => f.Name)).ToList();
                if (missingKeys.Count > 0)
                {
                    string missing = missingKeys.Aggregate((acc, key) => string.Format("{0}; {1}", acc, key));
                    _logger.Warn(string.Format("During the filling of the resource of type '{0}', the following keys were not received: '{1}'", GetType().FullName, missing));
                }
            }
        }

        private static string GetEntityFieldValue(EntityField field)
        {
            return GetEntityFieldValue(field.Value);
        }

        /// <summary>
        /// Collapses the value array. Null, empty or a blank first entry gives null, e.g. ["", "b"]
        /// gives null. A single entry is returned as is, and several are joined, e.g. ["a", "b"]
        /// gives "a;b".
        /// </summary>
        private static string GetEntityFieldValue(string[] values)
        {
            if (values == null || values.Length == 0 || string.IsNullOrEmpty(values[0]))
            {
                return null;
            }

            if (values.Length == 1)
            {
                return values[0];
            }

            return string.Join(";", values);
        }

        /// <summary>
        /// Property-backed keys go through GetValueFromProperty for enum, date and XML formatting;
        /// loose keys use ToString. A key in neither table makes the _fields indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public string GetValueAccordingToProperty(string key)
        {
            if (_selfProperties.ContainsKey(key))
            {
                return GetValueFromProperty(_selfProperties[key].Property);
            }

            if (_fields[key] != null)
            {
                return _fields[key].ToString();
            }

            return null;
        }

        /// <summary>
        /// Loose keys answer from their dirty bit. A property key counts as changed when the
        /// property is non-null and its ToString differs from the _fields snapshot: snapshot "5"
        /// with property 7 gives true, while a property set back to null gives false. Unknown keys
        /// are logged and throw RestCommonException.
        /// </summary>
        public bool HasFieldChanged(string key)
        {
            if (!_dirtyBits.ContainsKey(key) && !_selfProperties.ContainsKey(key))
            {
                _logger.Error(string.Format("Resource::HasFieldChanged Failed to perform check, field {0} was not present in either collection", key));
                throw new RestCommonException(string.Format("Resource::HasFieldChanged Failed to perform check, field {0} was not present in either collection", key));
            }

            if (_dirtyBits.ContainsKey(key))
            {
                return _dirtyBits[key];
            }

            return _selfProperties[key].Property.GetValue(this, null) != null
                && !_selfProperties[key].Property.GetValue(this, null).ToString().Equals(_fields[key]);
        }

        /// <summary>
        /// Marks a key as synced: a property key takes the property's current ToString as its new
        /// snapshot, and a loose key gets a false dirty bit, created if absent.
        /// </summary>
        public void UpdateDirtyStatus(string key)
        {
            if (_selfProperties.ContainsKey(key))
            {
                _fields[key] = _selfProperties[key].Property.GetValue(this, null)?.ToString();
                return;
            }

            _dirtyBits[key] = false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _fields.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// For property keys only the property is set, from the value cast to string (a non-string
        /// becomes null), and neither the snapshot nor a dirty bit changes. Loose keys go through
        /// the indexer or are inserted, then get a true dirty bit only if they had none.
        /// </summary>
        public void Add(KeyValuePair<string, object> item)
        {
            if (_selfProperties.ContainsKey(item.Key))
            {
                UpdatePropertyWithValue(_selfProperties[item.Key], item.Value as string);
                return;
            }

            if (_fields.ContainsKey(item.Key))
            {
                this[item.Key] = item.Value;
            }
            else
            {
                _fields[item.Key] = item.Value;
            }

            if (!_dirtyBits.ContainsKey(item.Key))
            {
                _dirtyBits[item.Key] = true;
            }
        }

        /// <summary>
        /// Properties are not touched, so their values remain, but their keys leave the map and
        /// drop out of enumeration and GetEntity.
        /// </summary>
        public void Clear()
        {
            _fields.Clear();
            _dirtyBits.Clear();
        }

        public bool Contains(KeyValuePair<string, object> item)
        {
            return _fields.Contains(item);
        }

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, object>>)_fields).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// The dirty bit is removed only when the key was in _fields, and true is returned only if
        /// both maps held the key; a property key, having no dirty bit, is removed but reports
        /// false.
        /// </summary>
        public bool Remove(KeyValuePair<string, object> item)
        {
            return _fields.Remove(item.Key) && _dirtyBits.Remove(item.Key);
        }

        int ICollection<KeyValuePair<string, object>>.Count
        {
            get { return _fields.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool ContainsKey(string key)
        {
            return _fields.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            AddInternal(key, value);
        }

        /// <summary>
        /// Returns true only for property-backed keys, which UpdateEntity uses to decide which
        /// dirty bits to reset.
        /// </summary>
        public bool AddInternal(string key, object value)
        {
            if (_selfProperties.ContainsKey(key))
            {
                UpdatePropertyWithValue(_selfProperties[key], value as string);
                // Dictionary.Add throws if the key is already present, as it is after
                // BuildPropertyCollection unless Clear ran first.
                _fields.Add(key, value);
                return true;
            }

            if (_fields.ContainsKey(key))
            {
                // An existing loose key that has a bit is flagged only when its string form
                // changes; non-string values compare as null here.
                if (_dirtyBits.ContainsKey(key))
                {
                    if (!AreEqualNullableStrings(_fields[key] as string, value as string))
                    {
                        _dirtyBits[key] = true;
                    }
                }
                else
                {
                    _dirtyBits[key] = true;
                }

                // The indexer can still flag the key when Equals reports a difference, as with
                // non-string values.
                this[key] = value;
            }
            else
            {
                _fields[key] = value;
                _dirtyBits[key] = true;
            }

            return false;
        }

        public bool Remove(string key)
        {
            return _fields.Remove(key) && _dirtyBits.Remove(key);
        }

        public bool TryGetValue(string key, out object value)
        {
            return _fields.TryGetValue(key, out value);
        }

        public object this[string key]
        {
            get { return _fields[key]; }
            // An absent key goes through Add. An equal value changes nothing, e.g. "a" over "a"
            // leaves the bit alone. A different value replaces the stored entry; for a property
            // key that is only the snapshot, so the property itself is not set and no dirty bit is
            // created.
            set
            {
                if (!ContainsKey(key))
                {
                    Add(key, value);
                    return;
                }

                bool changed = _fields[key] == null ? value != null : !_fields[key].Equals(value);
                if (!changed)
                {
                    return;
                }

                Set(key, value);
                if (_dirtyBits.ContainsKey(key))
                {
                    _dirtyBits[key] = true;
                }
                else if (!_selfProperties.ContainsKey(key))
                {
                    _dirtyBits.Add(key, true);
                }
            }
        }

        public ICollection<string> Keys
        {
            get { return _fields.Keys; }
        }

        public ICollection<object> Values
        {
            get { return _fields.Values; }
        }

        /// <summary>
        /// Like the two checks below, this is false for any loose key.
        /// </summary>
        public bool IsReadOnlyField(string key)
        {
            return _selfProperties.ContainsKey(key) && _selfProperties[key].IsReadOnly;
        }

        public bool IsRequiredField(string key)
        {
            return _selfProperties.ContainsKey(key) && _selfProperties[key].IsRequired;
        }

        public bool IsXmlField(string key)
        {
            return _selfProperties.ContainsKey(key) && _selfProperties[key].IsXmlField;
        }

        public int Count()
        {
            return Enumerable.Count(_fields);
        }

        /// <summary>
        /// Null equals only null; otherwise an ordinal, case-sensitive comparison.
        /// </summary>
        private static bool AreEqualNullableStrings(string s1, string s2)
        {
            if (s1 == null)
            {
                return s2 == null;
            }

            return s1.Equals(s2);
        }

        private void Set(string key, object value)
        {
            _fields[key] = value;
        }

        /// <summary>
        /// Formats a property for the wire: null stays null, Nullable&lt;T&gt; is unwrapped to T,
        /// enums use their description, DateTime goes through DateUtils.ToJavaDate, XDocument is
        /// saved as text, and anything else uses ToString. Failures are logged and rethrown wrapped
        /// in Exception.
        /// </summary>
        private string GetValueFromProperty(PropertyInfo property)
        {
            try
            {
                Type propertyType = property.PropertyType;
                Type realType = propertyType;

                if (property.GetValue(this, null) == null)
                {
                    return null;
                }

                // Nullable is detected by the type name, so DateTime? gives a realType of
                // DateTime.
                if (propertyType.IsGenericType && propertyType.ToString().StartsWith("System.Nullable"))
                {
                    realType = propertyType.GetGenericArguments()[0];
                }

                if (realType.IsEnum)
                {
                    return EnumHelper.GetDescription(property.GetValue(this, null) as Enum);
                }

                if (realType == typeof(DateTime))
                {
                    return DateUtils.ToJavaDate((DateTime)property.GetValue(this, null));
                }

                if (realType == typeof(XDocument))
                {
                    StringWriter writer = new StringWriter();
                    ((XDocument)property.GetValue(this, null)).Save(writer);
                    return writer.GetStringBuilder().ToString();
                }

                return property.GetValue(this, null).ToString();
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("GetValueFromSpecialProperty in Resource Failed to retrieve property {0} ", property.Name), ex);
                throw new Exception(string.Format("GetValueFromSpecialProperty in Resource Failed  to retrieve property {0} ", property.Name), ex);
            }
        }

        /// <summary>
        /// Prohibits DTDs, so input carrying one raises XmlException, and with no resolver no
        /// external resources are loaded.
        /// </summary>
        private static XmlReader CreateSafeXmlReader(string xml)
        {
            XmlReaderSettings settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null
            };
            return XmlReader.Create(new StringReader(xml), settings);
        }

        /// <summary>
        /// Converts an incoming string into the property's type. A null value sets the property to
        /// null only if the descriptor allows null; otherwise the property keeps its old value.
        /// </summary>
        private void UpdatePropertyWithValue(FieldDescriptor fieldDescriptor, string value)
        {
            if (value == null)
            {
                if (fieldDescriptor.IsCanBeNull)
                {
                    fieldDescriptor.SetValue(this, null);
                }
                return;
            }

            PropertyInfo property = fieldDescriptor.Property;
            try
            {
                Type realType = fieldDescriptor.RealPropertyType;

                if (realType.IsEnum)
                {
                    // Enums are matched by description, the inverse of GetValueFromProperty.
                    Enum enumValue = EnumHelper.GetEnumByDescription(realType, value);
                    if (enumValue == null)
                    {
                        // The catch below wraps this, so callers see an Exception whose
                        // InnerException is this RestCommonException.
                        throw new RestCommonException(string.Format("Enum value cannot be found for type '{0}', with the value '{1}'", realType.FullName, value));
                    }
                    property.SetValue(this, enumValue, null);
                    return;
                }

                if (realType == typeof(Dictionary<string, string>))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SerializableDictionary<string, string>));
                    object dictionary;
                    // The value arrives HTML-encoded and is decoded before it is read as the
                    // dictionary's serialized XML.
                    using (XmlReader reader = CreateSafeXmlReader(HttpUtility.HtmlDecode(value)))
                    {
                        dictionary = serializer.Deserialize(reader);
                    }
                    if (dictionary == null)
                    {
                        throw new RestCommonException("Failed to deserialize SerializableDictionary<String,String> the value was {0}", HttpUtility.HtmlDecode(value));
                    }
                    property.SetValue(this, dictionary, null);
                    return;
                }

                if (realType == typeof(Dictionary<string, TaskParameterValue>))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SerializableDictionary<string, TaskParameterValue>));
                    object dictionary;
                    using (XmlReader reader = CreateSafeXmlReader(HttpUtility.HtmlDecode(value)))
                    {
                        dictionary = serializer.Deserialize(reader);
                    }
                    if (dictionary == null)
                    {
                        throw new RestCommonException("Failed to deserialize SerializableDictionary<String,TaskParameterValue> the value was {0}", HttpUtility.HtmlDecode(value));
                    }
                    property.SetValue(this, dictionary, null);
                    return;
                }

                if (realType == typeof(XDocument))
                {
                    // Unlike the dictionary branches, the text is parsed without HTML decoding and
                    // without CreateSafeXmlReader.
                    XDocument document = XDocument.Parse(value);
                    property.SetValue(this, document, null);
                    return;
                }

                // The descriptor converts all remaining types.
                fieldDescriptor.SetValue(this, value);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("UpdatePropertyWithValue in Resource Failed to fill property {0} with value {1}", property.Name, value), ex);
                throw new Exception(string.Format("Failed to fill property {0} with value {1}", property.Name, value), ex);
            }
        }
    }
}
