/*
 * Declares the reply to a start-run request, an info text and a numeric success code, along with
 * the SuccessStatuses values that code is compared with.
 */
using System.ComponentModel;

namespace IXVEVO.PC.BL.Runs
{
    public interface IStartRunResponse
    {
        [Description("Error in case not all hosts/Pcs are ready")]
        string Info {get;set;}


        [Description("0 : operation succeed. not 0 means internal failure in performance center")]
        int SuccessStatus { set; get; }
    }

    /// <summary>
    /// Members without explicit values follow on from Success = 0, so InternalFailed is 1 and
    /// LabFailed is 2.
    /// </summary>
    public enum SuccessStatuses
    {
        Success = 0,
        InternalFailed, 
        LabFailed
    }
}
