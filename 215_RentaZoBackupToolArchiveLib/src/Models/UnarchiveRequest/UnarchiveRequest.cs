using System;
using System.IO.Abstractions;
using System.Text.Json;
using RentaZo.Backup.Tool.ArchiveLib.Utils;
using RentaZo.Utils.ArgumentValidator;

namespace RentaZo.Backup.Tool.ArchiveLib.Models.UnarchiveRequest
{
    /// <summary>
    /// Job settings for restoring archives, saved and loaded as JSON. Destination and Source are
    /// left null when absent from the JSON, so callers must check them before use.
    /// </summary>
    public class UnarchiveRequest
    {
        public Destination Destination { get; set; }
        public Source Source { get; set; }

        /// <summary>
        /// Writes this instance into a json file.
        /// </summary>
        /// <param name="filePath">Path of the file to generate</param>
        /// <param name="fileSystem">File system to use</param>
        /// <exception cref="ArgumentNullException">When filePath is null or white space</exception>
        /// <exception cref="ArgumentException">When filePath is an empty string</exception>
        public void ToJsonFile(string filePath, IFileSystem fileSystem)
        {
            // White space counts as missing here, so a path of only spaces is rejected before any
            // file is written.
            ArgumentValidator.Instance.AssertNotNullOrEmpty(filePath, nameof(filePath), ignoreWhiteSpace: true);
            // A path with no extension gets ".json" added, so "jobs/restore" is written as
            // "jobs/restore.json", while "jobs/restore.txt" is written unchanged.
            fileSystem.File.WriteAllText(System.IO.Path.HasExtension(filePath) ? filePath : filePath + ".json", ToJson());
        }

        /// <summary>
        /// Serializes this instance into a JSON string
        /// </summary>
        /// <returns>The JSON string representation of this instance</returns>
        public string ToJson()
        {
            return JsonSerializer.Serialize(this, JsonUtils.GetDefaultSerializerOptions);
        }

        /// <summary>
        /// Deseralizes a <see cref="UnarchiveRequest"/> instance from a JSON string
        /// </summary>
        /// <param name="json">JSON string</param>
        /// <returns>The deserilized instance</returns>
        public static UnarchiveRequest FromJson(string json)
        {
            // Returns null when the JSON text is the literal null; malformed JSON throws
            // JsonException.
            return JsonSerializer.Deserialize<UnarchiveRequest>(json, JsonUtils.GetDefaultSerializerOptions);
        }

        /// <summary>
        /// Deserializes a <see cref="UnarchiveRequest"/> instance from a JSON file
        /// </summary>
        /// <param name="filePath">Path to the JSON file</param>
        /// <param name="fileSystem">File system to use</param>
        /// <returns>The deserialized instance</returns>
        public static UnarchiveRequest FromJsonFile(string filePath, IFileSystem fileSystem)
        {
            // The path is used exactly as given; no ".json" is added on read, unlike ToJsonFile.
            ArgumentValidator.Instance.AssertNotNullOrEmpty(filePath, nameof(filePath), ignoreWhiteSpace: true);
            string jsonContent = fileSystem.File.ReadAllText(filePath);
            return FromJson(jsonContent);
        }
    }
}
