/*
 * Builds the description of a maintenance task from an execution item. The public constructor
 * aligns the item's host purposes, parses its id, and maps each host purpose to a testing-tool
 * guid through the supplied map, logging and skipping any purpose the map lacks. The resulting
 * list and the item's type are then exposed read-only, and the remote agent guid is fixed to the
 * maintenance executor. ExecutionItemId can be assigned only on instances made by the protected
 * parameterless constructor, which sets _isSerializing; on any other instance the setter throws
 * UnauthorizedAccessException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.HostPurposeToTestingToolGuildMap;
using System.Diagnostics;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Task
{
    [Serializable]
    public class MaintenanceTaskInformation : IMaintenanceTaskInformation
    {
        private List<HostPuroseToTestingToolGuid> _listHostPurposeToTestingToolGuid;
        private ExecutionItem _executionItem;
        private int _executionItemId;

        protected bool _isSerializing;

        protected MaintenanceTaskInformation()
        {
            _isSerializing = true;
        }

        public MaintenanceTaskInformation(ExecutionAgentAPI.Task.ExecutionItem executionItem, HostPuroseToTestingToolGuidMap hostPuroseToTestingToolGuidMap)
        {
            // The alignment runs before the host purposes are read on the next line, so the loop
            // below works on the aligned list.
            executionItem.AlignExecutionItemHostPurposesWithUFT();
            var hostPurposeArr = executionItem.MaintenanceOperations.MaintenanceOperation.HostPurposes.HostPurpose;
            
            _executionItem = executionItem;
            // int.Parse throws FormatException for an id that is not a whole number, so
            // construction fails for such an item.
            _executionItemId = int.Parse(_executionItem.ExecutionItemId);

            _listHostPurposeToTestingToolGuid = new List<HostPuroseToTestingToolGuid>();
            foreach(var hostPurpose in hostPurposeArr)
            {
                try
                {
                    // An unknown purpose makes the indexer throw KeyNotFoundException, which is
                    // caught per purpose. That purpose is dropped and the loop continues, so the
                    // list can end up shorter than the input, or empty.
                    HostPuroseToTestingToolGuid hostPuroseToTestingToolGuid = hostPuroseToTestingToolGuidMap[hostPurpose];
                    _listHostPurposeToTestingToolGuid.Add(hostPuroseToTestingToolGuid);                    
                }
                catch (KeyNotFoundException)
                {
                    Trace.TraceWarning("Cannot find host purpose {0}. Maintenance will skip operations such as recover/check host for the related testing tool.", hostPurpose);
                }                               
            }
        }

        public string ALMServerURL
        {
            get;
            set;
        }

        public Guid RemoteAgentGuid
        {
            get { return Constants.MaintenanceExecutorGuid; }
        }

        public TaskType TaskPurpose
        {
            get;
            set;
        }

        public string ServerVersion
        {
            get;
            set;
        }

        public int ExecutionItemId
        {
            get
            {
                return _executionItemId;
            }
            set
            {
                if (_isSerializing)
                {
                    _executionItemId = value;
                }
                else
                {
                    throw new UnauthorizedAccessException("Member ExecutionItemId of MaintenanceTaskInformation cannot be changed");
                }
            }
        }

        public IEnumerable<HostPuroseToTestingToolGuid> HostsPurposeGuid
        {
            get
            {
                return _listHostPurposeToTestingToolGuid;
            }
        }       
        

        public ExecutionItemType OperationType
        {
            get { return _executionItem.Type; }
        }
    }
}
