using System.Collections.Generic;
using System.Xml;

namespace ExcelPreprocessor
{
    /// <summary>
    /// A worksheet of an imported workbook: its name and whether it is hidden, as the workbook cell cache keeps them
    /// (from the sheet names file, or from the SheetPathConversions element of the aggregate import info).
    /// </summary>
    public class SheetInfo
    {
        public const string SheetElement = "Sheet";
        public const string NameAttribute = "Name";
        public const string IsHiddenAttribute = "IsHidden";

        public string Name { get; private set; }
        public bool IsHidden { get; private set; }

        /// <summary>The sheet's name as a file name (the workbook cache sets it for the sheet's own files).</summary>
        public string SuitableFileName { get; set; }

        public SheetInfo(string name, bool isHidden)
        {
            Name = name;
            IsHidden = isHidden;
        }

        /// <summary>
        /// The sheets listed under the SheetPathConversions element the reader stands on, in their order.
        /// </summary>
        public static List<SheetInfo> LoadSheetPathConversions(XmlReader reader)
        {
            var sheets = new List<SheetInfo>();
            if (reader.IsEmptyElement)
                return sheets;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == SheetElement)
                {
                    string hidden = reader.GetAttribute(IsHiddenAttribute);
                    sheets.Add(new SheetInfo(reader.GetAttribute(NameAttribute), hidden != null && bool.Parse(hidden)));
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "SheetPathConversions")
                    break;
            }
            return sheets;
        }
    }
}
