using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// If the LTCollator was told to stop before the operation can complete
    /// </summary>
    [Serializable]
    public class CollateOperationCanceledException : PCException
    {
        /// <summary>
        /// Creates a new empty <see cref="CollateOperationCanceledException" /> instance.
        /// </summary>
        public CollateOperationCanceledException() { }

        /// <summary>
        /// Creates a new <see cref="CollateOperationCanceledException" /> instance.
        /// </summary>
        /// <param name="message">
        /// The error message that explains the reason for the exception. </param>
        public CollateOperationCanceledException(string message) : base(message) { }

        /// <summary>
        /// Creates a new <see cref="CollateOperationCanceledException" /> instance.
        /// </summary>        
        /// <param name="message">
        /// The error message that explains the reason for the exception. </param>
        /// <param name="inner">
        /// The exception that is the cause of the current exception. If the <paramref name="inner" />
        /// parameter is not a null reference, the current exception is raised in
        /// a catch block that handles the inner exception. </param>
        public CollateOperationCanceledException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Creates a new <see cref="CollateOperationCanceledException" /> instance.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo"/>  object that holds the
        /// serialized object data about the exception being thrown.</param>
        /// <param name="context">
        /// The <see cref="StreamingContext" /> object that contains contextual
        /// information about the source or destination.</param>
        protected CollateOperationCanceledException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }

    /// <summary>
    /// Generic exception for LoadTesting 
    /// </summary>
    [Serializable]
    public class LoadTestException : PCServiceException
    {
        /// <summary>
        /// Creates a new empty <see cref="LoadTestException" /> instance.
        /// </summary>
        public LoadTestException() { }

        /// <summary>
        /// Creates a new <see cref="LoadTestException" /> instance.
        /// </summary>
        /// <param name="message">
        /// The error message that explains the reason for the exception. </param>
        public LoadTestException(string message) : base(message) { }

        /// <summary>
        /// Creates a new <see cref="LoadTestException" /> instance.
        /// </summary>        
        /// <param name="message">
        /// The error message that explains the reason for the exception. </param>
        /// <param name="inner">
        /// The exception that is the cause of the current exception. If the <paramref name="inner" />
        /// parameter is not a null reference, the current exception is raised in
        /// a catch block that handles the inner exception. </param>
        public LoadTestException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Creates a new <see cref="LoadTestException" /> instance.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo"/>  object that holds the
        /// serialized object data about the exception being thrown.</param>
        /// <param name="context">
        /// The <see cref="StreamingContext" /> object that contains contextual
        /// information about the source or destination.</param>
        protected LoadTestException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }

    /// <summary>
    /// Cannot collate the result
    /// </summary>
    [Serializable]
    public class CollateResultException : LoadTestException
    {
        /// <summary>
        /// Creates a new empty <see cref="CollateResultException" /> instance.
        /// </summary>
        public CollateResultException() { }

        /// <summary>
        /// Creates a new <see cref="CollateResultException" /> instance.
        /// </summary>
        /// <param name="message">
        /// The error message that explains the reason for the exception. </param>
        public CollateResultException(string message) : base(message) { }

        /// <summary>
        /// Creates a new <see cref="CollateResultException" /> instance.
        /// </summary>        
        /// <param name="message">
        /// The error message that explains the reason for the exception. </param>
        /// <param name="inner">
        /// The exception that is the cause of the current exception. If the <paramref name="inner" />
        /// parameter is not a null reference, the current exception is raised in
        /// a catch block that handles the inner exception. </param>
        public CollateResultException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Creates a new <see cref="CollateResultException" /> instance.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo"/>  object that holds the
        /// serialized object data about the exception being thrown.</param>
        /// <param name="context">
        /// The <see cref="StreamingContext" /> object that contains contextual
        /// information about the source or destination.</param>
        protected CollateResultException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }

    /// <summary>
    /// Cannot collate the result
    /// </summary>
    [Serializable]
    public class CollateTimeoutException : CollateResultException
    {
        /// <summary>
        /// Creates a new empty <see cref="CollateTimeoutException" /> instance.
        /// </summary>
        public CollateTimeoutException() { }

        /// <summary>
        /// Creates a new <see cref="CollateTimeoutException" /> instance.
        /// </summary>
        /// <param name="message">
        /// The error message that explains the reason for the exception. </param>
        /// <param name="timeOutInSeconds">The timeout that is used to check the running state of the host</param>
        public CollateTimeoutException(string message, int timeOutInSeconds) : base(message) 
        {
            // Exception.Data.Add throws ArgumentException if the "TimeOut" key is already present,
            // so this constructor adds the key once. The value is stored as text, so 30 seconds is
            // kept as "30", and readers must parse it back to a number. The constructor that takes
            // an inner exception records no timeout at all.
            Data.Add("TimeOut", timeOutInSeconds.ToString());
        }

        /// <summary>
        /// Creates a new <see cref="CollateTimeoutException" /> instance.
        /// </summary>        
        /// <param name="message">
        /// The error message that explains the reason for the exception. </param>
        /// <param name="inner">
        /// The exception that is the cause of the current exception. If the <paramref name="inner" />
        /// parameter is not a null reference, the current exception is raised in
        /// a catch block that handles the inner exception. </param>
        public CollateTimeoutException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Creates a new <see cref="CollateTimeoutException" /> instance.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo"/>  object that holds the
        /// serialized object data about the exception being thrown.</param>
        /// <param name="context">
        /// The <see cref="StreamingContext" /> object that contains contextual
        /// information about the source or destination.</param>
        protected CollateTimeoutException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }


    /// <summary>
    /// Cannot delete collate result
    /// </summary>
    [Serializable]
    public class DeleteResultException : LoadTestException
    {
        /// <summary>
        /// Creates a new empty <see cref="DeleteResultException" /> instance.
        /// </summary>
        public DeleteResultException() { }

        /// <summary>
        /// Creates a new <see cref="DeleteResultException" /> instance.
        /// </summary>
        /// <param name="message">
        /// The error message that explains the reason for the exception. </param>
        public DeleteResultException(string message) : base(message) { }

        /// <summary>
        /// Creates a new <see cref="DeleteResultException" /> instance.
        /// </summary>        
        /// <param name="message">
        /// The error message that explains the reason for the exception. </param>
        /// <param name="inner">
        /// The exception that is the cause of the current exception. If the <paramref name="inner" />
        /// parameter is not a null reference, the current exception is raised in
        /// a catch block that handles the inner exception. </param>
        public DeleteResultException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Creates a new <see cref="DeleteResultException" /> instance.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo"/>  object that holds the
        /// serialized object data about the exception being thrown.</param>
        /// <param name="context">
        /// The <see cref="StreamingContext" /> object that contains contextual
        /// information about the source or destination.</param>
        protected DeleteResultException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }

    #region ResultCollate Exceptions 

    /// <summary>
    /// PCRunId AssociatedGroups doesnt have Controller info when Collation Process Started
    /// </summary>
    [Serializable]
    public class MissingCollatorInformationException : PCException
    {
        /// <summary>
        /// Only the int constructor sets this field, so every other constructor leaves PcRunId at
        /// 0.
        /// </summary>
        private int _pcRunId = 0;

        /// <summary>
        /// Creates a new empty <see cref="MissingCollatorInformationException" /> instance.
        /// </summary>
        public MissingCollatorInformationException() { }

        /// <summary>
        /// Creates a new empty <see cref="MissingCollatorInformationException" /> instance.
        /// </summary>
        public MissingCollatorInformationException(int pcRunId) {
            // No message is passed on here, so the run id is the only detail this constructor
            // records.
            _pcRunId = pcRunId;
        }
        
        /// <summary>
        /// Creates a new <see cref="MissingCollatorInformationException" /> instance.
        /// </summary>
        /// <param name="message">
        /// The error message that explains the reason for the exception. </param>
        public MissingCollatorInformationException(string message) : base(message) { }

        /// <summary>
        /// Creates a new <see cref="MissingCollatorInformationException" /> instance.
        /// </summary>        
        /// <param name="message">
        /// The error message that explains the reason for the exception. </param>
        /// <param name="inner">
        /// The exception that is the cause of the current exception. If the <paramref name="inner" />
        /// parameter is not a null reference, the current exception is raised in
        /// a catch block that handles the inner exception. </param>
        public MissingCollatorInformationException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// Creates a new <see cref="MissingCollatorInformationException" /> instance.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo"/>  object that holds the
        /// serialized object data about the exception being thrown.</param>
        /// <param name="context">
        /// The <see cref="StreamingContext" /> object that contains contextual
        /// information about the source or destination.</param>
        protected MissingCollatorInformationException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// PC Run Id 
        /// </summary>
        public int PcRunId
        {
            // A value of 0 means either that no run id was given or that the run id really is 0.
            get { return _pcRunId; }
        }
    }

    /// <summary>
    /// Cannot find controller associated to the selected reservation
    /// </summary>
    [Serializable]
    public class MissingControllerInReservationException : LoadTestException
    {
        /// <summary>
        /// Creates a new  <see cref="MissingControllerInReservationException" /> instance.
        /// </summary>
        /// <param name="hostID"></param>
        public MissingControllerInReservationException(int hostID)
        {
            // The host id is kept in Data rather than in a field, so it goes wherever the
            // exception's Data goes and can be read under the "HostID" key.
            HostID = hostID;
        }
        /// <summary>
        /// Creates a new  <see cref="MissingControllerInReservationException" /> instance.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="hostID"></param>
        public MissingControllerInReservationException(int hostID, string message) : base(message)
        {
            HostID = hostID;
        }
        /// <summary>
        /// Creates a new  <see cref="MissingControllerInReservationException" /> instance.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        /// <param name="hostID"></param>
        public MissingControllerInReservationException(int hostID, string message, Exception inner) : base(message, inner)
        {
            HostID = hostID;
        }
        /// <summary>
        /// Creates a new <see cref="MissingControllerInReservationException" /> instance.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo"/>  object that holds the
        /// serialized object data about the exception being thrown.</param>
        /// <param name="context">
        /// The <see cref="StreamingContext" /> object that contains contextual
        /// information about the source or destination.</param>
        protected MissingControllerInReservationException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// Host ID associated to the missing Controller 
        /// </summary>
        public int HostID 
        { 
            get
            {
                // A missing "HostID" entry reads as null, and Convert.ToInt32 turns null into 0.
                // This getter therefore never throws for an absent id, but an unset id cannot be
                // told apart from host 0. The conversion also accepts the value if it is held as a
                // numeric string rather than a boxed int.
                return Convert.ToInt32(Data["HostID"]);    

            }
            set 
            { 
                // The indexer replaces an existing entry instead of throwing as Data.Add does, so
                // the id can be assigned more than once.
                Data["HostID"] = value; 
            } 
        }

    }

    /// <summary>
    /// Cannot find Load Generators associated to the selected reservation
    /// </summary>
    [Serializable]
    public class MissingLGSInReservationException : LoadTestException
    {
        /// <summary>
        /// Creates a new  <see cref="MissingLGSInReservationException" /> instance.
        /// </summary>
        /// <param name="hostIds"></param>
        public MissingLGSInReservationException(System.Collections.Generic.IList<int> hostIds)
        {
            // A null list is accepted and stored, and HostIds then returns null.
            HostIds = hostIds;
        }
        /// <summary>
        /// Creates a new  <see cref="MissingLGSInReservationException" /> instance.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="hostIds"></param>
        public MissingLGSInReservationException(System.Collections.Generic.IList<int> hostIds,  string message) : base(message) 
        {
            HostIds = hostIds;
        }
        /// <summary>
        /// Creates a new  <see cref="MissingLGSInReservationException" /> instance.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        /// <param name="hostIds"></param>
        public MissingLGSInReservationException(System.Collections.Generic.IList<int> hostIds, string message, Exception inner) : base(message, inner) 
        {
            HostIds = hostIds;
        }
        /// <summary>
        /// Creates a new <see cref="MissingLGSInReservationException" /> instance.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo"/>  object that holds the
        /// serialized object data about the exception being thrown.</param>
        /// <param name="context">
        /// The <see cref="StreamingContext" /> object that contains contextual
        /// information about the source or destination.</param>
        protected MissingLGSInReservationException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// Host IDs associated to the missing LGS 
        /// </summary>
        public System.Collections.Generic.IList<int> HostIds 
        { 
            get
            {
                // The "as" cast gives null both when no list was stored and when the stored value
                // is not an IList<int>, so callers must handle null.
                return Data["hostIds"] as System.Collections.Generic.IList<int>;
            }
            set 
            { 
                // The key "hostIds" is compared exactly, case included, so it is separate from the
                // "HostID" key used by the controller exception. Code that reads Data directly
                // must use this spelling. The list is stored by reference, so later changes the
                // caller makes to it appear here.
                Data["hostIds"] = value; 
            } 
        }

        /// <summary>
        /// The delegate is static, so one instance is shared by every HostIdsStr call instead of a
        /// new one being allocated on each read.
        /// </summary>
        private static Converter<int, string> toStr = (i) => { return i.ToString(); };

        /// <summary>
        /// String of Host ids associated to the missing LGS 
        /// </summary>
        public string HostIdsStr
        {
            get
            {
                // A null list gives an empty string, and an empty list also gives an empty string
                // from string.Join, so both cases look alike to the caller.
                if (HostIds == null)
                    return string.Empty;

                // The ids are copied into a List<int> because ConvertAll belongs to List<T>, not
                // IList<T>. The copy also fixes the order and contents at the moment of reading.
                // For example, ids 3, 7 and 12 give "3, 7, 12".
                return string.Join(", ", new System.Collections.Generic.List<int>(HostIds).ConvertAll<string>(toStr).ToArray());

            }
           
        }
               
    }


    #endregion
}
