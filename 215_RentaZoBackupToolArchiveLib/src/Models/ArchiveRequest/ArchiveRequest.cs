using System.Collections.Generic;
using System.IO.Abstractions;
using System.Text.Json;
using System.Text.Json.Serialization;
using RentaZo.Backup.Tool.ArchiveLib.Models.Constants;
using RentaZo.Backup.Tool.ArchiveLib.Utils;
using RentaZo.Utils.ArgumentValidator;

namespace RentaZo.Backup.Tool.ArchiveLib.Models.ArchiveRequest
{
    /// <summary>
    /// Job settings for creating archives, saved and loaded as JSON with the same options as
    /// UnarchiveRequest.
    /// </summary>
    public class ArchiveRequest
    {
        public CompressionSettings CompressionSettings { get; set; }
        public Destination Destination { get; set; }
        public Source Source { get; set; }

        /// <summary>
        /// Serializes this instance into a JSON file.
        /// </summary>
        /// <param name="filePath">Path of the file to generate</param>
        /// <param name="fileSystem">File system to use</param>
        public void ToJsonFile(string filePath, IFileSystem fileSystem)
        {
            ArgumentValidator.Instance.AssertNotNullOrEmpty(filePath, nameof(filePath), ignoreWhiteSpace: true);
            // A path with no extension gets ".json" added, so "jobs/backup" becomes
            // "jobs/backup.json".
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
        /// Deserialize an <see cref="ArchiveRequest"/> instance from a JSON file
        /// </summary>
        /// <param name="filePath">Path to the JSON file</param>
        /// <param name="fileSystem">File system to use</param>
        /// <returns>The deserialized instance</returns>
        public static ArchiveRequest FromJsonFile(string filePath, IFileSystem fileSystem)
        {
            ArgumentValidator.Instance.AssertNotNullOrEmpty(filePath, nameof(filePath), ignoreWhiteSpace: true);
            // Returns null for the JSON literal null; malformed JSON throws JsonException.
            return JsonSerializer.Deserialize<ArchiveRequest>(fileSystem.File.ReadAllText(filePath), JsonUtils.GetDefaultSerializerOptions);
        }
    }

    public class CompressionSettings
    {
        public CompressionType Type { get; set; }
        /// <summary>
        /// Level is read as a zip level when Type is Zip, and as a 1 to 9 index into the LZ4 levels
        /// otherwise.
        /// </summary>
        public int Level { get; set; } = 1;

        /// <summary>
        /// Defaults to the shared set of known compressed extensions; replacing it affects only
        /// this instance.
        /// </summary>
        public IEnumerable<string> IncompressibleExtensions { get; set; } = CompressedFileExtension.GetAll();
    }

    public class Destination
    {
        private string path;
        /// <summary>
        /// Plain backing field with no checks; Directory and File both write through here.
        /// </summary>
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }

        /// <summary>
        /// Sets the path of the destination with and sets output mode to parallel.
        /// </summary>
        /// <value>The path</value>
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string Directory
        {
            // Reads back the path only in parallel mode, so JSON keeps the mode. Setting it chooses
            // one archive per source under this directory. If both
            // Directory and File are set, the one set last decides the mode.
            get
            {
                return OutputType == ArchiveMode.Parallel ? Path : null;
            }
            set
            {
                Path = value;
                OutputType = ArchiveMode.Parallel;
            }
        }

        /// <summary>
        /// Sets the path of the destination with and sets output mode to sequential.
        /// </summary>
        /// <value>The file</value>
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string File
        {
            // Reads back the path only in sequential mode, so JSON keeps the mode. Setting it chooses
            // one combined archive at this file path, written in
            // sequential mode.
            get
            {
                return OutputType == ArchiveMode.Sequential ? Path : null;
            }
            set
            {
                Path = value;
                OutputType = ArchiveMode.Sequential;
            }
        }

        /// <summary>
        /// Determines whether the manifest file will be generated in the root folder of the archive or not.
        /// </summary>
        /// <value><c>true</c> if include manifest; otherwise, <c>false</c></value>
        public bool IncludeManifest { get; set; } = true;

        /// <summary>
        /// Internal, so the choice made through Directory or File decides which service runs it.
        /// </summary>
        internal ArchiveMode OutputType { get; set; }
    }

    public class Source
    {
        public string Directory { get; set; }
        public List<Archive> Archives { get; set; }
    }
}
