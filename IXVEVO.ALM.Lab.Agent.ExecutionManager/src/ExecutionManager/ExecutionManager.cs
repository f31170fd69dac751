/*
 * Runs the agent's task execution. Construction starts the logger listener, supplies the REST
 * proxy's app context, and subscribes to the task manager so each new task goes to its own
 * TaskProcessor, which is released when it finishes. Start first reports any reboot task that
 * completed across a restart, then begins polling through an AsyncGetTaskActivity kept in
 * _taskGetter. If that activity raises ExecuteError, polling starts again after a one-shot
 * 30-second timer. Session connect and disconnect events are matched against running test
 * execution tasks to send progress messages or trigger reconnection, and Dispose detaches from the
 * task manager and clears the shared message sender.
 */
using System;
using System.ServiceProcess;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.PC.Rest;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;
using IXVEVO.ALM.Lab.Agent.CommunicatorFactory.ServiceRegistry;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.Activities;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.TaskProcesesor;
using IXVEVO.ALM.Lab.Agent.MaintenanceCommunication.HostRebootExecuter;
using IXVEVO.ALM.Lab.Agent.WindowsSessionsManager;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Messages;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.ExecutionManager
{
   public class ExecutionManager : IExecutionManager
   {
      /// <summary>
      /// The most recent polling activity; StartPoll replaces it and StopPoll cancels it.
      /// </summary>
      private Activity _taskGetter;
      private bool _disposed;
      /// <summary>
      /// Source of the TaskAdded event and of the Tasks list that ExecutingTask scans; set to null
      /// by Dispose.
      /// </summary>
      ITaskManager _taskManager;
      /// <summary>
      /// Locker for operations on _taskGetter.
      /// </summary>
      private object createTaskGetterActivityLocker = new object();

      public ExecutionManager()
      {
         // Started before the try block, so the error traced in the catch below has a listener.
         LoggerProvider.StartListener();

         try
         {
            // When the REST proxy needs an app context, the handler supplies the agent's own.
            RestProxy.OnAppContextRequired += RestProxy_OnAppContextRequired;

            _taskManager = ServicesRegistry.Resolve<ITaskManager>();
            _taskManager.TaskAdded += OnExecutionItemAdded;
         }
         catch (Exception ex)
         {
            Trace.TraceError("ExecutionManager.ExecutionManager has failed: {0}", ex);
            // Rethrown after tracing, so a failed construction never yields a partly wired
            // manager.
            throw;
         }
      }

      /// <summary>
      /// Chains to the parameterless constructor first, so logging and the task subscription exist
      /// before connection details and sessions are set.
      /// </summary>
      public ExecutionManager(ConnectionProvider.IConnectionDetails connectionDetails, string hostUserName, bool autoLoginEnabled)
          : this()
      {
         LoggerProvider.Logger.ActivityNameForCurrentThread = ("Execution Manager");

         // A registry instance is resolved and filled by copying from the argument; the argument
         // itself is not stored.
         ActivityExtensionsMethods.AlmConnectionDetails = ServicesRegistry.Resolve<ConnectionProvider.IConnectionDetails>();
         ActivityExtensionsMethods.AlmConnectionDetails.CopyConnectionDetails(connectionDetails);
       
         // The auto-login flag given here is what HandleDisconnectionOfExecutionSession later
         // reads as AutoLogonEnabled to decide whether to reconnect.
         SessionsManager.Initialize(hostUserName, autoLoginEnabled);
      }

      #region IExecutionManager methods (start, stop, etc.)
      public void Start()
      {
         // Each public entry point (Start, Stop, OnSessionChange) applies the globalization
         // settings before doing anything else.
         GlobalizationUtilities.SetGlobalizationSettings();

         // Runs before polling, and swallows its own errors, so polling starts even when the
         // reboot check fails.
         CheckIfAfterRequestedReboot();
         StartPoll();
      }

      public void Stop()
      {
         GlobalizationUtilities.SetGlobalizationSettings();

         StopPoll();
      }

      /// <summary>
      /// Only connect and disconnect reasons are acted on, and only for a session that runs a test
      /// execution task; every other reason passes through with no effect.
      /// </summary>
      public void OnSessionChange(SessionChangeDescription changeDescription)
      {
         GlobalizationUtilities.SetGlobalizationSettings();

         LoggerProvider.Logger.ActivityNameForCurrentThread = ("Session Reconnect");

         ITask executedTask;

         if (IsSessionDisconnection(changeDescription))
         {
            if(ExecutingTask(out executedTask, changeDescription.SessionId))
            {
               HandleDisconnectionOfExecutionSession(executedTask);
            }
         }
         else if (IsSessionConnection(changeDescription))
         {
            if(ExecutingTask(out executedTask, changeDescription.SessionId))
            {
               // A reconnection only reports progress; nothing else is done for the task.
               SendSessionChangeProgress(executedTask.TaskId, AgentMessages.ConnectedToExecutionSession);
            }
         }
      }


      #endregion // End of IExecutionManager methods.

      #region Handling new AgentExecutionItem and polling

      /// <summary>
      /// Each non-null task gets its own processor, subscribed before ProcessTask so a finish
      /// raised during processing is still handled.
      /// </summary>
      private void OnExecutionItemAdded(ITask newTask)
      {
         if (newTask != null)
         {
            Trace.TraceInformation("New execution item was found. Processing it...");
            TaskProcessor runningFlowTask = new TaskProcessor();
            runningFlowTask.TaskFinished += OnTaskFinished;
            runningFlowTask.ProcessTask(newTask);
         }
         else
         {
            Trace.TraceWarning("No execution item was found in repository.");
         }
      }

      /// <summary>
      /// Only a TaskProcessor sender is unsubscribed and disposed; events from any other sender are
      /// ignored.
      /// </summary>
      private void OnTaskFinished(object sender, TaskFinishedEventArgs e)
      {
         if (sender is TaskProcessor)
         {
            ((TaskProcessor)sender).TaskFinished -= OnTaskFinished;
            ((TaskProcessor)sender).Dispose();
         }
      }

      /// <summary>
      /// Use if the polling stopped due to any exception.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void OnGetTaskExecuteError(object sender, ErrorEventArgs e)
      {
         // Only the error message is traced; RestartPolling then schedules a new poll.
         Trace.TraceError(string.Format("Task getter has failed: {0}", e.Error.Message));
         RestartPolling();
      }

      #endregion Handling new AgentExecutionItem and polling

      /// <summary>
      /// When no connection details are set, AppContext.Current is left unchanged.
      /// </summary>
      private void RestProxy_OnAppContextRequired()
      {
         if (ActivityExtensionsMethods.AlmConnectionDetails != null)
         {
            AppContext.Current = ActivityExtensionsMethods.AgentAppContext;
         }
      }

      /// <summary>
      /// Checks if the given session is running one of the host's current executions
      /// </summary>
      /// <param name="executedTask">if current session is running one of the host's executions, holds the matching task data</param>
      /// <param name="sessionId">the session id to check if running one of the host's executions</param>
      /// <returns>true if session id is executing a task, else false</returns>
      private bool ExecutingTask(out ITask executedTask, int sessionId)
      {
         foreach (ITask task in _taskManager.Tasks)
         {
            // Only test execution tasks are tied to a session. The first task whose session
            // id matches is returned.
            if (task.ExecutionItem.Type == ExecutionItemType.hpalmtestexecution
               && task.ExecutionSessionId == sessionId)
            {
               executedTask = task;
               return true;
            }
         }

         // The out parameter must be assigned on the no-match path too, hence null with false.
         executedTask = null;
         return false;
      }

      private void SendSessionChangeProgress(int taskId, string sessionChangeDescription)
      {
         // The session change is reported as Running progress, with the given message as its text.
         var sessionConnectProgressInfo = new ExecutionAgentAPI.ProgressInfo.TestExecutionItemProgressInfo(ProgressStatus.Running, sessionChangeDescription);
         if (sessionConnectProgressInfo != null)
         {
            IMessageSender messageSender = ActivityExtensionsMethods.GetMessageSender();
            messageSender.Send(new ExecutionItemProgressMessage(taskId, sessionConnectProgressInfo));
         }
      }

      private void HandleDisconnectionOfExecutionSession(ITask executedTask)
      {
         // Disconnects caused by the agent's own auto-login are ignored and send no message.
         if (WindowsLoginInitiator.PerformingAutoLogin)
         {
            Trace.WriteLine("Auto login is in action, ignoring session disconnection event");
         }
         else if (SessionsManager.AutoLogonEnabled)
         {
            SendSessionChangeProgress(executedTask.TaskId, AgentMessages.ReconnectingADisconnectedExecutionSession);
            // The reconnect announcement is sent first, then the reconnect is attempted on the
            // task's own session id.
            SessionReconnectWorker.WaitAndReconnect(executedTask.ExecutionSessionId);
         }
         else
         {
            SendSessionChangeProgress(executedTask.TaskId, AgentMessages.ExecutionSessionDisconnected);
         }
      }

      /// <summary>
      /// Remote and console connects count alike.
      /// </summary>
      private static bool IsSessionConnection(SessionChangeDescription sessionChangeDescription)
      {
         return sessionChangeDescription.Reason == SessionChangeReason.RemoteConnect
             || sessionChangeDescription.Reason == SessionChangeReason.ConsoleConnect;
      }

      /// <summary>
      /// Remote and console disconnects count alike; a logoff is neither.
      /// </summary>
      private static bool IsSessionDisconnection(SessionChangeDescription changeDescription)
      {
         return changeDescription.Reason == SessionChangeReason.RemoteDisconnect
             || changeDescription.Reason == SessionChangeReason.ConsoleDisconnect;
      }

      #region Handling Host reboot

      private static void CheckIfAfterRequestedReboot()
      {
         Trace.TraceInformation("Checking if a reboot task was invoked");

         try
         {
            MaintenanceExecutionItemProgressInfo progressInfo;
            // Returns EmptyExecutionItemId when no reboot task is pending; progressInfo may then
            // or otherwise be null.
            int taskId = HostRebootExecuter.GetTaskIdIfAfterReboot(out progressInfo);
            if (taskId != ExecutionAgentAPI.Constants.EmptyExecutionItemId)
            {
               Trace.TraceInformation("Reboot host has finished succefully");

               IMessageSender messageSender = ActivityExtensionsMethods.GetMessageSender();

               if (progressInfo != null)
               {
                  messageSender.Send(new ExecutionItemProgressMessage(taskId, progressInfo));
               }

               // The finished message is sent whether or not progress info was available.
               messageSender.Send(new ExecutionItemFinishedMessage(taskId));
            }
         }
         catch (Exception ex)
         {
            // Logged without rethrowing, so Start continues to StartPoll.
            Trace.TraceError("Error in after-reboot checking and handling - {0}", ex);
         }
      }

      #endregion Handling Host reboot

      /// <summary>
      /// Replaces _taskGetter under the lock with a new activity that has its ExecuteError handler
      /// attached, refusing with an exception while the current one is still Executing; a getter in
      /// any other state is simply replaced.
      /// </summary>
      private Activity CreateTaskGetterActivity()
      {
         string fatalErrorDescription;
         bool lockTaken = false;
         try
         {
            // With the ref lockTaken form, lockTaken is true only if the lock was acquired, so the
            // finally block never exits a lock it does not hold.
            Monitor.Enter(createTaskGetterActivityLocker, ref lockTaken);

            Trace.WriteLine("Creating AsyncGetTaskActivity");

            if (_taskGetter != null && _taskGetter.State == ActivityState.Executing)
            {
               fatalErrorDescription = "Cannot create a new AsyncGetTaskActivity, current activitiy is still running.";
               Trace.TraceError(fatalErrorDescription);
               // The exception propagates out of StartPoll, so no new activity is executed.
               throw new Exception(fatalErrorDescription);
            }

            _taskGetter = new AsyncGetTaskActivity();
            _taskGetter.ExecuteError += OnGetTaskExecuteError;
            return _taskGetter;
         }
         finally
         {
            // ensure that the lock is released.
            if (lockTaken)
               Monitor.Exit(createTaskGetterActivityLocker);
         }
      }

      private void StartPoll()
      {
         // Dereferences AlmConnectionDetails, which the parameterized constructor sets, so it
         // needs connection details before polling starts.
         Trace.TraceInformation("Starting polling on {0}{1}Domain: {2}",
                                ActivityExtensionsMethods.AlmConnectionDetails.AlmUri,
                                Environment.NewLine,
                                ActivityExtensionsMethods.AlmConnectionDetails.DomainName);

         Activity taskGetter = CreateTaskGetterActivity();
         // Execution starts outside the lock, after the new activity is stored in _taskGetter.
         taskGetter.Execute();
      }

      private void RestartPolling()
      {
        Trace.TraceInformation("Restarting polling in 30 seconds...");

        // 30 * 1000 gives 30000 ms, the 30-second delay announced above.
        var restartTimer = new System.Timers.Timer(30 * 1000/*30 seconds*/);
        restartTimer.AutoReset = false; //do not restart the timer automatically.
        restartTimer.Elapsed += new ElapsedEventHandler(RestartTimerElapsed);
        // Elapsed fires once, on a thread-pool thread, since no synchronizing object is set.
        restartTimer.Enabled = true;//start
      }  

      private void RestartTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
      {
        // StartPoll throws if the previous getter is still Executing, and here that exception is
        // raised inside the timer callback.
        StartPoll();
      }

      private void StopPoll()
      {
         Trace.TraceInformation("Stopping polling");

         // _taskGetter is null before the first StartPoll; only the latest getter is cancelled.
         if (_taskGetter != null)
         {
            _taskGetter.Cancel();
         }
      }

      /// <summary>
      /// Standard dispose pattern; suppressing finalization is harmless even though no finalizer is
      /// declared here.
      /// </summary>
      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      protected virtual void Dispose(bool disposing)
      {
         // The _disposed flag makes repeat calls do nothing.
         if (!_disposed)
         {
            if (disposing)
            {
               if (_taskManager != null)
               {
                  // Unsubscribing stops new tasks from starting processors after disposal.
                  _taskManager.TaskAdded -= OnExecutionItemAdded;
                  _taskManager = null;
               }

               // Clears the message sender shared through ActivityExtensionsMethods, and does so
               // only on the disposing path.
               ActivityExtensionsMethods.GetMessageSender().Clear();
            }

            _disposed = true;
         }
      }
   }
}
