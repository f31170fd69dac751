/*
 * Keeps a bounded, locked first-in first-out buffer that drops the oldest item when full, and
 * renders its contents as one text block. Enqueue, Dequeue and Clear hide the Queue<T> members
 * with new, so their locking and limit apply only when called through a LimitedQueue reference.
 * GetFormattedStringAndClear holds the lock across formatting and clearing, so nothing enqueued in
 * between is lost unprinted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using log4net.Core;
using log4net.Layout;

namespace IXVEVO.LT.Logger
{
    /// <summary>
    /// This type is a thread-safe limited queue type that is used to hold "in memory" the log messages
    /// that would have otherwise been discarded, so they can be retrieved later.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class LimitedQueue<T> : Queue<T>
    {
        private int _limit = -1;

        public int Limit
        {
            get { return _limit; }
            set { _limit = value; }
        }

        private readonly object _lock = new object();

        /// <summary>
        /// Queue&lt;T&gt; throws on a negative initial capacity, so a negative limit fails here.
        /// </summary>
        public LimitedQueue(int limit) : base(limit)
        {
            lock (_lock)
            {
                Limit = limit;
            }
            
        }
        public new void Enqueue(T item)
        {
           lock (_lock)
           {
               if (item == null)
               {
                   return;
               }

               // At most one item leaves per call: Limit 3 with 3 items stays at 3 after this
               // call. With Limit 0, the Count > 0 guard lets the first item in and then keeps
               // one. Lowering Limit does not shrink a queue that is already larger.
               if (Count >= Limit && Count > 0)
               {
                   // The monitor is reentrant, so the nested lock in Dequeue does not block.
                   Dequeue();
               }

               base.Enqueue(item);
           }
        }
        public new T Dequeue()
        {
            lock (_lock)
            {
                return base.Dequeue();
            }
        }
        public new void Clear()
        {
            lock (_lock)
            {
                base.Clear();
            }
        }

        public StringBuilder GetFormattedString()
        {
            lock (_lock)
            {
                StringBuilder sbFinal = new StringBuilder(Limit * 100); // the main message (1), command buffer output (Limit) and footer (1)
                StringWriter writer = new StringWriter(sbFinal);
                Queue<T>.Enumerator enummerator = GetEnumerator();

                PatternLayout layout = new PatternLayout("%date [%thread] %-5level %logger - %message [Context: %X{CONTEXT_ID}] [FullContext: %X{FULL_CONTEXT_TEXT}]%newline");
                layout.ConversionPattern = "%date [%thread] %-5level %logger - %message [Context: %X{CONTEXT_ID}] [FullContext: %X{FULL_CONTEXT_TEXT}]%newline";

                sbFinal.Append(string.Format("Additional information output started.{1} Printing {0} debug level messages{1}", Count,
                                             Environment.NewLine));

                while (enummerator.MoveNext())
                {
                    // The pattern already ends in %newline, so the extra newline leaves a blank
                    // line between entries.
                    layout.Format(writer, enummerator.Current as LoggingEvent);
                    sbFinal.Append(Environment.NewLine);
                }

                writer.Flush();
                writer.Close();

                sbFinal.Append("Additional information output ended.");

                return sbFinal;
            }
        }

        public StringBuilder GetFormattedStringAndClear()
        {
            lock (_lock)
            {
                StringBuilder sbFinal = GetFormattedString();
                Clear();
                return sbFinal;    
            }
        }
    }
}
