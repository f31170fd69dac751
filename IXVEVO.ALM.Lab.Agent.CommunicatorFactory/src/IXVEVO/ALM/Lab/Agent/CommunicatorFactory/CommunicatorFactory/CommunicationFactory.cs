using System;
using System.Linq;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using IXVEVO.ALM.Lab.Agent.CommunicatorFactory.ServiceRegistry;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.Common.GeneralUtilities;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;

namespace IXVEVO.ALM.Lab.Agent.CommunicatorFactory.CommunicatorFactory
{
    public class CommunicationFactory
    {
        #region Private static members

        private static readonly IExecutionAgentLogger Logger = LoggerProvider.Logger;        
        #endregion
        #region Published Methods

        /// <summary>
        /// This method deserializes from XML.
        /// </summary>
        public static ExecutionItem[] DeserializeExecutionItems(string eiXml)
        {
            try
            {
                Logger.EnterFunction();
                Tasks eis;
                XmlSerializer ser = new XmlSerializer(typeof(Tasks));
                // DTD processing is prohibited and no resolver is set, so the input cannot pull in
                // external entities or expand declared entities.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (TextReader reader = new StringReader(eiXml))
                using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                {
                    eis = (Tasks)ser.Deserialize(xmlReader);
                }

                Logger.ExitFunction();
                // Returns whatever array the Tasks root holds, which may be null when the XML has
                // no items.
                return eis.ExecutionItem;
            }
            catch (Exception ex)
            {
                // Every failure, including a null input or malformed XML, surfaces as
                // ItemDeserializeException with the cause as inner exception.
                throw new ItemDeserializeException("Execution item deserialization failed", ex);
            }
        }

        /// <summary>
        /// This method serializes a single execution item to XML.
        /// </summary>
        public static string SerializeExecutionItem(ExecutionItem executionItem)
        {
            Logger.EnterFunction();
            // Wraps the single item in a one-element array, so the output always has a Tasks root
            // like the batch form.
            return SerializeExecutionItems(new ExecutionItem[] { executionItem });
        }

        /// <summary>
        /// This method serializes execution items to XML.
        /// </summary>
        public static string SerializeExecutionItems(ExecutionItem[] executionItems)
        {
            Logger.EnterFunction();
            string xml;
            Tasks tasks = new Tasks();
            tasks.ExecutionItem = executionItems;
            XmlSerializer tasksSerializer = new XmlSerializer(typeof(Tasks));
            using (TextWriter writer = new StringWriter())
            {
                // The StringWriter reports UTF-16, so the XML declaration names utf-16 whatever
                // encoding the caller later uses.
                tasksSerializer.Serialize(writer, tasks);
                writer.Flush();
                xml = writer.ToString(); 
            }
            Logger.ExitFunction();
            return xml;
        }

        /// <summary>
        /// Releases an instance obtained by calling GetTypedCommunicator on that object.
        /// </summary>
        /// <param name="communicator"></param>
        public static void ReleaseCommunicator(object communicator)
        {
            // The null check is needed because the registry release below still runs even when the
            // object is not disposable.
            if ((communicator != null) && (communicator is IDisposable))
            {
                ((IDisposable)communicator).Dispose();
            }
            // Called for every argument, including null and already disposed objects, so the
            // container sees each release.
            ServiceRegistry.ServicesRegistry.Release(communicator);

        }

        /// <summary>
        /// This method returns a client proxy object for calling testing tool related methods.
        /// <null>
        /// Note that this proxy waits for idle to finish a command process - Gets called after successful addition or updation of task
        /// </null>
        /// </summary>
        public static TCommunicatorInterface GetCommunicator<TCommunicatorInterface>(ITaskInformation taskInformation)
        {
            Logger.Entry("GetCommunicator");
            // The type key is chosen from the task alone, and this overload leaves TaskPurpose
            // unchanged.
            string typeId = GetCommunicatorType(taskInformation);
            // The remote agent guid is passed as the constructor argument named testingToolGuid.
            TCommunicatorInterface communicator = ServicesRegistry.Resolve<TCommunicatorInterface>(typeId, new { testingToolGuid = taskInformation.RemoteAgentGuid });
            Trace.TraceInformation("The CommunicationFactory created a client for testing tool with Guid - {0} ", taskInformation.RemoteAgentGuid);
            Logger.Exit("GetCommunicator");
            return communicator;
        }

