/*
 * Packs delivery files into one zip archive at a target path, placing each input under a fixed
 * folder by its kind: bilinguals, exported translations, source documents and a return package.
 * CreateZipFile opens the archive and calls createZipEntryFromFile once per file. It passes one
 * shared Crc32 to every call, and each call resets it before use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;

namespace RentaZo.Project.LanguageTerminal
{
	public class LTDeliverHelper
	{
		public static void CreateZipFile(string targetPath, IEnumerable<string> exportedTranslations, IEnumerable<string> bilinguals, IEnumerable<string> sourceDocuments, string packagePath)
		{
			if (targetPath == null)
			{
				throw new ArgumentNullException("targetPath");
			}

			// The method throws only when all four inputs are absent; empty collections pass and
			// yield an archive with no entries.
			if (exportedTranslations == null && bilinguals == null && sourceDocuments == null && string.IsNullOrWhiteSpace(packagePath))
			{
				throw new ApplicationException("There is nothing to compress here.");
			}

			Crc32 crc = new Crc32();
			// File.Create overwrites any existing file at targetPath, and disposing the zip stream
			// finishes the archive.
			using (FileStream file = File.Create(targetPath))
			using (ZipOutputStream zipStream = new ZipOutputStream(file))
			{
				// add bilinguals
				if (bilinguals != null)
				{
					foreach (var fn in bilinguals)
					{
						createZipEntryFromFile(zipStream, crc, fn, Path.Combine("Bilinguals", Path.GetFileName(fn)));
					}
				}

				// add exported translations
				if (exportedTranslations != null)
				{
					foreach (var fn in exportedTranslations)
					{
						createZipEntryFromFile(zipStream, crc, fn, Path.Combine("ExportedTranslations", Path.GetFileName(fn)));
					}
				}

				// add source documents
				if (sourceDocuments != null)
				{
					foreach (var fn in sourceDocuments)
					{
						createZipEntryFromFile(zipStream, crc, fn, Path.Combine("SourceDocuments", Path.GetFileName(fn)));
					}
				}

                // add mqdp
                if (!string.IsNullOrWhiteSpace(packagePath))
                {
                    createZipEntryFromFile(zipStream, crc, packagePath, Path.Combine("ReturnPackage", Path.GetFileName(packagePath)));
                }
			}
		}

		private static void createZipEntryFromFile(ZipOutputStream zipStream, Crc32 crc, string sourceFile, string targetFile)
		{
			zipStream.SetLevel(3); //0-9, 9 being the highest level of compression
			ZipEntry entry = new ZipEntry(targetFile);
			entry.DateTime = DateTime.Now;
			entry.IsUnicodeText = true;

			using (FileStream fs = new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				// The whole file is read into memory so that its size and CRC are known before
				// PutNextEntry writes the entry header.
				byte[] buffer = new byte[fs.Length];
				fs.Read(buffer, 0, buffer.Length);
				entry.Size = fs.Length;
				fs.Close();
				// Reset is needed because the checksum object is reused; without it, each CRC
				// would include the bytes of earlier files.
				crc.Reset();
				crc.Update(buffer);
				entry.Crc = crc.Value;
				zipStream.PutNextEntry(entry);
				zipStream.Write(buffer, 0, buffer.Length);
			}
		}
	}
}
