using System;
using System.IO;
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
    }
}
