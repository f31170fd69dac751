/*
 * Holds outgoing Message objects in first-in, first-out order for several threads, with every
 * access to the inner queue made under one lock object. Enqueue adds at the tail and Dequeue hands
 * messages out oldest first. RemoveExpiredMessages scans a snapshot from QueueCopy without holding
 * the lock. It then purges, under the lock, only the first expired message it finds, together with
 * the earlier messages of that message's execution item.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging
{    
    using System.Collections.Generic;

    class MessageQueue
    {
        public Queue<Message> QueueCopy
        {
            get
            {
                // Copied under the lock so it cannot race with Enqueue or Dequeue on another
                // thread.
                lock (_lockObject)
                {
                    return new Queue<Message>(_queue);
                }
            }
        }


        public void Enqueue(Message message)
        {
            lock (_lockObject)
            {
                // TryOverridingExistingMessage returns false, so every message is appended at the
                // tail.
                if (!TryOverridingExistingMessage(message))
                {
                    _queue.Enqueue(message);
                    MessageSender.WriteDebugInfo(string.Format("'{0}' Added to message queue", message));
                }
            }
        }

        /// <summary>
        /// Returns the oldest message, or null when the queue is empty.
        /// </summary>
        public Message Dequeue()
        {
            lock (_lockObject)
            {
                if (_queue.Count > 0)
                {
                    Message message = _queue.Dequeue();
                    MessageSender.WriteDebugInfo(string.Format("Removed '{0}' from message queue", message));
                    return message;
                }
            }
            return null;
        }

        public void Clear()
        {
            lock (_lockObject)
            {
                _queue.Clear();
            }
        }

        public bool IsEmpty
        {
            get
            {
                bool isEmpty;
                lock (_lockObject)
                {
                    isEmpty = _queue.Count == 0;
                }
                return isEmpty;
            }
        }

        public void RemoveExpiredMessages()
        {
            if (!IsEmpty)
            {
                // The queue can change between this copy and the purge, which looks for the same
                // message in the live queue.
                Queue<Message> queueCopy = QueueCopy;
                foreach (Message message in queueCopy)
                {
                    if (message.IsExpired)
                    {
                        MessageSender.WriteDebugInfo(string.Format("{0} is expired. Removing all preceding messages from queue", message));
                        // Remove all messages older than current message that belong to the same execution item
                        DequeuePrecedingMessagesOfSameEI(message);
                        // Other messages will be handled in the next timer tick
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the queue without the expired message and every earlier message with its
        /// ExecutionItemId, keeping the order of the rest. Example: [A on item 1, B on 2, C on 1
        /// expired, D on 1] becomes [B, D]. If the message is no longer queued, the first loop
        /// drains the queue and drops every message of that item.
        /// </summary>
        private void DequeuePrecedingMessagesOfSameEI(Message message)
        {
            lock (_lockObject)
            {
                Queue<Message> newQueue = new Queue<Message>();
                Message iterationMessage = null;

                // Find all messages different from message, on the same EI
                while (( iterationMessage != message) && (_queue.Count > 0))
                {
                    iterationMessage = _queue.Dequeue();
                    if (iterationMessage.ExecutionItemId != message.ExecutionItemId)
                    {
                        newQueue.Enqueue(iterationMessage);
                    }
                }
                // Transfer other messages
                while (_queue.Count > 0)
                {
                    iterationMessage = _queue.Dequeue();
                    newQueue.Enqueue(iterationMessage);
                }

                // Overwrite existing queue with the new queue (some messages were removed).
                _queue = newQueue;
            }
        }

        private bool TryOverridingExistingMessage(Message message)
        {
            return false;
        }

        private bool CanOverride(IOverrideableMessage newMessage, Message messageToOverride)
        {
            return (messageToOverride is IOverrideableMessage) && 
                ((IOverrideableMessage) messageToOverride).CanBeOverridenWith(newMessage);
        }

        /// <summary>
        /// Not readonly because the purge swaps in a rebuilt queue; callers lock _lockObject, not
        /// this field, so the swap stays guarded.
        /// </summary>
        private Queue<Message> _queue = new Queue<Message>();
        readonly object _lockObject = new object();
    }
}
