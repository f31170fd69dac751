/*
 * Describes one step of starting a run: a RunStartAction and RunStartSubAction pair with its
 * status, description and error strings, XML-serializable under the root StepProperties. Identity
 * is the action pair alone, so two steps with the same pair are equal whatever their status,
 * description or errors.
 */
#region Using Namespaces

using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

#endregion

namespace IXVEVO.PC.LT.Model
{
    [Serializable]
    [XmlRoot("StepProperties")]
    public class StepProperties
    {
        #region Fields

        private RunStartAction _action;
        private RunStartSubAction _subAction;
        private RunStartActionStatus _status;
        private string _description;
        private List<string> _errorStrings;

        #endregion

        #region Ctor

        /// <summary>
        /// Starts with an empty description and error list so ToString and ErrorStrings give no
        /// null for a new step; XmlSerializer also needs this parameterless form.
        /// </summary>
        public StepProperties()
        {
            _description = string.Empty;
            _errorStrings = new List<string>();
        }

        /// <summary>
        /// Chains to the parameterless constructor for those defaults, then marks the step
        /// NotStarted.
        /// </summary>
        public StepProperties(RunStartAction action, RunStartSubAction subAction)
            : this()
        {
            _action = action;
            _subAction = subAction;
            _status = RunStartActionStatus.NotStarted;
        }
        #endregion

        #region Operators
        /// <summary>
        /// Writes action, sub-action, status and description on four lines; ErrorStrings is left
        /// out.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("Action: " + _action.ToString());
            builder.Append(Environment.NewLine);
            builder.Append("SubAction: " + _subAction.ToString());
            builder.Append(Environment.NewLine);
            builder.Append("Status: " + _status.ToString());
            builder.Append(Environment.NewLine);
            builder.Append("Description: " + _description);

            return builder.ToString();
        }

        /// <summary>
        /// A null or non-StepProperties argument gives false; otherwise only Action and SubAction
        /// are compared.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (!(obj is StepProperties))
            {
                return false;
            }

            StepProperties step = obj as StepProperties;

            return this.Action == step.Action && this.SubAction == step.SubAction;
        }

        /// <summary>
        /// Hashes text built from the same two fields as Equals, e.g. "Action:InitRun
        /// SubAction:RegisterRun", so equal steps get equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return string.Format("Action:{0} SubAction:{1}", this.Action, this.SubAction).GetHashCode();
        } 
        
        #endregion

        #region Properties

        public RunStartAction Action
        {
            get { return _action; }
            set { _action = value; }
        }

        public RunStartSubAction SubAction
        {
            get { return _subAction; }
            set { _subAction = value; }
        }

        public RunStartActionStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public List<string> ErrorStrings
        {
            get { return _errorStrings; }
            set { _errorStrings = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        #endregion
    }
}
