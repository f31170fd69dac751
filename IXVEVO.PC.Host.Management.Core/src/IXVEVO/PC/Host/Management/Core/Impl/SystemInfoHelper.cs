/*
 * Gathers facts about the host through static helpers: Windows services from ServiceController,
 * the first process with a given name, installed software from the Uninstall registry key, MSI
 * product summaries from HpSwInstallationInfo, reachability by ping, and averaged performance
 * counter readings. Service queries run under an ImpersonationScope when a user name is
 * configured, and otherwise as the current identity. Every helper logs Entry and Exit through one
 * shared static logger. Most helpers log an error and rethrow it, but the two MSI wrappers turn
 * any failure into an empty string or null. For performance data, GetPerformanceCountersChecks()
 * builds a default counter list, reads each counter through GetPerformanceCounter(PerfCounter),
 * and that call reaches the five-argument overload with SAMPLE_COUNT.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Security;
using IXVEVO.PC.Host.Management.Core.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Threading;
using Microsoft.Win32;

namespace IXVEVO.PC.Host.Management.Core.Impl
{
    public class SystemInfoHelper
    {
        #region Constants
        /// <summary>
        /// Each child key under this HKLM path describes one installed entry; GetInstallations and
        /// GetInstallation both walk it.
        /// </summary>
        private const string UNINSTALL_REG_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        /// <summary>
        /// Shared by every method, so all Entry, Exit and Error lines from this class go to one
        /// logger.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(SystemInfoHelper));

        /// <summary>
        /// Number of counted readings that GetPerformanceCounter(PerfCounter) averages.
        /// </summary>
        private const int SAMPLE_COUNT = 2;
        /// <summary>
        /// Milliseconds slept before each counted reading. With two samples, a counter read spends
        /// about 200 ms sleeping.
        /// </summary>
        private const int SAMPLE_INTERVAL = 100;
        #endregion

        #region Services

        /// <summary>
        /// Returns the entire list of running services on the machine
        /// </summary>
        /// <returns>A list of services</returns>
        /// <see cref="IXVEVO.PC.Host.Management.Core.Model.Service"/>
        public static List<Service> GetServices(string configDomain, string configUser, string configPass)
        {
            // Any exception is logged and rethrown to the caller, while the finally block logs
            // Exit on every path.
            try
            {
                _logger.Entry("GetServices");

                var services = new List<Service>();
                // Set in both branches below. A null configUser throws a NullReferenceException at
                // the Equals call, which is logged and rethrown.
                ServiceController[] sysServices;
                // Normal mode
                if (configUser.Equals(string.Empty))
                {
                    sysServices = ServiceController.GetServices();
                }
                    // Impersonation mode
                else
                {
                    // The query is made inside this using block, so it runs while the scope object
                    // is alive. The scope is disposed as soon as the array has been fetched.
                    using (new ImpersonationScope(configDomain, configUser, configPass))
                    {
                        _logger.Info("Environment.UserName After Impersonation: " + Environment.UserName);
                        // Uses the overload that takes a machine name, passing the local machine's
                        // own name.
                        sysServices = ServiceController.GetServices(Environment.MachineName);
                    }

                }
                // Maps every controller to a Service, in the order the framework returned them.
                foreach (ServiceController service in sysServices)
                {
                    var serviceName = service.ServiceName;
                    var displayName = service.DisplayName;
                    // Description and Path both receive ServiceName, and StartupMode stays empty.
                    // Only the two names and the status come from distinct controller data.
                    var description = service.ServiceName;
                    var path = service.ServiceName;
                    // The status enum's name, such as "Running" or "Stopped".
                    var status = service.Status.ToString();
                    var startupMode = string.Empty;

                    var s = new Service
                    {
                        DisplayName = displayName,
                        ServiceName = serviceName,
                        Status = status,
                        Description = description,
                        Path = path,
                        StartupMode = startupMode
                    };

                    services.Add(s);
                }

                return services;
            }
            catch (Exception e)
            {
                _logger.Error("GetServices - an error occured", e);
                throw;
            }
            finally
            {
                _logger.Exit("GetServices");
            }
        }

        /// <summary>
        /// Gets a service by a service name.
        /// </summary>
        /// <param name="serviceName">The name of the service</param>
        /// <param name="configDomain"></param>
        /// <param name="configUser"></param>
        /// <param name="configPass"></param>
        /// <returns>A service if found, otherwise null</returns>
        /// <see cref="IXVEVO.PC.Host.Management.Core.Model.Service"/>
        public static Service GetService(string serviceName, string configDomain, string configUser, string configPass)
        {
            try
            {
                _logger.Entry("GetService");
                _logger.Debug(string.Format("Service name is:  {0} ", serviceName));

                // A null or empty name returns null before any service query is made, so no
                // impersonation takes place.
                if (string.IsNullOrEmpty(serviceName))
                {
                    _logger.Debug("Empty service name");
                    return null;
                }

                ServiceController[] sysServices;

                // Normal mode
                if (configUser.Equals(string.Empty))
                {
                    sysServices = ServiceController.GetServices();
                }
                    // Impersonation mode
                else
                {
                    using (new ImpersonationScope(configDomain, configUser, configPass))
                    {
                        _logger.Info("Environment.UserName After Impersonation: " + Environment.UserName);
                        sysServices = ServiceController.GetServices(Environment.MachineName);
                    }
                }

                Service service = null;

                // A service matches when either its short name or its display name equals
                // serviceName, ignoring case under the current culture. For example, "spooler"
                // matches a service whose ServiceName is "Spooler".
                foreach (ServiceController sysService in sysServices)
                {
                    var serviceShortName = sysService.ServiceName;
                    var displayName = sysService.DisplayName;
                    if ((!string.IsNullOrEmpty(serviceShortName) &&
                          serviceName.Equals(serviceShortName, StringComparison.CurrentCultureIgnoreCase)) ||
                              (!string.IsNullOrEmpty(displayName) &&
                              serviceName.Equals(displayName, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        var description = sysService.ServiceName;
                        var path = sysService.ServiceName;
                        var status = sysService.Status.ToString();
                        var startupMode = string.Empty;

                        service = new Service
                        {
                            DisplayName = displayName,
                            ServiceName = serviceShortName,
                            Status = status,
                            Description = description,
                            Path = path,
                            StartupMode = startupMode
                        };
                        // Stops at the first match, so when several services match, the earliest
                        // one in the array is returned.
                        break;
                    }
                }

                // Stays null when nothing matched.
                return service;
            }
            catch (Exception e)
            {
                _logger.Error("GetService - an error occured", e);
                throw;
            }
            finally
            {
                _logger.Exit("GetService");
            }
        }

        #endregion

        #region Processes

        /// <summary>
        /// Gets a process by a process name.
        /// </summary>
        /// <param name="processName">The name of the process</param>
        /// <returns>A process if found, otherwise null</returns>
        public static Process GetProcess(string processName)
        {
            try
            {
                _logger.Entry("GetProcess");
                _logger.Debug(string.Format("Process name is:  {0} ", processName));

                // A null or empty name returns null without calling into the process list.
                if (string.IsNullOrEmpty(processName))
                {
                    _logger.Debug("Empty process name");
                    return null;
                }

                // Process names are looked up without the ".exe" extension, for example "notepad".
                Process[] processes = Process.GetProcessesByName(processName);
                // The loop returns on its first pass, so only the first element of the array is
                // used. An empty array falls through to null.
                foreach (Process process in processes)
                {
                    return process;
                }

                return null;
            }
            catch (Exception e)
            {
                _logger.Error("GetProcess - an error occured", e);
                throw;
            }
            finally
            {
                _logger.Exit("GetProcess");
            }
        }

        #endregion

        /// <summary>
        /// Returns the entire list of installations on the machine
        /// </summary>
        /// <returns>A list of installations</returns>
        /// <see cref="IXVEVO.PC.Host.Management.Core.Model.Installation"/>
        public static List<Installation> GetInstallations()
        {
            try
            {
                _logger.Entry("GetInstallations");

                var installations = new List<Installation>();

                // OpenSubKey returns null when the key is missing, and the method then returns an
                // empty list.
                using (RegistryKey uninstallKey = Registry.LocalMachine.OpenSubKey(UNINSTALL_REG_PATH))
                {
                    if (uninstallKey != null)
                    {
                        foreach (string skName in uninstallKey.GetSubKeyNames())
                        {
                            using (RegistryKey regKey = uninstallKey.OpenSubKey(skName))
                            {
                                // Each subkey has its own try block, so a failure in one entry is
                                // logged and skips only that entry. The rest of the enumeration
                                // continues.
                                try
                                {
                                    // The continue still disposes regKey, because it leaves the
                                    // using block.
                                    if (regKey == null) continue;
                                    var installation = new Installation
                                    {
                                        DisplayName = regKey.GetValue("DisplayName") == null ? string.Empty : regKey.GetValue("DisplayName").ToString(),
                                    };

                                    // Entries with no DisplayName value, or an empty one, are left
                                    // out of the list.
                                    if (string.IsNullOrEmpty(installation.DisplayName))
                                    {
                                        continue;
                                    }

                                    installation.InstallationPath = regKey.GetValue("InstallLocation") == null ? string.Empty : regKey.GetValue("InstallLocation").ToString();
                                    installation.Version = regKey.GetValue("DisplayVersion") == null ? string.Empty : regKey.GetValue("DisplayVersion").ToString();
                                    installation.Publisher = regKey.GetValue("Publisher") == null ? string.Empty : regKey.GetValue("Publisher").ToString();
                                    installation.Comments = regKey.GetValue("Comments") == null ? string.Empty : regKey.GetValue("Comments").ToString();
                                    installation.ParentDisplayName = regKey.GetValue("ParentDisplayName") == null ? string.Empty : regKey.GetValue("ParentDisplayName").ToString();
                                    installation.ParentKeyName = regKey.GetValue("ParentKeyName") == null ? string.Empty : regKey.GetValue("ParentKeyName").ToString();
                                    string installDate = regKey.GetValue("InstallDate") == null ? string.Empty : regKey.GetValue("InstallDate").ToString();

                                    if (!string.IsNullOrEmpty(installDate))
                                    {
                                        // Expects an eight-digit year-month-day value. Any other
                                        // form throws a FormatException, and because the catch
                                        // below handles it before the Add, that whole entry is
                                        // dropped.
                                        DateTime dt = DateTime.ParseExact(installDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                                        // Formatted with the current culture's short date pattern.
                                        installation.InstallDate = dt.ToShortDateString();
                                    }

                                    string systemComponent = string.Empty;

                                    if (regKey.GetValue("SystemComponent") != null)
                                    {
                                        systemComponent = regKey.GetValue("SystemComponent").ToString();
                                    }

                                    // An entry counts as a system component when its name contains
                                    // "(KB" or its SystemComponent value prints as "1". For
                                    // example, a DWORD value of 1 gives ToString() "1" and sets
                                    // the flag.
                                    if (installation.DisplayName.Contains("(KB") ||
                                        (!String.IsNullOrEmpty(systemComponent) && systemComponent.Equals("1")))
                                    {
                                        installation.IsSystemComponent = true;
                                    }
                                    else
                                    {
                                        installation.IsSystemComponent = false;
                                    }

                                    // Added only after every field has been read without an
                                    // exception.
                                    installations.Add(installation);
                                }
                                catch (Exception e)
                                {
                                    _logger.Error("GetInstallations - an error occured", e);
                                }
                            }
                        }
                    }
                }

                return installations;
            }
            catch (Exception e)
            {
                _logger.Error("GetInstallations - an error occured", e);
                throw;
            }
            finally
            {
                _logger.Exit("GetInstallations");
            }
        }

        /// <summary>
        /// Gets an installation by the installation service name
        /// </summary>
        /// <param name="installName">The name of the installation</param>
        /// <returns>An installation if found, otherwise null</returns>
        public static Installation GetInstallation(string installName)
        {
            try
            {
                _logger.Entry("GetInstallation");

                Installation installation = null;

                using (RegistryKey uninstallKey = Registry.LocalMachine.OpenSubKey(UNINSTALL_REG_PATH))
                {
                    if (uninstallKey != null)
                    {

                        foreach (string skName in uninstallKey.GetSubKeyNames())
                        {
                            using (RegistryKey regKey = uninstallKey.OpenSubKey(skName))
                            {
                                try
                                {
                                    if (regKey == null) continue;
                                    string displayName = regKey.GetValue("DisplayName") == null ? string.Empty : regKey.GetValue("DisplayName").ToString();

                                    // Uses a prefix match, which is case-sensitive and
                                    // culture-sensitive. "Foo" matches a DisplayName of "Foo Bar
                                    // 2" but not "foo bar".
                                    if (String.IsNullOrEmpty(displayName) || !displayName.StartsWith(installName))
                                    {
                                        continue;
                                    }

                                    // There is no break after a match, so a later matching subkey
                                    // replaces an earlier one. The last match in GetSubKeyNames
                                    // order is the one returned. ParentDisplayName and
                                    // ParentKeyName are not filled here, unlike in
                                    // GetInstallations.
                                    installation = new Installation
                                    {
                                        DisplayName = displayName,
                                        InstallationPath = regKey.GetValue("InstallLocation") == null ? string.Empty : regKey.GetValue("InstallLocation").ToString(),
                                        Version = regKey.GetValue("DisplayVersion") == null ? string.Empty : regKey.GetValue("DisplayVersion").ToString(),
                                        Publisher = regKey.GetValue("Publisher") == null ? string.Empty : regKey.GetValue("Publisher").ToString(),
                                        Comments = regKey.GetValue("Comments") == null ? string.Empty : regKey.GetValue("Comments").ToString()
                                    };

                                    string installDate = regKey.GetValue("InstallDate") == null ? string.Empty : regKey.GetValue("InstallDate").ToString();
                                    if (!String.IsNullOrEmpty(installDate))
                                    {
                                        // If this parse throws, installation already refers to the
                                        // new match, and that object is kept without an install
                                        // date or system flag.
                                        DateTime dt = DateTime.ParseExact(installDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                                        installation.InstallDate = dt.ToShortDateString();
                                    }

                                    string systemComponent = string.Empty;

                                    if (regKey.GetValue("SystemComponent") != null)
                                    {
                                        systemComponent = regKey.GetValue("SystemComponent").ToString();
                                    }

                                    if (installation.DisplayName.Contains("(KB") ||
                                        (!String.IsNullOrEmpty(systemComponent) && systemComponent.Equals("1")))
                                    {
                                        installation.IsSystemComponent = true;
                                    }
                                    else
                                    {
                                        installation.IsSystemComponent = false;
                                    }
                                }
                                catch (Exception e)
                                {
                                    _logger.Error("GetInstallation - an error occured", e);
                                }
                            }
                        }
                    }
                }

                // Null when no DisplayName starts with installName.
                return installation;
            }
            catch (Exception e)
            {
                _logger.Error("GetInstallation - an error occured", e);
                throw;
            }
            finally
            {
                _logger.Exit("GetInstallation");
            }
        }

        /// <summary>
        /// Returns an empty string in two cases: when HpSwInstallationInfo finds no matching
        /// products, and when it throws, because the exception is logged and swallowed here.
        /// Callers cannot tell the two cases apart.
        /// </summary>
        public static string GetMsiProductInfo(bool htmlFormat, bool withTitle = false, bool identRetStrings = false)
        {
            try
            {
                _logger.Entry("GetMsiProductInfo");
                return HpSwInstallationInfo.GetHpMsiProductInfo(htmlFormat, withTitle, identRetStrings);
            }
            catch (Exception e)
            {
                _logger.Error($"GetMsiProductInfo - an error occured: {e.Message}", e);
                return string.Empty;
            }
            finally
            {
                _logger.Exit("GetMsiProductInfo");
            }
        }

        /// <summary>
        /// Returns IXVEVO products info list (shortened)
        /// </summary>
        /// <returns>C#-based structure containing product and patch informations (names)</returns>
        public static Dictionary<string, List<string>> GetHpMsiProductInfoList()
        {
            try
            {
                _logger.Entry("GetHpMsiProductInfoList");
                // The dictionary is keyed by the version of each product whose name contains
                // "LoadRunner". Two such products with the same version make Dictionary.Add throw,
                // and that ends up as null here, just like the no-products case.
                return HpSwInstallationInfo.GetHpMsiProductInfoList();
            }
            catch (Exception e)
            {
                _logger.Error($"GetHpMsiProductInfoList - an error occured: {e.Message}", e);
                return null;
            }
            finally
            {
                _logger.Exit("GetHpMsiProductInfoList");
            }
        }

        /// <summary>
        /// There is no try block. On failure the exception propagates and the Exit log line is
        /// never written.
        /// </summary>
        public static void PingMachine(string hostName)
        {
            {
                _logger.Entry("PingMachine");
                using (Ping ping = new Ping())
                {
                    // Ping.Send throws a PingException when, for example, the host name cannot be
                    // resolved. Such an error is not converted by the check below.
                    PingReply reply = ping.Send(hostName);
                    // Any non-success status, such as TimedOut, is logged and rethrown as a
                    // general Exception whose message contains the status.
                    if (reply != null && reply.Status != IPStatus.Success)
                    {
                        _logger.ErrorEx("Failed pinging {0}", hostName);
                        throw new Exception($"pinging {hostName} resulted in: {reply.Status}");
                    }
                }

                _logger.Exit("PingMachine");

            }
        }

        /// <summary>
        /// Collects performance counters values
        /// </summary>
        /// <param name="perfCountersList">Specifics of performance counters</param>
        /// <returns>Performance counters - values provided</returns>
        public static Dictionary<PerfCounter, double> GetPerformanceCountersChecks(List<PerfCounter> perfCountersList)
        {
            try
            {
                _logger.Entry("GetPerformanceCountersChecks");

                Dictionary<PerfCounter, double> result = new Dictionary<PerfCounter, double>();
                // A null list returns null rather than an empty dictionary. The result object
                // created above is discarded.
                if (perfCountersList == null)
                {
                    return null;
                }
                // Counters are read one after another, each sleeping about 200 ms, so the five
                // default counters take at least about one second.
                foreach (PerfCounter perfCounter in perfCountersList)
                {
                    // Invalid definitions yield NaN here instead of throwing.
                    double value = GetPerformanceCounter(perfCounter);
                    // Adding a counter equal to one already in the dictionary makes Add throw an
                    // ArgumentException, which is logged and rethrown.
                    result.Add(perfCounter, value);
                }

                return result;
            }
            catch (Exception e)
            {
                _logger.Error("GetPerformanceCountersChecks - an error occured", e);
                throw;
            }
            finally
            {
                _logger.Exit("GetPerformanceCountersChecks");
            }
        }


        public static Dictionary<PerfCounter, double> GetPerformanceCountersChecks()
        {
            try
            {
                _logger.Entry("GetPerformanceCountersChecks");

                // Always the fixed default set built by GetPerformanceCounters.
                List<PerfCounter> perfCountersList = GetPerformanceCounters();

                return GetPerformanceCountersChecks(perfCountersList);
            }
            catch (Exception e)
            {
                _logger.Error("GetPerformanceCountersChecks - an error occured", e);
                throw;
            }
            finally
            {
                _logger.Exit("GetPerformanceCountersChecks");
            }
        }

        public static List<PerfCounter> GetPerformanceCounters()
        {
            try
            {
                _logger.Entry("GetPerformanceCounters");

                List<PerfCounter> result = new List<PerfCounter>();

                // Five definitions in a fixed order: processor time, memory in use, available
                // memory, free space across all disks, and free space on drive C.
                PerfCounter cpuPerfCounter = new PerfCounter("Processor", "_Total", "% Processor Time", "");
                // The memory counters pass an empty instance, and
                // GetPerformanceCounter(PerfCounter) accepts that as long as category and metric
                // are set.
                PerfCounter memPerfCounter = new PerfCounter("Memory", "", "% Committed Bytes In Use", "");
                PerfCounter memFreeCounter = new PerfCounter("Memory", "", "Available MBytes", "");

                PerfCounter totalDrivesPerfCounter = new PerfCounter("LogicalDisk", "_Total", "% Free Space", "");
                PerfCounter driveCPerfCounter = new PerfCounter("LogicalDisk", "C:", "% Free Space", "");

                result.Add(cpuPerfCounter);
                result.Add(memPerfCounter);
                result.Add(memFreeCounter);
                result.Add(totalDrivesPerfCounter);
                result.Add(driveCPerfCounter);

                return result;
            }
            catch (Exception e)
            {
                _logger.Error("GetPerformanceCounters - an error occured", e);
                throw;
            }
            finally
            {
                _logger.Exit("GetPerformanceCounters");
            }
        }

        public static double GetPerformanceCounter(string machine, string category, string instance, string metric, int sampleCount)
        {
            PerformanceCounter perfCounter;

            try
            {
                _logger.Entry("GetPerformanceCounter(string machine, string type, string instance, string metric, int sampleAmount)");

                _logger.Debug($"GetPerformanceCounter enetered with machine : {machine} , category : {category} , instance : {instance} , metric : {metric} , sampleAmount : {sampleCount} ");

                // The comparison is ordinal and case-sensitive. A machine name that differs only
                // in case from Environment.MachineName goes through the remote constructor.
                perfCounter = machine == Environment.MachineName
                    ? new PerformanceCounter(category, metric, instance)
                    : new PerformanceCounter(category, metric, instance, machine);

                // When sampleCount is zero or negative, the loop never runs and the method returns
                // 0 without sleeping.
                double amount = 0;
                double average = 0;
                // A sleep precedes every sample, after an initial reading that is not counted.
                // sampleCount 2 means about 200 ms spent.
                perfCounter.NextValue();
                for (int i = 0; i < sampleCount; i++)
                {
                    Thread.Sleep(SAMPLE_INTERVAL);
                    // Each float reading is added into a double running total.
                    float sample = perfCounter.NextValue();
                    _logger.Debug($"GetPerformanceCounter current sample is  : {sample} , iteration is  {i + 1} of {sampleCount}");
                    amount = amount + sample;
                }
                if (sampleCount > 0)
                {
                    // Example: two readings of 10 and 30 give an amount of 40, and 40 / 2 = 20 is
                    // returned.
                    average = amount / sampleCount;
                }
                _logger.Debug($"GetPerformanceCounter current average is  : {average}");

                return average;
            }
            catch (Exception e)
            {
                _logger.Error("GetPerformanceCounter - an error occured", e);
                throw;
            }
            finally
            {
                _logger.Exit("GetPerformanceCounter(string machine, string type, string instance, string metric, int sampleAmount)");
            }
        }



        public static double GetPerformanceCounter(string category, string instance, string metric, int sampleAmount)
        {
            // Always reads from the local machine.
            return GetPerformanceCounter(Environment.MachineName, category, instance, metric, sampleAmount);
        }

        public static double GetPerformanceCounter(PerfCounter perfCounter)
        {
            try
            {
                _logger.Entry("GetPerformanceCounter (PerfCounterDef def)");
                // A null definition, or one with an empty Category or Metric, returns NaN without
                // creating a counter. Instance may be empty.
                if (perfCounter == null)
                {
                    return Double.NaN;
                }
                if (string.IsNullOrEmpty(perfCounter.Category))
                {
                    return Double.NaN;
                }
                if (string.IsNullOrEmpty(perfCounter.Metric))
                {
                    return Double.NaN;
                }
                // Always reads on the local machine with SAMPLE_COUNT readings, spaced
                // SAMPLE_INTERVAL apart.
                return GetPerformanceCounter(Environment.MachineName, perfCounter.Category, perfCounter.Instance, perfCounter.Metric, SAMPLE_COUNT);
            }
            catch (Exception e)
            {
                _logger.Error("GetPerformanceCounter (PerfCounterDef def) had an error .", e);
                throw;
            }
            finally
            {
                _logger.Exit("GetPerformanceCounter (PerfCounterDef def)");
            }
        }
    }
}
