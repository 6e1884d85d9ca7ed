/*
 * Saves a list of ReorderedRootTag entries into a storage directory as an XML document compressed
 * into a zip, and reads them back. Saving writes an AggregateSkeletonInfo root with a
 * ReorderedRoots wrapper, lets each non-empty tag write itself, zips the XML and then deletes it.
 * Loading extracts the zip into a temporary folder, finds the ReorderedRoots element and hands the
 * reader to ReorderedRootTag.LoadReorderedRootTags. If the zip or the XML inside it is missing,
 * loading returns an object with an empty list.
 */
using Bridarix.Utils;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Utils.Zip;

namespace RentaZo.DocConverters.OpenXML.Framework
{
	public class AggregateSkeletonInfo
	{
		private const string AggregateSkeletonInfoZip = @"AggregateSkeletonInfo.zip";
		private const string AggregateSkeletonInfoXml = @"AggregateSkeletonInfo.xml";
		private const string AggregateSkeletonInfoElement = @"AggregateSkeletonInfo";

		public const string ReorderedRootsElement = @"ReorderedRoots";

		/// <summary>
		/// Both constructors set this to DocConverterFileSystem.Default. The static loader cannot
		/// use it, so it takes the same default itself.
		/// </summary>
		private readonly IFileSystem fileSystem;

		public List<ReorderedRootTag> ReorderedRoots { get; private set; }

		public AggregateSkeletonInfo()
		{
			fileSystem = DocConverterFileSystem.Default;

			ReorderedRoots = new List<ReorderedRootTag>();
		}

		/// <summary>
		/// The list reference is stored as given, so later changes by the caller show up in
		/// ReorderedRoots.
		/// </summary>
		public AggregateSkeletonInfo(List<ReorderedRootTag> reorderedRoots)
		{
			fileSystem = DocConverterFileSystem.Default;

			ReorderedRoots = reorderedRoots;
		}

		public void SaveAggregateSkeletonInfo(string storageDir)
		{
			string xmlPath = Path.Combine(storageDir, AggregateSkeletonInfoXml);

			// File.Create replaces any XML left in storageDir by an earlier save.
			using (var stream = fileSystem.File.Create(xmlPath))
			{
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Encoding = Encoding.UTF8;
				settings.Indent = true;
				using (XmlWriter writer = XmlWriter.Create(stream, settings))
				{
					writer.WriteStartDocument();

					writer.WriteStartElement(AggregateSkeletonInfoElement);

					writer.WriteStartElement(ReorderedRootsElement);
					foreach (var reorderedRootTag in ReorderedRoots)
					{
						// Tags with no reordered children write nothing, so the ReorderedRoots
						// element can end up empty.
						if (reorderedRootTag.ReorderedTags.Any())
						{
							reorderedRootTag.SaveReorderedRootTag(writer);
						}
					}
					writer.WriteEndElement();

					writer.WriteEndElement();

					writer.WriteEndDocument();
					writer.Close();
				}
			}

			string zipPath = Path.Combine(storageDir, AggregateSkeletonInfoZip);
			// The zip entry takes the XML file's name, and loading looks for that name after
			// extraction.
			ZipIOHelper.CompressFile(xmlPath, zipPath, AggregateSkeletonInfoXml);

			if (fileSystem.File.Exists(xmlPath))
			{
				IOHelper.DeleteFileRetry(xmlPath);
			}
		}

		public static AggregateSkeletonInfo LoadAggregateSkeletonInfo(string storageDir)
		{
			var fs = DocConverterFileSystem.Default;

			// Starting with an empty list means every early return gives callers a non-null
			// ReorderedRoots.
			var aggregateSkeletonInfo = new AggregateSkeletonInfo(new List<ReorderedRootTag>());

			string input = Path.Combine(storageDir, AggregateSkeletonInfoZip);

			if (!fs.File.Exists(input))
			{
				return aggregateSkeletonInfo;
			}

			string tempDir;
			// The temporary folder lives only for this using block, including the early return
			// below, so the XML must be fully read inside it.
			using (TempPathHelper.GetTempFolderForScope(out tempDir))
			{
				ZipIOHelper.ExtractFile(input, tempDir);

				string xmlPath = Path.Combine(tempDir, AggregateSkeletonInfoXml);
				if (!fs.File.Exists(xmlPath))
				{
					return aggregateSkeletonInfo;
				}
				using (var stream = fs.File.OpenRead(xmlPath))
				using (XmlReader reader = XmlReader.Create(stream))
				{
					while (reader.Read())
					{
						switch (reader.NodeType)
						{
							case XmlNodeType.Element:
								// Only the ReorderedRoots element is acted on, and the root
								// element is read past. If the file held several, the last one
								// read would win.
								if (reader.Name == ReorderedRootsElement)
								{
									aggregateSkeletonInfo.ReorderedRoots = ReorderedRootTag.LoadReorderedRootTags(reader);
								}
								break;
						}
					}
					reader.Close();
				}
			}

			return aggregateSkeletonInfo;
		}
	}
}
