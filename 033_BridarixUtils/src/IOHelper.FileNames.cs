using System.IO;
using System.Text;

namespace Bridarix.Utils
{
    public static partial class IOHelper
    {
        /// <summary>
        /// Makes a file name of any text (e.g. a server URL): '%' and every character not allowed in
        /// file names become %XX (UTF-8 bytes); FileNameDecode gives the text back.
        /// </summary>
        public static string FileNameEncode(string text)
        {
            StringBuilder sb = new StringBuilder();
            char[] invalid = Path.GetInvalidFileNameChars();
            foreach (char c in text)
            {
                if (c == '%' || c == '\\' || c == '/' || c == ':' || c == '*' || c == '?' || c == '"' || c == '<' || c == '>' || c == '|' || System.Array.IndexOf(invalid, c) >= 0)
                    foreach (byte b in Encoding.UTF8.GetBytes(c.ToString()))
                        sb.Append('%').Append(b.ToString("X2"));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The text with every character not allowed in file names turned into '_' (120's project names, 214's content
        /// source documents).
        /// </summary>
        public static string GetValidFileName(string name)
        {
            char[] invalid = Path.GetInvalidFileNameChars();
            StringBuilder sb = new StringBuilder(name);
            for (int i = 0; i < sb.Length; i++)
                if (System.Array.IndexOf(invalid, sb[i]) >= 0 || "\\/:*?\"<>|".IndexOf(sb[i]) >= 0)
                    sb[i] = '_';
            return sb.ToString();
        }

        public static string FileNameDecode(string fileName)
        {
            return System.Uri.UnescapeDataString(fileName);
        }

        /// <summary>
        /// The directory part of a path with '\\' or '/' separators on any platform ("C:\\" for "C:\\a.txt"),
        /// an empty string when the path has none.
        /// </summary>
        public static string GetDirectoryName(string path)
        {
            int i = path.LastIndexOfAny(new[] { '\\', '/' });
            return i < 0 ? string.Empty : path.Substring(0, i == 2 && path[1] == ':' ? 3 : i);
        }

        /// <summary>
        /// The path without trailing directory separators.
        /// </summary>
        public static string RemoveEndPathSeparator(string path)
        {
            return path == null ? null : path.TrimEnd('\\', '/');
        }

        /// <summary>
        /// The path itself if no file is there, else the first free "name (n).ext" beside it.
        /// </summary>
        public static string GetUniqueFileNameQuick(string filePath)
        {
            string dir = Path.GetDirectoryName(filePath), name = Path.GetFileNameWithoutExtension(filePath), ext = Path.GetExtension(filePath);
            string candidate = filePath;
            for (int i = 1; File.Exists(candidate); i++)
                candidate = Path.Combine(dir, name + " (" + i + ")" + ext);
            return candidate;
        }
    }
}
