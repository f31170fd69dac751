/*
 * Gives RestCommandProxy a fresh RestProxySettings instance with default values only.
 */
namespace IXVEVO.PC.Rest
{
    internal class SSERestCommandProxy<TInterface, TClass> : RestCommandProxy<TInterface, TClass>
        where TClass : TInterface
    {
        public SSERestCommandProxy() : base(new RestProxySettings())
        {
        }
    }
}
