using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class PSDConverterTests
    {
        // A .psd goes to the Photoshop filter by its extension; a cut-off file (its layer section longer than what is left
        // of it) stops the import with the filter's own error.
        [Fact]
        public void RefusesTruncatedDocument() => ProgramStart.InNewProgram(Truncated);

        static void Truncated()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "psd" + Guid.NewGuid())).FullName;
            string src = Path.Combine(dir, "poster.psd");
            var psd = new MemoryStream();
            psd.Write(new byte[] { (byte)'8', (byte)'B', (byte)'P', (byte)'S', 0, 1, 0, 0, 0, 0, 0, 0, 0, 3, 0, 0, 0, 1, 0, 0, 0, 1, 0, 8, 0, 3 }, 0, 26);
            psd.Write(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 4, 0, 1, 2 }, 0, 14); // no colour data, no resources, a 1024-byte layer section: 2 bytes there
            File.WriteAllBytes(src, psd.ToArray());
            Assert.Equal("Parsing of the PSD file failed.", ImportJob.Refused(src).Message);
        }

        // A 1x1 RGB image's header, then no colour data and no resources.
        static readonly byte[] head = { (byte)'8', (byte)'B', (byte)'P', (byte)'S', 0, 1, 0, 0, 0, 0, 0, 0, 0, 3, 0, 0, 0, 1, 0, 0, 0, 1, 0, 8, 0, 3,
            0, 0, 0, 0, 0, 0, 0, 0 };

        static string write(params byte[][] parts)
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "psd" + Guid.NewGuid())).FullName;
            string src = Path.Combine(dir, "poster.psd");
            File.WriteAllBytes(src, parts.SelectMany(p => p).ToArray());
            return src;
        }

        // A layer record that does not hold the layer signature stops the import with the filter's own error.
        [Fact]
        public void RefusesDamagedLayerRecord() => ProgramStart.InNewProgram(() =>
        {
            string src = write(head, new byte[] { 0, 0, 0, 32, 0, 0, 0, 24, 0, 1 }, new byte[16], new byte[] { 0, 0, (byte)'X', (byte)'X', (byte)'X', (byte)'X' },
                new byte[] { 0, 0, 0, 0 }, new byte[] { 0, 0, 9, 9, 9 }); // one layer: its rectangle, no channels, a wrong signature; an empty global mask; raw image data
            Assert.Equal("Parsing of the PSD file failed.", ImportJob.Refused(src).Message);
        });

        // A document without text comes back from import and export byte for byte: its extra layer information holds a
        // record of 6 data bytes, closed by 2 zero bytes to a multiple of 4.
        [Fact]
        public void ExportKeepsDocumentWithoutText() => ProgramStart.InNewProgram(() =>
        {
            string src = write(head, new byte[] { 0, 0, 0, 32, 0, 0, 0, 4, 0, 0, 0, 0, 0, 0, 0, 0 }, // no layers, an empty global mask
                new byte[] { (byte)'8', (byte)'B', (byte)'I', (byte)'M', (byte)'A', (byte)'n', (byte)'n', (byte)'o', 0, 0, 0, 6, 1, 2, 3, 4, 5, 6, 0, 0 },
                new byte[] { 0, 0, 9, 9, 9 });
            string outPath = Path.Combine(Path.GetDirectoryName(src), "out.psd");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Empty(rows);
                ExportJob.Run(task, rows, outPath, "poster.psd");
            }
            Assert.Equal(File.ReadAllBytes(src), File.ReadAllBytes(outPath));
        });
    }
}
