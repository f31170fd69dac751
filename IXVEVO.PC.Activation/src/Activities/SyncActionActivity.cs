/*
 * A synchronous counterpart of the async action wrapper, built on SyncActivity. DoExecute runs the
 * stored action or, when none was given, the stored function, whose result it keeps for RetVal.
 * The shutdown and cancel overrides only log, so nothing stops a delegate that is already running.
 */
using System;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Activation.Activities
{
    public class SyncActionActivity : SyncActivity
    {
        /// <summary>
        /// Null for function-built instances, which is what sends DoExecute to _function.
        /// </summary>
        private readonly Action _action;
        private readonly Func<object> _function;
        /// <summary>
        /// Stays null until a function-built instance has executed; action-built instances never
        /// set it.
        /// </summary>
        private object _retVal;

        public SyncActionActivity(string name, Action action) : base(name)
        {
            _action = action;           
        }

        /// <summary>
        /// Every instance made with this constructor gets the same fixed name.
        /// </summary>
        public SyncActionActivity(Action action) : this("SyncActionActivity", action)
        {            
        }

        /// <summary>
        /// Takes function then name, the reverse of the action constructors' argument order.
        /// </summary>
        public SyncActionActivity(Func<object> function, string name) : base(name)
        {
            _function = function;
        }

        #region members
        /// <summary>
        /// logger
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(SyncActionActivity));
        #endregion

        /// <summary>
        /// <see cref="Activity.DoExecute"/>
        /// </summary>
        protected override void DoExecute()
        {
            _logger.Entry("DoExecute");

            // The action is preferred, so the function is called only when no action was stored.
            if(_action == null)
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
            // Always true for every instance.
            get { return true; }
        }
    }
}
