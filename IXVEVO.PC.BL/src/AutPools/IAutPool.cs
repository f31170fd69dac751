/*
 * Named pool of AUT hosts whose machine count is read-only.
 */
using IXVEVO.PC.BL.Api;


namespace IXVEVO.PC.BL.AutPools
{
    public interface IAutPool : INamedEntity
    {
        string Description { get; set; }
        string AssignedHosts { get; set; }
        int MachinesAmount { get; }
      
    }
}
