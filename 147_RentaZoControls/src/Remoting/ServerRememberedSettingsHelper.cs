/*
 * Stores and reads settings on a remote settings manager, scoped by key and by optional user,
 * project and document GUIDs. Typed values are turned into XML with XmlSerializer before being
 * saved, and are rebuilt from the returned XML string with the same type. The string methods do
 * the remote call, and the typed and async methods all end up in them. The async variants simply
 * run the synchronous method on a task, so any exception surfaces through that task.
 */
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.ServerConfig;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace RentaZo.Controls.Remoting {

    public static class ServerRememberedSettingsHelper {
        /// <summary>
        /// Supplies the remote settings manager for each server URL passed to GetObject.
        /// </summary>
        private static RemoteCachedObject<ISettingsManager> _remote = new RemoteCachedObject<ISettingsManager>("SettingsManager");

        public static T Get<T>(string serverUrl, string key, Guid? serverProjectGuid, Guid? userSid = null, Guid? documentGuid = null) {
            if (string.IsNullOrEmpty(serverUrl)) {
                throw new ArgumentNullException("serverUrl");
            }
            if (string.IsNullOrEmpty(key)) {
                throw new ArgumentNullException("key");
            }
            // If the server returns a null string, the result is default(T), for example null for
            // classes or 0 for int. Otherwise the string is deserialized as T, so T must match the
            // type used when the value was saved.
            var xmlStr = GetSettingsString(serverUrl, key, serverProjectGuid, userSid, documentGuid);
            if (xmlStr == null) {
                return default(T);
            }
            var serializer = new XmlSerializer(typeof(T));
            return (T)serializer.Deserialize(new StringReader(xmlStr));
        }

        public static Task<T> GetAsync<T>(string serverUrl, string key, Guid? serverProjectGuid, Guid? userSid = null, Guid? documentGuid = null) {
            return Task.Factory.StartNew<T>(() => Get<T>(serverUrl, key, serverProjectGuid, userSid, documentGuid));
        }

        public static string GetSettingsString(string serverUrl, string key, Guid? serverProjectGuid, Guid? userSid = null, Guid? documentGuid = null) {
            if (string.IsNullOrEmpty(serverUrl)) {
                throw new ArgumentNullException("serverUrl");
            }
            if (string.IsNullOrEmpty(key)) {
                throw new ArgumentNullException("key");
            }
            // The remote GetSetting takes its arguments in a different order: key, user, project,
            // document. The method's own parameters put the project before the user.
            return _remote.GetObject(serverUrl).GetSetting(key, userSid, serverProjectGuid, documentGuid);
        }

        public static void Set<T>(string serverUrl, string key, T value, Guid? serverProjectGuid, Guid? userSid = null, Guid? documentGuid= null) {
            // Null values are rejected before serialization. The serverUrl and key checks only
            // happen after serialization, inside SetSettingsString.
            if (value == null) {
                throw new ArgumentNullException("value", "Cannot save null object.");
            }
            SetSettingsString(serverUrl, key, ValueToString(value), serverProjectGuid, userSid, documentGuid);
        }
        public static Task SetAsync<T>(string serverUrl, string key, T value, Guid? serverProjectGuid, Guid? userSid = null, Guid? documentGuid = null) {
            return Task.Factory.StartNew(() => Set<T>(serverUrl, key, value, serverProjectGuid, userSid, documentGuid));
        }

        public static void SetSettingsString(string serverUrl, string key, string value, Guid? serverProjectGuid, Guid? userSid = null, Guid? documentGuid = null) {
            if (string.IsNullOrEmpty(serverUrl)) {
                throw new ArgumentNullException("serverUrl");
            }
            if (string.IsNullOrEmpty(key)) {
                throw new ArgumentNullException("key");
            }
            if (value == null) {
                throw new ArgumentNullException("value", "Cannot save null object.");
            }
            // Uses the same reordered arguments as the read, with the value passed last.
            _remote.GetObject(serverUrl).SaveSetting(key, userSid, serverProjectGuid, documentGuid, value);
        }

        private static string ValueToString<T>(T value) {
            // XmlSerializer writes to a StringWriter, so the saved string is the complete XML
            // document for T, including its declaration.
            using (var sw = new StringWriter()) {
                var xs = new XmlSerializer(typeof(T));
                xs.Serialize(sw, value);
                return sw.ToString();
            }
        }
    }
}
