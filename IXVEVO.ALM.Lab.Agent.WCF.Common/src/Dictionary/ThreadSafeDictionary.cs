using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Dictionary
{
    /// <summary>
    /// Represents a Dictionary which is thread safe for usage.
    /// </summary>
    /// <typeparam name="TKey">Dictionary key.</typeparam>
    /// <typeparam name="TValue">Dictionary value.</typeparam>
    public class ThreadSafeDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// Inner instance of a Dictionary, use guard using locks for thread safe.
        /// </summary>
        private Dictionary<TKey, TValue> _innerDictionary;

        /// <summary>
        /// This instance is for locking.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Ctr.
        /// </summary>
        public ThreadSafeDictionary()
        {
            _innerDictionary = new Dictionary<TKey, TValue>();
        }

        /// <summary>
        /// Copy Ctr.
        /// </summary>
        /// <param name="safeDictionary"></param>
        public ThreadSafeDictionary(ThreadSafeDictionary<TKey, TValue> safeDictionary)
        {
            // The copy gets its own inner Dictionary and its own lock, so later changes to either
            // instance never show in the other. The copy uses the default key comparer, as the
            // source does.
            lock (safeDictionary._lock)
            {
                _innerDictionary = new Dictionary<TKey, TValue>(safeDictionary._innerDictionary);
            }
        }

        #region IDictionary<TKey,TValue) Members

        /// <summary>
        /// Adds a key value paire. 
        /// </summary>
        /// <param name="key">Dictionary key.</param>
        /// <param name="value">Dictionary value.</param>
        public void Add(TKey key, TValue value)
        {
            lock (_lock)
            {
                // A key that is already present makes Dictionary.Add throw ArgumentException, and
                // a null key throws ArgumentNullException. Use the indexer setter to overwrite
                // instead.
                _innerDictionary.Add(key, value);
            }
        }

        /// <summary>
        /// Checks existence of a key.
        /// </summary>
        /// <param name="key">Dictionary key.</param>
        /// <returns>True iff the key exists.</returns>
        public bool ContainsKey(TKey key)
        {
            lock (_lock)
            {
                return _innerDictionary.ContainsKey(key);
            }
        }

        /// <summary>
        /// Gets all the keys.
        /// </summary>
        public ICollection<TKey> Keys
        {
            get
            {
                lock (_lock)
                {
                    // This returns a snapshot of the keys taken under the lock; later changes are
                    // not reflected in it.
                    return _innerDictionary.Keys.ToList();
                }
            }
        }

        /// <summary>
        /// Removes a key.
        /// </summary>
        /// <param name="key">Key to be removed.</param>
        /// <returns>True iff the key is removed, False otherwise.</returns>
        public bool Remove(TKey key)
        {
            lock (_lock)
            {
                return _innerDictionary.Remove(key);
            }
        }

        /// <summary>
        /// Tries to get a value
        /// </summary>
        /// <param name="key">Key to get the value for.</param>
        /// <param name="value">Value output param.</param>
        /// <returns>If value exist for key then returns True and the value, if the value does not exist (the kei does not have a value) returns False and value = default(TValue).
        /// </returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (_lock)
            {
                return _innerDictionary.TryGetValue(key, out value);
            }
        }

        /// <summary>
        /// Gets all the values.
        /// </summary>
        public ICollection<TValue> Values
        {
            get
            {
                lock (_lock)
                {
                    // This is the same kind of snapshot as Keys, taken while the lock is held.
                    return _innerDictionary.Values.ToList();
                }
            }
        }

        /// <summary>
        /// Index the dictionary using a key.
        /// </summary>
        /// <param name="key">Key to index by.</param>
        /// <returns>The value of key.</returns>
        public TValue this[TKey key]
        {
            get
            {
                lock (_lock)
                {
                    // A missing key throws KeyNotFoundException. Use TryGetValue when absence is
                    // expected.
                    return _innerDictionary[key];
                }
            }
            set
            {
                lock (_lock)
                {
                    // Unlike Add, this inserts the key or overwrites its value and never throws on
                    // a duplicate.
                    _innerDictionary[key] = value;
                }
            }
        }
        #endregion

        #region ICollection<KeyValuePair<TKey,TValue>> Members

        /// <summary>
        /// Adds a value to the dictionary using a key value pair.
        /// </summary>
        /// <param name="item">Value to be added.</param>
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            lock (_lock)
            {
                ((ICollection<KeyValuePair<TKey, TValue>>)_innerDictionary).Add(item);
            }
        }

        /// <summary>
        /// Clears the dictionary.
        /// </summary>
        public void Clear()
        {
            lock (_lock)
            {
                ((ICollection<KeyValuePair<TKey, TValue>>)_innerDictionary).Clear();
            }
        }

        /// <summary>
        /// Checks for existence of a value.
        /// </summary>
        /// <param name="item">Value to check.</param>
        /// <returns>True iff the value exists, False otherwise.</returns>
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            lock (_lock)
            {
                // A pair matches only if the key exists and its value equals item.Value under the
                // default equality comparer for TValue.
                return ((ICollection<KeyValuePair<TKey, TValue>>)_innerDictionary).Contains(item);
            }
        }

        /// <summary>
        /// Copies the dictionary to an array.
        /// </summary>
        /// <param name="array">Array to copy to.</param>
        /// <param name="arrayIndex">Index to start the copying from.</param>
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            lock (_lock)
            {
                ((ICollection<KeyValuePair<TKey, TValue>>)_innerDictionary).CopyTo(array, arrayIndex);
            }
        }

        /// <summary>
        /// Gets the number of elements in the Dictionary.
        /// </summary>
        public int Count
        {
            get
            {
                lock (_lock)
                {
                    return ((ICollection<KeyValuePair<TKey, TValue>>)_innerDictionary).Count;
                }
            }
        }

        /// <summary>
        /// Is the dictionary ready only?
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                lock (_lock)
                {
                    // A plain Dictionary is never read-only, so this is always false.
                    return ((ICollection<KeyValuePair<TKey, TValue>>)_innerDictionary).IsReadOnly;
                }
            }
        }

        /// <summary>
        /// Removes a Key Value Pair from a Dictionary.
        /// </summary>
        /// <param name="item">Pair to be removed.</param>
        /// <returns>True iff the pair removed, False otherwise.</returns>
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            lock (_lock)
            {
                return ((ICollection<KeyValuePair<TKey, TValue>>)_innerDictionary).Remove(item);
            }
        }

        #endregion

        #region IEnumerable<KeyValuePair<TKey,TValue>> Members

        /// <summary>
        /// Returns the dictionary enumerator.
        /// </summary>
        /// <returns>The dictionary enumerator.</returns>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            lock (_lock)
            {
                // The enumerator walks a snapshot taken under the lock, so changes made
                // meanwhile do not affect the iteration.
                return _innerDictionary.ToList().GetEnumerator();
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (_lock)
            {
                // This follows the same rule as the generic GetEnumerator.
                return GetEnumerator();
            }
        }

        #endregion
    }
}
