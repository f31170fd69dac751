/*
 * Wraps a KeyValueConfigurationCollection so callers read and write settings as plain strings by
 * key. Every read and write goes straight to the wrapped collection, so edits become part of
 * whichever Configuration owns that collection.
 */
using System.Collections.Generic;
using System.Configuration;

namespace IXVEVO.PC.Configuration
{
    public class AppSettingsWrapper
    {
        #region Data members

        private readonly KeyValueConfigurationCollection _innerCollection;

        #endregion

        #region Constructors
        public AppSettingsWrapper(System.Configuration.KeyValueConfigurationCollection innerCollection)
        {
            _innerCollection = innerCollection;
        }
        #endregion

        #region Indexer (key)

        public string this[string key]
        {
            get
            {
                // A missing key yields null from the collection's indexer, so the getter returns
                // null instead of throwing.
                if (_innerCollection[key] != null)
                {
                    return _innerCollection[key].Value;
                }
                return null;
            }
            set
            {
                // Removing first makes the setter replace any existing entry with a single new
                // one, rather than adding next to it.
                Remove(key);
                Add(key, value);
            }
        }

        #endregion 

        #region Methods
        public void Add(string key, string value)
        {
            _innerCollection.Add(key, value); 
        }

        public void Remove(string key)
        {
            _innerCollection.Remove(key); 
        }

        #endregion
    }
}
