/*
 * Maps non-empty string keys to Command objects on top of DictionaryBase. Its hook overrides
 * reject wrong key or value types before the inner hashtable changes.
 */
using System;
using System.Collections;

namespace RentaZo.ApplicationFramework.Legacy
{
    public class CommandTable : DictionaryBase
    {
        /// <summary>
        /// Reading a key that is not present returns null rather than throwing, as the inner
        /// hashtable does.
        /// </summary>
        public Command this[string key]
        {
            get { return (Command)Dictionary[key]; }
            set { Dictionary[key] = value; }
        }

        public ICollection Keys
        {
            get { return Dictionary.Keys; }
        }

        public ICollection Values
        {
            get { return Dictionary.Values; }
        }

        /// <summary>
        /// A duplicate key makes the inner Hashtable.Add throw ArgumentException.
        /// </summary>
        public void Add(string key, Command value)
        {
            Dictionary.Add(key, value);
        }

        public bool Contains(string key)
        {
            return Dictionary.Contains(key);
        }

        public void Remove(string key)
        {
            Dictionary.Remove(key);
        }

        /// <summary>
        /// The hooks repeat the same checks because DictionaryBase calls them from different paths:
        /// OnValidate for adds, sets and removes, OnInsert before adding, and OnSet before
        /// replacing. A null key fails the string test and raises ArgumentException.
        /// </summary>
        protected override void OnInsert(object key, object value)
        {
            if (!(key is string))
            {
                throw new ArgumentException("key must be of type String.", "key");
            }
            string keyString = (string)key;
            if (keyString.Length <= 0)
            {
                throw new ArgumentException("key should not be 0 characters in length.", "key");
            }
            if (!(value is Command))
            {
                throw new ArgumentException("value must be of type Command.", "value");
            }
        }

        /// <summary>
        /// Only the key is checked; the value being removed is not inspected.
        /// </summary>
        protected override void OnRemove(object key, object value)
        {
            if (!(key is string))
            {
                throw new ArgumentException("key must be of type String.", "key");
            }
            string keyString = (string)key;
            if (keyString.Length <= 0)
            {
                throw new ArgumentException("key should not be 0 characters in length.", "key");
            }
        }

        /// <summary>
        /// The replacement value is validated, but oldValue is not inspected.
        /// </summary>
        protected override void OnSet(object key, object oldValue, object newValue)
        {
            if (!(key is string))
            {
                throw new ArgumentException("key must be of type String.", "key");
            }
            string keyString = (string)key;
            if (keyString.Length <= 0)
            {
                throw new ArgumentException("key should not be 0 characters in length.", "key");
            }
            if (!(newValue is Command))
            {
                throw new ArgumentException("value must be of type Command.", "newValue");
            }
        }

        protected override void OnValidate(object key, object value)
        {
            if (!(key is string))
            {
                throw new ArgumentException("key must be of type String.", "key");
            }
            string keyString = (string)key;
            if (keyString.Length <= 0)
            {
                throw new ArgumentException("key should not be 0 characters in length.", "key");
            }
            if (!(value is Command))
            {
                throw new ArgumentException("value must be of type Command.", "value");
            }
        }
    }
}
