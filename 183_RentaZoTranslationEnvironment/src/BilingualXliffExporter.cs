/*
 * Writes a translation document as bilingual XLIFF 1.2, either as a plain file or as entries
 * inside a zip archive. A constructor sets up the target stream, copies the option flags onto the
 * IXliffExportPolicy, and opens the first zip entry when compression is on. Export then writes the
 * main document, an optional skeleton and preview entry, and one nested export per major version,
 * in that order. Each nested export reuses the same zip stream under a "Versions\NNNN\" prefix.
 * The stream is closed when Export ends, so Export can run only once per instance.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.CoreStructures;


namespace RentaZo.TranslationEnvironment
{
	public class BilingualXliffExporter : IDisposable
	{
		private readonly IXliffExportPolicy exporter;
		private readonly IProgressContext progress;

		private readonly Stream exportStream;

		/// <summary>
		/// Kept after construction because Export reads it to decide which extra entries to write
		/// and how to count progress.
		/// </summary>
		private BilingualXliffExportOptions blxeo;

		public BilingualXliffExporter(Stream targetStream, IXliffExportPolicy exporter, BilingualXliffExportOptions blxeo, IProgressContext progressListener = null)
			: this(targetStream, exporter, blxeo, progressListener, "")
		{
		}

		/// <summary>
		/// Prefix for every zip entry name; empty for the top-level export, "Versions\0003\" for
		/// major version 3.
		/// </summary>
		string zipEntryBasePath = "";

		private BilingualXliffExporter(IXliffExportPolicy exporter, BilingualXliffExportOptions blxeo, IProgressContext progressListener = null)
		{
			this.exporter = exporter;
			this.progress = progressListener;

			this.blxeo = blxeo;
			this.exporter.IncludePreview = blxeo.IncludePreview;
			this.exporter.IncludeSkeleton = blxeo.IncludeSkeleton;

			this.exporter.ExportMinorVersionStore = blxeo.ExportMinorVersionHistory;
		}

		public BilingualXliffExporter(string targetFilePath,
		                      IXliffExportPolicy exporter,
		                      BilingualXliffExportOptions blxeo,
		                      IProgressContext progressListener = null)
			: this(exporter, blxeo, progressListener)
		{
			// Skeleton, preview and major-version history need separate zip entries, so they are
			// rejected without compression; minor-version history is allowed either way.
			if (!blxeo.Compressed)
			{
				if (blxeo.IncludeSkeleton || blxeo.IncludePreview || blxeo.ExportMajorVersionHistory)
					throw new ArgumentException("Compression needed for these settings.");
			}

			// GetDirectoryName returns null or empty when targetFilePath has no directory part.
			string targetDirectory = Path.GetDirectoryName(targetFilePath);
			if (!string.IsNullOrEmpty(targetDirectory))
				Directory.CreateDirectory(targetDirectory);

			this.exportStream = File.Open(targetFilePath, FileMode.Create, FileAccess.Write);
			if (blxeo.Compressed)
			{
				// From here exportStream is the zip stream, and all later writes go into its
				// current entry.
				exportStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(exportStream);
				addNewZipEntry(zipEntryBasePath + "document.mqxliff");
			}
		}

		private BilingualXliffExporter(Stream targetStream, IXliffExportPolicy exporter, BilingualXliffExportOptions blxeo, IProgressContext progressListener,
			string zipBasePath)
			: this(exporter, blxeo, progressListener)
		{
			this.zipEntryBasePath = zipBasePath;

			if (!blxeo.Compressed)
			{
				if (blxeo.IncludeSkeleton || blxeo.IncludePreview || blxeo.ExportMajorVersionHistory)
					throw new ArgumentException("Compression needed for these settings.");
			}
			if (blxeo.Compressed)
			{
				if (!(targetStream is ICSharpCode.SharpZipLib.Zip.ZipOutputStream))
				{
					// A NonClosingStream that wraps a zip stream is also accepted; nested version
					// exports pass the outer zip stream in this form.
					if (!(targetStream is NonClosingStream && ((NonClosingStream)targetStream).ProxiedStream is ICSharpCode.SharpZipLib.Zip.ZipOutputStream))
						throw new ArgumentException("Target stream should be a zip stream as compresses export is configured.");
				}
			}

			this.exportStream = targetStream;
			if (blxeo.Compressed)
			{
				addNewZipEntry(zipEntryBasePath + "document.mqxliff");
			}
		}

		/// <summary>
		/// Starting a new zip entry ends the previous one, so entries are written one after
		/// another. On an uncompressed stream this does nothing and writes go straight to the file.
		/// </summary>
		private void addNewZipEntry(string entryName)
		{
			if (exportStream is ICSharpCode.SharpZipLib.Zip.ZipOutputStream)
			{
				((ICSharpCode.SharpZipLib.Zip.ZipOutputStream)exportStream).PutNextEntry(
					new ICSharpCode.SharpZipLib.Zip.ZipEntry(entryName));
			}
			else
			{
				if (exportStream is NonClosingStream && ((NonClosingStream)exportStream).ProxiedStream is ICSharpCode.SharpZipLib.Zip.ZipOutputStream)
				{
					((ICSharpCode.SharpZipLib.Zip.ZipOutputStream)((NonClosingStream)exportStream).ProxiedStream).PutNextEntry(
						new ICSharpCode.SharpZipLib.Zip.ZipEntry(entryName));
				}
			}
		}

		public void Export()
		{
			if (progress != null)
			{
				// With history on and 3 major versions, MaxProgress is 4: one step for the main
				// document and one per version.
				this.progress.MaxProgress = 1 + ((this.blxeo.ExportMajorVersionHistory) ? (this.exporter.AvailableMajorVersions) : (0));
				this.progress.CurrentProgress = 0;
			}

			exportDocumentsIntoStream(exportStream);

			XmlTextWriter w;

			if (blxeo.IncludePreview || blxeo.IncludeSkeleton)
			{
				addNewZipEntry(zipEntryBasePath + "skeleton.xml");

				// The writer is only flushed, never closed, so the zip stream stays usable for the
				// version entries that follow.
				w = new XmlTextWriter(new NonClosingStream(exportStream), Encoding.UTF8);
				w.Formatting = Formatting.Indented;
				w.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
				w.WriteStartElement("mq:externalparts");
				w.WriteAttributeString("xmlns:mq", "MQXliff-ExternalParts");
				
				if(blxeo.IncludeSkeleton)
				{
					w.WriteStartElement("mq:skeleton");
					exporter.WriteSkeleton(w);
					w.WriteFullEndElement();
				}
				if (blxeo.IncludePreview)
				{
					w.WriteStartElement("mq:preview");
					exporter.WritePreview(w);
					w.WriteFullEndElement();
				}
				w.WriteFullEndElement();
				w.Flush();
			}

			// export major versions
			int major;
			if(this.progress!=null)
				++this.progress.CurrentProgress;

			// A version whose policy comes back null is skipped and adds no progress step.
			if (blxeo.ExportMajorVersionHistory)
			{
				for (major = 1; major <= exporter.AvailableMajorVersions; major++)
				{
					IXliffExportPolicy ie=this.exporter.GetPolicyForMajorVersion(major);

					if (ie != null)
					{
						// Nested exports are always compressed, write no skeleton or preview and
						// do not recurse into major versions.
						BilingualXliffExportOptions blxeo2 = new BilingualXliffExportOptions()
							{
								Compressed = true,
								ExportMajorVersionHistory = false,
								ExportMinorVersionHistory = true,
								IncludePreview = false,
								IncludeSkeleton = false
							};

						// For major 12 the entry becomes "Versions\0012\document.mqxliff". The
						// wrapper takes the nested exporter's own Close at the end of its Export.
						BilingualXliffExporter blxe = new BilingualXliffExporter(new NonClosingStream(exportStream), ie, blxeo2, null, "Versions\\" + major.ToString("0000") + "\\");
						blxe.Export();
						if (this.progress != null)
							++this.progress.CurrentProgress;
					}
				}
			}
			exportStream.Flush();
			exportStream.Close();
		}

		/// <summary>
		/// Writes the xliff root and its namespace declarations, then lets the policy write the
		/// file element, header and rows. The three full end-element calls close body, then the
		/// element left open by OpenFileTag, then xliff.
		/// </summary>
		private void exportDocumentsIntoStream(Stream stream)
		{
			XmlTextWriter w = new XmlTextWriter(new NonClosingStream(stream), Encoding.UTF8);

			w.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
			w.WriteWhitespace("\r\n");
			w.WriteStartElement("xliff");

			w.WriteAttributeString("version", "1.2");
			w.WriteAttributeString("xmlns", "urn:oasis:names:tc:xliff:document:1.2");
			w.WriteAttributeString("xmlns:mq", exporter.NamespaceURI);
			w.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
			w.WriteAttributeString("xsi:schemaLocation", "urn:oasis:names:tc:xliff:document:1.2 xliff-core-1.2-transitional.xsd");
			w.WriteWhitespace("\r\n");

			exporter.OpenFileTag(w);
			exporter.WriteHeader(w);

			w.WriteStartElement("body");
			w.WriteWhitespace("\r\n");

			exporter.WriteRows(w);

			w.WriteFullEndElement();
			w.WriteWhitespace("\r\n");
			w.WriteFullEndElement();
			w.WriteWhitespace("\r\n");
			w.WriteFullEndElement();

			w.Flush();
		}

		/// <summary>
		/// Closes the stream again, which also covers a constructor run without a later Export.
		/// </summary>
		public void Dispose()
		{
			if (exportStream != null)
				exportStream.Close();
		}
	}


	[Serializable]
	public class BilingualXliffExportOptions
	{
		public System.Xml.XmlElement[] __forwardCompatibleElements;

		/// <summary>
		/// Unknown XML elements read during XML deserialization are kept here; NonSerialized leaves
		/// them out of binary serialization.
		/// </summary>
		[NonSerialized]
		[System.Xml.Serialization.XmlAnyElement]
		public System.Xml.XmlElement[] forwardCompatibleElements;

		public bool Compressed;
		public bool IncludeSkeleton;
		public bool IncludePreview;
		public bool ExportMajorVersionHistory;
		public bool ExportMinorVersionHistory;
	}
}
