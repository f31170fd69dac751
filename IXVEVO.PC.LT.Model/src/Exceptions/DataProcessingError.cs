/*
 * Error event for data processing failures in a run, extending LTError with a data processor task
 * id and a trend run id. The constructors take these values either from a RunConfiguration or
 * directly, and both stay settable.
 */
using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Represents a DataProcessing Error
    /// </summary>
    [Serializable]
    public class DataProcessingError : LTError
    {
        protected int _trendRunID;
        /// <summary>
        /// Every constructor shown assigns _dpTaskID, so this -1 initializer is always replaced.
        /// </summary>
        protected int _dpTaskID = -1;

        /// <summary>
        /// runConfiguration is dereferenced in the base call, so a null value throws
        /// NullReferenceException before any field is set; ReportId becomes the trend run id.
        /// </summary>
        public DataProcessingError(RunConfiguration runConfiguration, Exception exception, Operation operation)
          : base(runConfiguration.PCRunId, exception, operation)
        {
            _dpTaskID = runConfiguration.DpTaskID;
            _trendRunID = runConfiguration.ReportId;
        }

        public DataProcessingError(int pcRunID, Exception exception, Operation operation, int dpTaskID, int trendRunID)
          : base(pcRunID, exception, operation)
        {            
            _dpTaskID = dpTaskID;
            _trendRunID = trendRunID;
        }

        /// <summary>
        /// Example: (7, ex, op, 12) gives DpTaskID 12 and TrendRunID -1.
        /// </summary>
        public DataProcessingError(int pcRunID, Exception exception, Operation operation, int dpTaskID)
          : this(pcRunID, exception, operation, dpTaskID, -1)
        {
        }
        
        /// <summary>
        /// get or set DataProcessor ID of the run
        /// </summary>
        public int DpTaskID
        {
            get { return _dpTaskID; }
            set { _dpTaskID = value; }
        }

        /// <summary>
        /// get or set DataProcessor's TrendRunID of the run
        /// </summary>
        public int TrendRunID
        {
            get { return _trendRunID; }
            set { _trendRunID = value; }
        }
    }


}
