using System;
using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.PC.Activation.Activities
{
    /// <summary>
    /// Interface defining chain operations
    /// </summary>
    public interface IChainActivity:IActivityContainer
    {
        /// <summary>
        /// Add activity to chain where it depends on the previous one by the specified dependency
        /// </summary>
        /// <param name="activity">activity</param>
        /// <param name="prevActivitydependency">Previous activity dependency</param>
        void Add(Activity activity, Dependency prevActivitydependency);

        /// <summary>
        /// Add activity to chain where it depends on the previous one by the specified dependency
        /// the execution time is weighted 
        /// </summary>
        /// <param name="activity">activity</param>
        /// <param name="prevActivitydependency">Previous activity dependency</param>
        void Add(Activity activity, Dependency prevActivitydependency, double weight);

        /// <summary>
        /// Count on completion of the previous activity
        /// </summary>
        /// <param name="activity"></param>
        void Add(Activity activity);

        /// <summary>
        /// Count on completion of the previous activity
        /// the execution time is weighted 
        /// </summary>
        /// <param name="activity"></param>
        void Add(Activity activity,double weight);

        /// <summary>
        /// Get an activity from the chain
        /// </summary>
        /// <param name="name">the activity name </param>
        /// <returns>activity</returns>
        Activity Get(String name);

        /// <summary>
        /// force canceling activity
        /// </summary>
        void ForceCancel();
    }

}
