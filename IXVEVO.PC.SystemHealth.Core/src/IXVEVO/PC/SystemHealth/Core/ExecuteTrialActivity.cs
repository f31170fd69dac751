using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.PC.SystemHealth.Core
{
    /// <summary>
    /// Performs a trial operation by creating the trial instance named by the command and running it
    /// </summary>
    public class ExecuteTrialActivity : AsyncActivity
    {
        /// <summary>
        /// The command for the trial to execute
        /// </summary>
        private readonly ICommand _command;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecuteTrialActivity"/> class.
        /// </summary>
        /// <param name="command">The command.</param>
        public ExecuteTrialActivity(ICommand command)
        {
            _command = command;
        }

        protected override void DoExecute()
        {
            var trialType = System.Type.GetType(_command.ClassName);
            // The named type must be assembly-qualified unless it lives in this assembly, and must
            // have a public constructor taking the command; otherwise GetType returns null or
            // CreateInstance throws.
            var trial = (ITrial)System.Activator.CreateInstance(trialType, new object[] { _command });
            // Run executes on the activity's own thread, so this call returns only when the trial
            // finishes or throws.
            trial.Run();
        }

        protected override void DoShutdown()
        { }
    }
}
