/*
 * Registers the host without the settings UI. The constructor turns key=value arguments into a
 * HostConfiguration, and Run hands it to HostRegistrator. A registration error message is only
 * traced. Exceptions are traced and, unless the run is silent, also shown in a message box, with
 * extra proxy guidance when the server cannot be reached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.Common.Util;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;

namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
    /// <summary>
    /// This class is responsible for running self registration tasks while suppression all UI Windows
    /// </summary>
    class SilentExecuter
    {
        private readonly HostConfiguration _hostConfig;
        /// <summary>
        /// The {0} placeholders are replaced with Environment.NewLine before the text is used.
        /// </summary>
        private static string _proxyErroMsg = "{0}{0}If your host uses a proxy server to connect to the internet, make sure you have configured the Lab Service agent to use the proxy server.{0}To configure the agent to use this proxy, modify the file IXVEVO.ALM.Lab.Agent.RemoteService.exe.config (located in the Lab Service installation path) to include the proxy section.{0}For more information about how to add a proxy section to the configuration file, refer to Microsoft Developer Network (MSDN) documentation on the topic: {0}defaultProxy Element (Network Settings).";
        /// <summary>
        /// {0} receives the server address.
        /// </summary>
        private static string _serverUnavilableMsg = "Cannot connect to server {0}";

        public SilentExecuter(string[] args)
        {
            // Argument errors throw from here, outside the error handling in Run.
            _hostConfig = ProcessArguments(args);
        }

        /// <summary>
        /// Execute host registration
        /// All Trace statements will end up being logged into the trace file
        /// </summary>
        public void Run()
        {
            try
            {
                HostRegistrator registrator = new HostRegistrator(_hostConfig.RegistrationConfiguration);
                string errorMsg;
                // A false result is only traced; no message box is shown in this case, even when
                // the run is not silent.
                if (!registrator.Register(out errorMsg))
                {
                    if (!string.IsNullOrEmpty(errorMsg))
                    {
                        Trace.TraceError(errorMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                string displayMsg = ex.Message;
                string trcMsg = ex.Message;
                string exName = ex.GetType().Name;
                var hostConfig = (SSEHostConfiguration)HostUtilities.AgentConfiguration.GetSection("HostConfig");
                // The match is on the type name only, so any exception class with this name gets
                // the connection text.
                if (exName == "ServerUnavailableException")
                {
                    // Formatted in two steps: the inner Format fills the proxy text's {0} with
                    // newlines, then the outer one fills {0} in "Cannot connect to server {0}"
                    // with AlmUri. The box uses Messages.ProxySettingsNotSet, while the trace gets
                    // the full proxy text.
                    displayMsg = string.Format(_serverUnavilableMsg + string.Format(Messages.ProxySettingsNotSet, Environment.NewLine), hostConfig.AlmUri);
                    trcMsg = string.Format(_serverUnavilableMsg + string.Format(_proxyErroMsg, Environment.NewLine), hostConfig.AlmUri);
                }
                Trace.TraceError(Messages.RegistrationFailed, trcMsg);
                if (!_hostConfig.RegistrationConfiguration.IsSilent)
                {
                    try
                    {
                        // Showing the box can fail, for example without a desktop; that failure is
                        // traced along with the original message.
                        MessageBox.Show(string.Format(Messages.RegistrationFailed, displayMsg));
                    }
                    catch (Exception exMsgBox)
                    {
                        Trace.TraceError(Messages.RegistrationFailed, exMsgBox.Message + trcMsg);
                    }
                }
            }
        }

        private static HostConfiguration ProcessArguments(string[] args)
        {
            Dictionary<string, string> argumentsDictionary = ParseCommandLine(args);
            var hostConfig = new HostConfiguration();

            // Keys match in any case, as CommandLineTasks parses them.
            if (argumentsDictionary.ContainsKey("HostName"))
            {
                // The setter lowercases the name. A hostname switch with an empty value replaces
                // the default machine name with an empty one.
                hostConfig.RegistrationConfiguration.HostName = argumentsDictionary["HostName"];
            }

            if (argumentsDictionary.ContainsKey("Message"))
            {
                hostConfig.RegistrationConfiguration.Message = argumentsDictionary["Message"];
            }

            if (argumentsDictionary.ContainsKey("UILevel"))
            {
                int UILevel;
                // A non-numeric UILevel leaves IsSilent false, so errors are shown in a box.
                if (int.TryParse(argumentsDictionary["UILevel"], out UILevel))
                {
                    //Less or equal than 3 is silent(i.e. there is no UI during registration)
                    //Above 3, there is progress bar during registration
                    hostConfig.RegistrationConfiguration.IsSilent = UILevel <= 3;
                }
            }

            return hostConfig;
        }

        private static Dictionary<string, string> ParseCommandLine(string[] args)
        {
            // Keys compare without regard to case, so Add throws on duplicates such as hostname
            // and HostName given together.
            Dictionary<string, string> argsDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            foreach (string argument in args)
            {
                if (argument.Contains("="))
                {
                    // Only the first two parts are used, and text after a second '=' is dropped;
                    // for example, a=b=c stores b under a.
                    string[] pair = argument.Split('=');
                    argsDictionary.Add(pair[0], pair[1]);
                }
                else
                {
                    // An argument without '=' aborts the whole run, whereas CommandLineTasks only
                    // skips such arguments.
                    throw new ApplicationException("Argument is invalid. Argument format is <name>=<value>.");
                }
            }

            return argsDictionary;
        }
    }
}
