/*
 * Small contracts for entities: an integer ID, a name with a description, and an Audit record.
 */
using System.Xml.Serialization;

namespace IXVEVO.PC.BL.Api
{
    public interface IEntity
    {
        int ID { get; set; }
    }
    

    public interface INamedEntity
    {
        string Name { get; set; }
        string Description { get; set; }
    }

    public interface IAuditable
    {
        Audit Audit { get; set; }
    }
}
