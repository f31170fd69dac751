namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging
{    
    using System;
    /// <summary>
    /// Sending messages from Host.
    /// </summary>
    public interface IMessageSender : IDisposable
    {
        /// <summary>
        /// Send a message from Host to ALM.
        /// </summary>
        /// <param name="message">The message to send.</param>
        void Send(Message message);

        /// <summary>
        /// clear the queue.
        /// </summary>
        void Clear();
    }

    /// <summary>
    /// get notification from queue that a new message has arrived.
    /// </summary>
    public interface IOverrideableMessage
    {
        /// <summary>
        /// Tells whether the queued message may be replaced by the new one.
        /// </summary>
        bool CanBeOverridenWith(IOverrideableMessage message);

        /// <summary>
        /// When new activity arrives, we want to remove all silence messages, because activity overrides them.
        /// When we send message, silience is ok to be sent, while new activity overrides it.
        /// </summary>
        /// <param name="message">The message with which the current message should be overriden</param>
        bool OverrideWith(IOverrideableMessage message);
    }
}
