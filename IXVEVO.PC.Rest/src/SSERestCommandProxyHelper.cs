/*
 * Supplies a REST command proxy helper whose interceptor aims at an alternate-authentication path.
 * GetRestProxyGenerator returns an SSERestCommandsGenerator. Its Init stores the settings, then
 * builds a URI template from the REST suffix, the "alt-auth/" prefix and the domain/project
 * template. It binds that template against the current application context's URI prefix, domain
 * and project, and writes the result into settings.Uri.
 */
using System.Collections.Specialized;
using Castle.DynamicProxy;
using IXVEVO.PC.Configuration.Settings;
using IXVEVO.PC.Security.SSO;
using System;

namespace IXVEVO.PC.Rest
{
    public class SSERestCommandProxyHelper<TInterface, TClass> : RestCommandProxyHelper<TInterface, TClass> where TClass : TInterface
    {
        protected override IInterceptor GetRestProxyGenerator(RestProxySettings restSettings)
        {
            return new SSERestCommandsGenerator(restSettings);
        }

        public class SSERestCommandsGenerator : RestCommandsGenerator
        {
            public static string ALT_AUTH_PREFIX = "alt-auth/";
            public SSERestCommandsGenerator() : base(new RestProxySettings())
            {
            }

            public SSERestCommandsGenerator(RestProxySettings restSettings) : base(restSettings)
            {
            }

            public override void Init(RestProxySettings settings)
            {
                Settings = settings;

                var uriTemplate = new System.UriTemplate(PCQC_URI_REST_SUFFIX + ALT_AUTH_PREFIX + PCQC_DOMAIN_PROJECT_TEMPLATE);
                
                // Called before AppContext.Current is read, because its UriPrefix, Domain and
                // Project all feed the template binding below.
                RestProxy.AssertActiveAppContext();
                var appContext = IXVEVO.PC.Security.SSO.AppContext.Current;
                
                var baseUri = new Uri(appContext.UriPrefix);
                
                var parameters = new NameValueCollection
                        {
                            { PCQC_DOMAIN_PARAM_NAME, appContext.Domain },
                            {PCQC_PROJECT_PARAM_NAME, appContext.Project }
                        };
                
                // BindByName fills the template's named domain and project segments from the
                // collection; the same settings object was stored in Settings first, so the bound
                // Uri is seen through it.
                settings.Uri = uriTemplate.BindByName(baseUri, parameters);
                }
        }
    }
}
