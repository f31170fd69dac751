/*
 * Drives SystemInfoHelper and the host-check model against the machine running the tests, where
 * the Windows service manager, logon call and Windows Installer are not available. Some tests
 * assert that these absences surface as particular exceptions or empty results; others read live
 * state: the current process, the default performance counters and a local ping. The
 * installed-software test writes its own uninstall entries into the local-machine registry under a
 * unique prefix, filters results by that prefix and deletes the entries in finally. SampleCheck is
 * a minimal BaseCheck so that category and status text can be checked on their own.
 */
using System;
using System.Diagnostics;
using System.Linq;
using IXVEVO.PC.Host.Management.Core.Impl;
using IXVEVO.PC.Host.Management.Core.Model;
using Xunit;

namespace IXVEVO.Tests
{
    public class HostManagementTests
    {
        /// <summary>
        /// Path relative to HKLM where the test creates uninstall entries for GetInstallations to
        /// enumerate.
        /// </summary>
        private const string UninstallPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        // Mono has no service control manager and no LogonUser: listing or finding a service ends in
        // the helper's log-and-rethrow; an empty name is answered before any service is listed.
        [Fact]
        public void ServicesEndInTheHelpersErrorHandlingUnderMono()
        {
            Assert.Throws<NotImplementedException>(() => SystemInfoHelper.GetServices("", "", ""));
            Assert.Throws<NotImplementedException>(() => SystemInfoHelper.GetService("cron", "", "", ""));
            Assert.Null(SystemInfoHelper.GetService("", "", "", ""));
            // Non-empty credentials take a different path that fails with DllNotFoundException
            // rather than NotImplementedException.
            Assert.Throws<DllNotFoundException>(() => SystemInfoHelper.GetServices("domain", "user", "password"));
        }

        [Fact]
        public void FindsAProcessByName()
        {
            Process self = Process.GetCurrentProcess();
            // Matching by ProcessName finds this test process; a random GUID name matches nothing,
            // so null means not found rather than an error.
            Assert.Equal(self.Id, SystemInfoHelper.GetProcess(self.ProcessName).Id);
            Assert.Null(SystemInfoHelper.GetProcess("no-such-process-" + Guid.NewGuid().ToString("N")));
        }

        // Mono keeps HKLM in files, so the uninstall entries are written there for the test.
        [Fact]
        public void ListsInstalledSoftwareFromTheUninstallKey()
        {
            // The GUID keeps these entries apart from real software and from earlier or parallel
            // runs.
            string prefix = "DalTest " + Guid.NewGuid().ToString("N");
            using (var uninstall = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(UninstallPath))
            {
                try
                {
                    // Five entries cover the filtering cases: a plain application, a KB update, a
                    // SystemComponent=1 entry, an InstallDate not in yyyyMMdd form, and one with
                    // no DisplayName.
                    Entry(uninstall, prefix + "-app", prefix + " App", "20200131", 0);
                    Entry(uninstall, prefix + "-kb", prefix + " Update (KB123)", null, 0);
                    Entry(uninstall, prefix + "-sys", prefix + " Runtime", null, 1);
                    Entry(uninstall, prefix + "-bad", prefix + " Bad date", "2020-01-31", 0);
                    Entry(uninstall, prefix + "-noname", null, null, 0);

                    var mine = SystemInfoHelper.GetInstallations().Where(i => i.DisplayName.StartsWith(prefix)).OrderBy(i => i.DisplayName).ToList();
                    // Only three come back: the bad-date entry and the nameless one are left out
                    // of the result.
                    Assert.Equal(new[] { prefix + " App", prefix + " Runtime", prefix + " Update (KB123)" }, mine.Select(i => i.DisplayName));
                    // The KB update counts as a system component although its SystemComponent
                    // value is 0, so its name alone marks it.
                    Assert.Equal(new[] { false, true, true }, mine.Select(i => i.IsSystemComponent));
                    // "20200131" is read as yyyyMMdd and returned as a short date in the current
                    // culture, which is why the expected value is formatted the same way.
                    Assert.Equal(new DateTime(2020, 1, 31).ToShortDateString(), mine[0].InstallDate);
                    Assert.Equal("1.2.3", mine[0].Version);

                    // GetInstallation looks up by exact display name and carries InstallLocation
                    // and Publisher through.
                    Installation app = SystemInfoHelper.GetInstallation(prefix + " App");
                    Assert.Equal("/opt/app", app.InstallationPath);
                    Assert.Equal("Publisher", app.Publisher);
                }
                finally
                {
                    foreach (string key in new[] { "-app", "-kb", "-sys", "-bad", "-noname" })
                    {
                        // throwOnMissingSubKey false lets cleanup finish even if the test failed
                        // before creating some entries.
                        uninstall.DeleteSubKeyTree(prefix + key, false);
                    }
                }
            }
        }

