using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.LoadTestGroupsData
{
    /// <summary>
    /// Group data of one load test.
    /// </summary>
    public interface ILoadTestGroupDataBL : IEntityBL<ILoadTestGroupData>
    {
    }
}
