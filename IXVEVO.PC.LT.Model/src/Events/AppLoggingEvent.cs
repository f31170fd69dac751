/*
 * Carries an application log entry for a run as a serializable LTEvent. It holds the PC and QC run
 * ids, the operation, a message and a log code, all fixed at construction and exposed read-only.
 * The three constructors fill the same fields: one takes the message from an exception, and one
 * can also replace the inherited machine name.
 */
using System;

namespace IXVEVO.PC.LT.Model.Events
{
    [Serializable]
    public class AppLoggingEvent : LTEvent
    {
        readonly private string _innerMessage;
        readonly private AppLogEventCode _code;
        readonly private int _qcRunId;

        public AppLoggingEvent(int pcRunId, int qcRunID, Operation operation, string message, AppLogEventCode code)
            : base(pcRunId, operation)
        {
            _innerMessage = message;
            _qcRunId = qcRunID;
            _code = code;
        }

        /// <summary>
        /// Keeps only exception.Message, not the exception object itself; a null exception throws
        /// NullReferenceException here.
        /// </summary>
        public AppLoggingEvent(int pcRunId, int qcRunID, Operation operation, System.Exception exception, AppLogEventCode code)
            : base(pcRunId, operation)
        {
            _innerMessage = exception.Message;
            _code = code;
            _qcRunId = qcRunID;
        }

        public AppLoggingEvent(string machineName, int pcRunId, int qcRunID, Operation operation, string message, AppLogEventCode code)
            : base(pcRunId, operation)
        {
            _innerMessage = message;
            _code = code;
            _qcRunId = qcRunID;

            // A null or empty name leaves _machineName as the base constructor set it.
            if (!string.IsNullOrEmpty(machineName))
            {
                _machineName = machineName;
            }
        }

        public string InnerMessage
        {
            get { return _innerMessage; }
        }

        public AppLogEventCode Code
        {
            get { return _code; }
        }

        public int QCRunID
        {
            get { return _qcRunId; }
        }

        public override string ToString()
        {
            return String.Format("{0} QCRunID={1} innerMessage={2}", base.ToString(), _qcRunId, _innerMessage);
        }

    }
}
