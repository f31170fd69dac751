namespace IXVEVO.PC.BL.MaintenanceTasks.Model
{
    /// <summary>
    /// A light weight ILabRun object that holds only the necessary properties for maintenance tasks actions (like deleting temporary files)
    /// </summary>
    public class RunInfo
    {
        #region Properties

        public string ProjectDomain { get; set; }

        public string ProjectName { get; set; }

        public string ControllerName { get; set; }

        public int LabRunId { get; set; }

        public int RunId { get; set; }

        public string State { get; set; }

        public string TempResultsDirectoryPath { get; set; }

        #endregion
    }
}
