using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.CorpusManager
{
	/// <summary>
	/// The members of the current IDocumentStorageService (196) that the older remote storage service lacks, in no part:
	/// written from the contract over what the class already holds (the downloaded document's tag definition and preview
	/// information, the server corpus manager and the open edit session, whose edit calls take serialized parameters).
	/// </summary>
	partial class RemoteDocumentStorageService
	{
		TagDefinition tagDefinition;
		ExternalPreviewInfo externalPreviewInfo;

		/// <summary>Set by RetrieveDocument (the download).</summary>
		public TagDefinition TagDefinition
		{
			get { return tagDefinition; }
		}

		/// <summary>Set by RetrieveDocument (the download).</summary>
		public ExternalPreviewInfo ExternalPreviewInfo
		{
			get { return externalPreviewInfo; }
		}

		/// <summary>The corpus engine's context hash, the same the server stores with the rows.</summary>
		public uint GetContextHash(Segment segment)
		{
			return Corpus.GetContextHash(segment);
		}

		/// <summary>Keeps the new keywords and description in the document's info and sends it to the server.</summary>
		public void UpdateDocumentInfo(List<string> keywords, string description)
		{
			docInfo.KeyWords = keywords;
			docInfo.Description = description;
			serverCorpusManager.UpdateDocumentInfo(corpusInfo.Guid, docInfo);
		}

		public RowTagBase SharpUpdateRow(DocumentRow row, String contextID, Segment precedingSrc, Segment followingSrc, Segment precedingTrg, Segment followingTrg)
		{
			if (editSession == null)
			{
				throw new InvalidOperationException("Edit session has not been started yet.");
			}
			// A row change restarts the edit session's timeout.
			editSessionTimeoutTimer.Stop();
			editSessionTimeoutTimer.Start();
			return editSession.SharpUpdateRow(sharpUpdateRowBytes(row, contextID, precedingSrc, followingSrc, precedingTrg, followingTrg));
		}

		/// <summary>The edit session's row update takes its parameters serialized (196's SharpUpdateRowParams).</summary>
		static byte[] sharpUpdateRowBytes(DocumentRow row, String contextID, Segment precedingSrc, Segment followingSrc, Segment precedingTrg, Segment followingTrg)
		{
			ByteBuffer buffer = new ByteBuffer(2048);
			new SharpUpdateRowParams(row, contextID, precedingSrc, precedingTrg, followingSrc, followingTrg).CompactSave(buffer);
			return buffer.GetRawBufferCopy();
		}

		/// <summary>Rows of the server document as last downloaded and changed here (ReplaceDocument replaces them all).</summary>
		uint documentRowCount;

		DocumentRow[] countRows(DocumentRow[] rows)
		{
			documentRowCount = rows == null ? 0 : (uint)rows.Length;
			return rows;
		}

		/// <summary>Replaces length rows from first with newRows in one range of the edit session: the tags of the new rows.</summary>
		RowTagBase[] replaceRange(uint first, uint length, DocumentRow[] newRows)
		{
			RowTagBase[][] tags = replaceDiffs(new StorageDiffRange[] { new StorageDiffRange(first, length, newRows) });
			return tags == null || tags.Length == 0 ? null : tags[0];
		}

		RowTagBase[][] replaceDiffs(StorageDiffRange[] diffs)
		{
			RowTagBase[][] tags = editSession.ReplaceRows(replaceRowsBytes(diffs));
			foreach (StorageDiffRange diff in diffs)
				documentRowCount = (uint)(documentRowCount - diff.Length + (diff.NewRows == null ? 0 : diff.NewRows.Length));
			return tags;
		}

		/// <summary>The edit session's row replacement takes its ranges serialized (196's ReplaceRowsParams).</summary>
		static byte[] replaceRowsBytes(StorageDiffRange[] diffs)
		{
			ByteBuffer buffer = new ByteBuffer(4096);
			new ReplaceRowsParams(diffs).CompactSave(buffer);
			return buffer.GetRawBufferCopy();
		}
	}
}
