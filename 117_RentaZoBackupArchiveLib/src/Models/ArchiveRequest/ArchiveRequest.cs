using RentaZo.Backup.ArchiveLib.Utils;
using RentaZo.Utils.ArgumentValidator;
using System.IO.Abstractions;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RentaZo.Backup.ArchiveLib.Models.ArchiveRequest
{
    /// <summary>
    /// Request class used to define an archive operation.
    /// </summary>
    public class ArchiveRequest
    {
        /// <summary>
        /// Compression settings used for the archive operation.
        /// </summary>
        public CompressionSettings CompressionSettings { get; set; }

        /// <summary>
        /// Describe the archived file.
        /// </summary>
        public Destination Destination { get; set; }

        /// <summary>
        /// The source path used to define the files to be archived.
        /// </summary>
        public Source Source { get; set; }

        /// <summary>
        /// When it is true a time stamp will be included on the archived file
        /// </summary>
        public bool AppendTimeStamp { get; set; }

        /// <summary>
        /// Compress the database backup file to decrease delay time in the transmission.
        /// </summary>
        [JsonIgnore] public bool CompressDatabaseBackup { get; set; }

        /// <summary>
        /// A path without extension gets ".json" appended, e.g. "out/req" becomes "out/req.json".
        /// </summary>
        public virtual void ToJsonFile(string filePath, IFileSystem fileSystem)
        {
            ArgumentValidator.Instance.AssertNotNullOrEmpty(filePath, nameof(filePath));

            var json = ToJson();
            fileSystem.File.WriteAllText(fileSystem.Path.HasExtension(filePath) ? filePath : filePath + ".json", json);
        }

        public virtual string ToJson() => JsonSerializer.Serialize(this, JsonUtils.GetDefaultSerializerOptions);

        /// <summary>
        /// Throws for null or empty paths; CompressDatabaseBackup is ignored in JSON and so always
        /// reads back as false.
        /// </summary>
        public static ArchiveRequest FromJsonFile(string filePath, IFileSystem fileSystem)
        {
            ArgumentValidator.Instance.AssertNotNullOrEmpty(filePath, nameof(filePath));

            var json = fileSystem.File.ReadAllText(filePath);
            return JsonSerializer.Deserialize<ArchiveRequest>(json, JsonUtils.GetDefaultSerializerOptions);
        }
    }
}
