/*
 * Resolves the telemetry connection string from two sources: a local file encrypted with the
 * Windows data protection API, and the Activator service's "/api/strings" JSON. A file written
 * within the last 30 days is trusted first, and the service is only a fallback. An older or
 * missing file makes the service the first choice, and the stale file becomes the fallback. Any
 * value fetched from the service is written back to the file, which restarts its 30-day window.
 * Failures in every step are logged and turned into null, so the public method never throws for
 * these and returns an empty string when nothing is found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using Bridarix.Utils;
using RentaZo.Common.Telemetry.AppInsights;
using Newtonsoft.Json;

namespace RentaZo.Common.Telemetry
{
    internal class TelemetryConnectionStringSource : ITelemetryConnectionStringSource
    {
        private readonly IFileSystem fileSystem;

        /// <summary>
        /// Compared with the file's last write time in UTC. Rewriting the file resets this age.
        /// </summary>
        private const int validIntervalTresholdDays = 30;
        private const string neutralLanguageKeyName = "neutral";
        private const string connectionStringKey = "telemetry_connection";

        /// <summary>
        /// The same array is passed to both Protect and Unprotect. Data written with one entropy
        /// value can only be read back with that same value.
        /// </summary>
        private static byte[] addedEntropy = {0, 0, 0, 0, 0, 0, 0};

        public TelemetryConnectionStringSource() : this(new FileSystem()) {}

        /// <summary>
        /// Takes the file system as a parameter so file access can be replaced, for example by an
        /// in-memory file system.
        /// </summary>
        internal TelemetryConnectionStringSource(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
        }

        public async Task<string> GetConnectionStringAsync(string dataFilePath)
        {
            string connectionString;
            if (IsStoredConnectionDataValid(dataFilePath))
            {
                connectionString = await ReadLocalStoreAsync(dataFilePath).ConfigureAwait(false);
                if (string.IsNullOrWhiteSpace(connectionString))
                {
                    // No connection string found in local storage -- try to fetch from Activator
                    connectionString = await RefreshFromActivatorAsync(dataFilePath).ConfigureAwait(false);
                }
            }
            else
            {
                connectionString = await RefreshFromActivatorAsync(dataFilePath).ConfigureAwait(false);
                if (string.IsNullOrWhiteSpace(connectionString))
                {
                    // No connection string found in Activator -- try to fetch from local storage
                    connectionString = await ReadLocalStoreAsync(dataFilePath).ConfigureAwait(false);
                }
            }

            // Both branches can end in null when neither source yields a value. Callers therefore
            // get an empty string rather than null.
            return connectionString ?? "";
        }

        private bool IsStoredConnectionDataValid(string dataFilePath)
        {
            if (fileSystem.File.Exists(dataFilePath))
            {
                // The boundary is inclusive. If the limit works out to 30 days before now and the
                // file was written 29 days ago, it is valid; at 31 days it is not.
                return fileSystem.File.GetLastWriteTimeUtc(dataFilePath) >= DateTime.UtcNow.AddDays(-validIntervalTresholdDays);
            }

            return false;
        }

        private async Task<string> ReadLocalStoreAsync(string dataFilePath)
        {
            string connectionString = null;
            try
            {
                if (fileSystem.File.Exists(dataFilePath))
                {
                    byte[] data;
                    // A single ReadAsync call is asked for the whole length of the file, sized
                    // from Stream.Length.
                    using (Stream fileStream = fileSystem.FileStream.New(dataFilePath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, useAsync: true))
                    {
                        fileStream.Seek(0, SeekOrigin.Begin);
                        data = new byte[fileStream.Length];
                        await fileStream.ReadAsync(data, 0, data.Length).ConfigureAwait(false);
                    }

                    var raw = Decrypt(data);
                    // Read back as ASCII to match how WriteLocalStoreAsync encodes the string.
                    connectionString = Encoding.ASCII.GetString(raw);
                }
            }
            catch (Exception e)
            {
                LogWarning(e, dataFilePath);
            }

            return connectionString;
        }

        private async Task WriteLocalStoreAsync(string dataFilePath, string connectionString)
        {
            try
            {
                byte[] raw = Encoding.ASCII.GetBytes(connectionString);
                byte[] protectedData = Encrypt(raw);
                // FileMode.Create truncates or replaces any existing file. Together with
                // FileShare.None, no other reader can open it while it is being written.
                using (Stream fileStream = fileSystem.FileStream.New(dataFilePath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, useAsync: true))
                {
                    await fileStream.WriteAsync(protectedData, 0, protectedData.Length).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                LogWarning(e, dataFilePath);
            }
        }

        private async Task<string> RefreshFromActivatorAsync(string dataFilePath)
        {
            string connectionString = null;
            try
            {
                string activatorConfigContent = await QueryActivatorConfigAsync().ConfigureAwait(false);
                // The response is expected to be nested objects of strings, such as {"neutral":
                // {"telemetry_connection": "..."}}. A missing key throws KeyNotFoundException, and
                // a JSON null deserializes to null and fails on indexing. Both errors are caught
                // below and leave connectionString null.
                IReadOnlyDictionary<string, IReadOnlyDictionary<string, string>> deserializeObject =
                    JsonConvert.DeserializeObject<IReadOnlyDictionary<string, IReadOnlyDictionary<string, string>>>(activatorConfigContent);
                IReadOnlyDictionary<string, string> neutralStrings = deserializeObject[neutralLanguageKeyName];
                connectionString = neutralStrings[connectionStringKey];
            }
            catch (Exception e)
            {
                LogWarning(e);
            }

            // Only a non-blank value is stored, so a failed or empty response never overwrites a
            // good local copy.
            if (!string.IsNullOrWhiteSpace(connectionString))
            {
                await WriteLocalStoreAsync(dataFilePath, connectionString).ConfigureAwait(false);
            }

            return connectionString;
        }

        /// <summary>
        /// LocalMachine scope lets any account on the same machine decrypt the file, but not other
        /// machines. The methods are virtual so they can be overridden, for example to avoid the
        /// Windows-only API.
        /// </summary>
        protected virtual byte[] Encrypt(byte[] raw)
        {
            return ProtectedData.Protect(raw, addedEntropy, DataProtectionScope.LocalMachine);
        }

        protected virtual byte[] Decrypt(byte[] data)
        {
            return ProtectedData.Unprotect(data, addedEntropy, DataProtectionScope.LocalMachine);
        }

        protected virtual async Task<string> QueryActivatorConfigAsync()
        {
            const int requestTimeoutMilliseconds = 5000;
            RentaZoVersion productVersion = ActivationHandler.GetMainProductVersion();
            string userAgent = $"RentaZo/{productVersion.Major}.{productVersion.Minor}";
            string activatorApiUrl = DefaultUrls.DefaultActivatorBaseUrl;

            string stringsRequestPath = "/api/strings";

            // A fresh HttpClient is created and disposed for each query. A non-success status
            // makes GetStringAsync throw, and exceeding the 5-second timeout cancels the request.
            // Either exception reaches the catch in RefreshFromActivatorAsync.
            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Add("User-Agent", userAgent);
                httpClient.Timeout = TimeSpan.FromMilliseconds(requestTimeoutMilliseconds);

                string result = await httpClient.GetStringAsync($"{activatorApiUrl}{stringsRequestPath}")
                                                .ConfigureAwait(false);

                return result;
            }
        }

        /// <summary>
        /// The path is left null when the service query fails, because no file was involved.
        /// </summary>
        protected virtual void LogWarning(Exception ex, string dataFilePath = null)
        {
            Log.WriteWarning($"Telemetry connection string action error. [dataFilePath:{dataFilePath}]", ex, nameof(TelemetryConnectionStringSource), null);
        }
    }
}
