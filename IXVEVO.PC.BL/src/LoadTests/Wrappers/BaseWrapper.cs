/*
 * Holds the LoadTest given at construction in LT, which only this base class can set.
 */
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.BL.LoadTests.Wrappers
{
    public abstract class BaseWrapper<T> where T : IBasicProperties
    {
        protected LoadTest LT { get; private set; }

        public BaseWrapper(LoadTest lt)
        {
            this.LT = lt;
        }
    }
}
