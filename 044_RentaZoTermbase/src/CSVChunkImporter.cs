using System.IO;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Written from its callers (044's CSVImporter, whose import loop reads a chunk importer to the end and always
	/// commits; 237's ServerTermbaseManager, left out, feeds it: AddNextChunk for every chunk, then Finish and
	/// GetImportStatistics). No part holds it. The chunks are kept in memory and imported at Finish with the
	/// handler and configuration given through ITBImporter (TBImportHandler, InitForResume).
	/// </summary>
	public partial class CSVChunkImporter : CSVImporter
	{
		private readonly MemoryStream chunks;

		public CSVChunkImporter(TBGlobalInfo info) : this(new MemoryStream(), info)
		{
		}

		private CSVChunkImporter(MemoryStream chunks, TBGlobalInfo info) : base(chunks, info)
		{
			this.chunks = chunks;
		}

		/// <summary>
		/// Adds the next chunk of the CSV file (chunks come in order).
		/// </summary>
		public void AddNextChunk(byte[] data)
		{
			chunks.Write(data, 0, data.Length);
		}

		/// <summary>
		/// Imports all the chunks received.
		/// </summary>
		public void Finish()
		{
			configureFromChunks(chunks);
			chunks.Position = 0;
			Import();
		}

		/// <summary>Lets the server's import (TBChunkTransfer.Server.cs) take its configuration from the chunks.</summary>
		partial void configureFromChunks(MemoryStream received);

		/// <summary>
		/// The number of rows read and of entries imported.
		/// </summary>
		public void GetImportStatistics(out int allEntryCount, out int importedEntryCount)
		{
			allEntryCount = this.allEntryCount;
			importedEntryCount = this.importedEntryCount;
		}
	}
}