        /// <summary>
        /// This method returns a testing tool executor that encapsulates the following functionalities
        /// 1. A client proxy object for calling testing tool related methods.
        /// 2. Text parsing functionlity for interpreting the results of run/analysis, passed on in
        /// the form of text output by the client proxy.
        /// 
        /// <null>
        /// Note that the returned proxy is an uninitialized proxy - and needs to be initialized 
        /// with initialization parameters. For this reason this method should be used only in
        /// the Task processing code.After the execution agent has processed a task (and has 
        /// created a runner), the runner has access to a proper initialized proxy.
        /// Note that the returned proxy waits for idle to finish a command process - Gets called only during the intialization of the runner.
        /// Also note that this runner DOES NOT do text parsing.
        /// 
        /// </null>
        /// 
        /// </summary>
        /// 
        public static ITestingToolExecutor GetCommunicator(ITaskInformation taskInformation)
        {
            Logger.Entry("GetCommunicator");
            string typeId = GetCommunicatorType(taskInformation);
            // The purpose is set from the original type key, before any remapping, so a COM task
            // is marked Com.
            SetTaskType(typeId, taskInformation);
            Guid agentId = taskInformation.RemoteAgentGuid;
            
            // A COM-type task is still resolved through the WCF executor, but against the fixed
            // agent guid below instead of the task's own.
            if (typeId.Equals("ComtestingToolExecuter")) 
            {
                agentId = new Guid("F56299C6-D7C0-4879-BA71-FF3E4249FD16"); 
                typeId = "WcftestingToolExecuter";
            }

            ITestingToolExecutor communicator = ServicesRegistry.Resolve<ITestingToolExecutor>(typeId, new { testingToolGuid = agentId });
            
            Trace.TraceInformation("The CommunicationFactory created a client of type - {0} ", typeId);
            Logger.Exit("GetCommunicator");
            return communicator;

        }

        #endregion Published Methods

        #region Private methods

        /// <summary>
        /// The maintenance guid is checked first, so it wins even when a testing tool is installed.
        /// </summary>
        private static string GetCommunicatorType(ITaskInformation taskInformation)
        {
            
            if (taskInformation.RemoteAgentGuid.Equals(Constants.MaintenanceExecutorGuid))
            {
                return "MaintenanceExecutor";
            }

            // An installed testing tool selects the WCF executor, and otherwise the COM executor
            // is used.
            if (Utilities.IsTestingToolInstalled(taskInformation))
            {
                Trace.TraceInformation("CommunicationFactory has indicated that the testing tool supports WCf technology");
                return "WcftestingToolExecuter";
            }
            else
            {
                Trace.TraceInformation("CommunicationFactory has indicated that the testing tool doesn't supports WCf technology");
                return "ComtestingToolExecuter";
            }
            
        }

        /// <summary>
        /// Keys not listed here, including the COM executor, fall through to TaskType.Com.
        /// </summary>
        private static void SetTaskType(string typeId, ITaskInformation taskInformation)
        {
            if (typeId.Equals("MaintenanceExecutor"))
            {
                taskInformation.TaskPurpose = TaskType.Maintenance;
            }
            else if (typeId.Equals("WcftestingToolExecuter"))
            {
                taskInformation.TaskPurpose = TaskType.Wcf;
            }
            else
            {
                taskInformation.TaskPurpose = TaskType.Com;
            }
        }
    

        #endregion Private methods
    }
}
