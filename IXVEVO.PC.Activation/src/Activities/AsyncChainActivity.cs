using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.Activation.Runtime;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Activation.Exceptions;

namespace IXVEVO.PC.Activation.Activities
{
    /// <summary>
    /// Async activity that has internal activity chain 
    /// </summary>
    /// <remarks>
    /// The activity can get collection of activities to execute (chain) and will execute them asynchronously.
    /// </remarks>
    public class AsyncChainActivity : AsyncActivity, IChainActivity, IActivityContainer
    {
        /// <summary>
        /// Created lazily by InnerChain; every chain operation goes through that property so the
        /// inner chain exists before it is used.
        /// </summary>
        private ChainActivity _chain;
        //Is here so we can disconnect the event when we want
        public event ProgressEventHandler FlowProgressUpdate;

        /// <summary>
        /// Get the inner chain, creates it if needed
        /// </summary>
        protected ChainActivity InnerChain
        {
            get 
            { 
                if(_chain == null)
                {
                    // The inner chain is named after this activity so its log lines can be matched
                    // to the outer one.
                    _chain = new ChainActivity(string.Format("Internal {0}", _name));
                    //To handle progress event because Activity can be container of actvites that need to handle progress events
                    _chain.FlowProgressUpdate += OnInnerChainFlowProgressUpdate;
                    // When the inner chain reports it has fully shut down, the outer progress
                    // subscribers are dropped so they are not kept alive by this activity.
                    _chain.FinalShutdown += OnInnerChainFinalShutdown;
                }

                return _chain;
            }
        }

        //Must  Implement the iChainActivity interface
        #region IChainActivity implementation

        /// <summary>
        /// Check if the inner chain is ready to execute, if not check base class
        /// </summary>
        public override bool IsReadyToExecute 
        {
            get 
            { 
                // Both the inner chain and this activity must be ready; InnerChain is read first,
                // so asking this creates the chain.
                return InnerChain.IsReadyToExecute && base.IsReadyToExecute;
            }
        }

        /// <summary>
        /// Check if the activity or one of it's sub activites are executing
        /// </summary>
        public override bool IsExecuting 
        {
            get 
            { 
                // Still counts as executing while any inner step runs, even after this activity's
                // own work has returned.
                return base.IsExecuting || InnerChain.IsExecuting;
            }
        }

        #endregion
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Quick reference to the activity to track in debug logs</param>
        public AsyncChainActivity(string name) : base(name)
        {

        }

        /// <summary>
        /// <see cref="Activity.DoExecute"/>
        /// </summary>
        protected override void DoExecute()
        {
            _logger.Entry("DoExecute");
            // Runs the whole inner chain on this activity's own thread, so the chain's steps run
            // one after another off the caller's thread.
            InnerChain.Execute();
            _logger.Exit("DoExecute");
        }

        /// <summary>
        /// <see cref="Activity.DoShutdown"/>
        /// </summary>
        protected override void DoShutdown()
        {
            InnerChain.Shutdown();
        }

        /// <summary>
        /// <see cref="Activity.DoCancel"/>
        /// </summary>
        protected override void DoCancel()
        {
            InnerChain.Cancel();
        }

        /// <summary>
        /// <see cref="Activity.AllowDoCancel"/>
        /// </summary>
        /// <returns></returns>
        internal override bool AllowDoCancel()
        {
            // Cancel permission comes only from the inner chain, not from this activity's own
            // state.
            return InnerChain.AllowDoCancel();
        }

        protected override void DoSkip()
        {
            InnerChain.Skip();
        }

        #region IChainActivity implementation 

        /// <summary>
        /// Add activity to the chain as dependent after the last activity added or independent if first activity
        /// </summary>
        /// <param name="activity">The activity to add to chain</param>
        /// <param name="dependency">Exexcution dependency for this activity</param>
        public void Add(Activity activity, Dependency dependency)
        {
            // A weight of -1 means "no weight"; the chain then spreads 100 evenly over all
            // unweighted steps.
            Add(activity, dependency, -1d);
        }

        /// <summary>
        /// Add activity to the chain as dependent after the last activity added or independent if first activity
        /// </summary>
        /// <param name="activity">The activity to add to chain</param>
        /// <param name="prevActivitydependency">Exexcution dependency for this activity in relation to its previous added activity</param>
        /// <param name="weight">The activity's weight in progress precent calculation</param>
        public void Add(Activity activity, Dependency prevActivitydependency, double weight)
        {
            InnerChain.Add(activity, prevActivitydependency, weight);
        }

        /// <summary>
        /// Add activity as independent to execute with the chain
        /// </summary>
        /// <param name="activity">The activity to add to chain</param>
        public void Add(Activity activity)
        {
            Add(activity, Dependency.None);
        }

        /// <summary>
        /// Add activity as independent to execute with the chain
        /// </summary>
        /// <param name="activity">The activity to add to chain</param>
        /// <param name="weight">The activity's weight in progress precent calculation</param>
        public void Add(Activity activity, double weight)
        {
            Add(activity, Dependency.None, weight);
        }

        /// <summary>
        /// <see cref="IChainActivity.Get"/>
        /// </summary>
        /// <param name="name"><see cref="IChainActivity.Get"/></param>
        /// <returns><see cref="IChainActivity.Get"/></returns>
        public Activity Get(string name)
        {
            return InnerChain.Get(name);
        }

        /// <summary>
        /// <see cref="IChainActivity.GetRealActivites"/>
        /// </summary>
        /// <returns><see cref="IChainActivity.GetRealActivites"/></returns>
        public Dictionary<string, Activity> GetRealActivites()
        {
            return InnerChain.GetRealActivites();
        }

        #endregion

        #region IActivityContainer impmementation
        /// <summary>
        /// Cancels this activity first, then forces cancel down through the inner chain and its
        /// context.
        /// </summary>
        public void ForceCancel()
        {
            Cancel();
            InnerChain.ForceCancel();
        }
        #endregion

        private void OnInnerChainFlowProgressUpdate(object sender, ProgressEventArgs e)
        {
            if (FlowProgressUpdate != null)
            {
                // Re-raised with this activity as sender, so a parent chain finds this activity's
                // name in its progress table.
                FlowProgressUpdate(this, e);
            }
        }

        private void OnInnerChainFinalShutdown(object sender, EventArgs e)
        {
            // Dropping all subscribers here means no progress is reported after the final
            // shutdown.
            FlowProgressUpdate = null;
        }


        #region members
        /// <summary>
        /// logger
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AsyncChainActivity));
        #endregion
    }
}
