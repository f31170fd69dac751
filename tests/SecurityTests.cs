/*
 * Tests the single sign-on and message encryption code end to end. Tokens are minted and checked
 * in four ways: through SSOWrapper inside a separate AppDomain whose configuration file carries
 * the settings under test, through the security context factory directly, through the HTTP modules
 * running in a hosted ASP.NET pipeline, and through a WCF message inspector on a locally hosted
 * service. SsoWrapperProbe builds and unloads those AppDomains and can host the echo service.
 * AspNetHost feeds hand-built requests into HttpRuntime and collects the status, the Location
 * header and the body. Tokens minted in the test domain validate in the probe domains because they
 * share one init string constant.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.PC.Activation.Runtime;
using IXVEVO.PC.Common.Security;
using IXVEVO.PC.Security.Context;
using IXVEVO.PC.Security.LWSSO;
using IXVEVO.PC.Security.SSO;
using IXVEVO.PC.Security.SSO.MessageHandlers;
using log4net.Appender;
using log4net.Core;
using Xunit;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

namespace IXVEVO.Tests
{
    /// <summary>
    /// Runs SSOWrapper in an AppDomain of its own, whose configuration file holds the settings
    /// SSOWrapper reads when it is first used.
    /// </summary>
    public class SsoWrapperProbe : MarshalByRefObject
    {
        /// <summary>
        /// Each probe method forwards to SSOWrapper.Instance inside the domain the probe lives in,
        /// so that instance reads that domain's configuration file; string and bool results cross
        /// the domain boundary by value.
        /// </summary>
        public string CreateToken(string user) { return SSOWrapper.Instance.CreateToken(SSOWrapper.Integration.QC, user); }

        /// <summary>
        /// The URL form is a 12-character prefix followed by a token; the test cuts the prefix off
        /// before validating the rest.
        /// </summary>
        public string CreateToken4URL(string user) { return SSOWrapper.Instance.CreateToken4URL(SSOWrapper.Integration.Internal, user); }

        public string Validate(string token)
        {
            string user;
            // Folds the bool and out pair into one return value so it can cross the domain: null
            // means the token was refused.
            return SSOWrapper.Instance.Validate(token, out user) ? user : null;
        }

        public bool ShouldExtendToken(string token) { return SSOWrapper.Instance.ShouldExtendToken(token); }

        /// <summary>
        /// Set by HostEcho in the domain that calls it; StopEcho needs HostEcho to have run first.
        /// </summary>
        private ServiceHost _host;

        public void HostEcho(Uri address)
        {
            // SsoEcho is both the service type and the endpoint behavior, so its
            // ApplyDispatchBehavior installs the SSO inspector on this endpoint; the empty
            // relative address puts the endpoint at the base address.
            _host = new ServiceHost(typeof(SsoEcho), address);
            _host.AddServiceEndpoint(typeof(ISsoEcho), new BasicHttpBinding(), "").EndpointBehaviors.Add(new SsoEcho());
            _host.Open();
        }

        /// <summary>
        /// Abort drops the listener at once instead of waiting for open calls to finish.
        /// </summary>
        public void StopEcho() { _host.Abort(); }

        /// <summary>
        /// Each call gets a throwaway domain whose config file holds only the caller's &lt;add&gt;
        /// elements, with ApplicationBase set to the test output directory so the same assemblies
        /// load. The domain and the temp folder are removed even when action throws, so no settings
        /// carry over to the next call.
        /// </summary>
        public static T InDomain<T>(string appSettings, Func<SsoWrapperProbe, T> action)
        {
            // The folder name is unique per call and is reused as the domain's friendly name.
            string dir = Path.Combine(Path.GetTempPath(), "sec-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string config = Path.Combine(dir, "probe.config");
            File.WriteAllText(config, "<configuration><appSettings>" + appSettings + "</appSettings></configuration>");
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config };
            AppDomain domain = AppDomain.CreateDomain(dir, null, setup);
            try
            {
                // Because the class derives from MarshalByRefObject, this returns a proxy, and
                // every call on it runs in the new domain.
                var probe = (SsoWrapperProbe)domain.CreateInstanceAndUnwrap(typeof(SsoWrapperProbe).Assembly.FullName, typeof(SsoWrapperProbe).FullName);
                return action(probe);
            }
            finally
            {
                AppDomain.Unload(domain);
                Directory.Delete(dir, true);
            }
        }
    }

    /// <summary>
    /// Runs a web folder in Mono's own ASP.NET runtime (System.Web), the runtime xsp4 serves;
    /// Debian's xsp4 4.2 does not start on Mono 6.8. Each request goes through
    /// the whole pipeline with its modules, as from an HTTP server.
    /// </summary>
    public class AspNetHost : MarshalByRefObject
    {
        /// <summary>
        /// A null lease means the remoting proxy to this host never expires between requests.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        /// <summary>
        /// headers is a flat array of alternating names and values. The result is {status, Location
        /// or null, body as UTF-8}. ProcessRequest can finish asynchronously, so this waits up to
        /// 60 seconds on Done, which EndOfRequest sets.
        /// </summary>
        public string[] Get(string path, string query, string[] headers)
        {
            var request = new Request(path, query, headers);
            HttpRuntime.ProcessRequest(request);
            Assert.True(request.Done.WaitOne(60000), "request timed out");
            return new[] { request.Status.ToString(), request.Location, Encoding.UTF8.GetString(request.Body.ToArray()) };
        }

        /// <summary>
        /// Tears down the ASP.NET domain that ApplicationHost created.
        /// </summary>
        public void Stop() { HttpRuntime.UnloadAppDomain(); }

        private class Request : SimpleWorkerRequest
        {
            private readonly string _path, _query;
            private readonly string[] _headers;
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public readonly MemoryStream Body = new MemoryStream();
            /// <summary>
            /// Stays 200 unless the runtime calls SendStatus.
            /// </summary>
            public int Status = 200;
            public string Location;

            /// <summary>
            /// The base class gets the path without its leading slash and a null writer; the body
            /// is captured by the overrides below instead.
            /// </summary>
            public Request(string path, string query, string[] headers) : base(path.TrimStart('/'), query, TextWriter.Null)
            {
                _path = path; _query = query; _headers = headers;
            }

            public override string GetUriPath() { return _path; }
            /// <summary>
            /// Splits path info off at an .aspx segment. For "/Default.aspx/items", ".aspx/" starts
            /// at 8, so the file path is the first 13 characters, "/Default.aspx", and GetPathInfo
            /// returns "/items". A path without such a segment has no path info.
            /// </summary>
            public override string GetFilePath() { int i = _path.IndexOf(".aspx/"); return i < 0 ? _path : _path.Substring(0, i + 5); }
            public override string GetPathInfo() { return _path.Substring(GetFilePath().Length); }
            public override string GetRawUrl() { return _path + (string.IsNullOrEmpty(_query) ? "" : "?" + _query); }
            public override string GetLocalAddress() { return "127.0.0.1"; }
            public override string GetRemoteAddress() { return "127.0.0.1"; }
            /// <summary>
            /// Known headers are looked up by their standard name in the same flat list, so callers
            /// pass every header the same way.
            /// </summary>
            public override string GetKnownRequestHeader(int index) { return GetUnknownRequestHeader(GetKnownRequestHeaderName(index)); }
            public override string GetUnknownRequestHeader(string name)
            {
                // Steps over name/value pairs, matching names case-insensitively; the first match
                // wins. The array must have an even length.
                for (int i = 0; i < _headers.Length; i += 2) if (string.Equals(_headers[i], name, StringComparison.OrdinalIgnoreCase)) return _headers[i + 1];
                return null;
            }
            public override string[][] GetUnknownRequestHeaders()
            {
                var list = new List<string[]>();
                // Names the runtime recognises as known headers are left out here, since
                // GetKnownRequestHeader already serves them.
                for (int i = 0; i < _headers.Length; i += 2) if (GetKnownRequestHeaderIndex(_headers[i]) < 0) list.Add(new[] { _headers[i], _headers[i + 1] });
                return list.ToArray();
            }
            public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }
            public override void SendKnownResponseHeader(int index, string value) { SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value); }
            /// <summary>
            /// Only Location is kept; every other response header is dropped.
            /// </summary>
            public override void SendUnknownResponseHeader(string name, string value) { if (name == "Location") Location = value; }
            public override void SendResponseFromMemory(byte[] data, int length) { Body.Write(data, 0, length); }
            public override void EndOfRequest() { Done.Set(); }
        }
    }

    /// <summary>
    /// Two operations: Who needs a context, while Open is marked to be skipped by the inspector.
    /// </summary>
    [ServiceContract]
    public interface ISsoEcho
    {
        [OperationContract] string Who();
        [OperationContract] string Open();
    }

    public class SsoEcho : ISsoEcho, IEndpointBehavior
    {
        /// <summary>
        /// No null check here, so this only returns when the inspector has set AppContext.Current
        /// from a valid token; the test expects a fault otherwise.
        /// </summary>
        public string Who() { return AppContext.Current.UserName; }

        /// <summary>
        /// The attribute marks Open as an operation the inspector skips; a call without a token is
        /// expected to reach it and answer "no context".
        /// </summary>
        [SSOIgnoreMessageInspect]
        public string Open() { return AppContext.Current == null ? "no context" : "context"; }

        // The service registers the inspector on its endpoint.
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher dispatcher) { dispatcher.DispatchRuntime.MessageInspectors.Add(new SSOMessageInspector()); }
        /// <summary>
        /// The other IEndpointBehavior members do nothing.
        /// </summary>
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection parameters) { }
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime runtime) { }
        public void Validate(ServiceEndpoint endpoint) { }
    }

    public class SecurityTests
    {
        /// <summary>
        /// Used both when minting tokens in the test domain and as LW_CRYPTO_INIT_STRING in the
        /// probe domains, so tokens made on either side validate on the other.
        /// </summary>
        private const string InitString = "sec-tests-init-string";

        /// <summary>
        /// Builds one appSettings &lt;add&gt; element with no escaping, so values must not contain
        /// quotes or angle brackets.
        /// </summary>
        private static string Setting(string key, string value) { return "<add key=\"" + key + "\" value=\"" + value + "\" />"; }

        private static LWSSOContextConfig Config(string initString)
        {
            // Selects a symmetric AES cipher in CBC mode with 256 and Base64Url encoding around
            // the given init string; both minting and reading go through this config.
            return new LWSSOContextConfig(null, "symmetricBlockCipher", "AES", "CBC", "256", "Base64Url", initString, 60, true);
        }

        /// <summary>The token as if it had been made the given minutes ago.</summary>
        private static string Aged(string token, int minutes)
        {
            LWSSOContextConfig config = Config(InitString);
            // The Unix epoch time in milliseconds, moved back by the given minutes; 10 minutes
            // gives a value 600000 below the current one.
            long tme = (long)(DateTime.UtcNow.AddMinutes(-minutes) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            // Decrypts, rewrites every tme=digits field with the older time and re-encrypts with
            // the same config, so the token still decrypts but reads as older.
            return config.Encryptor.encrypt(Regex.Replace(config.Decryptor.decrypt(token), @"tme=\d+", "tme=" + tme));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SsoWrapperMintsAndValidatesATokenWithTheConfiguredInitString(bool fromExternalFile)
        {
            // The external file is always written, but the probe's config points at it through
            // ExternalConfigFile only in the true case; otherwise the init string is set directly.
            string external = Path.GetTempFileName();
            try
            {
                File.WriteAllText(external, "<configuration><appSettings>" + Setting("LW_CRYPTO_INIT_STRING", InitString) + "</appSettings></configuration>");
                string settings = fromExternalFile ? Setting("ExternalConfigFile", external) : Setting("LW_CRYPTO_INIT_STRING", InitString);
                string[] result = SsoWrapperProbe.InDomain(settings, probe =>
                {
                    string token = probe.CreateToken("alice");
                    string urlToken = probe.CreateToken4URL("bob");
                    // Returns the token, the user it validates to, the URL token's 12-character
                    // prefix and the user from validating the rest.
                    return new[] { token, probe.Validate(token), urlToken.Substring(0, 12), probe.Validate(urlToken.Substring(12)) };
                });
                Assert.Equal(new[] { "alice", "LWMDSSO_NRM=", "bob" }, new[] { result[1], result[2], result[3] });
                // The token is the one 045 reads with the same init string.
                Assert.Equal("alice", SecurityContextFactoryFactory.GetSecurityContextFactory()
                    .CreateLWSSOSecurityContext(Config(InitString), result[0]).SecurityContextData.UserName);
            }
            finally
            {
                File.Delete(external);
            }
        }

        [Fact]
        public void SsoWrapperWithoutInitStringOrExternalFileFailsToStart()
        {
            // Empty appSettings means neither an init string nor an external file. The exception
            // is caught inside the lambda and returned as text, so only a string crosses back out
            // of the domain before it is unloaded.
            Assert.Contains("External config file wasn't found",
                SsoWrapperProbe.InDomain("", probe => { try { probe.CreateToken("alice"); return ""; } catch (Exception e) { return e.ToString(); } }));
        }

        [Theory]
        [InlineData("fresh", 0, "alice", false)]
        [InlineData("older than the renewal time", 10, "alice", false)]
        [InlineData("near its deadline", 57, "alice", true)]
        [InlineData("expired", 61, null, false)]
        [InlineData("tampered", 0, null, false)]
        [InlineData("wrong init string", 0, null, false)]
        public void TokenRules(string kind, int ageInMinutes, string expectedUser, bool shouldExtend)
        {
            // The token is minted in the test domain; the wrong-init-string case uses another key,
            // so the probe, which holds InitString, can't read it.
            string token = SecurityContextFactoryFactory.GetSecurityContextFactory()
                .CreateLWSSOSecurityContext(Config(kind == "wrong init string" ? "another-init-string" : InitString)).CreateToken("alice");
            if (ageInMinutes > 0)
            {
                token = Aged(token, ageInMinutes);
            }
            if (kind == "tampered")
            {
                // Swaps the character at index 10 between 'A' and 'B', so the token differs in
                // exactly one character and stays within the Base64Url alphabet.
                token = token.Substring(0, 10) + (token[10] == 'A' ? 'B' : 'A') + token.Substring(11);
            }
            // With this 5-minute setting, the rows expect ShouldExtendToken to be true only for
            // the 57-minute token, not for the 10-minute one.
            string settings = Setting("LW_CRYPTO_INIT_STRING", InitString) + Setting("TimeForTokenRenewalInMinutes", "5");
            // Both calls run in one domain, so the config is read once for them.
            object[] result = SsoWrapperProbe.InDomain(settings, probe => new object[] { probe.Validate(token), probe.ShouldExtendToken(token) });
            Assert.Equal(new object[] { expectedUser, shouldExtend }, result);
        }

        [Fact]
        public void SecurityContextIsCreatedAndReadFromAToken()
        {
            ISecurityContextFactory factory = SecurityContextFactoryFactory.GetSecurityContextFactory();
            LWSSOContextConfig config = Config(InitString);
            string token = factory.CreateLWSSOSecurityContext(config).CreateToken("carol");

            // This overload parses an existing token; with a different init string it throws
            // SecurityContextCreationException instead of returning a context.
            LWSSOSecurityContext read = factory.CreateLWSSOSecurityContext(config, token);
            Assert.Equal("carol", read.SecurityContextData.UserName);
            Assert.True(read.Validate(token));
            Assert.Throws<SecurityContextCreationException>(() => factory.CreateLWSSOSecurityContext(Config("another-init-string"), token));

            // Without a token the factory builds a DataOnlySecurityContext, whose data text
            // includes "CUSTOMER#acme".
            ISecurityContext dataOnly = factory.CreateSecurityContext("dave", "acme", new[] { "admin" }, new[] { "qa" });
            Assert.IsType<DataOnlySecurityContext>(dataOnly);
            Assert.Equal("dave", dataOnly.SecurityContextData.UserName);
            Assert.Contains("CUSTOMER#acme", dataOnly.SecurityContextData.ToString());
        }

        [Fact]
        public void SsoHttpModulesGateTheSiteRunInAspNet()
        {
            // Builds a minimal site in a temp folder: bin holds a copy of every DLL in the test
            // output so the modules, handler interfaces and AspNetHost load, and dat gets the same
            // logger config file as the test run.
            string root = Path.Combine(Path.GetTempPath(), "sec-web-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            Directory.CreateDirectory(Path.Combine(root, "dat"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dat", "LTLogger.config"), Path.Combine(root, "dat", "LTLogger.config"));
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(dll, Path.Combine(root, "bin", Path.GetFileName(dll)));
            }
            const string module = "IXVEVO.PC.Security.SSO.MessageHandlers.{0}, IXVEVO.PC.Security.SSO";
            // The web.config holds the init string and BypassSSOPages listing open.aspx, sets
            // authentication to None with a forms loginUrl (which the redirect is expected to
            // contain), and registers both SSO modules under system.web/httpModules.
            File.WriteAllText(Path.Combine(root, "web.config"), "<configuration><appSettings>" + Setting("LW_CRYPTO_INIT_STRING", InitString)
                + Setting("BypassSSOPages", "open.aspx;") + "</appSettings><system.web><authentication mode=\"None\"><forms loginUrl=\"~/login.aspx\" /></authentication><httpModules>"
                + "<add name=\"sso\" type=\"" + string.Format(module, "SSOHttpModule") + "\" /><add name=\"ssoAdmin\" type=\"" + string.Format(module, "SSOHttpAdminModule") + "\" />"
                + "</httpModules></system.web></configuration>");
            // Both pages share this body, which prints "no context" or user@domain from the
            // current context.
            const string page = "<%@ Page Language=\"C#\" %><%= IXVEVO.PC.Security.SSO.AppContext.Current == null ? \"no context\" : IXVEVO.PC.Security.SSO.AppContext.Current.UserName + \"@\" + IXVEVO.PC.Security.SSO.AppContext.Current.Domain %>";
            File.WriteAllText(Path.Combine(root, "Default.aspx"), page);
            File.WriteAllText(Path.Combine(root, "open.aspx"), page);
            foreach (string api in new[] { "PcApi", "PcAdminApi" })
            {
                // Each handler implements the marker interface IAuthenticationRequiredFor plus its
                // own name and is compiled at its first request; anonymous calls are expected to
                // get 401 rather than a redirect.
                File.WriteAllText(Path.Combine(root, api + ".ashx"), "<%@ WebHandler Language=\"C#\" Class=\"" + api + "\" %>\npublic class " + api
                    + " : System.Web.IHttpHandler, IXVEVO.PC.Security.SSO.Interfaces.IAuthenticationRequiredFor" + api
                    + " { public bool IsReusable { get { return false; } } public void ProcessRequest(System.Web.HttpContext c) { c.Response.Write(\"data\"); } }");
            }
            string token = SecurityContextFactoryFactory.GetSecurityContextFactory().CreateLWSSOSecurityContext(Config(InitString)).CreateToken("alice");
            // Creates an ASP.NET domain rooted at root and returns a proxy to an AspNetHost in it;
            // the type's assembly must be found in root's bin, hence the copies above.
            var host = (AspNetHost)ApplicationHost.CreateApplicationHost(typeof(AspNetHost), "/", root);
            try
            {
                string[] none = new string[0];
                string[] redirected = host.Get("/Default.aspx", "", none);
                Assert.Equal("302", redirected[0]);
                Assert.Contains("login.aspx", redirected[1]);
                // The token plus Domain, Project and a URL-encoded UriPrefix in the query string
                // give 200 and "alice@D".
                Assert.Equal(new[] { "200", null, "alice@D" }, host.Get("/Default.aspx", "LWSSO_COOKIE_KEY=" + token + "&Domain=D&Project=P&UriPrefix=http%3a%2f%2falm", none));
                // The same values sent as request headers work too, and the Domain header "D%20X"
                // comes out as "D X", so header values are URL-decoded.
                Assert.Equal("alice@D X", host.Get("/Default.aspx", "", new[] { "LWSSO_COOKIE_KEY", token, "Domain", "D%20X", "Project", "P", "UriPrefix", "http%3a%2f%2falm" })[2]);
                // Dropping the first character breaks the token, which gives the same redirect as
                // sending none.
                Assert.Equal("302", host.Get("/Default.aspx", "LWSSO_COOKIE_KEY=" + token.Substring(1) + "&Domain=D&Project=P&UriPrefix=http%3a%2f%2falm", none)[0]);
                Assert.Equal(new[] { "200", null, "no context" }, host.Get("/open.aspx", "", none));
                Assert.Equal("401", host.Get("/PcApi.ashx", "", none)[0]);
                Assert.Equal("401", host.Get("/PcAdminApi.ashx", "", none)[0]);
                // Path info after the page gives 500 without the X-XSRF-Header header and a 302
                // with it.
                Assert.Equal("500", host.Get("/Default.aspx/items", "", none)[0]);
                Assert.Equal("302", host.Get("/Default.aspx/items", "", new[] { "X-XSRF-Header", "1" })[0]);
            }
            finally
            {
                host.Stop();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void WcfInspectorReadsTheSsoContextAndSkipsMarkedOperations()
        {
            // Binding port 0 lets the OS pick a free port; the listener is stopped again so WCF
            // can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var address = new Uri("http://127.0.0.1:" + port + "/sso");
            // Each call uses a fresh channel factory, puts the LWSSO header on the outgoing HTTP
            // request when lwsso isn't null, runs the operation, and then aborts the channel and
            // factory whatever the outcome.
            Func<string, Func<ISsoEcho, string>, string> call = (lwsso, operation) =>
            {
                var factory = new ChannelFactory<ISsoEcho>(new BasicHttpBinding(), new EndpointAddress(address));
                ISsoEcho channel = factory.CreateChannel();
                // The scope gives the channel an OperationContext.Current, so the outgoing message
                // properties set next apply to the call made inside it.
                using (new OperationContextScope((IContextChannel)channel))
                {
                    var http = new HttpRequestMessageProperty();
                    if (lwsso != null) http.Headers[AppContext.LWSSO_KEY] = lwsso;
                    OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = http;
                    try { return operation(channel); }
                    finally { ((IClientChannel)channel).Abort(); factory.Abort(); }
                }
            };
            // In this domain (its init string is the test run's): a service host in an AppDomain that
            // is unloaded leaves Mono's listener thread behind, and it crashes the process later.
            var probe = new SsoWrapperProbe();
            {
                probe.HostEcho(address);
                try
                {
                    string token = probe.CreateToken("erin");
                    Assert.Equal("erin", call(token, c => c.Who()));
                    Assert.Equal("no context", call(null, c => c.Open()));
                    // A call to Who without a header faults with this message, and a token with
                    // two characters cut off gives the same fault.
                    FaultException refused = Assert.ThrowsAny<FaultException>(() => call(null, c => c.Who()));
                    Assert.Equal("SSO validation failed, please login", refused.Message);
                    Assert.Equal(refused.Message, Assert.ThrowsAny<FaultException>(() => call(token.Substring(2), c => c.Who())).Message);
                }
                finally
                {
                    probe.StopEcho();
                }
            }
        }

        [Fact]
        public void ImpersonationLoggingProvidersAndActivationListenerUseTheCurrentContext()
        {
            // A memory appender at Debug level captures the ActivationListener logger; the finally
            // block removes it and resets the level to null.
            var log = (log4net.Repository.Hierarchy.Logger)LTLogger.GetHierarchy().GetLogger(typeof(ActivationListener).FullName);
            var memory = new MemoryAppender();
            log.AddAppender(memory);
            log.Level = Level.Debug;
            try
            {
                // The logging providers render from whatever context is current: the fields plus
                // Data entries, or the ContextId.
                var alice = new AppContext("http://alm", "D", "P", "alice") { SessionToken = "s1" };
                alice.Data["run"] = 7;
                AppContext.Current = alice;
                Assert.Equal("QCServer:http://alm UserName:alice Domain:D Project:P run:7", new AdditionalAppContextLoggingProvider().ContextValue);
                Assert.Equal(alice.ContextId.ToString(), new AppContextLoggingProvider().ContextValue);

                using (new SSOImpersonationScope("bob"))
                {
                    AppContext bob = AppContext.Current;
                    // Changing the user keeps domain, project, ContextId and Data but drops the
                    // session token.
                    Assert.Equal(new object[] { "bob", "D", "P", alice.ContextId, null, 7 }, new object[] { bob.UserName, bob.Domain, bob.Project, bob.ContextId, bob.SessionToken, bob.Data["run"] });
                    // A nested scope also changes domain and project; disposing each scope
                    // restores the very object that was current before it.
                    using (new SSOImpersonationScope("Q", "R"))
                    {
                        Assert.Equal("bob/Q/R", AppContext.Current.UserName + "/" + AppContext.Current.Domain + "/" + AppContext.Current.Project);
                    }
                    Assert.Same(bob, AppContext.Current);
                }
                Assert.Same(alice, AppContext.Current);
                // Keeping the same user while changing domain and project keeps session token s1.
                using (new SSOImpersonationScope("alice", "D2", "P2"))
                {
                    Assert.Equal("s1", AppContext.Current.SessionToken);
                }
                // After this call the current context reports itself as the system user with a
                // system session and no session token.
                alice.ImpersonateAsSystem();
                Assert.True(AppContext.Current.IsSystemUser() && AppContext.Current.UseSystemSession() && AppContext.Current.SessionToken == null);

                // The listener is notified while a context is set, then again after Current is
                // cleared. The test expects the second activity to be logged with alice's
                // ContextId and the stored object to be current again.
                var listeners = new ListenersCollection { Listeners = new List<IListener> { new ActivationListener() } };
                AppContext stored = AppContext.Current;
                listeners.Notify(ActivityState.Finished, "first");
                AppContext.Current = null;
                // With no context, the providers return a fixed message and the empty Guid.
                Assert.Equal("The AppContext.Current is null", new AdditionalAppContextLoggingProvider().ContextValue);
                Assert.Equal(Guid.Empty.ToString(), new AppContextLoggingProvider().ContextValue);
                listeners.Notify(ActivityState.Initializing, "second");
                Assert.Contains(memory.GetEvents(), e => e.RenderedMessage == "Using context " + alice.ContextId + " for activity second");
                Assert.Same(stored, AppContext.Current);
            }
            finally
            {
                log.RemoveAppender(memory);
                log.Level = null;
                AppContext.Current = null;
            }
        }

        [Fact]
        public void MessageSecurityManagerRoundTripsAndRefusesBadInput()
        {
            // The non-ASCII character checks that text survives the round trip.
            string secret = "domain=D&project=P \u00e9";
            string encrypted = MessageSecurityManager.EncryptMessage(secret);
            Assert.NotEqual(secret, encrypted);
            Assert.Equal(secret, MessageSecurityManager.DecryptMessage(encrypted));
            Assert.Equal(secret, new Cryptography().Decrypt(new Cryptography().Encrypt(secret)));
            // Empty input maps to empty output both ways, while null throws ArgumentNullException.
            Assert.Equal("", MessageSecurityManager.EncryptMessage(""));
            Assert.Equal("", MessageSecurityManager.DecryptMessage(""));
            Assert.Throws<ArgumentNullException>(() => MessageSecurityManager.EncryptMessage(null));
            Assert.Throws<ArgumentNullException>(() => MessageSecurityManager.DecryptMessage(null));

            byte[] bytes = Convert.FromBase64String(encrypted);
            // Flips the lowest bit of byte 20 of the decoded ciphertext. Assert.Throws needs the
            // exact Exception type, with a message starting "Unable to decrypt the message".
            bytes[20] ^= 1;
            Exception tampered = Assert.Throws<Exception>(() => MessageSecurityManager.DecryptMessage(Convert.ToBase64String(bytes)));
            Assert.StartsWith("Unable to decrypt the message", tampered.Message);
            // The fixed seed makes these 64 random bytes the same on every run.
            byte[] foreign = new byte[64];
            new Random(1).NextBytes(foreign);
            Assert.Throws<Exception>(() => MessageSecurityManager.DecryptMessage(Convert.ToBase64String(foreign)));
        }
    }
}
