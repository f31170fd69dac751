using System.Collections.Generic;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// A REST entity exposed as a field dictionary, with a type name and per-field metadata and
    /// dirty tracking.
    /// </summary>
    public interface IRestResource : IDictionary<string, object>
    {
        string ResType { get; }

        /// <summary>
        /// Gets a field value as a string for the given property key.
        /// </summary>
        string GetValueAccordingToProperty(string key);

        /// <summary>
        /// Definition of a simple dirty status: Get a key, which represents a field, and returns whether the field has changed or not since creation/update of this REST resource.
        /// </summary>
        /// <param name="key">The key that represents the property, e.g. <c>Entity.FIELD_NAME</c>.</param>
        /// <returns>true if the property has been changed since the last populate from DB or creation, otherwise false.</returns>
        bool HasFieldChanged(string key);

        /// <summary>
        /// Updates the dirty status.
        /// after using this command, the field should be identified as unchanged and  "HasFieldChanged" will return false.
        /// </summary>
        void UpdateDirtyStatus(string key);

        bool IsReadOnlyField(string key);

        bool IsRequiredField(string key);

        bool IsXmlField(string key);

        /// <summary>
        /// Converts between this resource and an Entity.
        /// </summary>
        Entity GetEntity();

        void UpdateEntity(Entity entity);
    }
}
