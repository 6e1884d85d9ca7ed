// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words
{
    public static class FileFormatUtil
    {
        /// <summary>Maps a file extension, with or without its dot and in any case, to a save format.</summary>
        public static SaveFormat ExtensionToSaveFormat(string extension)
        {
            switch ((extension ?? string.Empty).TrimStart('.').ToLowerInvariant())
            {
                case "docx": return SaveFormat.Docx;
                case "docm": return SaveFormat.Docm;
                case "dotx": return SaveFormat.Dotx;
                case "dotm": return SaveFormat.Dotm;
                case "doc":
                case "dot": return SaveFormat.Doc;
                case "rtf": return SaveFormat.Rtf;
                case "odt":
                case "ott": return SaveFormat.Odt;
                case "htm":
                case "html": return SaveFormat.Html;
                default: return SaveFormat.Unknown;
            }
        }
    }
}
