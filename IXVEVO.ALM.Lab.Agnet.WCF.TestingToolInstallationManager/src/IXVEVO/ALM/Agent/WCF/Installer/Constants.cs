/*
 * Shared constants for the installer: the current WCF version stamped on every entry, the
 * uninstall switch, naming strings, the file name and a lock timeout.
 */
namespace IXVEVO.ALM.Agent.WCF.Installer
{
    public class Constants
    {
        public const int WcfVesrion = 1;
        public const string UnInstall = "-u";
        public const string Hp = "IXVEVO";
        public const string Wcf = "ALM-WCF";
        public const string WcfInstallerFileName = "InstalledTestingToolSupportWcf.xml";
        /// <summary>
        /// The value is 60000; if it is used as milliseconds, that is one minute.
        /// </summary>
        public const int LockTimeOut = 60000;    
    }
}
