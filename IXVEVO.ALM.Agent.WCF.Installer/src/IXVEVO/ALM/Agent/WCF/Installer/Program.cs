/*
 * Entry point that lets one installer run at a time through a named mutex and applies an optional
 * working-directory argument. It then validates and executes the install or uninstall, and maps
 * the outcome to exit code 0 or -1.
 */
using IXVEVO.ALM.Agent.WCF.Installer;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agnet.WCF.TestingToolInstallationManager;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace IXVEVO.ALM.Agent.WCF.Installer
{
    internal class Program

    {
        private const string InstallerMutexName = "WCF.Installer";
        private const int ErrorCode = -1;
        private const int SucessCode = 0;
        private static int Main(string[] args)
        {
            
            // Done first so the argument is removed before positional validation, where index 0
            // must be the operation.
            args = HandleWorkingDirectoryArg(args);
            bool createdNew;
            using (new Mutex(true, InstallerMutexName,out createdNew))
            {
                // createdNew is false when another process already holds a mutex of this name;
                // that run exits with -1.
                if (createdNew)
                {
                    InstallerManager manager = new InstallerManager();
                    LoggerProvider.StartListener();
                    if (manager.ValidateInputArguments(args))
                    {
                        string mesgStr;
                        if (!manager.ExecuteOperation(out mesgStr))
                        {
                            Trace.TraceError(mesgStr);
                            return ErrorCode; 
                        }

                        return SucessCode;
                    }
                    else
                    {
                        return ErrorCode;
                    }
                }
                else
                {
                    Trace.TraceError(Messages.MultipuleProcesses);
                    return ErrorCode;
                }
            }

        }

        private static string[] HandleWorkingDirectoryArg(string[] args)
        {
            
            string wdArg = args.FirstOrDefault(arg => arg.StartsWith("WorkingDirectory"));
            if (!string.IsNullOrEmpty(wdArg))
            {
                    // Example: "WorkingDirectory=D:\work\"" splits into two parts, the trailing
                    // quote is stripped and D:\work\ becomes the current directory; a value
                    // containing another '=' gives more parts and the argument is left in place.
                    string[] wdArgParams = wdArg.Split(new char[] { '=' });
                    if (wdArgParams.Length == 2)
                    {
                       string wdPath = wdArgParams[1];
                       if(wdPath.EndsWith("\""))
                       {
                         wdPath = wdPath.Substring(0, wdPath.Length - 1);
                       }
                       Environment.CurrentDirectory = wdPath;
                       // Removes every argument with this prefix, not only the first.
                       args = args.Where(arg => !arg.StartsWith("WorkingDirectory")).ToArray();
                    }
            }
            return args;
            
        }

    }
}
