using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace IXVEVO.PC.SystemHealth.Core
{
    /// <summary>
    /// The trial command class.
    /// </summary>
    public class TrialCommand
    {
        /// <summary>
        /// No code calls this constructor directly; it is reached only through reflection.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This is used in reflection.")]
        public TrialCommand(string className, int taskId, IDictionary<string, string> parameters)
        {
            ClassName = className;
            TaskId = taskId;
            // Copying the parameters means later changes to the caller's dictionary do not reach
            // this command; a null dictionary throws here.
            Params = new Dictionary<string, string>(parameters);
        }

        /// <summary>
        /// Gets the name of the class.
        /// </summary>
        /// <value>
        /// The name of the class.
        /// </value>
        public string ClassName { get; private set; }

        /// <summary>
        /// Gets the task id.
        /// </summary>
        /// <value>
        /// The task id.
        /// </value>
        public int TaskId { get; private set; }
        
        /// <summary>
        /// Gets the params.
        /// </summary>
        /// <value>
        /// The params.
        /// </value>
        public Dictionary<string, string> Params { get; private set; }
    }
}
