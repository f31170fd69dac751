using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using IXVEVO.ALM.Agent.WCF.Installer;
using IXVEVO.ALM.Agent.WCF.TestingToolInstallationManager;

namespace IXVEVO.ALM.Lab.Agnet.WCF.TestingToolInstallationManager
{
    /// <summary>
    /// Class responsible to write and read from repository
    /// </summary>
    public class InstalledTestingToolFileManager
    {
        private static string MutexName = "91AF58DF-32CE-4A55-968C-0E7C525751A6";

        private string _currentUserRepositoryPath;

        /// <summary>
        /// The installation repository path in the current user 
        /// </summary>
        private string CurrentUserRepositryPath
        {
            get
            {
                // The path is built lazily on first use and cached. With LocalApplicationData it
                // is per user, e.g. under the user's AppData\Local\IXVEVO\ALM-WCF.
                if (string.IsNullOrEmpty(_currentUserRepositoryPath))
                {
                    _currentUserRepositoryPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                           "IXVEVO", "ALM-WCF", "InstalledTestingToolSupportWcf.xml");
                }

                return _currentUserRepositoryPath;
            }
        }

        private string _localMachineRepositoryPath;

        /// <summary>
        /// The installation repository path in local machine  
        /// </summary>
        private string LocalMachineRepositoryPath
        {
            get
            {
                if (string.IsNullOrEmpty(_localMachineRepositoryPath))
                {
                    // CommonApplicationData is shared by all users, so this machine-scope file
                    // needs the unsuffixed mutex when written.
                    _localMachineRepositoryPath = Path.Combine(Environment.GetFolderPath(
                        Environment.SpecialFolder.CommonApplicationData), "IXVEVO", "ALM-WCF", "InstalledTestingToolSupportWcf.xml");
                }

                return _localMachineRepositoryPath;
            }
        }

        /// <summary>
        /// get the installation repository path according to user isolation
        /// </summary>
        /// <param name="userOnly">if installation is in user only mode</param>
        /// <returns>path that will be returned based on scope</returns>
        private string GetInstallationRepositoryPath(bool userOnly)
        {
            // true selects the per-user file, false the machine-wide file. Reads and writes must
            // pass the same flag to see the same record.
            if (userOnly)
            { return CurrentUserRepositryPath; }
            return LocalMachineRepositoryPath;
        }

        /// <summary>
        /// Return Instance of the file manager
        /// </summary>
        public static InstalledTestingToolFileManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Will Instantiate the the class
        /// </summary>
        static readonly InstalledTestingToolFileManager _instance = new InstalledTestingToolFileManager();

        /// <summary>
        /// Constructor
        /// </summary>
        private InstalledTestingToolFileManager()
        {
        }

