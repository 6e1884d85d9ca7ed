using System.Linq;

namespace RentaZo.Common.Telemetry
{
    /// <summary>
    /// Keeps a file extension fit to be sent in a measurement: lower case without the dot, and only a
    /// short run of letters and digits; anything else is reported as "other", a missing one as "unknown".
    /// </summary>
    public static class FileExtensionHelper
    {
        private const int maxExtensionLength = 10;

        public static string GetFilteredExtension(string fileExtension)
        {
            string extension = fileExtension?.Trim().TrimStart('.').ToLowerInvariant();
            if (string.IsNullOrEmpty(extension))
                return "unknown";
            return extension.Length <= maxExtensionLength && extension.All(char.IsLetterOrDigit) ? extension : "other";
        }
    }
}
