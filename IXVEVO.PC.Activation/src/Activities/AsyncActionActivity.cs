/*
 * Wraps either a parameterless action or a value-returning function as an activity built on
 * AsyncActivity. DoExecute calls whichever delegate the constructor stored, and for a function it
 * keeps the result so RetVal can return it afterwards. The shutdown and cancel overrides only log
 * and add no work of their own.
 */
using System;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Activation.Activities
{
    public class AsyncActionActivity : AsyncActivity
    {
        /// <summary>
        /// Set only by the action constructors. When it is null, DoExecute calls _function instead.
        /// </summary>
        private readonly Action _action;
        private readonly Func<object> _function;
        /// <summary>
        /// Holds the result of the last _function call. It stays null for activities built from an
        /// action, and before execution.
        /// </summary>
        private object _retVal;

        public AsyncActionActivity(string name, Action action) : base(name)
        {
            _action = action;
            
        }

        /// <summary>
        /// Supplies a fixed default name, so every instance built this way shares it.
        /// </summary>
        public AsyncActionActivity(Action action) : this("AsyncActionActivity", action)
        {            
        }

        /// <summary>
        /// The arguments are in the order function then name, the reverse of the action
        /// constructors.
        /// </summary>
        public AsyncActionActivity(Func<object> function, string name) : base(name)
        {
            _function = function;
        }

        #region members
        /// <summary>
        /// logger
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AsyncActionActivity));
        #endregion

        /// <summary>
        /// <see cref="Activity.DoExecute"/>
        /// </summary>
        protected override void DoExecute()
        {
            _logger.Entry("DoExecute");

            // The action takes precedence, so the function runs only when no action was given.
            if (_action == null)
            {
                _retVal = _function();
            }
            else
            {
                _action();
            }

            _logger.Exit("DoExecute");
        }

        /// <summary>
        /// <see cref="Activity.DoShutdown"/>
        /// </summary>
        protected override void DoShutdown()
        {
            _logger.Entry("DoShutdown");
            _logger.Debug("Do nothing");
            _logger.Exit("DoShutdown");
        }

        /// <summary>
        /// <see cref="Activity.DoCancel"/>
        /// </summary>
        protected override void DoCancel()
        {
            _logger.Entry("DoCancel");
            _logger.Debug("Do nothing");
            _logger.Exit("DoCancel");
        }

        public object RetVal
        {
            get { return _retVal; }
        }

        /// <summary>
        /// <see cref="Activity.Independent"/>
        /// </summary>
        public override bool Independent
        {
            // Always reports true, whichever delegate was supplied.
            get { return true; }
        }
    }
}
