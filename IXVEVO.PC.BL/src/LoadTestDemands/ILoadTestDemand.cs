/*
 * Defines a load test demand entity that ties a test id to a purpose, an integer allocation type,
 * a filter, an amount and a context.
 */
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.LoadTestDemands
{
    public interface ILoadTestDemand : IEntity
    {
        // Purpose of the demand
        string Purpose
        {
            get;
            set;
        }

        int TestID
        {
            get;
            set;
        }

        // Type of demand
        int AllocType
        {
            get;
            set;
        }

        string Filter
        {
            get;
            set;
        }
        
        /// <summary>
        /// Amount is a non-nullable int, so every demand states a quantity.
        /// </summary>
        int Amount
        {
            get;
            set;
        }

        string Context
        {
            get;
            set;
        }
     }
}
