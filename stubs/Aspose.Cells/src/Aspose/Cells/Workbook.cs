// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Packaging;

namespace Aspose.Cells
{
    /// <summary>
    /// A workbook read from an Office Open XML package or a CSV text, or made new. A loaded package
    /// is saved again as it came (in the asked form); a new or CSV-made workbook is written from
    /// its cells.
    /// </summary>
    public class Workbook : IDisposable
    {
        internal const string MainPart = "xl/workbook.xml";
        private byte[] package;
        private WorksheetCollection worksheets;

        public Workbook()
        {
            worksheets = new WorksheetCollection();
            worksheets.Add();
        }

        public Workbook(string file) : this(file, null)
        {
        }

        public Workbook(string file, LoadOptions loadOptions)
        {
            using (var stream = File.OpenRead(file))
                Load(stream, loadOptions);
        }

        public Workbook(Stream stream)
        {
            Load(stream, null);
        }

        public WorksheetCollection Worksheets => worksheets ?? (worksheets = XlsxReader.Read(package));

        public WorkbookSettings Settings { get; } = new WorkbookSettings();

        public Style CreateStyle() => new Style();

        public void Save(string file)
        {
            Save(file, FileFormatUtil.ExtensionToSaveFormat(Path.GetExtension(file).TrimStart('.')));
        }

        public void Save(string file, SaveOptions saveOptions)
        {
            Save(file, saveOptions.SaveFormat);
        }

        public void Save(Stream stream, SaveOptions saveOptions)
        {
            Save(stream, saveOptions.SaveFormat);
        }

        public void Save(Stream stream, SaveFormat saveFormat)
        {
            var bytes = Render(saveFormat);
            stream.Write(bytes, 0, bytes.Length);
        }

        private void Save(string file, SaveFormat saveFormat)
        {
            var bytes = Render(saveFormat);
            File.WriteAllBytes(file, bytes);
        }

        public void Dispose()
        {
        }

        private void Load(Stream stream, LoadOptions loadOptions)
        {
            var data = new MemoryStream();
            stream.CopyTo(data);
            var bytes = data.ToArray();
            if (loadOptions?.LoadFormat == LoadFormat.CSV)
            {
                worksheets = CsvText.Read(bytes, (loadOptions as TxtLoadOptions)?.SeparatorString ?? ",");
                return;
            }
            if (bytes.Length < 4 || bytes[0] != 'P' || bytes[1] != 'K')
                throw new NotSupportedException("Only Office Open XML workbooks can be read; this file is in another format (such as binary .xls).");
            if (OoxmlConformance.IsStrict(bytes, MainPart))
                bytes = OoxmlConformance.Convert(bytes, MainPart, false);
            using (SpreadsheetDocument.Open(new MemoryStream(bytes), false))
            {
                // Opening checks that the package is a workbook the SDK reads.
            }
            package = bytes;
        }

        private byte[] Render(SaveFormat saveFormat)
        {
            string type;
            switch (saveFormat)
            {
                case SaveFormat.CSV: return CsvText.Write(Worksheets[0]);
                case SaveFormat.Xlsx: type = "openxmlformats-officedocument.spreadsheetml.sheet"; break;
                case SaveFormat.Xlsm: type = "ms-excel.sheet.macroEnabled"; break;
                case SaveFormat.Xltx: type = "openxmlformats-officedocument.spreadsheetml.template"; break;
                case SaveFormat.Xltm: type = "ms-excel.template.macroEnabled"; break;
                default: throw new NotSupportedException("Saving in the " + saveFormat + " format is not supported; only Office Open XML workbooks and CSV can be written.");
            }
            var data = new MemoryStream();
            var bytes = package ?? XlsxWriter.Write(worksheets);
            data.Write(bytes, 0, bytes.Length);
            if (!type.Contains("macroEnabled"))
            {
                using (var document = SpreadsheetDocument.Open(data, true))
                {
                    var vba = document.WorkbookPart.VbaProjectPart;
                    if (vba != null)
                        document.WorkbookPart.DeletePart(vba);
                }
            }
            using (var zip = new ZipArchive(data, ZipArchiveMode.Update, true))
            {
                var entry = zip.GetEntry("[Content_Types].xml");
                string types;
                using (var reader = new StreamReader(entry.Open()))
                    types = reader.ReadToEnd();
                types = Regex.Replace(types, @"application/vnd\.(openxmlformats-officedocument\.spreadsheetml\.(sheet|template)|ms-excel\.(sheet|template)\.macroEnabled)\.main\+xml",
                    "application/vnd." + type + ".main+xml");
                entry.Delete();
                using (var writer = new StreamWriter(zip.CreateEntry("[Content_Types].xml").Open()))
                    writer.Write(types);
            }
            bytes = data.ToArray();
            return Settings.Compliance == OoxmlCompliance.Iso29500_2008_Strict ? OoxmlConformance.Convert(bytes, MainPart, true) : bytes;
        }
    }
}
