/*
 * Reads three recovery settings from a lab task's parameters by key and converts each to an
 * integer. The parameterless constructor leaves all three at zero.
 */
using IXVEVO.PC.BL.LabTasks;

namespace IXVEVO.PC.BL.MaintenanceTasks.Model
{
    public class ResourceRecoveryTaskParams
    {
        #region Resource Recovery Task Parameters Keys
        private string CHECK_LG_TIMEOUT = "CHECK_LG_TIMEOUT";
        private string MIN_APPLICATION_DIR_DISK_SPACE = "MIN_APPLICATION_DIR_DISK_SPACE";
        private string MAX_RETRIES = "MAX_RETRIES";
        #endregion


        #region Properties
        public int CheckLGTimeOut { get; set; }
        public int MaxRetries { get; set; }
        public int MinApplicationDirDiskSpace { get; set; }
        #endregion

        #region Constructors

        public ResourceRecoveryTaskParams(ILabTask task)
        {
            MinApplicationDirDiskSpace = System.Convert.ToInt32(task.TaskParameters[MIN_APPLICATION_DIR_DISK_SPACE].Value);
            // The stored value is multiplied by 60, so a parameter of 5 becomes 300. For any of
            // the three keys, a non-numeric value makes Convert.ToInt32 throw and the constructor
            // fails.
            CheckLGTimeOut = System.Convert.ToInt32(task.TaskParameters[CHECK_LG_TIMEOUT].Value) * 60; //in seconds conversion
            MaxRetries = System.Convert.ToInt32(task.TaskParameters[MAX_RETRIES].Value);
        }
        public ResourceRecoveryTaskParams() { }
        #endregion



    }
}
