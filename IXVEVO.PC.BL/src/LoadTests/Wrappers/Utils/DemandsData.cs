/*
 * Demand that takes a load test id as its ID and adds an amount and a custom filter.
 */
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.BL.LoadTests.Wrappers.Utils
{
    public class DemandsData : Demand
    {
        public DemandsData(int loadtestID)
        {
            ID = loadtestID;
        }

        public int Amount { get; set; }

        public string CustomFilter { get; set; }
    }
}
