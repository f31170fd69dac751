using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Attributes
{
    /// <summary>
    /// Should the test tool be executed in a synchronization context.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public class TestingToolSynchronizationContextAttribute : Attribute
    {
        /// <summary>
        /// Should the test tool be executed in a synchronization context.
        /// </summary>
        public bool IsSynchronizationContext { get; private set; }

        /// <summary>
        /// ctr gets a value describing the synchronization context.
        /// </summary>
        /// <param name="isSynchronizationContext">Should the test tool be executed in a synchronization context.</param>
        public TestingToolSynchronizationContextAttribute(bool isSynchronizationContext)
        {
            // AllowMultiple is false, so a class or method carries at most one of these flags.
            IsSynchronizationContext = isSynchronizationContext;
        }
    }
}
