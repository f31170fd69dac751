/*
 * Stores and reloads one maintenance task information value; ValueExists reports whether one is
 * stored.
 */
using System.Xml.Serialization;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation
{
    public interface IMaintenanceTaskInformationPersistency
    {
        void SetValue(IMaintenanceTaskInformation t);
        IMaintenanceTaskInformation GetValue();
        bool ValueExists();
    }
}
