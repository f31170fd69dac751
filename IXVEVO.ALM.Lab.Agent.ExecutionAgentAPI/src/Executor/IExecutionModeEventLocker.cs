/*
 * Declares a reservation callback that returns success with a message, and a disposable
 * lock/release contract.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Executor
{
    using System;

    public delegate bool ReserveDelgate(out string message);

    public interface IExecutionModeEventLocker : IDisposable
    {
        void Lock();
        void Release();
    }

}
