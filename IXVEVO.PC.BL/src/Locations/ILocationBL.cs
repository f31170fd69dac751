using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Locations
{
    /// <summary>
    /// Host locations.
    /// </summary>
    public interface ILocationBL : IEntityBL<ILocation>
    {
    }
}
