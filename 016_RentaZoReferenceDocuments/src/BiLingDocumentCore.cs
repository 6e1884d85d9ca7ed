using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments
{
	/// <summary>
	/// Bilingual reference document held in memory as a list of rows; LastChanged tracks the newest
	/// modification time seen across rows.
	/// </summary>
	public class BiLingDocumentCore  : CorpusDocumentBase
	{
		private List<BiLingRowData> data;

		public readonly string PreviewFolder;

		public List<BiLingRowData> Data
		{
			get { return data; }
		}

		public override RefDocType RefDocumentType
		{
			get { return RefDocType.Bilingual; }
		}

		public DateTime LastChanged = DateTime.MinValue;

		public BiLingDocumentCore(RefDocInfo docInfo, IDocumentStorageService storageService) : base(docInfo)
		{
			if (docInfo.DocType != RefDocType.Bilingual)
				throw new ArgumentException("DocType is not Bilingual");

			data = new List<BiLingRowData>();
			DocumentRow[] docRows = storageService.RetrieveDocument();
			// Each loaded row raises LastChanged to its tag time if newer, so LastChanged ends as
			// the latest row change.
			for (int i = 0; i != docRows.Length; ++i)
			{
				BiLingRowData biRow = new BiLingRowData(docRows[i]);
				ActualizeChanged(biRow.RowTag.LastChanged);
				data.Add(biRow);
			}

			PreviewFolder = storageService.GetPreviewFolder();
		}

		/// <summary>
		/// Takes the given list as is, without copying, and leaves LastChanged at DateTime.MinValue
		/// and PreviewFolder null.
		/// </summary>
		public BiLingDocumentCore(RefDocInfo docInfo, List<BiLingRowData> data) : base(docInfo)
		{
			if (docInfo.DocType != RefDocType.Bilingual)
				throw new ArgumentException("DocType is not Bilingual");
			this.data = data;
		}


		/// <summary>
		/// Row ids are the list positions, so a saved row i is always stored with id i. LastChanged
		/// is raised to the newer of each row's source segment and tag times.
		/// </summary>
		public void CreateSaveDocument(IDocumentStorageService storageService)
		{
			DocumentRow[] docRows = new DocumentRow[Data.Count];
			for (int i = 0; i != docRows.Length; ++i)
			{
				docRows[i] = Data[i].CreateDocumentRow(i);
				if (docRows[i].SourceSegModifTime > LastChanged)
					LastChanged = docRows[i].SourceSegModifTime;
				if (docRows[i].TagModifTime > LastChanged)
					LastChanged = docRows[i].TagModifTime;
				Data[i].Updated = true;
			}
			storageService.CreateDocument(docRows);
		}

		public void ActualizeChanged(DateTime time)
		{
			// Only moves forward; an older time leaves LastChanged unchanged.
			LastChanged = time > LastChanged ? time : LastChanged;
		}


		/// <summary>
		/// Replaces the row list entirely; LastChanged is only raised, never reset, so it can stay
		/// ahead of the reloaded rows.
		/// </summary>
		public void ReloadDocument(IDocumentStorageService storageService)
		{
			DocumentRow[] docRows = storageService.RetrieveDocument();
			if (docRows == null)
				throw new ArgumentNullException();
			data = new List<BiLingRowData>();
			for (int i = 0; i != docRows.Length; ++i)
			{
				BiLingRowData biRow = new BiLingRowData(docRows[i]);
				ActualizeChanged(biRow.RowTag.LastChanged);
				data.Add(biRow);
				// Reloaded rows are marked Updated, unlike rows loaded by the storage constructor.
				data[i].Updated = true;
			}
		}

		public byte[] SeralizeForUndoRedo()
		{
			try
			{
				// allocate buffer sized to 85KiB, which will prevent bucket 
				// reallocation for the common case (which includes a total of 3x10200 bytes for 10200 rows, 
				// 2x10000 bytes for segments being 50 bytes each due to empty usernames and empty source tags
				// at least 4 bytes per row for the segment bucket config and the type bit mask
				// also plus 2 or 3 bytes for the 16 bit list count
				ByteBuffer buf = new ByteBuffer(84975);
				// Returns null when there are no rows to save, and also when memory runs out.
				if (data == null)
				{
					return null;
				}
				// compact save individually, because LZMA might be fooled by repeated content row and
				// does the compression much worse
				return ByteBuffer.CompactSaveArrayAndGetBytes(data, true);
			}
			catch (OutOfMemoryException e)
			{
				return null;
			}
		}
	}


	/// <summary>
	/// One source and target segment pair with its tag; Dirty and Updated flags travel with it
	/// through the undo serialization.
	/// </summary>
	public class BiLingRowData : ICompactSerializable
	{
		private Segment sourceSegment;
		private Segment targetSegment;
		public BiLingRowTag RowTag;
		private bool dirty;
		private bool updated;

		public Segment SourceSegment
		{
			get { return sourceSegment; }
			// Setters store the segment's final markup form, not the value passed in.
			set { sourceSegment = value.GetFinalSegmentMarkupOrNull(); }
		}

		public Segment TargetSegment
		{
			get { return targetSegment; }
			set { targetSegment = value.GetFinalSegmentMarkupOrNull(); }
		}

		public bool Dirty
		{
			get { return dirty; }
			set { dirty = value; }
		}

		public bool Updated
		{
			get { return updated; }
			set { updated = value; }
		}

		public BiLingRowData(DocumentRow row)
		{
			SourceSegment = row.SourceSegment;
			TargetSegment = row.TargetSegment;
			// The tag bytes are parsed into the row tag, then its LastChanged is taken from the
			// stored tag time.
			ByteBuffer tagBuf = new ByteBuffer(row.Tag, row.Tag.Length);
			RowTag = new BiLingRowTag(tagBuf);
			RowTag.LastChanged = row.TagModifTime;
			Dirty = false;
		}


		public BiLingRowData(Segment source, Segment target, BiLingRowTag tag)
		{
			SourceSegment = source;
			TargetSegment = target;
			RowTag = tag;
			Dirty = false;
		}


		/// <summary>
		/// Uses the shared static buffer bb, so calls must not overlap across threads. Saving
		/// clears Dirty.
		/// </summary>
		public DocumentRow CreateDocumentRow(int i)
		{
			bb.Reset();
			RowTag.CompactSave(bb);
			Dirty = false;
			return new DocumentRow((uint)i, SourceSegment, TargetSegment, bb.GetRawBufferCopy(), RowTag.UserName, RowTag.LastChanged);
		}

		public byte[] SerializeRow()
		{
			try
			{
				// allocate buffer sized to 85KiB, which will prevent bucket 
				// reallocation for the common case (which includes a total of 3x10200 bytes for 10200 rows, 
				// 2x10000 bytes for segments being 50 bytes each due to empty usernames and empty source tags
				// at least 4 bytes per row for the segment bucket config and the type bit mask
				// also plus 2 or 3 bytes for the 16 bit list count
				ByteBuffer buf = new ByteBuffer(84975);
				CompactSave(buf);
				return buf.GetRawBufferCopy();
			}
			catch (OutOfMemoryException e)
			{
				return null;
			}
		}

		public BiLingRowData Clone()
		{
			return new BiLingRowData(this.SourceSegment, this.TargetSegment, this.RowTag.Clone());
		}

		#region ICompactSerializable Members

		/// <summary>
		/// Shared scratch buffer for CreateDocumentRow; reset before each use.
		/// </summary>
		static ByteBuffer bb = new ByteBuffer(256);
		public void CompactSave(ByteBuffer buf)
		{
			// Flag 0x01 is Updated and 0x02 is Dirty; the reading constructor must test the same
			// bits.
			CompactSerializationHelper helper = new CompactSerializationHelper(buf, true, false);
			if(updated)
				helper.SetFlag(0x01);
			if(dirty)
				helper.SetFlag(0x02);
			helper.SaveFlags();
			// Field order here must match the reading constructor: flags, source, target, tag.
			SourceSegment.CompactSave(buf);
			TargetSegment.CompactSave(buf);
			RowTag.CompactSave(buf);
		}

		public BiLingRowData(ByteBuffer buf)
		{
			// Reads the flags first, then segments and tag, matching CompactSave.
			CompactSerializationHelper helper = new CompactSerializationHelper(buf);
			SourceSegment = new Segment(buf);
			TargetSegment = new Segment(buf);
			RowTag = new BiLingRowTag(buf);
			if(helper.IsFlagSet(0x01))
				updated = true;
			if(helper.IsFlagSet(0x02))
				dirty = true;
		}

		#endregion
    }
}
