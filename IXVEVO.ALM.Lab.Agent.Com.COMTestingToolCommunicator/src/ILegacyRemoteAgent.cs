/*
 * Declares how the communicator drives a legacy remote testing-tool agent: a string-keyed
 * parameter indexer, host lock and unlock by an identifier, lifecycle calls that return int codes,
 * and a polled execution status.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.Com.COMTestingToolCommunicator
{
    public interface ILegacyRemoteAgent : IDisposable
    {
        string this[string key] { get; set; } 
        bool HostLock(string uniqueIdentifier);
        void HostUnlock(string uniqueIdentifier);
        int Run();        
        int Stop();
        int CloseTest();
        int ConnectToServer();
        int ContinueRun();
        ComTaskProgress ExecutionStatus { get; }
        int IsHostReady(out string status);
        int Load();
        int Unload();
        int OpenTest();
        int CheckHost(string server, string serverVersion, out string status);
    }    
}
