/*
 * A Queue<T> whose Enqueue, Dequeue and Clear lock a private object, and whose Dequeue waits while
 * the queue is empty; Enqueue pulses one waiter after adding. These members hide the base ones, so
 * only calls through a BlockingQueue<T> reference take the lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace IXVEVO.PC.LT.Model.Utils
{
    public class BlockingQueue<T> : Queue<T>
    {
        private readonly object _locker = new Object();

        public BlockingQueue(ICollection<T> col) : base(col) { }

        public BlockingQueue(int capacity) : base(capacity) { }

        public BlockingQueue() : base() { }
       
        ~BlockingQueue()
        {
            Close();
        }

        public new void Clear()
        {
            lock (_locker)
            {
                base.Clear();
            }
        }

        /// <summary>
        /// Empties the queue and wakes every waiter; each woken Dequeue finds Count 0 and waits
        /// again.
        /// </summary>
        public void Close()
        {
            lock (_locker) 
            {
                base.Clear();
                Monitor.PulseAll(_locker);
            }
        }

        public new T Dequeue()
        {
            return Dequeue(-1);
        }

        public T Dequeue(TimeSpan timeout)
        {
            // Clamps the timeout to int.MaxValue milliseconds; e.g. 2 seconds becomes 2000.
            return Dequeue((int)Math.Min(timeout.TotalMilliseconds, int.MaxValue));
        }

        public T Dequeue(int timeout)
        {
            lock (_locker)
            {
                // Loops because a wake-up does not promise an item; a timeout of -1 waits without
                // limit, and a false Wait means the timeout ran out.
                while(Count == 0)
                {
                    if (!Monitor.Wait(_locker, timeout))
                    {
                        throw new TimeoutException("Timeout waiting for dequeue");
                    }
                }
                return base.Dequeue();
            }
        }

        public new void Enqueue(T obj)
        {
            lock (_locker)
            {
                base.Enqueue(obj);
                Monitor.Pulse(_locker);
            }
        }
    }
}
