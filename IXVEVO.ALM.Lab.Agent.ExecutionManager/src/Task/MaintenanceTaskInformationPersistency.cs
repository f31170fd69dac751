/*
 * Keeps maintenance task information by passing each call on to a ReadOnceValue of the concrete
 * type.
 */
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Task
{
    public class MaintenanceTaskInformationPersistency : IMaintenanceTaskInformationPersistency
    {
        private ReadOnceValue<MaintenanceTaskInformation> _readOnceValue= new ReadOnceValue<MaintenanceTaskInformation>();

        public void SetValue(IMaintenanceTaskInformation t)
        {
            // The as cast turns any other implementation of the interface into null before it is
            // stored.
            _readOnceValue.SetValue(t as MaintenanceTaskInformation);
        }

        public IMaintenanceTaskInformation GetValue()
        {
            return _readOnceValue.GetValue();
        }

        public bool ValueExists()
        {
            return _readOnceValue.ValueExists();
        }
    }
}
