using Castle.DynamicProxy;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.GeneralUtilities
{
    /// <summary>
    /// Utility class for returning a unique instance of Castle ProxyGenerator.
    /// </summary>
    public static class ProxyGeneratorProvider
    {
        /// <summary>
        /// Returns a static instance of a castle proxy.
        /// </summary>
        /// <returns>Returns a static instance of a castle proxy.</returns>
        public static ProxyGenerator GetProxyGenerator()
        {
            // Every caller shares one ProxyGenerator, so the proxy types it generates are cached
            // for the whole process instead of being rebuilt for each generator.
            return _proxyGeneratory;
        }
        
        /// <summary>
        /// We create a unique instance to save time and memory.
        /// </summary>
        private static ProxyGenerator _proxyGeneratory = new ProxyGenerator();
    }
}
