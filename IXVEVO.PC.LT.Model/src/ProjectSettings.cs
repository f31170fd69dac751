using System;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.LT.Model
{
    /// <summary>
    /// Represents the project settings.<br />
    /// All the information about a project is included such as:<br />
    /// Information loaded before the run starts.
    /// </summary>
    [Serializable]
    public class ProjectSettings
    {
        private DiagnosticServer _diagnosticsServer;

        public DiagnosticServer DiagnosticsServer
        {
            get { return _diagnosticsServer; }
            set { _diagnosticsServer = value; }
        }
    }
}
