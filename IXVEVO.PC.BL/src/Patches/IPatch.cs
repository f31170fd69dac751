using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Patches
{
    // Enriched interfaces of base patch entity
    //
    public interface IPatch : INamedEntity
    {
        string Description { get; set; }

        string Path { get; set; }
    }
}
