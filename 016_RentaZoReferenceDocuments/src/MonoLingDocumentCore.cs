/*
 * Keeps a monolingual reference document in memory as a list of MonoLingRowData. It loads the rows
 * from an IDocumentStorageService, writes them back, reloads them, and serializes them for undo
 * and redo. LastChanged follows the newest change time seen among the loaded or saved rows.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments
{
	public class MonoLingDocumentCore : CorpusDocumentBase
	{
		private List<MonoLingRowData> data;

		public readonly string PreviewFolder;

		public List<MonoLingRowData> Data => data;

		public override RefDocType RefDocumentType => RefDocType.Monolingual;

		/// <summary>
		/// Starts at DateTime.MinValue so the first real time always replaces it. After that it
		/// only moves forward through ActualizeChanged and CreateSaveDocument; nothing resets it.
		/// </summary>
		public DateTime LastChanged = DateTime.MinValue;

		public MonoLingDocumentCore(RefDocInfo docInfo, IDocumentStorageService storageService)
			: base(docInfo)
		{
			if (docInfo.DocType != RefDocType.Monolingual)
			{
				throw new ArgumentException("DocType is not Monolingual");
			}
			data = new List<MonoLingRowData>();
			DocumentRow[] array = storageService.RetrieveDocument();
			// Each row's RowTag.LastChanged is already the latest of its tag, source and target
			// times, so LastChanged ends up as the newest time over all rows.
			for (int i = 0; i != array.Length; i++)
			{
				MonoLingRowData monoLingRowData = new MonoLingRowData(array[i]);
				ActualizeChanged(monoLingRowData.RowTag.LastChanged);
				data.Add(monoLingRowData);
			}
			PreviewFolder = storageService.GetPreviewFolder();
		}

		/// <summary>
		/// Uses the given list itself as the row data. PreviewFolder stays null and LastChanged
		/// stays at MinValue, because no row times are read here.
		/// </summary>
		public MonoLingDocumentCore(RefDocInfo docInfo, List<MonoLingRowData> data)
			: base(docInfo)
		{
			if (docInfo.DocType != RefDocType.Monolingual)
			{
				throw new ArgumentException("DocType is not Monolingual");
			}
			this.data = data;
		}

		public void CreateSaveDocument(IDocumentStorageService storageService)
		{
			DocumentRow[] array = new DocumentRow[Data.Count];
			for (int i = 0; i != array.Length; i++)
			{
				// The row's position becomes its stored row number. CreateDocumentRow also clears
				// that row's Dirty flag, and every row is then marked Updated.
				array[i] = Data[i].CreateDocumentRow(i);
				if (array[i].SourceSegModifTime > LastChanged)
				{
					LastChanged = array[i].SourceSegModifTime;
				}
				if (array[i].TagModifTime > LastChanged)
				{
					LastChanged = array[i].TagModifTime;
				}
				Data[i].Updated = true;
			}
			storageService.CreateDocument(array);
		}

		public void ActualizeChanged(DateTime time)
		{
			// Keeps the later of the two times: with LastChanged at 10:00 and time at 9:00 it
			// stays 10:00, and with time at 11:00 it becomes 11:00.
			LastChanged = ((time > LastChanged) ? time : LastChanged);
		}

		public void ReloadDocument(IDocumentStorageService storageService)
		{
			DocumentRow[] array = storageService.RetrieveDocument();
			// A null result throws before the current rows are replaced, so the document keeps its
			// old data.
			if (array == null)
			{
				throw new ArgumentNullException();
			}
			// LastChanged is not reset before reloading, so it can only grow. Unlike the loading
			// constructor, every reloaded row is marked Updated.
			data = new List<MonoLingRowData>();
			for (int i = 0; i != array.Length; i++)
			{
				MonoLingRowData monoLingRowData = new MonoLingRowData(array[i]);
				ActualizeChanged(monoLingRowData.RowTag.LastChanged);
				data.Add(monoLingRowData);
				data[i].Updated = true;
			}
		}

		/// <summary>
		/// Returns null both when there is no row list and when serialization runs out of memory,
		/// so callers must treat null as no snapshot.
		/// </summary>
		public byte[] SeralizeForUndoRedo()
		{
			try
			{
				ByteBuffer byteBuffer = new ByteBuffer(84975);
				if (data == null)
				{
					return null;
				}
				return ByteBuffer.CompactSaveArrayAndGetBytes(data, true);
			}
			catch (OutOfMemoryException)
			{
				return null;
			}
		}
	}
}
