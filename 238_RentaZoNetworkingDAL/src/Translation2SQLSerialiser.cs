namespace RentaZo.Translation.ServerDB
{
	using System;
	using System.Collections.Generic;
	using System.Data.Common;
	using System.Linq;
	using Bridarix.Utils;
	using Bridarix.Utils.Serialization;
	using RentaZo.Common;
	using RentaZo.Networking.DAL;
	using RentaZo.Translation;
	using RentaZo.Translation2SQL;

	/// <summary>
	/// The server's store of the older in-memory documents (242's TranslationDocData), written from its one built caller, 238's
	/// TranslationDocumentDAL (in no part before; 242's Translation2SQLCeSerialiser, out of 022's build, hands its client-side
	/// database on to the same name, 018's Translation2SQLCeSerialiser refuses the older client database it would read).
	/// A document is one row of 238's Document table (the data's header, TranslationDocData.CompactSaveHeader, in DocData; name,
	/// project, document GUID, target language, row and confirmed/proofread counts, status and the server's revision time stamp in
	/// their columns) and one DocSegment row per translation row (Seq: the row's index; SegData: its source segment, target segment
	/// and status, each in its own compact form). All calls go through the caller's connection (and the transaction of its
	/// serialiser parameters, if any); the LINQ data classes' context is not disposed, as that would close the caller's connection.
	/// </summary>
	public static class Translation2SQLSerialiser
	{
		/// <summary>
		/// The ID of the document of a name and target language in a project, or -1 when there is none.
		/// </summary>
		public static int GetDocumentID(DbProviderFactory factory, DbConnection connection, string docName, Guid projectGuid, string targetLangCode)
		{
			RentaZoServerDtx context = createContext(connection, null, false);
			List<int> ids = context.Documents.Where(d => d.ProjectGuid == projectGuid && d.Name == docName && d.TargetLang == targetLangCode).
				Select(d => d.DocumentID).ToList();
			return ids.Count == 0 ? -1 : ids[0];
		}

		/// <summary>
		/// Removes a document of a project with its rows; a document that is not there is left as it is.
		/// </summary>
		public static void RemoveDocumentOnServer(DbProviderFactory factory, DbConnection connection, Guid projectGuid, Guid documentGuid)
		{
			RentaZoServerDtx context = createContext(connection, null, true);
			Document document = context.Documents.SingleOrDefault(d => d.ProjectGuid == projectGuid && d.DocumentGuid == documentGuid);
			if (document == null)
				return;
			context.DocSegments.DeleteAllOnSubmit(context.DocSegments.Where(s => s.DocumentID == document.DocumentID));
			context.Documents.DeleteOnSubmit(document);
			context.SubmitChanges();
		}

		/// <summary>
		/// Loads a document of a project, its rows in order; throws the deleted-document error when it is not there.
		/// </summary>
		public static TranslationDocData LoadOnServer(DbProviderFactory factory, DbConnection connection, Guid projectGuid, Guid documentGuid)
		{
			RentaZoServerDtx context = createContext(connection, null, false);
			Document document = context.Documents.SingleOrDefault(d => d.ProjectGuid == projectGuid && d.DocumentGuid == documentGuid);
			if (document == null)
				ThrowDocumentDeletedException();

			TranslationDocData data = new TranslationDocData();
			byte[] header = document.DocData == null ? null : document.DocData.ToArray();
			if (header != null && header.Length > 0)
				data.CompactLoadHeader(header, 0);
			data.DocumentGuid = document.DocumentGuid;
			data.TargetLangCode = document.TargetLang;
			if (document.DocumentStatus.HasValue)
				data.DocumentStatus = (DocumentStatus)document.DocumentStatus.Value;
			data.LastModifiedInServerDB = document.DocTimeStamp.HasValue ? new TimeStamp((uint)document.DocTimeStamp.Value) : TimeStamp.MinValue;
			data.LastImportedTime = document.ImportTimeStamp.HasValue ? new TimeStamp((uint)document.ImportTimeStamp.Value) : TimeStamp.MinValue;
			data.DocumentProjectIdOnServer = projectGuid;
			data.DocumentNameOnServer = document.Name;
			data.IsServerSideData = true;

			data.InitCollections();
			data.repetitionInsideDoc = new SegmentHashTable();
			foreach (DocSegment row in context.DocSegments.Where(s => s.DocumentID == document.DocumentID).OrderBy(s => s.Seq))
			{
				Segment source, target;
				TranslationSegmentStatus status;
				loadRow(row.SegData.ToArray(), out source, out target, out status);
				data.repetitionInsideDoc.AddNewIndex(source.Hash, data._source.Count);
				data._source.Add(source);
				data._target.Add(target);
				data._translationStatusCollection.Add(status);
			}
			return data;
		}

		/// <summary>
		/// Saves a whole document into a project: its header and all its rows (the rows stored before are replaced).
		/// </summary>
		public static SaveResult Save(ref DBSerialiserParams prms, TranslationDocData data, string docName, Guid projectGuid)
		{
			int rowCount = data._source.Count;
			SaveResult result = new SaveResult();
			result.firstModifiedRow = 0;
			result.lastModifiedRow = rowCount - 1;

			inTransaction(ref prms, p =>
			{
				RentaZoServerDtx context = createContext(p.connection, p.myTransaction, true);
				Document document = findOrCreateDocument(context, data, docName, projectGuid);
				if (document.DocumentID != 0)
					context.ExecuteCommand("DELETE FROM DocSegment WHERE DocumentID={0}", document.DocumentID);
				setHeader(document, data, docName);
				document.NumOfRows = rowCount;
				int confirmed, proofread;
				countRows(data._translationStatusCollection, 0, rowCount, out confirmed, out proofread);
				document.ConfirmedCount = confirmed;
				document.ProofreadCount = proofread;
				context.SubmitChanges();

				for (int i = 0; i < rowCount; i++)
					context.DocSegments.InsertOnSubmit(newRow(document.DocumentID, i, data, i));
				return submit(context, document, data);
			});
			return result;
		}

		/// <summary>
		/// Saves a series of rows of a document: the stored rows from <paramref name="destFromIdx"/> on, <paramref name="overwritelength"/>
		/// of them, are replaced by <paramref name="sourceLength"/> rows of the data from <paramref name="sourceFormIdx"/> on (-1: no rows
		/// of the data, the stored ones are taken out). When the parameters tell the user is no proofreader, each row saved over a stored
		/// one keeps the stored row's proofread mark. A document not stored yet is saved whole.
		/// </summary>
		public static SaveResult SaveRows(ref DBSerialiserParams prms, TranslationDocData data, string docName, Guid projectGuid, int destFromIdx, int sourceLength, int overwritelength, int sourceFormIdx)
		{
			if (sourceFormIdx < 0)
				sourceLength = 0;
			SaveResult result = new SaveResult();
			result.firstModifiedRow = destFromIdx;
			result.lastModifiedRow = destFromIdx + Math.Max(sourceLength, overwritelength) - 1;

			inTransaction(ref prms, p =>
			{
				RentaZoServerDtx context = createContext(p.connection, p.myTransaction, true);
				Document document = findDocument(context, data, docName, projectGuid);
				if (document == null)
				{
					// Within this transaction: Save starts none of its own.
					result = Save(ref p, data, docName, projectGuid);
					return null;
				}

				// The stored rows that are replaced: their counts come off the document's, their proofread marks may stay.
				List<DocSegment> replaced = context.DocSegments.Where(s => s.DocumentID == document.DocumentID &&
					s.Seq >= destFromIdx && s.Seq < destFromIdx + overwritelength).OrderBy(s => s.Seq).ToList();
				TranslationStatusCollection replacedStatuses = new TranslationStatusCollection();
				foreach (DocSegment row in replaced)
				{
					Segment source, target;
					TranslationSegmentStatus status;
					loadRow(row.SegData.ToArray(), out source, out target, out status);
					replacedStatuses.Add(status);
				}
				int confirmed, proofread;
				countRows(replacedStatuses, 0, replacedStatuses.Count, out confirmed, out proofread);
				document.ConfirmedCount -= confirmed;
				document.ProofreadCount -= proofread;

				context.ExecuteCommand("DELETE FROM DocSegment WHERE DocumentID={0} AND Seq>={1} AND Seq<{2}",
					document.DocumentID, destFromIdx, destFromIdx + overwritelength);
				if (sourceLength != overwritelength)
					context.ExecuteCommand("UPDATE DocSegment SET Seq=Seq+{0} WHERE DocumentID={1} AND Seq>={2}",
						sourceLength - overwritelength, document.DocumentID, destFromIdx + overwritelength);

				for (int i = 0; i < sourceLength; i++)
				{
					if (!p.UserIsProofreader && i < replacedStatuses.Count)
						data._translationStatusCollection[sourceFormIdx + i].ProofRead = replacedStatuses[i].ProofRead;
					context.DocSegments.InsertOnSubmit(newRow(document.DocumentID, destFromIdx + i, data, sourceFormIdx + i));
				}
				if (sourceLength > 0)
				{
					countRows(data._translationStatusCollection, sourceFormIdx, sourceLength, out confirmed, out proofread);
					document.ConfirmedCount += confirmed;
					document.ProofreadCount += proofread;
				}
				document.NumOfRows += sourceLength - overwritelength;
				document.DocTimeStamp = (int)TimeStamp.UtcNow.Time;
				return submit(context, document, data);
			});
			return result;
		}

		/// <summary>
		/// Saves the header of a stored document (its rows stay as they are) and returns the new revision time stamp of the document.
		/// </summary>
		public static TimeStamp SaveDocHeaderOnServer(ref DBSerialiserParams prms, ref TranslationDocData data, Guid projectGuid)
		{
			TranslationDocData header = data;
			return inTransaction(ref prms, p =>
			{
				RentaZoServerDtx context = createContext(p.connection, p.myTransaction, true);
				Document document = context.Documents.SingleOrDefault(d => d.ProjectGuid == projectGuid && d.DocumentGuid == header.DocumentGuid);
				if (document == null)
					ThrowDocumentDeletedException();
				document.DocData = new System.Data.Linq.Binary(compactSaveHeader(header));
				document.DocTimeStamp = (int)TimeStamp.UtcNow.Time;
				context.SubmitChanges();
				return new TimeStamp((uint)document.DocTimeStamp.Value);
			});
		}

		/// <summary>
		/// Lists all the documents stored.
		/// </summary>
		public static List<SQLDocumentTableEntry> GetDocumentList(DbProviderFactory factory, DbConnection connection)
		{
			RentaZoServerDtx context = createContext(connection, null, false);
			List<SQLDocumentTableEntry> list = new List<SQLDocumentTableEntry>();
			foreach (Document document in context.Documents.OrderBy(d => d.DocumentID))
			{
				SQLDocumentTableEntry entry = new SQLDocumentTableEntry();
				entry.DocumentID = document.DocumentID;
				entry.DocumentName = document.Name;
				entry.IsView = document.IsView;
				entry.NumberOfRows = document.NumOfRows;
				entry.TimeStamp = (uint)document.DocTimeStamp.GetValueOrDefault();
				entry.ImportedTimeStamp = (uint)document.ImportTimeStamp.GetValueOrDefault();
				entry.ConfirmedCount = (uint)document.ConfirmedCount;
				entry.ProofreadCount = (uint)document.ProofreadCount;
				entry.ProjectGuid = document.ProjectGuid;
				list.Add(entry);
			}
			return list;
		}

		/// <summary>
		/// Lists the stored rows of a document (by its ID), one entry a row.
		/// </summary>
		public static List<SQLDocumentRowTableEntry> GetSegmentList(DbProviderFactory factory, DbConnection connection, int DocIdx)
		{
			RentaZoServerDtx context = createContext(connection, null, false);
			List<SQLDocumentRowTableEntry> list = new List<SQLDocumentRowTableEntry>();
			foreach (DocSegment row in context.DocSegments.Where(s => s.DocumentID == DocIdx).OrderBy(s => s.Seq))
			{
				Segment source, target;
				TranslationSegmentStatus status;
				loadRow(row.SegData.ToArray(), out source, out target, out status);
				SQLDocumentRowTableEntry entry = new SQLDocumentRowTableEntry();
				entry.DocumentID = DocIdx;
				entry.FirstSegmentIdx = row.Seq;
				entry.SrcSegments = new List<Segment> { source };
				entry.DestSegments = new List<Segment> { target };
				entry.RowStatus = new List<TranslationSegmentStatus> { status };
				list.Add(entry);
			}
			return list;
		}

		/// <summary>
		/// The standard "document deleted" error: the current storage's (022's StorageService).
		/// </summary>
		public static void ThrowDocumentDeletedException()
		{
			RentaZo.Translation.Storage.StorageService.ThrowDocumentDeletedException();
		}

		private static RentaZoServerDtx createContext(DbConnection connection, DbTransaction transaction, bool tracked)
		{
			RentaZoServerDtx context = new RentaZoServerDtx(connection);
			context.ObjectTrackingEnabled = tracked;
			context.Transaction = transaction;
			return context;
		}

		/// <summary>
		/// Runs a save in the transaction of the parameters: one of its own (committed when the save is done, rolled back when it
		/// throws) unless the caller's scope holds one or the parameters say none is to be started.
		/// </summary>
		private static T inTransaction<T>(ref DBSerialiserParams prms, Func<DBSerialiserParams, T> save)
		{
			if (prms.dontStartTransaction || prms.myTransaction != null)
				return save(prms);
			prms.myTransaction = prms.connection.BeginTransaction();
			try
			{
				T result = save(prms);
				prms.myTransaction.Commit();
				return result;
			}
			catch
			{
				prms.myTransaction.Rollback();
				throw;
			}
			finally
			{
				prms.myTransaction.Dispose();
				prms.myTransaction = null;
			}
		}

		/// <summary>
		/// Writes the changes of a save and gives the data the document's new revision time stamp.
		/// </summary>
		private static TimeStamp submit(RentaZoServerDtx context, Document document, TranslationDocData data)
		{
			context.SubmitChanges();
			data.LastModifiedInServerDB = new TimeStamp((uint)document.DocTimeStamp.Value);
			return data.LastModifiedInServerDB;
		}

		private static Document findDocument(RentaZoServerDtx context, TranslationDocData data, string docName, Guid projectGuid)
		{
			Guid documentGuid = data.DocumentGuid;
			if (documentGuid != Guid.Empty)
				return context.Documents.SingleOrDefault(d => d.ProjectGuid == projectGuid && d.DocumentGuid == documentGuid);
			string targetLang = data.TargetLangCode;
			return context.Documents.FirstOrDefault(d => d.ProjectGuid == projectGuid && d.Name == docName && d.TargetLang == targetLang);
		}

		private static Document findOrCreateDocument(RentaZoServerDtx context, TranslationDocData data, string docName, Guid projectGuid)
		{
			Document document = findDocument(context, data, docName, projectGuid);
			if (document != null)
				return document;
			if (data.DocumentGuid == Guid.Empty)
				data.DocumentGuid = Guid.NewGuid();
			document = new Document();
			document.ProjectGuid = projectGuid;
			document.DocumentGuid = data.DocumentGuid;
			context.Documents.InsertOnSubmit(document);
			return document;
		}

		private static void setHeader(Document document, TranslationDocData data, string docName)
		{
			document.Name = docName;
			document.TargetLang = data.TargetLangCode;
			document.IsView = data.IsView;
			document.OriginalPath = data.originalDocPath;
			document.DocumentStatus = (byte)data.DocumentStatus;
			document.DocData = new System.Data.Linq.Binary(compactSaveHeader(data));
			document.DocTimeStamp = (int)TimeStamp.UtcNow.Time;
			document.ImportTimeStamp = data.LastImportedTime == null ? (int?)null : (int)data.LastImportedTime.Time;
		}

		private static byte[] compactSaveHeader(TranslationDocData data)
		{
			// The header writes the local time stamp, which server-side data may not have.
			if (data.LastModifiedInLocalDB == null)
				data.LastModifiedInLocalDB = TimeStamp.MinValue;
			return data.CompactSaveHeader();
		}

		private static void countRows(TranslationStatusCollection statuses, int from, int count, out int confirmed, out int proofread)
		{
			confirmed = proofread = 0;
			for (int i = from; i < from + count; i++)
			{
				TranslationSegmentStatus status = statuses[i];
				if (status.TranslationState == TranslationState.Confirmed)
				{
					confirmed++;
					if (status.ProofRead)
						proofread++;
				}
			}
		}

		private static DocSegment newRow(int documentID, int seq, TranslationDocData data, int rowIdx)
		{
			ByteBuffer buf = new ByteBuffer();
			data._source[rowIdx].CompactSave(buf);
			data._target[rowIdx].CompactSave(buf);
			data._translationStatusCollection[rowIdx].CompactSave(buf);
			byte[] bytes = new byte[buf.Position];
			Array.Copy(buf.GetRawBuffer(), bytes, bytes.Length);

			DocSegment row = new DocSegment();
			row.DocumentID = documentID;
			row.Seq = seq;
			row.SegData = new System.Data.Linq.Binary(bytes);
			return row;
		}

		private static void loadRow(byte[] bytes, out Segment source, out Segment target, out TranslationSegmentStatus status)
		{
			ByteBuffer buf = new ByteBuffer(bytes);
			source = new Segment();
			source.CompactLoad(buf);
			target = new Segment();
			target.CompactLoad(buf);
			status = new TranslationSegmentStatus();
			status.CompactLoad(buf);
		}
	}
}
