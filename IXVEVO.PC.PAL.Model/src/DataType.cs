/*
 * Data kinds: Production, Testing and FromTimeFirstToLatest.
 */
namespace IXVEVO.PC.PAL.Model
{
    public enum DataType
    {
        Production,
        Testing,
        FromTimeFirstToLatest
    }
}
