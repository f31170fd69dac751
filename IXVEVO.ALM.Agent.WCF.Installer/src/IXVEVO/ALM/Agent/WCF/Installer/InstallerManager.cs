/*
 * Parses installer command-line arguments, then adds or removes a testing tool entry in an
 * installed-tools file. ValidateInputArguments must run first. It checks the argument count, the
 * operation token and that the unescaped path names an existing file, and only then fills the
 * private fields that ExecuteOperation reads. ExecuteOperation takes the file manager's lock and
 * reads the current list, user-only or not depending on the UserOnly option. It hands the list to
 * the add or remove routine, writes the new list back and unlocks in a finally block. Both methods
 * report through Trace and a boolean result.
 */
using IXVEVO.ALM.Agent.WCF.TestingToolInstallationManager;
using IXVEVO.ALM.Lab.Agnet.WCF.TestingToolInstallationManager;
using Dorvevia.VersionInfo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace IXVEVO.ALM.Agent.WCF.Installer
{
    public class InstallerManager
    {
        #region Constants

        /// <summary>
        /// Optional argument that must match exactly; it selects the per-user installed-tools data
        /// for both the read and the write.
        /// </summary>
        private const string UserOnlyArgumentToken = "UserOnly";
        /// <summary>
        /// Prefix of the optional server argument; the text after it is taken as the server value.
        /// </summary>
        private const string ALMServerArgumentToken = "-ALMServer:";

        #endregion Constants

        #region private members
        private string _testingToolId;
        private string _testingToolIInstallationPath;
        private string _testingToolAlmServer;
        /// <summary>
        /// True only when the first argument is exactly "-U"; "U" leaves it false, which means
        /// install.
        /// </summary>
        private bool _isUnistallOperation;
        private bool _userOnlyInstallation;
        #endregion

        #region public methods
        public bool ValidateInputArguments(string[] inputArgs)
        {

            // Operation, tool id and path are required; with fewer, the usage is traced and no
            // field is set.
            if (inputArgs.Length < 3)
            {
                Trace.TraceError("The number of arguments is incorrect");
                Trace.TraceError("The Installer input arguments are -");
                Trace.TraceError("1. U - For installing the testing tool. Or -U - For uninstalling the testing tool. This is a mandatory argument");
                Trace.TraceError("2. Testing Tool Id - This is a mandatory argument");
                Trace.TraceError("3. The testing tool installation path - This is a mandatory argument");
                Trace.TraceError("Optional arguments:");
                Trace.TraceError("{0}ALM server URL - This is an optional argument", ALMServerArgumentToken);
                Trace.TraceError("{0} - if provided, operation performed for current user only.", UserOnlyArgumentToken);
                Trace.TraceError("4. The ALM server - This is an optional argument");


              return false;
            }

            // validate operation
            if (!ValidateOperation(inputArgs[0]))
            {
                Trace.TraceError("The given operation {0} is not recognized . The only valid operation is U or -U", inputArgs[0]);
                return false;
            }

            // validate the installation path exists
            if (!ValidateInstallationPath(Uri.UnescapeDataString(inputArgs[2])))
            {
                Trace.TraceError("The installation path {0} doesn't exists , can't add testing tool to installed file", inputArgs[2]);
                return false;
            }
            // Fields are filled only after every check has passed, so a rejected call leaves
            // earlier state unchanged.
            UpdateTestingToolParameters(inputArgs);
            return true;
        }




        #endregion

        #region public operations

        public bool ExecuteOperation(out string messgae)
        {
            string operationName = _isUnistallOperation ? "Uninstalling" : "Installing";
            Trace.TraceInformation("{0} service with id - {1} ",operationName,_testingToolId);
            
            // Default failure text, replaced only when the write succeeds, so every false return
            // carries this message.
            messgae = string.Format("An error occurred while {0} ", operationName);

            // If the lock cannot be taken, nothing is read or written and the method falls through
            // to return false.
            bool lockSucceeded = InstalledTestingToolFileManager.Instance.LockFileManager(false);
            if (lockSucceeded)
            {
                try
                {
                    InstalledTestingTools installedTestingTools = InstalledTestingToolFileManager.Instance.FetchDataFromFile(_userOnlyInstallation, null);
                    // A null result is treated as an empty list, so an add still has a list to
                    // work on.
                    if (installedTestingTools == null)
                    {
                        installedTestingTools = new InstalledTestingTools();
                    }
                    InstalledTestingTools newinstalledTestingTools;
                    // A false result from the add or remove routine returns false without writing;
                    // the finally block still unlocks.
                    if (ExecutOperation(installedTestingTools, out newinstalledTestingTools))
                    {
                        // The variable now holds the write result, which becomes the return value.
                        lockSucceeded= InstalledTestingToolFileManager.Instance.WriteDataToFile(newinstalledTestingTools, _userOnlyInstallation);
                        if (lockSucceeded)
                        {
                            messgae = string.Format("{0} Testing Tool id {1} has succeeded", operationName, _testingToolId);
                        }
                    }
                    else
                    {
                        return false;
                    }
                    return lockSucceeded;
                }
                catch(Exception e)
                {
                    Trace.TraceError("An error occurred while executing operation {0}- Exception {1}", operationName, e);
                    return false;
                }
                finally
                {
                    // Runs on every exit from the try, including the early return and the
                    // exception path, so a taken lock is released.
                    InstalledTestingToolFileManager.Instance.UnLockFileManager(false);
                }
            }

            return false;

        }
        #endregion

        #region private methods

        //Verifies the installation path of the testing tool. 
        private static bool ValidateInstallationPath(string installationPath)
        {
            return File.Exists(installationPath);
        }

            


        private static bool ValidateOperation(string opration)
        {
            // string.Equals here is ordinal and case-sensitive, so "u" or "-u" are rejected.
            if (opration.Equals("-U") || opration.Equals("U"))
            {
                return true;
            }
            return false;


        }

        private void UpdateFromOptionalArguments(IEnumerable<string> optionalArgs)
        {
            foreach (string optionalArg in optionalArgs)
            {
                // Both checks run for each argument; unknown arguments are ignored, and a later
                // server argument overwrites an earlier one.
                if (optionalArg.Equals(UserOnlyArgumentToken))
                {
                    _userOnlyInstallation = true;
                }
                if (optionalArg.StartsWith(ALMServerArgumentToken))
                {
                    _testingToolAlmServer = optionalArg.Substring(ALMServerArgumentToken.Length);
                    // For a bare "-ALMServer:" the error is only traced; validation still returns
                    // true and the empty value is passed on.
                    if (string.IsNullOrEmpty(_testingToolAlmServer))
                    {
                        Trace.TraceError("Invalid usage of {0} option. ALM Server omitted.", ALMServerArgumentToken);
                    }
                }
            }
        }

        private void UpdateTestingToolParameters(string[] inputArgs)
        {
            if (inputArgs[0].Equals("-U"))
            {
                _isUnistallOperation = true;
            }
            
            _testingToolId = inputArgs[1];
            _testingToolIInstallationPath = Uri.UnescapeDataString(inputArgs[2]); ;
            // Example: with five arguments, optionalArgs gets length 2, holding args[3] and
            // args[4].
            if (inputArgs.Length>= 4)
            {
                // the rest items are optional.
                string[] optionalArgs = new string[inputArgs.Length-3];
                Array.Copy(inputArgs, 3, optionalArgs, 0, optionalArgs.Length);
                UpdateFromOptionalArguments(optionalArgs);
            }
                
        }

        private bool ExecutOperation(InstalledTestingTools installedTestingTools ,  out InstalledTestingTools newInstalledTestingTools)
        {
            if (_isUnistallOperation)
            {
                // _testingToolAlmServer stays null when no server argument was given; both
                // routines get the same id, path and server.
                return InstalledTestingToolManager.TryRemoveTestingTool(installedTestingTools, _testingToolId, _testingToolIInstallationPath, out newInstalledTestingTools,_testingToolAlmServer);
            }
            
           return InstalledTestingToolManager.TryAddTestingTool(installedTestingTools, _testingToolId, _testingToolIInstallationPath, out newInstalledTestingTools,_testingToolAlmServer);
        }

        #endregion


    }
}
