using IXVEVO.PC.Host.Management.Core.Impl;
using System;

namespace IXVEVO.PC.Host.Management.Core.Model
{
    /// <summary>
    /// Defines a check
    /// </summary>
    [Serializable]
    public abstract class BaseCheck
    {
        #region Props

        /// <summary>
        /// Gets or sets the category
        /// </summary>
        /// <see cref="IXVEVO.PC.Host.Management.Core.Model.CheckCategory"/>
        public CheckCategory Category { get; set; }

        /// <summary>
        /// Returns the string representation of <see cref="Category"/>
        /// </summary>
        public string CategoryString
        {
            // Any category not listed, including values added to CheckCategory later, shows the
            // Custom text.
            get
            {
                switch (Category)
                {
                    case CheckCategory.Software:
                        return Resources.Strings.Software;
                    case CheckCategory.Configuration:
                        return Resources.Strings.Configuration;
                    case CheckCategory.Installation:
                        return Resources.Strings.Installation;
                    case CheckCategory.Hardware:
                        return Resources.Strings.Hardware;
                    case CheckCategory.Performance:
                        return Resources.Strings.Performance;
                    case CheckCategory.NetworkOut:
                        return Resources.Strings.NetworkOut;
                    case CheckCategory.NetworkIn:
                        return Resources.Strings.NetworkIn;
                    default:
                        return Resources.Strings.Custom;
                }
            }
        }

        /// <summary>
        /// Gets/sets the name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the item description
        /// </summary>
        public string Item { get; set; }

        /// <summary>
        /// Gets or sets the name of the machine running the check
        /// </summary>
        public string ExeMachineName { get; set; }

        /// <summary>
        /// Gets or sets the name of the tested machine
        /// </summary>
        public string TestedMachineName { get; set; }

        /// <summary>
        /// Gets or sets the type of the tested machine
        /// </summary>
        public MACHINE_TYPE MachineType { get; set; }

        /// <summary>
        /// Gets/sets the description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets/sets the expected result
        /// </summary>
        public string ExpectedResult { get; set; }

        /// <summary>
        /// Gets/sets the actual result
        /// </summary>
        public string ActualResult { get; set; }

        /// <summary>
        /// Gets or sets the status of the check
        /// </summary>
        /// <see cref="IXVEVO.PC.Host.Management.Core.Model.CheckStatus"/>
        public CheckStatus Status { get; set; }

        /// <summary>
        /// Returns the string representation of <see cref="Status"/>
        /// </summary>
        public string StatusString
        {
            // Unlisted statuses, including NotSet, show as an empty string.
            get
            {
                switch (Status)
                {
                    case CheckStatus.Passed:
                        return Resources.Strings.Passed;
                    case CheckStatus.Failed:
                        return Resources.Strings.Failed;
                    case CheckStatus.Warning:
                        return Resources.Strings.Warning;
                    case CheckStatus.Error:
                        return Resources.Strings.Error;
                    case CheckStatus.Disabled:
                        return Resources.Strings.Disabled;
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Gets/sets the error caused during check execution
        /// </summary>
        public Exception CheckError { get; set; }

        /// <summary>
        /// Gets/sets the time when the check was performed on the host machine
        /// </summary>
        public DateTime CheckDate { get; set; }

        /// <summary>
        /// The constructor sets this to false.
        /// </summary>
        public bool FailHostState { get; set; }

        public int ChecksSetId { get; set; }
        #endregion

        /// <summary>
        /// Performs the activity of the check. This should be overriden 
        /// by the concrete check implementations
        /// </summary>
        public abstract void Check();

        /// <summary>
        /// Calculates the status of the check.
        /// </summary>
        public abstract void CalculateStatus();

        /// <summary>
        /// Gets the category of the check. This should be overriden 
        /// by the concrete check implementations
        /// </summary>
        /// <returns>The category of the check</returns>
        /// <see cref="IXVEVO.PC.Host.Management.Core.Model.CheckCategory"/>
        public abstract CheckCategory GetCategory();

        /// <summary>
        /// Gets the result of the check. This should be overriden 
        /// by the concrete check implementations
        /// </summary>
        /// <returns>The result of the check</returns>
        public abstract object GetResult();

        /// <summary>
        /// A new check starts as NotSet and does not fail host state. CheckDate stays
        /// DateTime.MinValue and CheckError stays null until they are set. [Serializable] is not
        /// inherited, so each concrete check needs its own attribute to be serialized.
        /// </summary>
        protected BaseCheck()
        {
            FailHostState = false;
            Status = CheckStatus.NotSet;
        }
    }
}
