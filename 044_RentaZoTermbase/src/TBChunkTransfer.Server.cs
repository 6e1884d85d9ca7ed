using System;
using System.Globalization;
using System.IO;
using System.Text;
using RentaZo.Controls.Job;
using RentaZo.Security.Server;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
	/// <summary>
	/// The export handler the server's chunked exports read a loaded termbase through (209's direct-edit handler on the engine
	/// termbase of the project info's LocalTB; the exports read every entry, so it ignores the read-only flag).
	/// </summary>
	internal static class ServerChunkHandlers
	{
		public static LocalTBDirectEditHandler CreateExportHandler(TBProjectInfo info)
		{
			return new LocalTBDirectEditHandler(((LocalTB)info.DataObject).InternalTB, info.Guid, false, string.Empty, false, true);
		}
	}

	/// <summary>
	/// A chunked CSV export of a loaded termbase, which the server's termbase manager (237's ServerTermbaseManager, in no part of the
	/// first commit) hands out chunk by chunk (BeginChunkCSVExport, GetNextExportChunk, EndChunkExport). Written from those calls on
	/// the built CSV exporter, which exports a slice of the entries to a writer it does not close: UTF-16 text with a header row,
	/// the simple default columns and the culture's list separator. The header comes with the first chunk; after the last entries
	/// GetNextChunk returns null.
	/// </summary>
	public class CSVChunkExporter : CSVExporter, IDisposable
	{
		private readonly TBProjectInfo tbProjectInfo;
		private readonly MemoryStream buffer = new MemoryStream();
		private readonly StreamWriter chunkWriter;
		private LocalTBDirectEditHandler exportHandler;
		private int position;
		private bool ended;

		public CSVChunkExporter(TBProjectInfo tbProjectInfo)
			: base(tbProjectInfo.GlobalInfo, createConfig())
		{
			this.tbProjectInfo = tbProjectInfo;
			this.exportHandler = ServerChunkHandlers.CreateExportHandler(tbProjectInfo);
			this.chunkWriter = new StreamWriter(buffer, Encoding.Unicode);
		}

		public Guid TBGuid
		{
			get { return tbProjectInfo.GlobalInfo.Guid; }
		}

		private static CSVExportConfiguration createConfig()
		{
			CSVExportConfiguration config = new CSVExportConfiguration();
			config.EntryOptions = CSVExportEntryOptions.GetSimpleDefaultOptions();
			config.Encoding = Encoding.Unicode;
			config.Delimiter = CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
			config.WriteHeader = true;
			return config;
		}

		/// <summary>The next chunk of at most count entries (as bytes of the CSV text); null when the export is over.</summary>
		public byte[] GetNextChunk(int count)
		{
			if (ended)
			{
				return null;
			}

			buffer.SetLength(0);
			Export(exportHandler, config, null, chunkWriter, position == 0, position, count);
			chunkWriter.Flush();
			position += count;
			if (position >= exportHandler.ItemCount)
			{
				ended = true;
			}
			return buffer.ToArray();
		}

		public void Dispose()
		{
			if (exportHandler != null)
			{
				exportHandler.Dispose();
				exportHandler = null;
			}
			chunkWriter.Dispose();
		}
	}

	/// <summary>
	/// A chunked MultiTerm XML export of a loaded termbase, which the server's termbase manager (237's ServerTermbaseManager, in no
	/// part of the first commit) hands out chunk by chunk (BeginChunkMultiTermExport with the definition and layout files,
	/// GetNextExportChunk, EndChunkExport). Written from those calls on the built MultiTerm exporter's pieces: XDT and XDL are the
	/// definition and layout texts; the chunks are the UTF-16 entry file's text, the XML header with the first chunk and the closing
	/// tag with the last; after it GetNextChunk returns null. Labels are written in English. As a job (DoJob) it writes the three
	/// files of an ordinary MultiTerm export to the configured file.
	/// </summary>
	public class MultiTermChunkExporter : MultiTermExporter<IGuiContextProgressForm>, IDisposable
	{
		private LocalTBDirectEditHandler exportHandler;
		private int position;
		private bool ended;

		public MultiTermChunkExporter(TBProjectInfo tbProjectInfo)
			: base(new MultiTermExportConfig(Path.Combine(Path.GetTempPath(), tbProjectInfo.GlobalInfo.Name + ".xml"), "en-US", false))
		{
			exportHandler = ServerChunkHandlers.CreateExportHandler(tbProjectInfo);
			exportHandler.ReturnImages = false;
			initResources(config.outputlang);
			TBInfo info = exportHandler.Info;
			createXDTFile(info, false);
			createXDLFile(info, false);
		}

		/// <summary>The MultiTerm definition (.xdt) text.</summary>
		public string XDT
		{
			get { return xdtfile; }
		}

		/// <summary>The MultiTerm layout (.xdl) text.</summary>
		public string XDL
		{
			get { return xdlfile; }
		}

		/// <summary>The next chunk of at most count entries (UTF-16 bytes of the entry file's text); null when the export is over.</summary>
		public byte[] GetNextChunk(int count)
		{
			if (ended)
			{
				return null;
			}

			StringBuilder sb = new StringBuilder();
			if (position == 0)
			{
				startXmlFile(sb);
			}
			int end = Math.Min(position + count, exportHandler.ItemCount);
			for (; position < end; position++)
			{
				TBEntry entry = exportHandler.GetItemEntry(position);
				if (entry != null)
				{
					// the concept number is the entry's position + 1, as the whole-file export numbers them
					writeTBEntry(entry, config, sb, position + 1, imageDir);
				}
			}
			if (position >= exportHandler.ItemCount)
			{
				endXmlFile(sb);
				ended = true;
			}
			return Encoding.Unicode.GetBytes(sb.ToString());
		}

		public override void DoJob()
		{
			Export(exportHandler);
		}

		public void Dispose()
		{
			if (exportHandler != null)
			{
				exportHandler.Dispose();
				exportHandler = null;
			}
		}
	}

	/// <summary>
	/// The server's chunked CSV import (237's ServerTermbaseManager, in no part of the first commit: BeginChunkCSVImport,
	/// AddNextCSVChunk, EndChunkCSVImport) into a loaded termbase: written from those calls. The entries go in through 209's import
	/// handler on the engine termbase of the project info's LocalTB, in the name of the session's user; there is no settings
	/// dialog on the server, so at Finish the configuration is taken from the CSV itself (its header row and delimiter, its
	/// byte order mark: UTF-16 as the chunked export writes, or UTF-8). Disposing it releases the handler.
	/// </summary>
	public partial class CSVChunkImporter : IDisposable
	{
		private LocalTBImportHandler serverImportHandler;

		public CSVChunkImporter(TBProjectInfo info)
			: this(info.GlobalInfo)
		{
			serverImportHandler = new LocalTBImportHandler(((LocalTB)info.DataObject).InternalTB, Session.CurrentUserNameOrWSAPI);
			TBImportHandler = serverImportHandler;
		}

		/// <summary>Takes the configuration from the chunks received when none was given (the server's import).</summary>
		partial void configureFromChunks(MemoryStream received)
		{
			if (serverImportHandler == null || configuration != null)
			{
				return;
			}
			byte[] data = received.ToArray();
			Encoding encoding = (data.Length >= 2 && data[0] == 0xFF && data[1] == 0xFE) ? Encoding.Unicode : Encoding.UTF8;
			AutoInitConfig(new MemoryStream(data), encoding, null);
		}

		public void Dispose()
		{
			if (serverImportHandler != null)
			{
				serverImportHandler.Dispose();
				serverImportHandler = null;
			}
		}
	}
}
