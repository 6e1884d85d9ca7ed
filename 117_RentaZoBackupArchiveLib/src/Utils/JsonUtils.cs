using System.Text.Json;
using System.Text.Json.Serialization;

namespace RentaZo.Backup.ArchiveLib.Utils
{
    /// <summary>
    /// Shared JSON settings for the request and manifest files: indented, enums as names.
    /// </summary>
    internal static class JsonUtils
    {
        internal static JsonSerializerOptions GetDefaultSerializerOptions { get; } = new JsonSerializerOptions
        {
            WriteIndented = true,
            Converters = { new JsonStringEnumConverter() }
        };
    }
}
