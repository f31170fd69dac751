/*
 * Turns host check outcomes (BaseCheck) into IHostCheckResults records and stores them through
 * IHostCheckResultsBL, with both objects obtained from BLRegistry. The batch and single save
 * methods share GetHostCheckResultFromBaseCheck, which copies the check's values onto the record
 * and stamps it with the current local time.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.Host.Management.Core.Model;
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.HostCheckResults
{
    public class HostCheckResultsFacadeBL : IHostCheckResultsFacadeBL
    {
        public void SaveHostBaseChecks(string hostName, IList<BaseCheck> checks)
        {
            // A null or empty list returns at once, before the results BL is even resolved.
            if (checks != null && checks.Count > 0)
            {
                // Resolved once and reused for every check in the list.
                IHostCheckResultsBL hostCheckResultsBL = BLRegistry.Resolve<IHostCheckResultsBL>();
                foreach (var check in checks)
                {
                    hostCheckResultsBL.Create(GetHostCheckResultFromBaseCheck(hostName, check));
                }
            }
        }

        public IHostCheckResults SaveHostBaseCheck(string hostName, BaseCheck check)
        {
            IHostCheckResultsBL hostCheckResultsBL = BLRegistry.Resolve<IHostCheckResultsBL>();
            return hostCheckResultsBL.Create(GetHostCheckResultFromBaseCheck(hostName, check));
        }

        public IHostCheckResults GetHostCheckResultFromBaseCheck(string hostName, BaseCheck check)
        {
            // The record instance comes from BLRegistry rather than a constructor.
            var checkRes = BLRegistry.Resolve<IHostCheckResults>();
            checkRes.ActualValue = check.ActualResult;
            // Local time at the moment of mapping, not a time carried by the check itself.
            checkRes.Date = DateTime.Now;
            // A check without an error is stored with an empty string rather than null.
            checkRes.Error = check.CheckError == null ? String.Empty : check.CheckError.Message;
            checkRes.ExpectedValue = check.ExpectedResult;
            checkRes.Instance = check.Item;
            checkRes.Name = check.CategoryString;
            checkRes.Result = check.StatusString;
            checkRes.HostID = hostName;
            checkRes.CheckSetsId = check.ChecksSetId;            
            checkRes.MachineType = GetMachineType(check.MachineType);
            return checkRes;
        }

        /// <summary>
        /// MANAGER maps to "Server"; AGENT and every other value map to "Host".
        /// </summary>
        private static string GetMachineType(MACHINE_TYPE machineType)
        {
            switch (machineType)
            {
                case MACHINE_TYPE.AGENT:
                    {
                        return "Host";
                    }
                case MACHINE_TYPE.MANAGER:
                    {
                        return "Server";
                    }
                default:
                    {
                        return "Host";
                    }
            }
        }
    }
}
