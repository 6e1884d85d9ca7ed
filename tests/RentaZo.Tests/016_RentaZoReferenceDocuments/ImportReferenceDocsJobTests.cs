using System;
using System.IO;
using System.IO.Compression;
using RentaZo.ReferenceDocuments.Transport.Legacy;
using Xunit;

namespace RentaZo.Tests
{
	public class ImportReferenceDocsJobTests
	{
		// The import unpacks a reference-document archive into its temporary folder only: an entry whose name climbs
		// out of that folder stops the unpacking instead of being written beside it.
		[Fact]
		public void ArchiveEntryOutsideTheTemporaryFolderIsNotWritten()
		{
			string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rd" + Guid.NewGuid())).FullName;
			string zip = Path.Combine(dir, "docs.zip");
			using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
			{
				using (var writer = new StreamWriter(archive.CreateEntry("doc.xlf").Open())) writer.Write("<xliff/>");
				using (var writer = new StreamWriter(archive.CreateEntry("../escaped.txt").Open())) writer.Write("x");
			}
			Assert.Throws<ArgumentException>(() => ImportReferenceDocsJob.ExtractFile(zip, Path.Combine(dir, "temp")));
			Assert.True(File.Exists(Path.Combine(dir, "temp", "doc.xlf")));
			Assert.False(File.Exists(Path.Combine(dir, "escaped.txt")));
		}
	}
}