        /// <summary>
        /// Will lock the file manager for single use - Will lock the application in general mode and the current user in user isolation mode.
        /// Mutex will be locked per environment 
        /// </summary>
        /// <param name="isInUserScope">true - use isolation enabled ,false - general  isolation mode</param>
        /// <returns></returns>
        public bool LockFileManager(bool isInUserScope = false)
        {
            try
            {
                var mutexName = MutexName;

                if (isInUserScope)
                {
                    // The user scope must be computed the same way here and in UnLockFileManager,
                    // or the release targets a different mutex.
                    mutexName += System.Windows.Forms.SystemInformation.UserName;
                }

                // A named mutex is system-wide, so every process using the same name shares one
                // lock. With the user name appended, each user gets a separate lock, so user-scope
                // and machine-scope callers never block each other.
                System.Threading.Mutex mut = new System.Threading.Mutex(false, mutexName);
                // Waits up to one minute. On timeout the caller gets false and must not
                // touch the file or call UnLockFileManager.
                bool acquired = mut.WaitOne(Constants.LockTimeOut);
                if (acquired == false)
                {
                    System.Diagnostics.Trace.TraceError("Reader lock has received time out can't continue working");
                }
                else
                {
                    System.Diagnostics.Trace.TraceInformation("Fetcher Mutex names {0} is locked", mutexName);
                }

                return acquired;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Can't lock Mutex because {0}", ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Will unlock the file manager Mutex lock
        /// </summary>
        /// <param name="isInUserScope">true - use isolation enabled ,false - general  isolation mode</param>
        public void UnLockFileManager(bool isInUserScope = false)
        {
            try
            {
                string mutexName = MutexName;

                if (isInUserScope)
                {
                    mutexName += System.Windows.Forms.SystemInformation.UserName;
                }
                
                System.Diagnostics.Trace.TraceInformation("Unlocking fetcher Mutex named {0} ", mutexName);

                // This opens the same named mutex again rather than reusing the one from
                // LockFileManager. ReleaseMutex only succeeds on the thread that acquired it, so
                // unlocking must happen on the locking thread with the same isInUserScope value.
                // Failures are only traced, never thrown.
                System.Threading.Mutex mut = new System.Threading.Mutex(false, mutexName);
                mut.ReleaseMutex();

                System.Diagnostics.Trace.TraceInformation("Fetcher Mutex named {0} is unlocked", mutexName);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("An error occurred while releasing the file lock {0}", ex.Message);
            }
        }

        /// <summary>
        /// Responsible to fetch data from file
        /// </summary>
        /// <param name="userScope">indicating that the scope is user isolation true - use , false machine</param>
        /// <param name="xsdPath"></param>
        /// <returns></returns>
        public InstalledTestingTools FetchDataFromFile(bool userScope, string xsdPath = null)
        {
            // A missing file is not an error: null means "no record" and only a warning is traced.
            if (!this.InstallationToolsRepositoryExists(userScope))
            {
                return null;
            }

            string wcfInstallerXsdFileName = WcfInstallerXsdFileName;
            string testingToolInstallationParamsXsdFileName = TestingToolInstallationParamsXsdFileName;

            // Without xsdPath the schema names stay bare and resolve against the process's current
            // directory.
            if (!string.IsNullOrEmpty(xsdPath))
            {
                wcfInstallerXsdFileName = Path.Combine(xsdPath, WcfInstallerXsdFileName);
                testingToolInstallationParamsXsdFileName = Path.Combine(xsdPath, TestingToolInstallationParamsXsdFileName);
            }

            // Placeholder so the error traces have text when the failure happens before the path
            // is resolved.
            string repositoryPath = "repository path not set";

            try
            {
                repositoryPath = this.GetInstallationRepositoryPath(userScope);
                System.Diagnostics.Trace.TraceInformation("Searching in repository path : {0} ",repositoryPath);

                // Reads only files that pass both schemas. An invalid or unreadable file yields
                // null, the same as a missing one, so callers cannot tell the cases apart.
                if (ValidateXml(wcfInstallerXsdFileName, testingToolInstallationParamsXsdFileName, repositoryPath))
                {
                    // Create a StreamReader to open the serialization file.
                    using (StreamReader serReader = File.OpenText(repositoryPath))
                    {
                        // Instantiate the serializer
                        System.Xml.Serialization.XmlSerializer serializer =
                            new System.Xml.Serialization.XmlSerializer(typeof(InstalledTestingTools));

                        // Deserialize the content of the file to an object
                        System.Diagnostics.Trace.TraceInformation("InstalledTestingTools file was found in {0}", repositoryPath);

                        return (InstalledTestingTools)serializer.Deserialize(serReader);
                    }
                }
                return null;
            }
            catch (System.UnauthorizedAccessException ex)
            {
                System.Diagnostics.Trace.TraceError("The application doesn't have permissions to read from file {0} Error - {1}", repositoryPath, ex);

            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("An error occurred while reading from file {0} - Error {1}", repositoryPath, ex);
            }

            return null;
        }

        /// <summary>
        /// Writes the repository file
        /// </summary>
        /// <param name="installedTestingTools">the object that will be writen</param>
        /// <param name="userScope">indicating that the scope is user isolation true - use , false machine</param>
        public bool WriteDataToFile(InstalledTestingTools installedTestingTools, bool userScope)
        {
            string repositoryPath = "repository path is not set";
            try
            {
                // Ensures the directory and file exist first. CreateText then truncates any
                // existing content, so a failure mid-serialize can leave a partial file that later
                // fails validation.
                if (!PrepareRepositoryFile(userScope))
                {
                    return false;
                }

                repositoryPath = this.GetInstallationRepositoryPath(userScope);

                using (StreamWriter writer = File.CreateText(repositoryPath))
                {
                    System.Xml.Serialization.XmlSerializer serializer =
                        new System.Xml.Serialization.XmlSerializer(typeof(InstalledTestingTools));

                    // Serialize the content of the object to the file
                    serializer.Serialize(writer, installedTestingTools);
                    writer.Flush();
                    return true;
                }

            }
            catch (System.UnauthorizedAccessException ex)
            {

                System.Diagnostics.Trace.TraceError("The application doesn't have permissions to write to file {0} Error - {1}", repositoryPath, ex);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("An error occurred while writing to file {0} - Error {1}", repositoryPath, ex);
            }

            return false;
        }

        /// <summary>
        /// Check if repository file exists
        /// </summary>
        /// <returns>true - exists , false doesn't</returns>
        private bool InstallationToolsRepositoryExists(bool userScope)
        {
            string repositoryPath = GetInstallationRepositoryPath(userScope);

            if (File.Exists(repositoryPath))
            {
                return true;
            }

            System.Diagnostics.Trace.TraceWarning("Installation repository file {0} not found.", repositoryPath);
            return false;
        }

        /// <summary>
        /// Will validate if xml file match the xsd files that contains the validation logic
        /// </summary>
        /// <param name="wcfInstallerXsd">path to the WCFInstaller.xsd</param>
        /// <param name="testingToolInstallationParamsXsd">path to the TestingToolInstallationParams.xsd</param>
        /// <param name="repositoryXml">path to the xml file</param>
        /// <returns></returns>
        private static bool ValidateXml(string wcfInstallerXsd, string testingToolInstallationParamsXsd, string repositoryXml)
        {
            try
            {
                using (var stream = System.IO.File.OpenRead(repositoryXml))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // A null target namespace takes the namespace declared inside each schema; a
                    // missing or malformed schema file throws here and is reported as an invalid
                    // repository.
                    settings.Schemas.Add(null, wcfInstallerXsd);
                    settings.Schemas.Add(null, testingToolInstallationParamsXsd);
                    settings.ValidationType = ValidationType.Schema;
                    settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ProcessInlineSchema;
                    settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ProcessIdentityConstraints;
                    XmlDocument doc = new XmlDocument();
                    // Null resolver keeps Load from fetching any external DTD or entity while the
                    // file is parsed.
                    doc.XmlResolver = null;
                    doc.Load(repositoryXml); // This can throw

                    // The file is validated by re-reading the already-loaded XmlDocument's
                    // InnerXml through a validating reader; the loop does nothing itself, because
                    // schema errors surface only as the reader advances, and with no
                    // ValidationEventHandler set they throw and land in the catch below.
                    XmlReader reader = XmlReader.Create(new StringReader(doc.InnerXml), settings);
                    while (reader.Read())
                    {
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("The file {0} structure is not valid can't read from it - {1}", repositoryXml, ex.Message);
                return false;
            }
        }
        

        /// <summary>
        /// Will check if repository file exists and will create the file in case of need 
        /// </summary>
        /// <param name="userScope"></param>
        private bool PrepareRepositoryFile(bool userScope)
        {
            //Get path of the file
            string installationRepositoryPath = this.GetInstallationRepositoryPath(userScope);

            //Get the directory of the file
            string directoryPath = Path.GetDirectoryName(installationRepositoryPath);

            // GetDirectoryName returns null or empty for a root or empty path, so nothing would be
            // created there.
            if (string.IsNullOrEmpty(installationRepositoryPath)
                || string.IsNullOrEmpty(directoryPath))
            {
                System.Diagnostics.Trace.TraceError("Unable determinate repository file path location {0}", installationRepositoryPath);
                return false;
            }

            try
            {
                //if directory doesn't exist create it
                if (!System.IO.Directory.Exists(directoryPath))
                {
                    System.IO.Directory.CreateDirectory(directoryPath);
                }

                // Creating an empty file here is harmless because WriteDataToFile overwrites it
                // right after. It would fail schema validation if read before being written.
                if (!File.Exists(installationRepositoryPath))
                {
                    //create the file so we'll be
                    // able to override it's content
                    FileStream createStream = File.Create(installationRepositoryPath);
                    createStream.Dispose();
                }

                return true;
            }
            catch (System.UnauthorizedAccessException ex)
            {
                System.Diagnostics.Trace.TraceError("The application doesn't have permissions to create file {0} Error - {1}", installationRepositoryPath, ex);

            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("An error occurred while creating a file {0} - Error {1}", installationRepositoryPath, ex);
            }

            return false;
        }

        private const string WcfInstallerXsdFileName = "WCFInstaller.xsd";
        private const string TestingToolInstallationParamsXsdFileName = "TestingToolInstallationParams.xsd";


    }
}
