using RentaZo.Backup.ArchiveLib.Utils;
using RentaZo.Utils.ArgumentValidator;
using System.IO;
using System.IO.Abstractions;
using System.Text.Json;

namespace RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest
{
    /// <summary>
    /// Request describing an unarchive operation, serialisable to and from JSON.
    /// </summary>
    public class UnarchiveRequest
    {
        /// <summary>
        /// Destination of an archiver file.
        /// </summary>
        public Destination Destination { get; set; }

        /// <summary>
        /// The type of the archived file. <br/>
        /// The archives wil be extracted in a different manner depending on the type of the archived file. <br/>
        /// Sequential files will not contain the 'archive.json' file therefore the will be extracted sequentially. <br/>
        /// the archives included in parallel archived files will be extracted in atomic operations in parallel
        /// </summary>
        public Source Source { get; set; }

        public virtual void ToJsonFile(string filePath, IFileSystem fileSystem)
        {
            // Throws for null or empty paths before anything is written.
            ArgumentValidator.Instance.AssertNotNullOrEmpty(filePath, nameof(filePath));

            var json = ToJson();
            // A path without extension gets ".json" appended, e.g. "out/manifest" becomes
            // "out/manifest.json". Uses the static System.IO.Path here, not the injected file
            // system's Path.
            fileSystem.File.WriteAllText(Path.HasExtension(filePath) ? filePath : filePath + ".json", json);
        }

        public virtual string ToJson() => JsonSerializer.Serialize(this, JsonUtils.GetDefaultSerializerOptions);

        /// <summary>
        /// Returns null when the JSON is the literal null.
        /// </summary>
        public static UnarchiveRequest FromJson(string json)
            => JsonSerializer.Deserialize<UnarchiveRequest>(json, JsonUtils.GetDefaultSerializerOptions);

        public static UnarchiveRequest FromJsonFile(string filePath, IFileSystem fileSystem)
        {
            ArgumentValidator.Instance.AssertNotNullOrEmpty(filePath, nameof(filePath));

            var json = fileSystem.File.ReadAllText(filePath);
            return FromJson(json);
        }
    }
}
