/*
 * Keeps one shared table of ConfigItem entries keyed by name and reads or writes whole objects as
 * XML or binary at the file path each entry gives. Loads go through SerializationHelper inside a
 * try block. Any exception there is wrapped in a RentazoAppException with a localized message and
 * passed to ExceptionHandler, and null is returned if Process returns. Saves catch nothing, so
 * serializer errors reach the caller. ConfigItemDictionary checks every insert, set and remove so
 * that keys are non-empty strings and values are ConfigItem instances.
 */
using System;
using System.Xml.Serialization;
using Bridarix.Utils;
namespace RentaZo.Common
{
    public class ConfigManager
    {
        /// <summary>
        /// Static, so every caller in the process shares these entries. A key must be added here
        /// before any load or save names it.
        /// </summary>
        private static ConfigItemDictionary configItems = new ConfigItemDictionary();

        public static ConfigItemDictionary ConfigItems
        {
            get { return configItems; }
        }

        /// <summary>
        /// CONFIG:XML
        /// </summary>
        public static object LoadObjectFromXMLFile(string key, System.Type type)
        {
            // An unregistered key makes the indexer return null, so GetFilePath throws here,
            // before the try block, and that error is not passed to the exception handler.
            string fileName = configItems[key].GetFilePath();

            // Stays null when deserialization throws, so callers have to check for null before
            // casting the result.
            object o = null;
            try
            {
                o = SerializationHelper.DeserializeXML(type, fileName);
            }
            catch (System.Exception ex)
            {
                // This resource string gets only the key as {0}. The binary variant passes the
                // type as {0} and the key as {1}.
                string message = string.Format(RentaZoResourceManager.Instance.GetString("Common.ConfigItemDictionary.LoadObjectFromXMLFile"), key);   
                RentaZo.Common.Application.RentazoAppException ae = new RentaZo.Common.Application.RentazoAppException(message, ex);
                RentaZo.Common.Application.ExceptionHandler.Instance.Process(ae);
            }
            return o;
        }     
        /// <summary>
        /// CONFIG:BINARY
        /// </summary>
        public static object LoadObjectFromBinaryFile(string key, System.Type type)
        {
            string fileName = configItems[key].GetFilePath();

            object o = null;
            try
            {
                o = SerializationHelper.DeserializeBinary(type, fileName);
            }
            catch (System.Exception ex)
            {
                string message = string.Format(RentaZoResourceManager.Instance.GetString("Common.ConfigItemDictionary.LoadObjectFromBinaryFile"), type, key);    
                RentaZo.Common.Application.RentazoAppException ae = new RentaZo.Common.Application.RentazoAppException(message, ex);
                RentaZo.Common.Application.ExceptionHandler.Instance.Process(ae);
            }
            return o;
        }

        /// <summary>
        /// CONFIG:XML
        /// </summary>
        public static void SaveObjectToXMLFile(string key, object o)
        {
            string fileName = configItems[key].GetFilePath();

            // Unlike the load methods, there is no try block here, so I/O or serialization
            // exceptions propagate unchanged.
            SerializationHelper.SerializeXML(o, fileName);
        }
        
        /// <summary>
        /// CONFIG:BINARY
        /// </summary>
        public static void SaveObjectToBinaryFile(string key, object o)
        {
            string fileName = configItems[key].GetFilePath();

            SerializationHelper.SerializeBinary(o, fileName);
        }

    }
    
    public class ConfigItemDictionary : System.Collections.DictionaryBase
    {
        public ConfigItem this[string key]
        {
            // The underlying Hashtable gives null for a missing key, and casting null gives null
            // rather than throwing.
            get { return (ConfigItem)Dictionary[key]; }
            set { Dictionary[key] = value; }
        }

        public System.Collections.ICollection Keys
        {
            get { return (Dictionary.Keys); }
        }

        public System.Collections.ICollection Values
        {
            get { return (Dictionary.Values); }
        }

        public void Add(string key, ConfigItem value)
        {
            Dictionary.Add(key, value);
        }

        public bool Contains(string key)
        {
            return (Dictionary.Contains(key));
        }

        public void Remove(string key)
        {
            Dictionary.Remove(key);
        }

        protected override void OnInsert(Object key, Object value)
        {
            // A null key also fails this test, because "is" is false for null, so it gets the type
            // message rather than the length one.
            if (key is System.String == false)
                throw new System.ArgumentException("key must be of type String.", "key");
            System.String keyTemp = (System.String)key;
            if (keyTemp.Length <= 0)
                throw new System.ArgumentException("key should not be 0 characters in length.", "key");
            // A null value is rejected too, so the dictionary never holds null entries.
            if (value is ConfigItem == false)
                throw new System.ArgumentException("value must be of type ConfigItem.", "value");
        }

        protected override void OnRemove(Object key, Object value)
        {
            if (key is System.String == false)
                throw new System.ArgumentException("key must be of type String.", "key");
            System.String keyTemp = (System.String)key;
            if (keyTemp.Length <= 0)
                throw new System.ArgumentException("key should not be 0 characters in length.", "key");
        }

        protected override void OnSet(Object key, Object oldValue, Object newValue)
        {
            if (key is System.String == false)
                throw new System.ArgumentException("key must be of type String.", "key");
            System.String keyTemp = (System.String)key;
            if (keyTemp.Length <= 0)
                throw new System.ArgumentException("key should not be 0 characters in length.", "key");
            if (newValue is ConfigItem == false)
                throw new System.ArgumentException("value must be of type ConfigItem.", "newValue");
        }

        /// <summary>
        /// DictionaryBase calls OnValidate before the OnInsert, OnSet and OnRemove hooks, so each
        /// add, set or remove runs these same checks twice.
        /// </summary>
        protected override void OnValidate(Object key, Object value)
        {
            if (key is System.String == false)
                throw new System.ArgumentException("key must be of type String.", "key");
            System.String keyTemp = (System.String)key;
            if (keyTemp.Length <= 0)
                throw new System.ArgumentException("key should not be 0 characters in length.", "key");
            if (value is ConfigItem == false)
                throw new System.ArgumentException("value must be of type ConfigItem.", "value");
        }

    }
}
