using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class PoExportInfoTests
    {
        // A document whose stored export info names big-endian UTF-16 without a byte order mark is exported big-endian.
        [Fact]
        public void ExportsStoredBigEndianEncodingWithoutBom() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("doc.po", "msgid \"\"\nmsgstr \"\"\n\nmsgid \"Hello\"\nmsgstr \"\"\n");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                string info = Directory.GetFiles(task.StorageFolder, "PoExportInfo.xml", SearchOption.AllDirectories).Single();
                File.WriteAllText(info, File.ReadAllText(info).Replace("BodyName=\"utf-8\"", "BodyName=\"" + Encoding.BigEndianUnicode.BodyName + "\""));
                Assert.Equal("\0m\0s", H3Filters.Export(task, rows, "Hallo").Substring(0, 4));
            }
        });
    }
}
