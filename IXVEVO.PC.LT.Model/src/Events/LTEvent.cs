/*
 * Base event that carries a run id, an operation, a sub-operation, the originating machine name
 * and a diagnostic flag. Every constructor chains down to the parameterless one, which captures
 * the machine name first. The chained constructors then fill in their remaining fields. ToString
 * prints all of these values together with the runtime type name.
 */
using System;
using System.Xml.Serialization;
using IXVEVO.PC.Common;

namespace IXVEVO.PC.LT.Model.Events
{
    /// <summary>
    /// Base class for all event objects in the LT model. 
    /// </summary>
    [Serializable]
    public class LTEvent
    {
        #region Fields

        protected int _pcRunId;
        protected string _machineName;
        protected Operation _operation;
        protected SubOperation _subOperation;
        protected bool _mustArrive;

        #endregion Fields

        #region Ctors

        /// <summary>
        /// An empty static HostName counts as unset, the same as null, and falls back to
        /// Environment.MachineName. HostName must therefore be assigned before events are created
        /// for it to take effect.
        /// </summary>
        public LTEvent()
        {
            // Retrieve the actual name of this machine on the network
            if (String.IsNullOrEmpty(LTEvent.HostName))
            {
                _machineName = Environment.MachineName;
            }
            else
            {
                _machineName = LTEvent.HostName;
            }
        }


        public LTEvent(Operation operation) : this()
        {
            _operation = operation;
        }

        public LTEvent(int pcRunId) : this()
        {
            _pcRunId = pcRunId;
        }

        public LTEvent(int pcRunId, Operation operation) : this(pcRunId)
        {
            _operation = operation;
        }

        public LTEvent(int pcRunId, Operation operation, SubOperation subOperation) : this (pcRunId, operation)
        {
            _subOperation = subOperation;
        }

        #endregion Ctor

        #region Properties

        public int PCRunId
        {
            get { return _pcRunId; }
            set { _pcRunId = value; }
        }

        public string MachineName
        {
            get { return _machineName; }
            // Replaces the name captured at construction for this event only.
            set { _machineName = value; }
        }

        public Operation Operation
        {
            get { return _operation; }
            set { _operation = value; }
        }

        public SubOperation SubOperation
        {
            get { return _subOperation; }
            set { _subOperation = value; }
        }

        /// <summary>
        /// Nothing in this class assigns _mustArrive, so this stays false unless a derived class
        /// sets the field or overrides the property.
        /// </summary>
        public virtual bool MustArrive
        {
            get { return _mustArrive; }
        }

        private bool _inDiagnosticMode;
        private static string _hostName;

        public bool InDiagnosticMode
        {
            get { return _inDiagnosticMode; }
            set { _inDiagnosticMode = value; }
        }

        #endregion Properties

        #region Overriden Methods

        public override string ToString()
        {
            // Placeholder {6} holds GetType().Name, so derived events print their own type first.
            return String.Format("Type={6} PCRunId={0} Operation={1} SubOperation={2} machineName={3} MustArrive={4} inDiagnosticMode={5}",
                PCRunId,
                this.Operation,
                _subOperation,
                _machineName,
                _mustArrive,
                _inDiagnosticMode,
                this.GetType().Name);
        }

        #endregion Overriden Methods

        /// <summary>
        /// The static value is copied into each event when it is constructed, so changing it
        /// affects only events created afterwards.
        /// </summary>
        public static string HostName
        {
            get { return _hostName; }
            set { _hostName = value; }
        }
    }//LTEvent
}
