using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace RentaZo.DocConverters.XLSX.UI
{
    /// <summary>
    /// What the range dialogs need to know of the sample workbook (no part held the class; written from the
    /// settings control and the range forms): the name of its first sheet, which prefixes ranges given without one.
    /// </summary>
    public class WorksheetInformation
    {
        public string FirstSheetName { get; private set; }

        /// <summary>Reads the sheet list of an .xlsx package (xl/workbook.xml).</summary>
        public static WorksheetInformation GetInformations(string filename)
        {
            using (ZipArchive zip = ZipFile.OpenRead(filename))
            using (var stream = zip.GetEntry("xl/workbook.xml").Open())
            {
                XElement sheet = XDocument.Load(stream).Descendants().First(e => e.Name.LocalName == "sheet");
                return new WorksheetInformation { FirstSheetName = (string)sheet.Attribute("name") };
            }
        }
    }
}
