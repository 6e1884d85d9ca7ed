/*
 * Loads and saves configuration objects through the shared static ConfigItemDictionary. A key is
 * resolved to a file path, then SerializationHelper reads or writes XML or binary data at that
 * path. Items must be registered in ConfigItems before any of these methods is called with their
 * key.
 */
using System;

using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Application;

namespace RentaZo.ApplicationFramework
{
    public class ConfigManager
    {
        private static ConfigItemDictionary configItems = new ConfigItemDictionary();

        public static ConfigItemDictionary ConfigItems
        {
            get { return configItems; }
        }

        /// <summary>
        /// Uses the parameterless GetFilePath, so an item with a Language or LanguagePair parameter
        /// throws before the try block. Read failures are passed to the exception handler and null
        /// is returned.
        /// </summary>
        public static object LoadObjectFromXMLFile(string key, Type type)
        {
            string path = configItems[key].GetFilePath();
            object result = null;
            try
            {
                result = SerializationHelper.DeserializeXML(type, path);
            }
            catch (Exception e)
            {
                string message = string.Format(RentaZoResourceManager.Instance.GetString("Common.ConfigItemDictionary.LoadObjectFromXMLFile"), key);
                RentazoAppException appException = new RentazoAppException(message, e);
                Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(appException, true);
            }
            return result;
        }

        public static object LoadObjectFromBinaryFile(string key, Type type)
        {
            string path = configItems[key].GetFilePath();
            object result = null;
            try
            {
                result = SerializationHelper.DeserializeBinary(type, path);
            }
            catch (Exception e)
            {
                // This message is formatted with the type as the first argument and the key as the
                // second.
                string message = string.Format(RentaZoResourceManager.Instance.GetString("Common.ConfigItemDictionary.LoadObjectFromBinaryFile"), type, key);
                RentazoAppException appException = new RentazoAppException(message, e);
                Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(appException, true);
            }
            return result;
        }

        /// <summary>
        /// Write failures are not caught and reach the caller.
        /// </summary>
        public static void SaveObjectToXMLFile(string key, object o)
        {
            string path = configItems[key].GetFilePath();
            SerializationHelper.SerializeXML(o, path);
        }

        public static void SaveObjectToBinaryFile(string key, object o)
        {
            string path = configItems[key].GetFilePath();
            SerializationHelper.SerializeBinary(o, path);
        }
    }
}
