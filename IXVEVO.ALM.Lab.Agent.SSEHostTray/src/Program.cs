using System;
using System.Windows.Forms;

using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;

namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
    static class Program
    {
        /// <summary>
        /// Applies the command line (CommandLineTasks), then runs the tray: a full or modify
        /// installation has run it already; an elevated re-run goes on as the tray with its dialog.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            LoggerProvider.StartListener();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            CommandLineTasks commandLineTasks = new CommandLineTasks(args);
            commandLineTasks.DoCommandLineTasks();

            if (commandLineTasks.SettingsDialog == null)
            {
                Application.Run(new MainForm());
            }
            else if (commandLineTasks.IsElevatedReRun)
            {
                Application.Run(commandLineTasks.SettingsDialog);
            }
        }
    }
}
