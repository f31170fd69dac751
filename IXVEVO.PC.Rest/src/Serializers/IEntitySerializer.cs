/*
 * Names the operation a resource is serialized for, and declares serializing a resource to text or
 * to bytes.
 */
namespace IXVEVO.PC.Rest.Serializers
{
    public enum Operation
    {
        Create,
        Read,
        Delete,
        Update,
        Copy
    }

    public interface IEntitySerializer
    {
        string SerializeToString(IRestResource entity, Operation operation, bool includeId);

        byte[] SerializeToBinary(IRestResource entity, Operation operation);
    }
}
