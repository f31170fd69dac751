/*
 * Equality comparer for grouping demands. Equality defers to Demand.Equals, and the hash comes
 * from the text of Purposes followed by Filter, so demands that Demand.Equals finds equal must
 * agree on both.
 */
using IXVEVO.PC.LTOM.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace IXVEVO.PC.BL.LoadTests.Wrappers.Helpers
{
    public class DemandAggregationComparer : IEqualityComparer<Demand>
    {
        public bool Equals(Demand x, Demand y)
        {
           return x.Equals(y);
        }

        public int GetHashCode(Demand obj)
        {
            StringBuilder demandHasCodeKey = new StringBuilder();
            demandHasCodeKey.Append(obj.Purposes);
            demandHasCodeKey.Append(obj.Filter);
            return demandHasCodeKey.ToString().GetHashCode();
            
        }
    }
}
