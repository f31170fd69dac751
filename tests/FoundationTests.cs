/*
 * Checks the basic services end to end: file logging, a registry container built from XML,
 * configuration read from a mapped file, a service exception carried through a SOAP fault,
 * encryption that decrypts back to its input, and the installation folder paths. The three logger
 * tests share LoggedLine. It logs with a fresh marker and then scans every .log file under
 * orchidtmp for the expected fragments, retrying while lines may be lost. IGreeter and Greeter are
 * the type the registry test resolves. Its dictionary and anonymous-object arguments use the names
 * of Greeter's constructor parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using belvozo;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.Common.Security;
using IXVEVO.PC.Configuration;
using IXVEVO.PC.Configuration.Settings;
using IXVEVO.PC.Registry;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>
    /// Service contract that the registry test resolves both by type and by service key.
    /// </summary>
    public interface IGreeter
    {
        string Greet();
    }

    /// <summary>
    /// Implementation the registry test expects the container to build; Greet joins the two stored
    /// values with a comma and a space, so greeting Bonjour with the default name reads "Bonjour,
    /// world".
    /// </summary>
    public class Greeter : IGreeter
    {
        private readonly string _greeting;
        private readonly string _name;

        /// <summary>
        /// The optional name defaults to world, which is the name every resolve that passes no name
        /// argument expects to see.
        /// </summary>
        public Greeter(string greeting, string name = "world")
        {
            _greeting = greeting;
            _name = name;
        }

        public string Greet()
        {
            return _greeting + ", " + _name;
        }
    }

    public class FoundationTests
    {
        [Fact]
        public void LTLoggerWritesThroughTheConfiguredAppender()
        {
            // Both fragments must occur in one log file: the level, the logger's full type name
            // and an opening bracket, and separately the marker itself.
            Assert.True(LoggedLine(marker => LTLogger.GetLogger(typeof(FoundationTests)).Error(marker),
                marker => "ERROR IXVEVO.Tests.FoundationTests [", marker => marker));
        }

        [Fact]
        public void LTLoggerShowsTheUseCaseInTheLine()
        {
            // One logger instance is kept so that the use case set on it applies to the Error call
            // made through it.
            ILTLogger logger = LTLogger.GetLogger(typeof(FoundationTests));
            Assert.True(LoggedLine(marker =>
            {
                // The use case carries the marker too, so only this attempt's line can match the
                // bracketed use case followed by the message.
                logger.SetUseCase("use-case-" + marker);
                // ClearUseCase runs in finally so the use case does not stay on lines later logged
                // through this logger, even if Error throws.
                try { logger.Error(marker); }
                finally { logger.ClearUseCase(); }
            }, marker => "[use-case-" + marker + "] - " + marker, marker => marker));
        }

        // The context providers that dat/LTLogger.config names (047) put the SSO context on each line.
        [Fact]
        public void LTLoggerShowsTheSsoContextInTheLine()
        {
            var context = new IXVEVO.PC.Security.SSO.AppContext("http://alm", "D", "P", "alice");
            // Current is static; the finally block resets it to null so later tests do not log
            // with this context.
            IXVEVO.PC.Security.SSO.AppContext.Current = context;
            try
            {
                // The full context prints server, user, domain and project, an order that differs
                // from the constructor's argument order.
                Assert.True(LoggedLine(marker => LTLogger.GetLogger(typeof(FoundationTests)).Error(marker),
                    marker => marker + " [Context: " + context.ContextId + "] [FullContext: QCServer:http://alm UserName:alice Domain:D Project:P]"));
            }
            finally
            {
                IXVEVO.PC.Security.SSO.AppContext.Current = null;
            }
        }

        // Logs a new marker until its line is in a log file: the other tests' AppDomains share this
        // process's log file, and while one of them holds it open this domain's lines are lost.
        private static bool LoggedLine(Action<string> log, params Func<string, string>[] expected)
        {
            // Files are searched recursively under orchidtmp below the program folder, the same
            // temp folder the last test expects LocalInstallation to report.
            string logFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "orchidtmp");
            // Up to 20 attempts with 250 ms pauses give about five seconds before false is
            // returned and the caller's Assert.True fails.
            for (int attempt = 0; attempt < 20; attempt++)
            {
                // A new GUID per attempt means a match can only come from the line this attempt
                // wrote.
                string marker = Guid.NewGuid().ToString();
                log(marker);
                // A file matches only if every expected fragment, computed from the current
                // marker, is found in it; the file is reread for each fragment.
                if (Directory.GetFiles(logFolder, "*.log", SearchOption.AllDirectories).Any(file => expected.All(e => ReadShared(file).Contains(e(marker)))))
                    return true;
                System.Threading.Thread.Sleep(250);
            }
            return false;
        }

        /// <summary>
        /// FileShare.ReadWrite lets the read open a file that a logger still holds open for
        /// writing.
        /// </summary>
        private static string ReadShared(string file)
        {
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        [Fact]
        public void RegistryBuildsAContainerFromXmlAndResolvesByServiceKeyAndArguments()
        {
            // The indexer takes a semicolon-separated key; for a file that does not exist it
            // returns null instead of throwing, as the last assertion expects.
            IContainer container = GlobalRegistry.Containers["Name=Test;File=RegistryTest.xml;Type=1;ConfigInDat=true"];

            Assert.Equal("Hello, world", container.Resolve<IGreeter>().Greet());
            Assert.True(container.IsRegistered<IGreeter>());   // registered as "english" and "french"
            Assert.Equal("Bonjour, world", container.Resolve<IGreeter>("french").Greet());
            // The anonymous object supplies only name, so the french registration's greeting is
            // kept and the name is replaced.
            Assert.Equal("Bonjour, Ann", container.ResolveArguments<IGreeter>("french", new { name = "Ann" }).Greet());
            // Without a service key, a dictionary that supplies both constructor parameters builds
            // the greeter entirely from the arguments.
            Assert.Equal("Hi, Bob", container.ResolveArguments<IGreeter>(new Dictionary<string, string> { { "greeting", "Hi" }, { "name", "Bob" } }).Greet());
            Assert.Null(GlobalRegistry.Containers["Name=Missing;File=Missing.xml;Type=1;ConfigInDat=true"]);
        }

        [Fact]
        public void ConfigurationProviderReadsCommonSettingsFromAMappedFile()
        {
            // A GUID file name keeps runs apart; the section type is written assembly-qualified so
            // the configuration system can load CommonSettings from the file.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");
            File.WriteAllText(file, "<configuration><configSections><section name=\"CommonSettings\" type=\"" +
                typeof(CommonSettings).AssemblyQualifiedName + "\"/></configSections>" +
                "<CommonSettings user=\"admin\" password=\"secret\" group=\"lab\" is_sys_locked=\"N\" restRequestTimeout=\"30\"/></configuration>");
            var provider = new ConfigurationProvider();
            // Mapping the section type's full name to this file makes GetConfigurationSection read
            // CommonSettings from it.
            provider.ConfigurationProviders[typeof(CommonSettings).FullName] = new FileConfiguration(file);

            CommonSettings settings = provider.GetConfigurationSection<CommonSettings>();
            // Each XML attribute maps to one string property, the timeout included, which is read
            // back as the text 30.
            Assert.Equal(new[] { "admin", "secret", "lab", "N", "30" },
                new[] { settings.User, settings.Password, settings.Group, settings.IsSysLocked, settings.RestRequestTimeout });
        }

        [Fact]
        public void ServiceExceptionCrossesAFaultAndBack()
        {
            var thrown = new PCServiceAuthorizationException("Access denied") { HelpLink = "help" };
            // The fault detail is an instance of the exception's DataContractType built from the
            // exception, written with a serializer for that same type.
            MessageFault fault = MessageFault.CreateFault(new FaultCode("Sender"), new FaultReason(thrown.Message),
                Activator.CreateInstance(thrown.DataContractType, thrown), new DataContractSerializer(thrown.DataContractType));
            // Wrapping the fault in a SOAP 1.1 message and reading it back, with no size limit,
            // mirrors a client receiving the reply.
            Message reply = Message.CreateMessage(MessageVersion.Soap11, fault, null);

            MessageFault received = MessageFault.CreateFault(reply, int.MaxValue);
            // The client reads the detail through the base PCServiceExceptionData contract; its
            // Type string is resolved and the class is created with a parameterless constructor.
            var data = (PCServiceExceptionData)new DataContractSerializer(typeof(PCServiceExceptionData)).ReadObject(received.GetReaderAtDetailContents());
            var rebuilt = (PCServiceException)Activator.CreateInstance(Type.GetType(data.Type));
            // SetBasicData copies message, stack trace and help link onto the recreated exception,
            // which is why HelpLink was set on the thrown one.
            rebuilt.SetBasicData(data.Message, data.StackTrace, data.HelpLink);

            Assert.IsType<PCServiceAuthorizationException>(rebuilt);
            Assert.Equal(new[] { "Access denied", "help" }, new[] { rebuilt.Message, rebuilt.HelpLink });
        }

        [Fact]
        public void LRCryptographyOutputDecryptsToTheInput()
        {
            string encrypted = LRCryptography.Encrypt("pass word");
            // The decryptor is an AES cipher in CBC mode with a 256-bit key and Base64 text, built
            // by the factory for LR.
            LWCrypto decryptor = LWCryptoFactory.generatePBECipherForLR(new Dictionary<string, string>
                { { "engineName", "AES" }, { "paddingModeName", "CBC" }, { "keySize", "256" }, { "encodingMode", "Base64" } },
                "<LW_CRYPTO_LR_INIT_STRING>", false);

            Assert.NotEqual("pass word", encrypted);
            Assert.Equal("pass word", decryptor.decrypt(encrypted));
        }

        [Fact]
        public void LocalInstallationFoldersLieUnderTheProgramFolder()
        {
            // BaseDirectory is trimmed of trailing slashes and given exactly one, and the expected
            // subfolders use forward slashes.
            string root = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
            Assert.Equal(new[] { root, root + "dat/", root + "orchidtmp/" },
                new[] { LocalInstallation.GetRootDirectoryPath(), LocalInstallation.GetDatDirectoryPath(), LocalInstallation.GetProductTempDirectoryPath() });
        }
    }
}
