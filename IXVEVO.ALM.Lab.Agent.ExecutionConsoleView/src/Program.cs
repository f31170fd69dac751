using System;
using System.Windows.Forms;

namespace IXVEVO.ALM.Lab.Agent.ExecutionConsoleView
{
    static class Program
    {
        /// <summary>
        /// Shows the execution console; with the argument "start" (or "/start", "-start") it
        /// starts polling at once.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            bool startAutomatically = args.Length > 0 && args[0].TrimStart('/', '-').Equals("start", StringComparison.OrdinalIgnoreCase);
            Application.Run(new ExecutionConsoleForm(startAutomatically));
        }
    }
}
