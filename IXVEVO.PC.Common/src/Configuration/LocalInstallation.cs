using System;
using System.Configuration;
using System.IO;
using Microsoft.Win32;

namespace IXVEVO.PC.Common.Configuration
{
    /// <summary>
    /// The folders of the local installation. The root is the install path in the registry;
    /// where there is none, the appSetting "InstallationRoot" or else the program's folder.
    /// Every path ends with a separator, since callers append file names to it.
    /// </summary>
    public static class LocalInstallation
    {
        private const string RegistryKeyPath = @"SOFTWARE\Dorvevia Interactive\LoadRunner\CurrentVersion";
        private const string RegistryValueName = "LoadRunner";
        private const string RootSettingName = "InstallationRoot";

        public static string GetRootDirectoryPath()
        {
            string root = null;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistryKeyPath))
            {
                if (key != null)
                {
                    root = key.GetValue(RegistryValueName) as string;
                }
            }
            if (string.IsNullOrEmpty(root))
            {
                root = ConfigurationManager.AppSettings[RootSettingName];
            }
            if (string.IsNullOrEmpty(root))
            {
                root = AppDomain.CurrentDomain.BaseDirectory;
            }
            return WithSeparator(root);
        }

        public static string GetDatDirectoryPath()
        {
            return WithSeparator(Path.Combine(GetRootDirectoryPath(), "dat"));
        }

        public static string GetProductTempDirectoryPath()
        {
            return WithSeparator(Path.Combine(GetRootDirectoryPath(), "orchidtmp"));
        }

        private static string WithSeparator(string path)
        {
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }
    }
}
