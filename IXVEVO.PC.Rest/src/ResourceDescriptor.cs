using System.Collections.Concurrent;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// What a Resource type maps: its [FieldName] properties (plain and reference-value ones) and
    /// its [RelationName] properties, by server name.
    /// </summary>
    public class ResourceDescriptor
    {
        public ResourceDescriptor()
        {
            Fields = new ConcurrentDictionary<string, FieldDescriptor>();
            ReferenceValueFields = new ConcurrentDictionary<string, FieldDescriptor>();
            Relations = new ConcurrentDictionary<string, ResourceCreator>();
        }

        public ConcurrentDictionary<string, FieldDescriptor> Fields { get; private set; }

        public ConcurrentDictionary<string, FieldDescriptor> ReferenceValueFields { get; private set; }

        public ConcurrentDictionary<string, ResourceCreator> Relations { get; private set; }
    }
}
