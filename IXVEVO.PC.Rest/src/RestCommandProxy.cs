namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// Holds a REST command proxy of TInterface made with the given settings.
    /// </summary>
    public class RestCommandProxy<TInterface, TClass> where TClass : TInterface
    {
        public RestCommandProxy(RestProxySettings settings)
        {
            Proxy = new RestCommandProxyHelper<TInterface, TClass>().CreateProxy(settings);
        }

        public TInterface Proxy { get; private set; }
    }
}
