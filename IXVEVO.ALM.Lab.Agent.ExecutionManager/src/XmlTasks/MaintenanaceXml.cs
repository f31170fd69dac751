/*
 * Returns a fixed XML document holding one check-host execution item with a single maintenance
 * operation and one host purpose. The same string comes back on every call, and nothing in it
 * depends on the host, server or caller.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.XmlTasks
{
    public class MaintenanaceXml : IXmlTask
    {

        public string GetXmlTask()
        {
            return @"<?xml version=""1.0"" encoding=""UTF-8""?>              
                <Tasks>
                 <ExecutionItem Type=""hp.alm.check-host"">
                        <MaintenanceOperations>
                            <MaintenanceOperation>
                                <TaskId>2962</TaskId>
                                <HostPurposes>
                                    <HostPurpose>Unified Functional Testing</HostPurpose>
                                </HostPurposes>
                            </MaintenanceOperation>
                        </MaintenanceOperations>
                        <ExecutionItemId>1177</ExecutionItemId>
                    </ExecutionItem>
                  </Tasks>";
        }
    }
}
