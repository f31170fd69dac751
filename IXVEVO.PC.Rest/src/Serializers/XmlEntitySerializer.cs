/*
 * Turns a REST resource into an XML Entity/Fields document of Field elements, each with a Name
 * attribute and a Value child, for create and update requests. SerializeToString picks the mode.
 * Create serializes with required-field checking on and the id left out. Update serializes with
 * checking off and the caller's includeId. Read and Delete give an empty string, and a null entity
 * throws. Serialize writes required fields, the id when asked and changed non-read-only fields,
 * then updates dirty status for the written keys. Exceptions from Serialize are logged and become
 * an empty string.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.Rest.Exceptions;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace IXVEVO.PC.Rest.Serializers
{
    /// <summary>
    /// Serializer for entity object carried by xml REST messages
    /// </summary>
    class XMLEntitySerializer : IEntitySerializer
    {
        private static readonly ILTLogger _logger = IXVEVO.LT.Logger.LTLogger.GetLogger(typeof(XMLEntitySerializer).ToString());

        /// <summary>
        /// With checkRequired, each required key is written whatever its changed state, and a null
        /// value aborts with RestCommonException; includeId forces the "id" key out even if
        /// unchanged.
        /// </summary>
        private static XDocument Serialize(IRestResource entity, bool checkRequired,bool includeId)
        {
            IList<string> changedRecord = new List<string>();
            // The skeleton is built first so fields can be appended under Entity/Fields; the Type
            // attribute is added only when ResType is non-null.
            XDocument doc = new XDocument(new XElement("Entity", new XElement("Fields")));
            if (entity.ResType != null)
            {
                doc.Element("Entity").Add(new XAttribute("Type", entity.ResType));
            }
            XElement fieldElement = doc.Element("Entity").Element("Fields");
            foreach (string key in entity.Keys)
            {
                // The value is fetched before any filtering, so it is read for every key, even one
                // that will not be written.
                var valueToBeUsed = entity.GetValueAccordingToProperty(key);
                if (checkRequired && entity.IsRequiredField(key))
                {
                    // A required read-only field is only logged here; it is still written below.
                    if (entity.IsReadOnlyField(key))
                    {
                        _logger.Error($"Serialization of entity {entity} failed, the required property {key} was marked readonly");
                    }
                    if (valueToBeUsed == null)
                    {
                        _logger.Error($"Serialization of entity {entity} failed, the required property {key} was not assigned with value");
                        throw new RestCommonException($"Serialization of entity {entity} failed, the required property {key} was not assigned with value");
                    }
                    changedRecord.Add(key);
                    CreateXmlElement(fieldElement, entity, key, valueToBeUsed);
                    continue;
                }

                // A required key already written above does not reach this
                // branch.
                if (includeId && key == "id")
                {
                    changedRecord.Add(key);
                    CreateXmlElement(fieldElement, entity, key, valueToBeUsed);
                }
                else if (!entity.IsReadOnlyField(key) && entity.HasFieldChanged(key) && !entity.IsReadOnlyField(key))
                {
                    changedRecord.Add(key);
                    CreateXmlElement(fieldElement, entity, key, valueToBeUsed);
                }
            }

            // This runs only after the loop completes, so when a missing required value throws out
            // of Serialize, UpdateDirtyStatus is called for no key.
            UpdateDirtyForCollectedKeys(entity, changedRecord);

            return doc;
        }

        private static void UpdateDirtyForCollectedKeys(IRestResource entity, IEnumerable<string> keys)
        {
            foreach (string key in keys)
            {
                entity.UpdateDirtyStatus(key);
            }
        }

        private static void CreateXmlElement(XElement fieldsElement, IRestResource entity, string key, string value)
        {
            // Fields the entity reports as XML are wrapped in CDATA so their markup stays text;
            // other values go in as plain element content, which LINQ to XML escapes on output.
            if (entity.IsXmlField(key))
            {
                fieldsElement.Add(new XElement("Field", new XAttribute("Name", key),
                                               new XElement("Value", new XCData(value))));
            }
            else
            {
                fieldsElement.Add(new XElement("Field", new XAttribute("Name", key),
                                               new XElement("Value", value)));
            }
        }

        /// <summary>
        /// See description in IEntitySerializer
        /// </summary>
        /// <param name="entity">object of type BaseEntity to be serialized</param>
        /// <param name="operation">Operation for which serialization is performed</param>
        /// <param name="includeId">force inclusion of entity ID in output xml</param>
        /// <returns>Serialized string representation of the object</returns>
        public string SerializeToString(IRestResource entity, Operation operation, bool includeId)
        {
            // These operations return before the null check, so a null entity with Read or Delete
            // yields an empty string rather than an exception.
            if (operation == Operation.Delete || operation == Operation.Read )
            {
                _logger.Warn("XMLEntitySerializer received a request to serialize entity for " + operation +", bad request");
                return string.Empty;
            }
            
            if (entity == null)
            {
                _logger.Debug("Can not serialize null entity");
                throw new System.Exception("Can not serialize null entity");
            }
            
            if (operation==Operation.Create)
            {
                try
                {
                    // Example: for Create, a required key holding null makes Serialize throw
                    // RestCommonException, which is caught below and logged, so the caller
                    // receives an empty string.
                    return Serialize(entity, true, false).ToString();
                }
                catch (System.Exception e)
                {
                    _logger.Error("Failed to serizalize the entity for creation. ", e);
                    return string.Empty;
                }
                
            }
            if (operation == Operation.Update)
            {
                try
                {
                    // No required-field check here; with includeId true the id field is written
                    // even when unchanged.
                    return Serialize(entity, false,includeId).ToString();
                }
                catch (System.Exception e)
                {
                    _logger.Error("Failed to serizalize the entity for creation. ", e);
                    return string.Empty;
                }
            }
            else
            {
                // Reached for any Operation value other than Create, Update, Read or Delete.
                _logger.Warn("XMLEntitySerializer Serialize to string reached ");
                return string.Empty;
            }
        }

        /// <summary>
        /// Not implemented for this class
        /// </summary>
        /// <param name="entity">will throw NotImplementedException</param>
        /// <param name="operation">will throw NotImplementedException</param>
        /// <returns>will throw NotImplementedException</returns>
        public byte[] SerializeToBinary(IRestResource entity, Operation operation)
        {
            throw new System.NotImplementedException();
        }
    }
}
