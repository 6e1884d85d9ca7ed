/*
 * Maps non-empty string keys to ConfigItem objects on top of DictionaryBase. ConfigManager keeps
 * one static instance as its registry of configuration files. The hook overrides check key and
 * value types before the inner hashtable changes.
 */
using System;
using System.Collections;

namespace RentaZo.ApplicationFramework
{
    public class ConfigItemDictionary : DictionaryBase
    {
        /// <summary>
        /// A missing key yields null. ConfigManager uses the result directly, so the key must be
        /// registered first.
        /// </summary>
        public ConfigItem this[string key]
        {
            get { return (ConfigItem)Dictionary[key]; }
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
        /// A duplicate key throws ArgumentException from the inner hashtable.
        /// </summary>
        public void Add(string key, ConfigItem value)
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
        /// OnValidate, OnInsert and OnSet apply the same rules: the key must be a non-empty string
        /// and the value a ConfigItem. A null key fails the type test and raises ArgumentException.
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
            if (!(value is ConfigItem))
            {
                throw new ArgumentException("value must be of type ConfigItem.", "value");
            }
        }

        /// <summary>
        /// Only the key is checked.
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
        /// Only the incoming value is checked; oldValue is ignored.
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
            if (!(newValue is ConfigItem))
            {
                throw new ArgumentException("value must be of type ConfigItem.", "newValue");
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
            if (!(value is ConfigItem))
            {
                throw new ArgumentException("value must be of type ConfigItem.", "value");
            }
        }
    }
}
