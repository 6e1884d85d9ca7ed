/*
 * Reads a handoff package held as a zip archive and serves its entries to the TM, termbase,
 * LiveDocs and light-resource importers. Most getters resolve a path through GetEntryStream and
 * hand back a readable stream. Other members deserialize an XML entry, copy an entry into a disk
 * file, unpack LiveDocs documents into a folder, or test whether a path exists.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource;
using RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs;
using RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory;
using RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters
{
	public class HandoffPackageSource
		: TranslationMemory.IHandoffTMSource, IHandoffPackageSource, Termbase.IHandoffTBSource, LiveDocs.IHandoffLiveDocsSource, LightResource.IHandoffLightResourceSource
	{
		private readonly ZipFile zipFile;

		public HandoffPackageSource(ZipFile zipFile)
		{
			this.zipFile = zipFile ?? throw new ArgumentNullException(nameof(zipFile));
		}

		public HandoffPackageSource(Stream inputStream)
			: this(new ZipFile(inputStream))
		{
		}


		public TResult DeserializeFromXmlEntry<TResult>(string entryName)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(TResult));
			using Stream entryStream = GetEntryStream(entryName);
			return (TResult)xmlSerializer.Deserialize(entryStream);
		}

		public IEnumerable<ZipEntry> GetEntries(Func<ZipEntry, bool> filter)
		{
			return zipFile.OfType<ZipEntry>().Where(filter);
		}

		public Stream GetZipEntryStream(string name)
		{
			return GetEntryStream(name);
		}

		/// <summary>
		/// Known light-resource type names; a path's type is the first name, in this order, that
		/// the path starts with, ignoring case.
		/// </summary>
		private static readonly string[] ResourceTypeNames = {"VeldeVik", "SegRules", "NonTrans", "QASettings", "LQA", "TMSettings", "CorpusSettings", "FontSubstitution"};

		public bool TryGetLightResourceTypeName(string mqresPath, out string resourceTypeName)
		{
			// For example, "segrules/x.mqres" yields "SegRules", with the casing stored here,
			// while a path that starts with no listed name yields null and false.
			resourceTypeName = ResourceTypeNames.FirstOrDefault(
				n => mqresPath.StartsWith(n, StringComparison.OrdinalIgnoreCase));
			return resourceTypeName != null;
		}

		public Stream GetLightResourceMqresStream(string mqresPath)
		{
			return GetEntryStream(mqresPath);
		}

		public Stream GetTBCsvStream(string csvPath)
		{
			return GetEntryStream(csvPath);
		}


		public Stream GetTMMetaSchemeStream(string tmMetaSchemePath)
		{
			return GetEntryStream(tmMetaSchemePath);
		}

		public Stream GetTmxStream(string tmxPath)
		{
			return GetEntryStream(tmxPath);
		}


		public Stream GetDataStream(string dataPath)
		{
			return GetEntryStream(dataPath);
		}
		public FileStream ExtractDataIntoFile(string dataPath, string outputFilePath)
		{
			// FileMode.Create truncates any existing file; on success the caller owns the returned
			// stream, already rewound to the start.
			var fileStream = new System.IO.FileStream(outputFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
			try
			{
				var buffer = new byte[262144];
				int read;
				using var resStream = GetDataStream(dataPath);
				while ((read = resStream.Read(buffer, 0, buffer.Length)) > 0)
				{
					fileStream.Write(buffer, 0, read);
				}
				fileStream.Seek(0, SeekOrigin.Begin);
				return fileStream;
			}
			catch
			{
				// Closes the handle on any failure before rethrowing; bytes already written stay
				// on disk.
				fileStream.Dispose();
				throw;
			}
		}

		public void ExtractDocuments(string liveDocsName, string targetDir)
		{
			foreach (ZipEntry file in zipFile)
			{
				// Takes only files under RD/<liveDocsName>/ with an exact lowercase .mqxlz
				// extension, while the folder prefix is matched ignoring case; Path.GetFileName
				// drops subfolders, so same-named documents overwrite one another in targetDir.
				if (file.IsFile && Path.GetExtension(file.Name) == ".mqxlz" && file.Name.StartsWith("RD/" + liveDocsName + "/", StringComparison.InvariantCultureIgnoreCase)) {
					using FileStream fileStream = File.Create(Path.Combine(targetDir, Path.GetFileName(file.Name)));
					using Stream zipStream = zipFile.GetInputStream(file);
					int num = 2048;
					byte[] buffer = new byte[num];
					while ((num = zipStream.Read(buffer, 0, buffer.Length)) > 0) {
						fileStream.Write(buffer, 0, num);
					}
				}
			}
		}

		/// <summary>
		/// Returns null rather than throwing when the entry is absent, and every public stream
		/// getter passes that null on to its caller.
		/// </summary>
		private Stream GetEntryStream(string entryName)
		{
			ZipEntry entry = zipFile.GetEntry(entryName);
			return entry == null ? null : zipFile.GetInputStream(entry);
		}

		public bool EntryExists(string path)
		{
			return zipFile.FindEntry(path, true) >= 0;
		}
	}
}
