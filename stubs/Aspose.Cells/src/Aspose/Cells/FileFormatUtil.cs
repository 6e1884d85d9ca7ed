// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Cells
{
    public static class FileFormatUtil
    {
        /// <summary>Maps a file extension (without the dot) to the format a workbook is saved in.</summary>
        public static SaveFormat ExtensionToSaveFormat(string extension)
        {
            switch ((extension ?? "").ToLowerInvariant())
            {
                case "xlsx": return SaveFormat.Xlsx;
                case "xlsm": return SaveFormat.Xlsm;
                case "xltx": return SaveFormat.Xltx;
                case "xltm": return SaveFormat.Xltm;
                case "csv": return SaveFormat.CSV;
                case "xlsb": return SaveFormat.Xlsb;
                case "xls":
                case "xlt": return SaveFormat.Excel97To2003;
                default: return SaveFormat.Unknown;
            }
        }
    }
}
