/*
 * Supplies canned task XML through IXmlTask. Each GetXmlTask call reads the next entry of a fixed
 * 14-entry cycle and advances a static counter shared by every instance. Entry 0 starts a test
 * execution for execution item 1, entries 1 and 2 are idle, entry 3 asks that same item to stop,
 * and entries 4 to 13 are idle. Each idle entry sleeps 10 seconds, so the stop arrives about 20
 * seconds after the start, and the start comes round again about 100 seconds after the stop.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.XmlTasks
{
    using System.Threading;
    using System.Linq;
    /// <summary>
    /// Replays a fixed cycle of task XML; empty entries stand for polls that return no task.
    /// </summary>
    public class TestXml : IXmlTask
    {
        /// <summary>
        /// Both non-empty entries carry ExecutionItemId 1. Task.Update applies an operation only
        /// when the incoming id matches its own, so the StopRequested entry matches a task built
        /// from entry 0. Changing either id breaks that pairing, and moving an entry changes the
        /// number of idle polls between start and stop.
        /// </summary>
        private string[] _xmlTasks = {"\r\n<Tasks>\r\n    <ExecutionItem Type=\"hp.alm.test-execution\">\r\n        <TestExecutionItemStart>\r\n            <Core>\r\n                <ServiceInfo>\r\n                    <TestType>VAPI-XP-TEST</TestType>\r\n                    <TestingToolGuid>FCB69899-EC52-4A7A-86DB-3655E9FDBA58</TestingToolGuid>\r\n                </ServiceInfo>\r\n                <TestingToolCommonInfo>\r\n                    <ConnectionInfo>\r\n                        <ALMServerAddress><![CDATA[http://almhost.example:8080/qcbin]]></ALMServerAddress>\r\n                        <DomainName><![CDATA[DEFAULT]]></DomainName>\r\n                        <ProjectName><![CDATA[Demo_25Oct]]></ProjectName>\r\n                        <UserName><![CDATA[sa]]></UserName>\r\n                        <Password><![CDATA[]]></Password>\r\n                        <ProjectPath><![CDATA[DEFAULT.Demo_25Oct]]></ProjectPath>\r\n                        <ComputerName><![CDATA[workstation1]]></ComputerName>\r\n                    </ConnectionInfo>\r\n                    <TestSetInfo>\r\n                        <TestSetId>1</TestSetId>\r\n                        <TestSetPath><![CDATA[Root\\f]]></TestSetPath>\r\n                        <TestSetName><![CDATA[ts]]></TestSetName>\r\n                        <TestSetBaselineId/>\r\n                    </TestSetInfo>\r\n                    <TestInfo>\r\n                        <TestId>1</TestId>\r\n                        <TestPath><![CDATA[C:\\ProgramData\\IXVEVO\\ALM\\repository\\qc\\Default\\Demo_25Oct\\tests\\1]]></TestPath>\r\n                        <TestName><![CDATA[v1]]></TestName>\r\n                        <TestFolderId>1001</TestFolderId>\r\n                        <TestResposibleTester><![CDATA[sa]]></TestResposibleTester>\r\n                        <TestStatus><![CDATA[Design]]></TestStatus>\r\n                    </TestInfo>\r\n                    <TestInstanceInfo>\r\n                        <TestInstanceId>1</TestInstanceId>\r\n                        <TestInstanceOldId>1~1</TestInstanceOldId>\r\n                        <TestInstanceTesterName><![CDATA[sa]]></TestInstanceTesterName>\r\n                    </TestInstanceInfo>\r\n                    <RunInfo>\r\n                        <RunName><![CDATA[Run_10-25_15-02-59]]></RunName>\r\n                    </RunInfo>\r\n                    <TestConfigurationInfo>\r\n                        <TestConfigurationId>1001</TestConfigurationId>\r\n                        <TestConfigurationName><![CDATA[v1]]></TestConfigurationName>\r\n                        <TestConfigurationDataState>0</TestConfigurationDataState>\r\n                    </TestConfigurationInfo>\r\n                </TestingToolCommonInfo>\r\n            </Core>\r\n        </TestExecutionItemStart>\r\n        <ExecutionItemId>1</ExecutionItemId>\r\n    </ExecutionItem>\r\n</Tasks>\r\n\r\n",
                                      "",
                                      "",
                                      "<Tasks>\r\n    <ExecutionItem Type=\"hp.alm.test-execution\">\r\n        <TestExecutionItemOperation>\r\n            <StateOperation><![CDATA[StopRequested]]></StateOperation>\r\n        </TestExecutionItemOperation>\r\n        <ExecutionItemId>1</ExecutionItemId>\r\n    </ExecutionItem>\r\n</Tasks>",
                                      "",
                                      "",
                                      "",
                                      "",
                                      "",
                                      "",
                                      "",
                                      "",
                                      "",
                                      "",
                                     };

        /// <summary>
        /// Static, so all instances share one position in the cycle.
        /// </summary>
        private static int _currentTask;


        /// <summary>
        /// The result is either a whole Tasks document or an empty string. With the entries shown
        /// it is never null, so callers must test for an empty result rather than for null.
        /// </summary>
        public string GetXmlTask()
        {
            // Wraps around: with 14 entries, call 15 returns entry 0 again. The increment is not
            // atomic across threads.
            int task = _currentTask++ % _xmlTasks.Count();
            // Non-empty entries skip the delay and return at once, so only idle polls slow the
            // cycle.
            if (string.IsNullOrEmpty(_xmlTasks[task]))
            {
                // Sleeps 10 seconds before returning an empty entry, imitating an idle server
                // poll.
                Thread.Sleep(10 * 1000);
            }
            // After an idle delay the caller still gets the empty entry itself, which stands for a
            // poll that returned no task.
            return _xmlTasks[task];
        }
    }
}