        [Fact]
        public void MsiProductInfoIsEmptyWithoutTheWindowsInstaller()
        {
            // Without the installer the text query answers an empty string while the list query
            // answers null, two different empty results for callers to handle.
            Assert.Equal(string.Empty, SystemInfoHelper.GetMsiProductInfo(true, true, true));
            Assert.Null(SystemInfoHelper.GetHpMsiProductInfoList());
        }

        [Theory]
        [InlineData("HPE LoadRunner 12.60", "{A28C120B-FD73-42D1-85C7-EBE74739B033}", true)]
        [InlineData("hpe loadrunner", "{00000000-0000-0000-0000-000000000000}", false)]
        public void RecognisesPcProductsByNameAndCode(string name, string code, bool isPc)
        {
            // Both rows expect the name check and the product-code check to agree; the second
            // row's name and code are both rejected.
            Assert.Equal(isPc, HpSwInstallationInfo.IsPcProductName(name));
            Assert.Equal(isPc, HpSwInstallationInfo.IsPcProductCode(code));
        }

        [Fact]
        public void ReadsTheDefaultPerformanceCounters()
        {
            var values = SystemInfoHelper.GetPerformanceCountersChecks();
            // Free space is listed twice, so Metric alone does not identify a counter; the
            // dictionary keys must differ in another field.
            Assert.Equal(new[] { "% Processor Time", "% Committed Bytes In Use", "Available MBytes", "% Free Space", "% Free Space" },
                values.Keys.Select(k => k.Metric));
            Assert.All(values.Values, v => Assert.False(double.IsNaN(v)));
            // A counter with an empty category cannot be read, and the helper reports that as NaN
            // instead of throwing.
            Assert.True(double.IsNaN(SystemInfoHelper.GetPerformanceCounter(new PerfCounter("", "_Total", "% Processor Time", ""))));
        }

        [Fact]
        public void PingsAHost()
        {
            // Loopback must answer without throwing; the reserved .invalid domain never resolves,
            // so the second ping must throw.
            SystemInfoHelper.PingMachine("127.0.0.1");
            Assert.ThrowsAny<Exception>(() => SystemInfoHelper.PingMachine("no-such-host.invalid"));
        }

        [Theory]
        [InlineData(CheckCategory.NetworkOut, CheckStatus.Passed, "Network Out", "Passed")]
        [InlineData((CheckCategory)99, CheckStatus.NotSet, "Custom", "")]
        public void ABaseCheckNamesItsCategoryAndStatus(CheckCategory category, CheckStatus status, string categoryText, string statusText)
        {
            var check = new SampleCheck { Category = category, Status = status };
            Assert.Equal(categoryText, check.CategoryString);
            Assert.Equal(statusText, check.StatusString);
        }

        /// <summary>
        /// Creates one uninstall subkey; DisplayName and InstallDate are written only when given,
        /// so null leaves the value absent, while version, location, publisher and the
        /// SystemComponent DWORD are always set.
        /// </summary>
        private static void Entry(Microsoft.Win32.RegistryKey uninstall, string key, string displayName, string installDate, int systemComponent)
        {
            using (var entry = uninstall.CreateSubKey(key))
            {
                if (displayName != null) entry.SetValue("DisplayName", displayName);
                if (installDate != null) entry.SetValue("InstallDate", installDate);
                entry.SetValue("DisplayVersion", "1.2.3");
                entry.SetValue("InstallLocation", "/opt/app");
                entry.SetValue("Publisher", "Publisher");
                entry.SetValue("SystemComponent", systemComponent);
            }
        }

        /// <summary>
        /// Overrides BaseCheck's members with no behaviour so only the base class's CategoryString
        /// and StatusString logic is under test; GetCategory returns the Category the test
        /// assigned.
        /// </summary>
        private class SampleCheck : BaseCheck
        {
            public override void Check() { }
            public override void CalculateStatus() { }
            public override CheckCategory GetCategory() { return Category; }
            public override object GetResult() { return null; }
        }
    }
}
