using System;
using System.Collections.Generic;
using IXVEVO.PC.PAL.Model.Data;
using IXVEVO.PC.PAL.Model.Exceptions;

namespace IXVEVO.PC.PAL.Model.Interfaces
{
    /// <summary>
    /// Progress sink; every call carries the report item id so reports from different items stay
    /// apart.
    /// </summary>
    public interface IReporter
    {
        /// <summary>
        /// Report about progress (in %)
        /// </summary>
        void ReportProgress(int reportItemId, int progress, String state);

        /// <summary>
        /// Report errors from handling
        /// </summary>
        void ReportError(int reportItemId, Exception ex);

        /// <summary>
        /// Report that the item finished. Sends the results
        /// </summary>
        void ReportEndOperation(int reportItemId, Dictionary<ResultDataType, DataHandlerResult> resultData);
    }
}
