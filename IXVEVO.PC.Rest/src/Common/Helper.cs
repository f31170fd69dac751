/*
 * Small extension methods: raising an event only when it has handlers, adding a sequence to any
 * collection item by item, and finding the first matching item.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.Rest.Common
{
    static class Helper
    {
        public static void FireEvent<TEventArgs>(this EventHandler<TEventArgs> eventHandler,
            object sender, TEventArgs args) where TEventArgs : EventArgs
        {
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> values)
        {
            foreach (var item in values)
            {
                collection.Add(item);
            }
        }

        public static T Find<T>(this ICollection<T> collection, Predicate<T> predicate)
        {
            foreach (var item in collection)
            {
                if (predicate(item))
                {
                    return item;
                }
            }

            // With no match it returns default(T), so for value types a miss looks the same as a
            // match equal to the default.
            return default(T);
        }
    }
}
