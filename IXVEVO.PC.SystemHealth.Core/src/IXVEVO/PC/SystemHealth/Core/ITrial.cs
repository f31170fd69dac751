namespace IXVEVO.PC.SystemHealth.Core
{
    /// <summary>
    /// The i trial interface.
    /// </summary>
    public interface ITrial
    {
        /// <summary>
        /// Runs this instance.
        /// </summary>
        void Run();

        /// <summary>
        /// Repairs this instance.
        /// </summary>
        void Repair();

        /// <summary>
        /// Percentage is expected in the range 0 to 100.
        /// </summary>
        void ReportProgress(int percentage);

        void ReportProgress(TrialLogType type, string description);

        void ReportState(TrialTaskState state);

        /// <summary>
        /// Passed gives the verdict, and result carries the text shown with it.
        /// </summary>
        void ReportResult(bool passed, string result);
    }
}
