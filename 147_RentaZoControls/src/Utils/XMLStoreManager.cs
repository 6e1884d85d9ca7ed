/*
 * Loads and saves XML-serialized objects, with every call on any instance and any path going
 * through one static lock. Load fills a caller's reference only while it is still null, checking
 * again inside the lock, and a missing or unreadable file yields a new default object.
 */
using Bridarix.Utils;
using System.Xml.Serialization;

namespace RentaZo.Controls.Utils
{
    public class XMLStoreManager
    {
        private static readonly object syncRoot = new object();

        public void Load<T>(string fullPath, ref T data) where T : class, new()
        {
            if (data == null)
            {
                lock (syncRoot)
                {
                    if (data == null)
                    {
                        if (SafeSaveLoadFileStream.FileExists(fullPath))
                        {
                            data = SerializationHelper.DeserializeXMLFallbackToNullOnError<T>(fullPath);
                        }

                        if (data == null)
                        {
                            data = new T();
                        }
                    }
                }
            }
        }

        public void Save<T>(string fullPath, T newData)
        {
            lock (syncRoot)
            {
                SerializationHelper.SerializeXML(newData, fullPath);
            }
        }

        /// <summary>
        /// Updates the caller's reference and writes the file inside one lock.
        /// </summary>
        public void Save<T>(string fullPath, ref T data, T newData)
        {
            lock (syncRoot)
            {
                data = newData;
                SerializationHelper.SerializeXML(data, fullPath);
            }
        }
    }
}
