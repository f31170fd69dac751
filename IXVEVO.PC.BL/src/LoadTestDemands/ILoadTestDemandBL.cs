using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.LoadTestDemands
{
    /// <summary>
    /// Host demands of one load test.
    /// </summary>
    public interface ILoadTestDemandBL : IEntityBL<ILoadTestDemand>
    {
    }
}
