using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Utils.Zip;
using Xunit;

namespace RentaZo.Tests
{
    public class ZipHelpersTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rz155" + Guid.NewGuid().ToString("N"));

        public ZipHelpersTests() => Directory.CreateDirectory(Path.Combine(dir, "src", "sub"));

        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public void FolderZipsAndExtracts()
        {
            File.WriteAllText(Path.Combine(dir, "src", "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(dir, "src", "sub", "b.txt"), "beta");
            ZipIOHelper.CompressDirectory(Path.Combine(dir, "src"), Path.Combine(dir, "x.zip"), needDirectorySeparatorCharChange: true);

            Assert.True(ZipIOHelper.ExtractFile(Path.Combine(dir, "x.zip"), Path.Combine(dir, "out")));
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(dir, "out", "a.txt")));
            Assert.Equal("beta", File.ReadAllText(Path.Combine(dir, "out", "sub", "b.txt")));
        }

        [Fact]
        public void FileGzipsAndUngzips()
        {
            File.WriteAllText(Path.Combine(dir, "a.txt"), "gamma gamma gamma");
            ZipHelper.ZipFileGzip(Path.Combine(dir, "a.txt"), Path.Combine(dir, "a.gz"));
            ZipHelper.UnZipFileGzip(Path.Combine(dir, "a.gz"), Path.Combine(dir, "b.txt"));
            Assert.Equal("gamma gamma gamma", File.ReadAllText(Path.Combine(dir, "b.txt")));
        }

        [Fact]
        public void ExtractFileRejectsBadArchives()
        {
            File.WriteAllText(Path.Combine(dir, "junk.zip"), "not a zip file at all");
            Assert.False(ZipIOHelper.ExtractFile(Path.Combine(dir, "junk.zip"), Path.Combine(dir, "out")));

            // An entry climbing out of the target folder (zip slip).
            var evil = new MemoryStream();
            using (var zip = new ZipOutputStream(evil) { IsStreamOwner = false })
            {
                zip.PutNextEntry(new ZipEntry("../evil.txt"));
                zip.WriteByte(1);
            }
            evil.Position = 0;
            Assert.Throws<ArgumentException>(() => ZipIOHelper.ExtractFile(evil, Path.Combine(dir, "out")));
            Assert.False(File.Exists(Path.Combine(dir, "evil.txt")));
        }
    }
}
