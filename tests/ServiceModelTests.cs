/*
 * Exercises the service-model layer end to end over loopback HTTP. Small contracts are hosted
 * through ManagedServiceHost with an error-handler behavior for a chosen ErrorsInterop mode. They
 * are then called either through a ManagedProxyWrapper subclass or by a raw SOAP 1.1 request,
 * whose fault reply goes to NetExceptionsMessageInspector to see which exception a client would
 * rethrow. Extended writes a service's extension file around a hosting run, so interceptors
 * configured there apply to its operations. The authorization test logs in against a local
 * AlmServerHost before calling guarded operations. Each test takes its own free port from
 * FreeAddress, and Hosted aborts the host in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Xml;
using AlmServer;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Authentication;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.ServiceModel;
using IXVEVO.PC.ServiceModel.Behaviors;
using IXVEVO.PC.ServiceModel.Configuration;
using IXVEVO.PC.ServiceModel.Errors;
using IXVEVO.PC.ServiceModel.Interceptors;
using Xunit;

namespace IXVEVO.Tests
{
    [ServiceContract]
    public interface ISvcCalc
    {
        /// <summary>
        /// Add gives the tests a call with a known result: the proxy and interceptor tests expect 2
        /// + 3 to come back as 5.
        /// </summary>
        [OperationContract] int Add(int a, int b);
        /// <summary>
        /// Fail always throws; its string argument selects which exception crosses, so one
        /// operation covers every error row.
        /// </summary>
        [OperationContract] void Fail(string kind);
    }

    /// <summary>
    /// Thrown for any unrecognised kind. In NETOnly mode the client gets a SubstitutionException
    /// carrying this message, "not serializable", rather than this type.
    /// </summary>
    public class SvcUnserializableException : Exception
    {
        public SvcUnserializableException(string message) : base(message) { }
    }

    public class SvcCalc : ISvcCalc
    {
        public int Add(int a, int b) { return a + b; }

        /// <summary>
        /// "auth" raises the authorization exception, "arg" raises an ArgumentException, and any
        /// other string, such as "other", falls through to SvcUnserializableException.
        /// </summary>
        public void Fail(string kind)
        {
            if (kind == "auth") throw new PCServiceAuthorizationException("denied");
            if (kind == "arg") throw new ArgumentException("bad argument");
            throw new SvcUnserializableException("not serializable");
        }
    }

    /// <summary>
    /// SvcCalc's operations under a separate type, which the extension-file tests pass to Extended
    /// and Hosted.
    /// </summary>
    public class SvcIntercepted : SvcCalc { }

    [ServiceContract]
    public interface ISvcGuarded
    {
        /// <summary>
        /// Start and Stop are checked against run actions by name. The authorization test expects
        /// Start to succeed and Stop to be refused for the same logged-in user.
        /// </summary>
        [OperationContract, AuthorizedMethod(EntityName = "run", ActionToAuthorize = "StartPCRun")] string Start();
        [OperationContract, AuthorizedMethod(EntityName = "run", ActionToAuthorize = "stop")] string Stop();
        /// <summary>
        /// Create and Edit are checked against permissions on the host entity. The test's first
        /// user may call Create; after logging in as the viewer, Edit, which names CREATE|UPDATE,
        /// is refused.
        /// </summary>
        [OperationContract, AuthorizedEntityPermission(EntityName = "host", PermissionToAuthorize = "CREATE")] string Create();
        [OperationContract, AuthorizedEntityPermission(EntityName = "host", PermissionToAuthorize = "CREATE|UPDATE")] string Edit();
    }

    public class SvcGuarded : ISvcGuarded
    {
        public string Start() { return "started"; }
        public string Stop() { return "stopped"; }
        public string Create() { return "created"; }
        public string Edit() { return "edited"; }
    }

    public class SvcRecordingInterceptor : IOperationInterceptor
    {
        /// <summary>
        /// Static because the container builds the interceptor instance, so the test can only read
        /// its record here. It is shared by every test and the interceptor test clears it first.
        /// </summary>
        public static readonly List<string> Calls = new List<string>();
        public void BeforeOperation(MethodInfo operation, object[] inputs) { Calls.Add("before " + operation.Name); }
        public void AfterOperation(MethodInfo operation, object[] outputs, object returnValue) { Calls.Add("after " + operation.Name + " " + returnValue); }
        public void OperationFailed(MethodInfo operation, object[] inputs, Exception error) { Calls.Add("failed " + operation.Name + " " + error.Message); }
    }

    /// <summary>
    /// Exposes ClientBase's protected Channel publicly so SvcProxy can call the contract on
    /// whichever client the wrapper currently holds.
    /// </summary>
    public class SvcClient<T> : ClientBase<T> where T : class
    {
        public SvcClient(Binding binding, EndpointAddress address) : base(binding, address) { }
        public new T Channel { get { return base.Channel; } }
    }

    /// <summary>
    /// Points the managed proxy wrapper at a fixed address. Real lets a test read the wrapper's
    /// current client and see whether it was replaced.
    /// </summary>
    public class SvcProxy<T> : ManagedProxyWrapper<BasicHttpBinding, SvcClient<T>> where T : class
    {
        private readonly Uri _address;
        public SvcProxy(Uri address) { _address = address; }
        protected override Uri ServiceAddress { get { return _address; } }
        protected override SvcClient<T> InstantiateProxy(Binding binding, EndpointAddress remoteAddress) { return new SvcClient<T>(binding, remoteAddress); }
        public SvcClient<T> Real { get { return _realProxy; } }
        /// <summary>
        /// Each call goes through DelegatFunction and fetches the client with GetRealProxy at call
        /// time. After the first test aborts the client, the next Call runs on a new one.
        /// </summary>
        public TResult Call<TResult>(Func<T, TResult> call) { return DelegatFunction(() => call(GetRealProxy().Channel)); }
    }

    public class ServiceModelTests
    {
        /// <summary>
        /// Both the host and the raw channel factory read their bindings from this file, so server
        /// and raw client agree on message sizes and encoding.
        /// </summary>
        private static readonly string WcfConfig = LocalInstallation.GetDatDirectoryPath() + ExternalConfigurator.WCF_CONFIG_FILE_NAME;

        private static Uri FreeAddress(string path)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return new Uri(string.Format("http://127.0.0.1:{0}/{1}", port, path));
        }

        /// <summary>
        /// Hosts the service with the bindings of LTWCF.config. Mono's ServiceHost reads no
        /// IServiceBehavior attribute of the service class but ServiceBehavior, so the error
        /// behavior is added as the description's behavior.
        /// </summary>
        private static void Hosted(Type service, Uri address, ErrorsInterop mode, Action run)
        {
            // The error behavior must be on the description before Open, because behaviors are
            // applied when the host opens.
            var host = new ManagedServiceHost(service, typeof(BasicHttpBinding), WcfConfig, address);
            host.Description.Behaviors.Add(new ErrorHandlerBehaviorAttribute(mode));
            host.Open();
            // The finally block tears the host down even when an assertion inside run throws, so
            // the port and listener do not outlive the test.
            try { run(); }
            finally { host.Abort(); }
        }

        /// <summary>
        /// Calls an operation with a raw request and passes the reply through the inspector that
        /// ClientErrorHandlerBehavior installs: Mono's client runs message inspectors on
        /// non-fault replies only, so a fault is handed to it here as .NET's client would.
        /// </summary>
        private static Exception RawCall(Uri address, string contract, string operation, string arguments, ErrorsInterop mode)
        {
            // Builds a bare request channel factory from the configured binding, with no client
            // behaviors, so the fault arrives untouched and the inspector is applied by hand
            // below.
            IChannelFactory<IRequestChannel> factory = new ExternalConfigurator(WcfConfig).GetBinding<BasicHttpBinding>(
                ExternalConfigurator.BASIC_HTTP_BINDING_CONFIG_NAME, address).BuildChannelFactory<IRequestChannel>(new BindingParameterCollection());
            factory.Open();
            try
            {
                IRequestChannel channel = factory.CreateChannel(new EndpointAddress(address));
                channel.Open();
                Message reply = channel.Request(Message.CreateMessage(MessageVersion.Soap11, "http://tempuri.org/" + contract + "/" + operation,
                    XmlReader.Create(new StringReader("<" + operation + " xmlns='http://tempuri.org/'>" + arguments + "</" + operation + ">"))));
                // Every caller sends a request expected to fault, so a normal reply fails the test
                // here instead of handing a non-fault to the inspector.
                Assert.True(reply.IsFault);
                IClientMessageInspector inspector = new NetExceptionsMessageInspector(int.MaxValue, mode);
                // Record.Exception returns whatever the inspector throws, or null when it lets the
                // reply through.
                return Record.Exception(() => inspector.AfterReceiveReply(ref reply, null));
            }
            finally { factory.Abort(); }
        }

        /// <summary>Writes the service's extension file (a Windsor container) into dat while the action runs.</summary>
        private static void Extended(Type service, string components, Action run)
        {
            // The components are pasted raw inside the components element; the file exists only
            // while run executes and is deleted even if run throws.
            string file = ExternalConfigurator.GetServiceExtentionsFilePath(service);
            File.WriteAllText(file, "<configuration><components>" + components + "</components></configuration>");
            try { run(); }
            finally { File.Delete(file); }
        }

        [Fact]
        public void HostServesWithTheConfiguredBindingAndTheProxyRebuildsAClosedClient()
        {
            Uri address = FreeAddress("calc");
            Hosted(typeof(SvcCalc), address, ErrorsInterop.Complete, () =>
            {
                var proxy = new SvcProxy<ISvcCalc>(address);
                Assert.Equal(5, proxy.Call(c => c.Add(2, 3)));
                SvcClient<ISvcCalc> first = proxy.Real;
                // Shows the binding came from the config file rather than the default
                // BasicHttpBinding, whose limit is far smaller.
                Assert.Equal(int.MaxValue, ((BasicHttpBinding)first.Endpoint.Binding).MaxReceivedMessageSize);
                // Aborting leaves the cached client unusable, so the next Call must rebuild it;
                // the NotSame check below proves a new instance was made.
                first.Abort();
                Assert.Equal(7, proxy.Call(c => c.Add(3, 4)));
                Assert.NotSame(first, proxy.Real);
                proxy.Dispose();
            });
        }

        /// <summary>
        /// Each row gives the mode, the kind sent to Fail, the exception the inspector should
        /// throw, its message, and whether its stack trace should name the server method
        /// SvcCalc.Fail.
        /// </summary>
        [Theory]
        [InlineData(ErrorsInterop.Complete, "auth", typeof(PCServiceAuthorizationException), "denied", true)]
        [InlineData(ErrorsInterop.Complete, "arg", typeof(ArgumentException), "bad argument", false)]
        [InlineData(ErrorsInterop.NETOnly, "arg", typeof(ArgumentException), "bad argument", false)]
        [InlineData(ErrorsInterop.NETOnly, "other", typeof(SubstitutionException), "not serializable", true)]
        public void ServiceExceptionCrossesAsTheModeFaultAndIsRethrownOnTheClient(ErrorsInterop mode, string kind, Type expected, string message, bool serverStackTrace)
        {
            Uri address = FreeAddress("errors");
            Hosted(typeof(SvcCalc), address, mode, () =>
            {
                Exception error = RawCall(address, "ISvcCalc", "Fail", "<kind>" + kind + "</kind>", mode);
                Assert.IsType(expected, error);
                Assert.Equal(message, error.Message);
                if (serverStackTrace)
                    Assert.Contains("SvcCalc.Fail", error.StackTrace);
            });
        }

        // A fault whose detail names a type that is not an exception is left to WCF.
        [Fact]
        public void AFaultNamingATypeThatIsNotAnExceptionIsNotRethrown()
        {
            // Builds a SOAP 1.1 fault whose detail names System.String, a type that exists but is
            // not an exception, and feeds it straight to the inspector without any host.
            Message reply = Message.CreateMessage(MessageVersion.Soap11, MessageFault.CreateFault(new FaultCode("Sender"), new FaultReason("plain"),
                System.Xml.Linq.XElement.Parse("<Fault><Type>System.String</Type></Fault>")), null);
            IClientMessageInspector inspector = new NetExceptionsMessageInspector(int.MaxValue, ErrorsInterop.Complete);
            // A null result means the inspector threw nothing and left the reply as it was.
            Assert.Null(Record.Exception(() => inspector.AfterReceiveReply(ref reply, null)));
        }

        // A service with an extension file hosted again, in another mode: the second host shapes
        // faults by its own mode, not by the handlers the first host left in the file's cached list.
        [Fact]
        public void EachHostOfAServiceShapesFaultsByItsOwnMode()
        {
            // Two distinct addresses, so the second host never reuses the first host's listener.
            Uri first = FreeAddress("first"), second = FreeAddress("second");
            // Empty components still create the extension file for the whole block. The first
            // host's empty action only opens and aborts it before the NETOnly host is checked.
            Extended(typeof(SvcIntercepted), "", () =>
            {
                Hosted(typeof(SvcIntercepted), first, ErrorsInterop.Complete, () => { });
                Hosted(typeof(SvcIntercepted), second, ErrorsInterop.NETOnly, () =>
                    Assert.IsType<SubstitutionException>(RawCall(second, "ISvcCalc", "Fail", "<kind>other</kind>", ErrorsInterop.NETOnly)));
            });
        }

        [Fact]
        public void InterceptorsFromTheExtensionFileRunAroundAnOperation()
        {
            // Windsor configuration: an interceptors collection whose list holds a reference to
            // the recorder component, declared next with the recording interceptor type.
            // Assembly-qualified names let the container load the test types.
            string components =
                "<component id='IOperationInterceptorsCollection' service='" + typeof(IOperationInterceptorsCollection).AssemblyQualifiedName +
                "' type='" + typeof(OperationInterceptorsCollection).AssemblyQualifiedName + "'><parameters><Interceptors><list>" +
                "<item>${recorder}</item></list></Interceptors></parameters></component>" +
                "<component id='recorder' service='" + typeof(IOperationInterceptor).AssemblyQualifiedName +
                "' type='" + typeof(SvcRecordingInterceptor).AssemblyQualifiedName + "'/>";
            Uri address = FreeAddress("intercepted");
            // Clears entries left by any earlier run in the same process, so the order assertion
            // below sees only this test's calls.
            SvcRecordingInterceptor.Calls.Clear();
            Extended(typeof(SvcIntercepted), components, () => Hosted(typeof(SvcIntercepted), address, ErrorsInterop.Complete, () =>
            {
                Assert.Equal(5, new SvcProxy<ISvcCalc>(address).Call(c => c.Add(2, 3)));
                Assert.IsType<ArgumentException>(RawCall(address, "ISvcCalc", "Fail", "<kind>arg</kind>", ErrorsInterop.Complete));
            }));
            // Add records before/after with its return value 5. The raw Fail call still passes
            // through the interceptors and records before/failed with the exception message.
            Assert.Equal(new[] { "before Add", "after Add 5", "before Fail", "failed Fail bad argument" }, SvcRecordingInterceptor.Calls);
        }

        [Fact]
        public void AuthorizationAttributesRunAllowedOperationsAndRefuseTheOthers()
        {
            // The business layer's authorization manager (BLRegistry) asks the ALM stand-in: the
            // run actions StartPCRun is listed, stop is not; a viewer may not create or update hosts.
            Store store = new Store();
            // The first argument lists the accounts used below, the second the domain/project pair
            // both logins connect to.
            store.Configure("alice:secret;victor:pw:viewer", "DEFAULT/PC:PCPROJECT", "");
            Uri address = FreeAddress("guarded");
            using (AlmServerHost alm = new AlmServerHost(store, AlmServerHost.FreePort()))
            {
                alm.Start();
                // The authentication BL is resolved against the local server's URI, so the logins
                // below talk to it rather than to a configured server.
                IAuthenticationBL authentication = BLRegistry.Resolve<IAuthenticationBL>(new { uriPrefix = alm.UriPrefix });
                try
                {
                    Hosted(typeof(SvcGuarded), address, ErrorsInterop.Complete, () =>
                    {
                        // Login and project connection must happen before any guarded call, since
                        // the authorization attributes check the current session.
                        authentication.LogIn("alice", "secret");
                        authentication.ConnectToProject("DEFAULT", "PC");
                        var proxy = new SvcProxy<ISvcGuarded>(address);
                        Assert.Equal("started", proxy.Call(c => c.Start()));
                        Assert.Equal("created", proxy.Call(c => c.Create()));
                        Assert.IsType<PCServiceAuthorizationException>(RawCall(address, "ISvcGuarded", "Stop", "", ErrorsInterop.Complete));
                        // Logging in again and reconnecting switches the session to the viewer
                        // account, so Edit is checked against that account's permissions.
                        authentication.LogIn("victor", "pw");
                        authentication.ConnectToProject("DEFAULT", "PC");
                        Assert.IsType<PCServiceAuthorizationException>(RawCall(address, "ISvcGuarded", "Edit", "", ErrorsInterop.Complete));
                    });
                }
                finally
                {
                    // Resets the static security context so later tests in the process do not run
                    // with this test's session.
                    IXVEVO.PC.Security.SSO.AppContext.Current = null;
                }
            }
        }
    }
}
