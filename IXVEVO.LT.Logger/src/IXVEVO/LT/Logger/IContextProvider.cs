/*
 * Supplies one key and value that LTLogger copies into log4net's MDC before it logs.
 */
namespace IXVEVO.LT.Logger
{
    public interface IContextProvider
    {
        string ContextKey { get; }
        string ContextValue { get; }
    }
}
