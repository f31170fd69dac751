using System;
using System.Net;
using System.Threading;
using Castle.DynamicProxy;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// A command proxy on the alternate-authentication path for long-polling ("comet") requests:
    /// the server holds the request until it has something to answer, so the request never times
    /// out on the client side.
    /// </summary>
    public class CometRequestProxyHelper<TInterface, TClass> : SSERestCommandProxyHelper<TInterface, TClass> where TClass : TInterface
    {
        protected override IInterceptor GetRestProxyGenerator(RestProxySettings restSettings)
        {
            return new CometRequestsGenerator(restSettings);
        }

        public class CometRequestsGenerator : SSERestCommandsGenerator
        {
            public CometRequestsGenerator(RestProxySettings restSettings) : base(restSettings)
            {
            }

            protected override HttpWebRequest CreateCommandRequest(Uri uri)
            {
                HttpWebRequest request = base.CreateCommandRequest(uri);
                request.Timeout = Timeout.Infinite;
                request.ReadWriteTimeout = Timeout.Infinite;
                return request;
            }
        }
    }
}
