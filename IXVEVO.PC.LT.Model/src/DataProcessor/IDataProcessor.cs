/*
 * Declares two operations: cancel an analysis task for a run, and return through out parameters
 * the domain and project used for trending.
 */
using System.ServiceModel;

using IXVEVO.PC.LT.Model.Exceptions;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.LT.Model.DataProcessor
{
    public interface IDataProcessor
    {
        void CancelAnalyze(int qcRunId, int qcAsyncTaskId);
        void GetDestProjDomForTrending(int contextId, out string domain, out string project);
    }
}
