/*
 * Queues outgoing messages for the server reporter and delivers them in order, either right after
 * each Send on a background activity or every 30 seconds from a repeating timer. Both paths drain
 * through SendMessages under one lock, so only one drain runs at a time. A drain stops at the
 * first message that fails with a communication error, leaving it and every later message queued
 * for the next attempt; a message that fails for any other reason is removed as if sent. Expired
 * messages are pruned after each non-empty drain, and Dispose drops whatever is still queued.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Net;
    using System.Timers;
    using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
    using IXVEVO.ALM.Lab.Agent.ExecutionManager.Activities;
    using IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations;
    using IXVEVO.PC.Activation.Activities;
    using IXVEVO.PC.BL.RemoteExceptions;
    using IXVEVO.PC.Common.Exceptions;
    using IXVEVO.PC.Security.SSO;
    using AppContext = IXVEVO.PC.Security.SSO.AppContext;

    public class MessageSender : IMessageSender, IDisposable
    {
        /// <summary>
        /// Milliseconds between timer retries: 30000 ms = 30 s.
        /// </summary>
        private const int WAIT_BEFORE_RESEND = 30000;
        
        private ISSEHostReporter _reporter;
        private MessageQueue _messageQueue;
        private Timer _timer;
        private bool _disposed;

        private object _sendMessagesLock = new object();
        private object _disposeLock = new object();

        public MessageSender()
        {
            _reporter = ActivityExtensionsMethods.GetHostOperations();

            _messageQueue = new MessageQueue();
            InitializeTimer();
        }

        private void InitializeTimer()
        {
            _timer = new Timer(WAIT_BEFORE_RESEND);
            _timer.Elapsed += OnTimerElapsed;
            // Repeats every interval until Dispose stops it, so queued messages are retried even
            // when no new Send arrives.
            _timer.AutoReset = true;
            _timer.Start();
        }

        public void Send(Message message)
        {
            _messageQueue.Enqueue(message);
            SendMessagesAsync();
        }

        /// <summary>
        /// Takes the send lock so the queue is not emptied in the middle of a drain.
        /// </summary>
        public void Clear()
        {
            lock (_sendMessagesLock)
            {
                _messageQueue.Clear();
            }
        }

        private void SendMessagesAsync()
        {
            // Runs SendMessages off the caller's thread; its exceptions are only traced by
            // OnSendMessagesAsyncError.
            AsyncActionActivity activity = new AsyncActionActivity("SendMessages", SendMessages);
            activity.ExecuteError += OnSendMessagesAsyncError;
            
            activity.Execute();
        }

        private void SendMessages()
        {
            lock (_sendMessagesLock)
            {
                if (!_messageQueue.IsEmpty)
                {
                    LoggerProvider.Logger.ActivityNameForCurrentThread = "Messaging";

                    WriteDebugInfo("Sending messages");

                    // Iterates a copy so that the real queue loses its head only after that
                    // message was sent. Example: with A, B and C queued, A succeeds and B hits a
                    // communication error; A is dequeued, while B and C stay and are retried 30 s
                    // later, still in that order.
                    Queue<Message> messageQueueCopy = _messageQueue.QueueCopy;
                    while (messageQueueCopy.Count > 0)
                    {
                        Message message = messageQueueCopy.Dequeue();

                        if (!SendMessage(message))
                        {
                            break;
                        }

                        //message was sent successfully - remove from queue
                        _messageQueue.Dequeue();                        
                    }

                    WriteDebugInfo("Finished sending messages");

                    // Runs after every non-empty drain, including one that stopped early.
                    _messageQueue.RemoveExpiredMessages();
                }
                else
                {
                    WriteDebugInfo("Tried to send messages but message queue is empty");
                }
            }
        }

        /// <summary>
        /// Returns false only for a communication error. A failure of any other kind returns true,
        /// so the caller dequeues and discards that message.
        /// </summary>
        private bool SendMessage(Message message)
        {
            UpdateAppContext();
            Exception exception;
            bool success = message.Send(_reporter, out exception);
            
            if (!success && IsCommunicationError(exception))
            {
                WriteDebugInfo(string.Format("Failed to send '{0}'", message));
                return false;                
            }

            WriteDebugInfo(string.Format("'{0}' sent successfully", message));
            return true;
        }

        /// <summary>
        /// Timer callback on a thread-pool thread; exceptions are traced here because nothing else
        /// catches them.
        /// </summary>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                LoggerProvider.Logger.ActivityNameForCurrentThread = "Messaging";
                SendMessages();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error on SendMessages - {0}", ex);
            }
        }

        private void OnSendMessagesAsyncError(object sender, ErrorEventArgs e)
        {
            Trace.TraceError("Error on SendMessages - {0}", e.Error);
        }

        /// <summary>
        /// True when the exception, or any exception in its InnerException chain, is a
        /// ServerUnavailableException or a PCRemoteException with a gateway-timeout or
        /// service-unavailable status. For a PCRemoteException wrapping a WebException, the message
        /// text is also searched for the enum names; for example,
        /// HttpStatusCode.GatewayTimeout.ToString() gives "GatewayTimeout".
        /// </summary>
        private bool IsCommunicationError(Exception error)
        {
            if (error is ServerUnavailableException)
            {
                return true;
            }

            if (error is PCRemoteException && ((PCRemoteException)error).StatusCode == HttpStatusCode.GatewayTimeout)
            {
                return true;
            }

            if (error is PCRemoteException && error.InnerException is WebException && error.Message.Contains(HttpStatusCode.GatewayTimeout.ToString()))
            {
                return true;
            }

            if (error is PCRemoteException && ((PCRemoteException)error).StatusCode == HttpStatusCode.ServiceUnavailable)
            {
                return true;
            }

            if (error is PCRemoteException && error.InnerException is WebException && error.Message.Contains(HttpStatusCode.ServiceUnavailable.ToString()))
            {
                return true;
            }

            // recursively look for communication error in inner exceptions
            return error.InnerException != null && IsCommunicationError(error.InnerException);

            // in case we got communication exception, the messages remain in the queue
            // and will be resent after 30 seconds
            // because if those errors occur, it is better to hold the messages and not
            // discard them
        }

        internal static void WriteDebugInfo(string s)
        {
            Trace.WriteLine(string.Format("[Messaging] {0}", s));
        }

        /// <summary>
        /// Called before each send. It sets the agent's app context only when none is current and
        /// leaves an existing one untouched.
        /// </summary>
        private void UpdateAppContext()
        {
            if (AppContext.Current == null)
            {
                Trace.WriteLine("The Current App Context is not defined, overriding the current context with the given context");
                AppContext.Current = ActivityExtensionsMethods.AgentAppContext;
            }
        }

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Guarded by _disposeLock and _disposed, so repeated calls do nothing. Unsent messages are
        /// discarded and the timer is stopped; the fields are nulled even when disposing is false.
        /// </summary>
        private void Dispose(bool disposing)
        {
            lock (_disposeLock)
            {
                if (!_disposed)
                {
                    if (disposing)
                    {
                        if (_messageQueue != null)
                        {
                            _messageQueue.Clear();
                        }

                        if (_timer != null)
                        {
                            _timer.Stop();
                            _timer.Dispose();
                        }
                    }
                    _messageQueue = null;
                    _timer = null;

                    _disposed = true;
                }
            }
        }
        #endregion
    }
}
