using System.Collections;

namespace IXVEVO.PC.BL.LegacyApi
{
    /// <summary>
    /// One constructor argument given by its type, for BLRegistry.Resolve&lt;T&gt;(IDictionary):
    /// the container hands the value to the constructor parameter of type T.
    /// </summary>
    public class TypedParameter<T> : Hashtable
    {
        public TypedParameter(T value)
        {
            Add(typeof(T), value);
        }
    }
}
