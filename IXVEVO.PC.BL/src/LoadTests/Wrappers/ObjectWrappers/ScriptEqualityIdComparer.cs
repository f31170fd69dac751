/*
 * Compares scripts by ID alone and uses the ID as the hash, so scripts with the same ID and
 * different names count as equal.
 */
using System.Collections.Generic;

using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.BL.LoadTests.Wrappers.ObjectWrappers
{
    class ScriptEqualityIdComparer : IEqualityComparer<Script>
    {
        #region IEqualityComparer<Script> Members

        public bool Equals(Script x, Script y)
        {
            return x.ID == y.ID;
        }

        public int GetHashCode(Script obj)
        {
            return obj.ID;
        }

        #endregion
    }
}
