/*
 * Loads a JSON file named agt.default from a settings folder into an immutable object that holds
 * an encrypted API key and an optional trial expiry date. Load resolves the folder, checks that
 * the file exists and reads its text, then FromJson deserializes it into the private DTO and
 * passes both values to the private constructor. The key stays encrypted in memory, and every read
 * of DefaultApiKey decrypts it again for the current user. A failure while reading, parsing or
 * decrypting gives null rather than an exception.
 */
using System;
using System.IO;
using System.Text.Json;
using Bridarix.Utils.Security;
using RentaZo.Common.ResFx;

namespace RentaZo.TranslationEnvironment.MT
{
    /// <summary>
    /// Reads the default rentaZo AGT API key from MTSettings/agt.default.
    /// The key is kept encrypted and decrypted on access.
    /// </summary>
    public class DefaultAgtKeyInfo
    {
        // --- backing fields ---
        private readonly string defaultApiKeyEncrypted;
        private readonly DateTimeOffset? trialExpiryDate;

        // --- public API (decrypts / passes through) ---
        public string DefaultApiKey => DecryptApiKey(defaultApiKeyEncrypted);
        public DateTimeOffset? TrialExpiryDate => trialExpiryDate;

        private DefaultAgtKeyInfo(string defaultApiKeyEncrypted, DateTimeOffset? trialExpiryDate)
        {
            this.defaultApiKeyEncrypted = defaultApiKeyEncrypted;
            this.trialExpiryDate = trialExpiryDate;
        }

        /// <summary>
        /// Loads agt.default from MTSettings folder.
        /// Returns null when the file does not exist or cannot be read.
        /// </summary>
        public static DefaultAgtKeyInfo Load(string mtSettingsFolder = null)
        {
            // With no folder given, the file is looked for in MTSettings under the local resources
            // root.
            mtSettingsFolder = mtSettingsFolder ?? Path.Combine(ResourceStorage.LocalResourcesRootFolder, "MTSettings");
            string path = Path.Combine(mtSettingsFolder, "agt.default");
            if (!File.Exists(path)) return null;

            try
            {
                string json = File.ReadAllText(path);
                // A file that is empty or holds only whitespace is treated like a missing file.
                if (string.IsNullOrWhiteSpace(json)) return null;
                // A JSON literal null gives a null dto, and FromJson then throws; the catch below
                // turns that into null.
                return FromJson(json);
            }
            catch { return null; }
        }

        private static DefaultAgtKeyInfo FromJson(string json)
        {
            var dto = JsonSerializer.Deserialize<AgtKeyDto>(json);
            // System.Text.Json matches property names case-sensitively by default, so JSON keys
            // must read DefaultApiKey and TrialExpiryDate; a missing key leaves its value null.
            return new DefaultAgtKeyInfo(dto.DefaultApiKey, dto.TrialExpiryDate);
        }

        private static string DecryptApiKey(string encryptedKey)
        {
            // A blank key skips decryption entirely.
            if (string.IsNullOrWhiteSpace(encryptedKey))
                return null;

            try
            {
                // Decrypts in the current-user store; any exception from decryption becomes null,
                // so callers see a bad key the same way as an absent one.
                return DPAPIHelper.Decrypt(encryptedKey, DPAPIHelper.Store.CurrentUser);
            }
            catch
            {
                return null;
            }
        }

        // ---------------------------------------------------------------
        // Internal DTO
        // ---------------------------------------------------------------
        private sealed class AgtKeyDto
        {
            public string DefaultApiKey { get; set; }
            public DateTimeOffset? TrialExpiryDate { get; set; }
        }
    }
}
