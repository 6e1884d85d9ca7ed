/*
 * Persists translation documents in two tables: one DocumentHeader row per document holding
 * serialized static, dynamic, comment, image and statistics data, and DocumentData blocks whose
 * Seq equals the document index of the block's first row and whose RowData is a run of compactly
 * serialized rows. Load rebuilds a plain document by reading every block in Seq order, and
 * rebuilds a view by fetching row ranges from its member documents. Save and SaveRows write the
 * header first, because insertDocumentHeader turns a DBDocumentID of -1 into the database identity
 * that row blocks are keyed by. They then either rewrite every block or splice a row range into
 * the affected blocks, shifting later Seq values when the row count changes. Successful writes
 * reset the dirty flags that the save paths test to decide what to write.
 */
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace RentaZo.Translation.Storage
{
	/// <summary>
	/// Keeps no state of its own. Every method works through the passed DBStorageScope, which
	/// supplies the commands and parameters, the save preferences, the save range read by Save, and
	/// the HasChangesForServerSync flag that the save paths raise and read back.
	/// </summary>
	public static class StorageService
	{
		#region NESTED CLASSES

		/// <summary>
		/// One result item of GetDocumentHeaders. WorkflowStatus stays 0 unless the workflow
		/// columns are read, and when no WorkflowDetails blob is read, Deadline is null and Role is
		/// 127.
		/// </summary>
		public class DocumentHeaderFromDB
		{
			/// <summary>
			/// This will contain the static/dynamic info, plus the comments,
			/// image data and segment statistics.
			/// </summary>
			public DocumentInfo DocumentInfo { get; init; }
			public ushort WorkflowStatus { get; init; }
			public TimeStamp Deadline { get; init; }
			public ushort Role { get; init; }
			public int? TranslationJobId { get; init; }
		}

		/// <summary>
		/// Blob stored in the WorkflowDetails header column; the constructor taking a ByteBuffer
		/// must read the fields in the same order that CompactSave writes them.
		/// </summary>
		public class WorkflowDetails : ICompactSerializable
		{
			public readonly TimeStamp Deadline;
			public readonly ushort Role;

			public WorkflowDetails( TimeStamp deadline, ushort role )
			{
				Deadline = deadline;
				Role = role;
			}

			/// <summary>
			/// Writes the helper's flags header first, then the deadline, then the role as a
			/// compact number.
			/// </summary>
			public void CompactSave( ByteBuffer buf )
			{
				CompactSerializationHelper h = new CompactSerializationHelper( buf, false, false );
				h.SaveFlags();
				Deadline.CompactSave( buf );
				buf.WriteCompactNumber( Role );
			}

			/// <summary>
			/// Reads the flags header, the deadline and the role in the order CompactSave wrote
			/// them.
			/// </summary>
			public WorkflowDetails( ByteBuffer buf )
			{
				CompactSerializationHelper h = new CompactSerializationHelper( buf );
				Deadline = new TimeStamp( buf );
				Role = (ushort) buf.ReadCompactNumber();
				// When the helper reports a skip region, the buffer is moved to its end, so that
				// any bytes after the fields read here are passed over rather than left unread.
				if ( h.GetSkipBytes() ) h.SkipToEndOfSkipRegion();
			}
		}
		#endregion

		public const int DefaultClusterSize = 60; // chunk-size in rows; you may override it by setting the TranslationDocumentCore.StorageClusterSize after creation, but before saving the doc the first time
		/// <summary>
		/// Size argument given to every ByteBuffer this class creates for serializing rows or
		/// reading header blobs.
		/// </summary>
		public const int SERIALIZER_BUFFERSIZE = 84975;

		/// <summary>
		/// Load the rows of a document from the storage database.
		/// </summary>
		/// <param name="myDBScope">Database connection to use</param>
		/// <param name="documentInfo">Header info of the document</param>
		/// <param name="viewsSourceDocuments">Member documents of the view</param>
		/// <returns>The rows of the document</returns>
		public static List<TranslationRowImpl> Load( DBStorageScope myDBScope, DocumentInfo documentInfo, ViewMemberDocumentContainer viewsSourceDocuments )
		{
			// For a plain document this list is filled block by block; for a view it is replaced
			// at the end by the array built in view order.
			List<TranslationRowImpl> rows = new List<TranslationRowImpl>();
			// A view owns no row blocks of its own. Its rows are read from the member documents,
			// grouped into ranges, so that nearby rows of one member cost one fetch instead of one
			// fetch per row.
			if ( documentInfo.IsView )
			{
				// Load as a view document: Make loading require fewer roundtrips to the database.

				TranslationRowImpl[ ] rowsInNaturalOrder = new TranslationRowImpl[ documentInfo.AllSegmentCount ];

				// Index i of this array is the database ID of the member document whose
				// RowOrigin.DocumentIndex is i.
				int[ ] viewsSourceDocIDs = buildViewSourceDocIdTable( documentInfo, viewsSourceDocuments );

				int[ ] viewPosition;
				// rowOrigins lists the view rows in natural order, and viewPosition[k] gives the
				// position in the view of rowOrigins[k]. The range logic below expects rows of one
				// member to be adjacent with ascending RowIndex.
				List<RowOrigin> rowOrigins = documentInfo.StaticInfo.ViewInfo.GetNaturalSortedRowInfo( out viewPosition );

				// Each pass covers rowOrigins[rangeStart..rangeEnd). The next pass starts at the
				// previous rangeEnd, so every origin belongs to exactly one range.
				for ( int rangeStart = 0, rangeEnd = 0; rangeStart < rowOrigins.Count; rangeStart = rangeEnd )
				{
					short docIdx = rowOrigins[ rangeStart ].DocumentIndex;
					do
					{
						// The range grows while the next origin is in the same member document and
						// lies less than StorageClusterSize rows past the previous one. With a
						// cluster size of 60, rows 5, 30 and 100 of one member split into ranges
						// {5, 30} and {100}, because 100 is not below 30 + 60.
						rangeEnd++;
					} while ( rangeEnd != rowOrigins.Count && rowOrigins[ rangeEnd ].DocumentIndex == docIdx && rowOrigins[ rangeEnd ].RowIndex < rowOrigins[ rangeEnd - 1 ].RowIndex + documentInfo.StorageClusterSize );

					// The load starts one row early, when a row exists there, so the first
					// requested row gets its previous-segment context.
					int loadStartRowIdx = rowOrigins[ rangeStart ].RowIndex;
					if ( loadStartRowIdx > 0 )
					{
						--loadStartRowIdx;
					}
					// This covers every row from loadStartRowIdx through one row past the last
					// requested row, for the next-segment context. For rows 5..30 the load starts
					// at 4 and its length is 30 - 4 + 2 = 28, which means rows 4..31. Near the
					// document end loadRows can return fewer rows.
					int loadLen = rowOrigins[ rangeEnd - 1 ].RowIndex - loadStartRowIdx + 2;
					// Reads without update locks, since loading only reads.
					List<TranslationRowImpl> fetchedRows = loadRows( myDBScope, viewsSourceDocIDs[ docIdx ], loadStartRowIdx, loadLen, false );

					for ( int viewIdx = rangeStart; viewIdx < rangeEnd; viewIdx++ )
					{
						// Position of this view row inside fetchedRows, counted from
						// loadStartRowIdx.
						int rowInDocIdx = rowOrigins[ viewIdx ].RowIndex - loadStartRowIdx;
						TranslationRowImpl load = fetchedRows[ rowInDocIdx ];
						// Row 0 of the member document has no earlier row loaded, so it gets no
						// PreviousSegment.
						if ( rowInDocIdx > 0 )
						{
							load.__Decoration.PreviousSegment = load.Meta.GetIceSpiceContext( fetchedRows[ rowInDocIdx - 1 ] );
						}
						// The bound check covers the last row of a member document, where the
						// extra row asked for by loadLen does not exist.
						if ( rowInDocIdx + 1 < fetchedRows.Count )
						{
							load.__Decoration.NextSegment = load.Meta.GetIceSpiceContext( fetchedRows[ rowInDocIdx + 1 ] );
						}
						// Stores the row at its view position, so that the final list follows view
						// order and not the natural order used for loading.
						rowsInNaturalOrder[ viewPosition[ viewIdx ] ] = fetchedRows[ rowInDocIdx ];
						rowInDocIdx++;
					}
				}

				// Every slot is expected to be filled, because the array is sized by
				// AllSegmentCount and the loop walks every RowOrigin.
				rows = new List<TranslationRowImpl>( rowsInNaturalOrder );
			}
			else
			{
				// Not a view document. Load row blocks.
				using ( var myCommand = myDBScope.CreateCommand( String.Format( "SELECT RowData FROM DocumentData WHERE DocumentId='{0}' ORDER BY Seq", documentInfo.DBDocumentID ) ) )
				using ( var r = myCommand.ExecuteReader() )
				{
					// Blocks arrive ordered by Seq, and rows inside a block are stored in document
					// order, so appending keeps document order.
					while ( r.Read() )
					{
						ByteBuffer buf = new ByteBuffer( r, 0 );
						// A block holds a variable number of rows, so rows are read until the
						// buffer is exhausted.
						while ( !buf.EndReached )
						{
							// Rows just read from the database match the stored state, so their
							// dirty flag is cleared.
							TranslationRowImpl newRow = new TranslationRowImpl( buf );
							( (IRowDecorationStorage) newRow.Decoration ).ClearDirty();
							rows.Add( newRow );
						}
					}
				}
			}
			return rows;
		}

		/// <summary>
		/// Maps each GUID in ViewInfo.MemberDocuments to its DBDocumentID through the supplied
		/// container, keeping the member order so the result can be indexed with
		/// RowOrigin.DocumentIndex.
		/// </summary>
		private static int[ ] buildViewSourceDocIdTable( DocumentInfo documentInfo, ViewMemberDocumentContainer viewsSourceDocuments )
		{
			return ( from docGuid in documentInfo.ViewInfo.MemberDocuments
					 select viewsSourceDocuments.GetDocumentInfoByGuid( docGuid ).DBDocumentID ).ToArray();
		}

		/// <summary>
		/// Returns up to maxlen rows of one document, starting at row index start. With blocks at
		/// Seq 0, 60 and 120, start 50 and maxlen 28, it reads rows 50..59 from block 0, then finds
		/// block 60 (Seq in (0, 78]) and takes its first 18 rows. It returns fewer rows when the
		/// document ends first.
		/// </summary>
		private static List<TranslationRowImpl> loadRows( DBStorageScope myDBScope, int documentDocDataBaseID, int start, int maxlen, bool withUpdateLock )
		{
			// The block holding row start is the one with the largest Seq not above start, because
			// Seq equals the index of a block's first row.
			int startBlockSequence = getBlockStartValueForRow( myDBScope, documentDocDataBaseID, start, withUpdateLock );
			List<TranslationRowImpl> rows = loadRowBlock( myDBScope, documentDocDataBaseID, startBlockSequence, start - startBlockSequence, maxlen, withUpdateLock );
			if ( rows.Count < maxlen )
			{
				// Only blocks that can begin at or before the last wanted row (start + maxlen) are
				// listed. They come back in ascending Seq order, so rows are appended in document
				// order.
				List<int> sequences = getBlockSequenceList( myDBScope, documentDocDataBaseID, startBlockSequence, start + maxlen, withUpdateLock );
				foreach ( int seq in sequences )
				{
					// Each further block is read from its first row, and the limit shrinks by the
					// rows already collected.
					rows.AddRange( loadRowBlock( myDBScope, documentDocDataBaseID, seq, 0, maxlen - rows.Count, withUpdateLock ) );
					if ( rows.Count == maxlen )
					{
						break;
					}
				}
			}
			return rows;
		}

		/// <summary>
		/// Reads the block keyed by seq, skips its first start rows and returns up to maxLen of the
		/// rest. A maxLen of -1 means no limit: the loop only stops at the buffer end, because the
		/// decrement happens only while maxLen is positive.
		/// </summary>
		private static List<TranslationRowImpl> loadRowBlock( DBStorageScope myDBScope, int documentDocDataBaseID, int seq, int start, int maxLen, bool withUpdateLock )
		{
			List<TranslationRowImpl> rows = new List<TranslationRowImpl>();
			// WITH(UPDLOCK) is a SQL Server table hint that takes update locks on the rows read,
			// held until the transaction ends. SaveRows reads this way before rewriting the same
			// blocks.
			using ( var q = myDBScope.CreateCommand(
				withUpdateLock
				? String.Format( "SELECT RowData FROM DocumentData WITH(UPDLOCK) WHERE DocumentId={0} AND Seq={1}", documentDocDataBaseID, seq )
				: String.Format( "SELECT RowData FROM DocumentData WHERE DocumentId={0} AND Seq={1}", documentDocDataBaseID, seq ) ) )
			using ( var r = q.ExecuteReader() )
			{
				while ( r.Read() )
				{
					ByteBuffer buf = new ByteBuffer( r, 0 );
					while ( !buf.EndReached && maxLen != 0 )
					{
						// Skipped rows are still deserialized, since reading them is how the
						// buffer position moves past them.
						TranslationRowImpl row = new TranslationRowImpl( buf );
						if ( start > 0 )
						{
							start--;
						}
						else
						{
							( (IRowDecorationStorage) row.Decoration ).ClearDirty();
							rows.Add( row );
							if ( maxLen > 0 )
							{
								maxLen--;
							}
						}
					}
				}
			}
			return rows;
		}

		/// <summary>
		/// Returns the Seq of the block containing row trgRangeStartIdx, which is the largest Seq
		/// not greater than that index. It returns 0 when the document has no such block, for
		/// example when it has no rows.
		/// </summary>
		private static int getBlockStartValueForRow( DBStorageScope myDBScope, int trgDocDataBaseID, int trgRangeStartIdx, bool withUpdateLock )
		{
			int startSeq = 0;
			using ( var q = myDBScope.CreateCommand(
				withUpdateLock
				? String.Format( "SELECT Seq FROM DocumentData WITH(UPDLOCK) WHERE DocumentId={0} AND Seq<={1} ORDER BY Seq", trgDocDataBaseID, trgRangeStartIdx )
				: String.Format( "SELECT Seq FROM DocumentData WHERE DocumentId={0} AND Seq<={1} ORDER BY Seq", trgDocDataBaseID, trgRangeStartIdx ) ) )
			using ( var r = q.ExecuteReader() )
			{
				while ( r.Read() )
				{
					int seq = r.GetInt32( 0 );
					if ( seq > trgRangeStartIdx ) break;
					startSeq = seq;
				}
			}
			return startSeq;
		}

		/// <summary>
		/// Returns, in ascending order, the Seq of every block starting after firstSeqIdx and at or
		/// before lastSeqIdx. These are the blocks after the first one that a row range ending at
		/// lastSeqIdx can touch.
		/// </summary>
		private static List<int> getBlockSequenceList( DBStorageScope myDBScope, int docDatabaseID, int firstSeqIdx, int lastSeqIdx, bool withUpdateLock )
		{
			List<int> retVal = new List<int>();
			using ( var q = myDBScope.CreateCommand(
				withUpdateLock
				? String.Format( "SELECT Seq FROM DocumentData WITH(UPDLOCK) WHERE DocumentId={0} AND Seq>{1} AND Seq<={2} ORDER BY Seq", docDatabaseID, firstSeqIdx, lastSeqIdx )
				: String.Format( "SELECT Seq FROM DocumentData WHERE DocumentId={0} AND Seq>{1} AND Seq<={2} ORDER BY Seq", docDatabaseID, firstSeqIdx, lastSeqIdx ) ) )
			using ( var r = q.ExecuteReader() )
			{
				while ( r.Read() )
				{
					int seq = r.GetInt32( 0 );
					if ( seq > lastSeqIdx ) break;
					retVal.Add( seq );
				}
			}
			return retVal;
		}

		/// <summary>
		/// Removes every row block of the document but leaves its header. A negative ID is
		/// rejected, including the -1 of a document whose header was never inserted.
		/// </summary>
		public static void DeleteDocumentRows( DBStorageScope myDBScope, int documentDatabaseID )
		{
			if ( documentDatabaseID < 0 ) throw new ArgumentException( "Database document ID must not be negative." );
			using ( var myCommand = myDBScope.CreateCommand( "DELETE FROM DocumentData WHERE DocumentId=" + documentDatabaseID.ToString() ) )
			{
				// On SQL Server the timeout is raised, because a large document can have many
				// blocks to delete.
				if ( myCommand is Microsoft.Data.SqlClient.SqlCommand ) ( (Microsoft.Data.SqlClient.SqlCommand) myCommand ).CommandTimeout = 900; // 15 minutes
				myCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Full save (header + rows).
		/// </summary>
		public static SaveResult Save( DBStorageScope myDBScope, Guid projectGuid, TranslationDocumentCore tDoc )
		{
			// -1 is allowed and marks a document whose header is not inserted yet; lower values
			// are rejected.
			if ( tDoc.DocumentInfo.DBDocumentID < -1 ) throw new InvalidOperationException( "Attempting to save a document that has a negative DBDocumentID." );
			if ( tDoc.IsDataCorrupt ) throw new InvalidOperationException( "Attempting to save a document after a complex operation failed and left data in unpredictable state" );

			// 1. View or partial: Row-based saving
			if ( tDoc.IsView || !tDoc.FullSaveNeeded )
			{
				// The partial path saves the range set on the scope in firstRowToSave and
				// saveRangeLength, and only when the first row of that range is dirty. The Length
				// check keeps an empty document from indexing Rows.
				if ( tDoc.Length > 0 && tDoc.Rows[ myDBScope.firstRowToSave ].Decoration.Dirty )
				{
					// The source and target ranges are the same and have equal length, so SaveRows
					// takes no split/join path and shifts no blocks.
					return SaveRows( myDBScope, projectGuid, tDoc, myDBScope.firstRowToSave, myDBScope.saveRangeLength, tDoc.DocumentInfo.DBDocumentID, myDBScope.firstRowToSave, myDBScope.saveRangeLength );
				}
				else
				{
					// nothing to save.
					return new SaveResult( -1, -1 );
				}
			}

			// 2. full save b/c content changed 
			bool firstSave = tDoc.DocumentInfo.DBDocumentID == -1;
			// firstSave was computed before this call because the call replaces a DBDocumentID of
			// -1 with the new identity, and fullSave needs that ID to key the blocks it inserts.
			UpdateDocumentHeader( myDBScope, projectGuid, tDoc.DocumentInfo );
			fullSave( myDBScope, tDoc, firstSave );
			// fullSave can change dynamic info (LastSplitJoin) after the first header write, so
			// the header is written a second time below when the document info reports itself
			// dirty.
			UpdateMinRequiredContentVersion( myDBScope, tDoc.DocumentInfo, tDoc.MinRequiredContentVersion );
			if ( tDoc.DocumentInfo.Dirty )
			{
				UpdateDocumentHeader( myDBScope, projectGuid, tDoc.DocumentInfo );
			}
			tDoc.FullSaveNeeded = false;
			// A full save reports the whole document, rows 0..Length-1, as modified. Sync changes
			// are reported only for server document types saved on the client with commit to
			// server allowed.
			SaveResult r = new SaveResult( 0, tDoc.Length - 1 )
			{
				HasChangesForServerSync = DocumentTypes.IsServer( tDoc.DocumentInfo.StaticInfo.DocumentType ) && !myDBScope.IsServerSide && !myDBScope.SavePreferences.NoCommitToServer && myDBScope.HasChangesForServerSync
			};
			r.DocumentsAffectedBySave.Add( tDoc.DocumentGuid );
			return r;
		}
		/// <summary>
		/// Rewrites every row block of a non-view document. Before deleting old data, it compares
		/// the stored rows with the in-memory rows to record splits/joins and to set per-row server
		/// sync flags.
		/// </summary>
		private static void fullSave( DBStorageScope myDBScope, TranslationDocumentCore tDoc, bool firstSave )
		{
			if ( tDoc.IsView ) throw new InvalidOperationException();

			if ( !firstSave )
			{
				// A null view container is enough here, because the non-view branch of Load does
				// not use it.
				List<TranslationRowImpl> databaseRows = StorageService.Load( myDBScope, tDoc.DocumentInfo, null );

				// Check whole-document splits and joins.
				if ( databaseRows.Count != ( tDoc.Rows as System.Collections.ObjectModel.ReadOnlyCollection<TranslationRowImpl> ).Count )
				{
					( (IDocumentDynamicInfoStorageService) tDoc.DocumentInfo.DynamicInfo ).LastSplitJoin = myDBScope.SavePreferences.SaveTimeStamp;
				}
				else
				{
					for ( int rowIdx = 0; rowIdx < ( tDoc.Rows as System.Collections.ObjectModel.ReadOnlyCollection<TranslationRowImpl> ).Count; rowIdx++ )
					{
						// With equal counts, any position whose RowID differs also counts as a
						// split or join.
						if ( tDoc[ rowIdx ].RowID != databaseRows[ rowIdx ].RowID )
						{
							( (IDocumentDynamicInfoStorageService) tDoc.DocumentInfo.DynamicInfo ).LastSplitJoin = myDBScope.SavePreferences.SaveTimeStamp;
							break;
						}
					}
				}

				// Set server sync flags.
				if ( !myDBScope.IsServerSide && DocumentTypes.IsServer( tDoc.DocumentInfo.StaticInfo.DocumentType ) && !myDBScope.SavePreferences.NoCommitToServer )
				{
					// Regions are found by comparing the in-memory RowIDs with the stored ones.
					// They are then sorted by local start, because the walk below only moves
					// forward through them.
					List<SplitJoinRegion> splitJoinedRegions = tDoc.Rows.FindSplitJoinedRegions( databaseRows.Select( r => r.RowID ).ToList() );
					splitJoinedRegions.Sort( ( x, y ) => x.LocalDocument.Start.CompareTo( y.LocalDocument.Start ) );
					splitJoinedRegions = tDoc.Rows.RefineSplitJoinedRegions( splitJoinedRegions, databaseRows.AsReadOnly() );
					// Maps each stored RowID to its index, so that rows outside split/joined
					// regions can be compared with the stored row having the same RowID.
					Dictionary<Guid, int> dbIdxLookup = new Dictionary<Guid, int>();
					for ( int rowIdx = 0; rowIdx < databaseRows.Count; rowIdx++ )
					{
						dbIdxLookup[ databaseRows[ rowIdx ].RowID ] = rowIdx;
					}

					// -1 means that no region has been entered yet. The walk advances at most one
					// region per row. With regions [3,5) and [8,10), row 3 enters the first
					// region, row 4 is flagged as inside it, rows 5..7 are compared one by one,
					// and row 8 enters the second region.
					int currentSplitJoinedRegion = -1;
					for ( int rowIdx = 0; rowIdx < tDoc.Rows.Count; rowIdx++ )
					{
						// Split-joined: flag all ICE flags.
						if ( currentSplitJoinedRegion != -1 && rowIdx >= splitJoinedRegions[ currentSplitJoinedRegion ].LocalDocument.Start && rowIdx < splitJoinedRegions[ currentSplitJoinedRegion ].LocalDocument.End )
						{
							( (IRowDecorationStorage) tDoc[ rowIdx ].Decoration ).SetAllLocalCopyChangedFlags( true );
							myDBScope.HasChangesForServerSync = true;
							continue;
						}
						// This branch enters the next region. It also sets
						// HasChangesForServerSync; the branch above does that for the region's
						// later rows.
						if ( currentSplitJoinedRegion + 1 < splitJoinedRegions.Count && rowIdx >= splitJoinedRegions[ currentSplitJoinedRegion + 1 ].LocalDocument.Start && rowIdx < splitJoinedRegions[ currentSplitJoinedRegion + 1 ].LocalDocument.End )
						{
							currentSplitJoinedRegion++;
							( (IRowDecorationStorage) tDoc[ rowIdx ].Decoration ).SetAllLocalCopyChangedFlags( true );
							myDBScope.HasChangesForServerSync = true;
							continue;
						}

						// Check flags, set synch-flags.
						TranslationRow row = tDoc[ rowIdx ];
						// A row outside every region is expected to keep its RowID, so the lookup
						// finds its stored counterpart.
						TranslationRowImpl dbRow = databaseRows[ dbIdxLookup[ row.RowID ] ];
						if ( row.CheckChangesAndSetSynchFlags( dbRow ) )
						{
							myDBScope.HasChangesForServerSync = true;
						}
					}
				}
			}

			// Delete old segment data.
			StorageService.DeleteDocumentRows( myDBScope, tDoc.DocumentInfo.DBDocumentID );
			// One buffer and one command are reused for every chunk; the buffer is reset before
			// each chunk and the command text is rebuilt each time.
			ByteBuffer buf = new ByteBuffer( SERIALIZER_BUFFERSIZE );
			using ( var myCommand = myDBScope.CreateCommand( "" ) )
			{
				var dataParam = myDBScope.CreateBinaryParameter( "@data" );
				myCommand.Parameters.Add( dataParam );

				// Save rows in chunks.
				for ( int rangeFirstRowIdxInDoc = 0; rangeFirstRowIdxInDoc < tDoc.Length; )
				{
					buf.Reset();

					int rangeLength;
					for ( rangeLength = 0; rangeLength < tDoc.DocumentInfo.StorageClusterSize; )
					{
						TranslationRowImpl row = (TranslationRowImpl) tDoc[ rangeFirstRowIdxInDoc + rangeLength ];
						// Only dirty rows get new modification data and have their flag cleared.
						// Clean rows are written unchanged, except on the first save on the server
						// side, where they are given the save time as ServerTimeStamp.
						if ( row.Decoration.Dirty ) // Not-dirty is needed on new inserts (copy).
						{
							setTimeStampAndClearDirty( myDBScope, row );
						}
						else if ( firstSave && myDBScope.IsServerSide )
						{
							( (IRowDecorationStorage) row.Decoration ).ServerTimeStamp = myDBScope.SavePreferences.SaveTimeStamp;
						}
						row.CompactSave( buf );
						rangeLength++;
						// This break ends the last, shorter chunk when the document runs out
						// before the cluster size is reached.
						if ( rangeFirstRowIdxInDoc + rangeLength == tDoc.Length ) break;
					}

					myCommand.CommandText = $"INSERT INTO DocumentData (DocumentId, Seq, RowData) VALUES ({tDoc.DocumentInfo.DBDocumentID}, {rangeFirstRowIdxInDoc}, @data)";
					// A copy of the buffer bytes is taken because the same buffer is reset and
					// refilled for the next chunk.
					dataParam.Value = buf.GetRawBufferCopy();
					myCommand.ExecuteNonQuery();

					rangeFirstRowIdxInDoc += rangeLength;
				}
			}

			// doc saved, set server timestamp
			if ( DocumentTypes.IsServer( tDoc.DocumentInfo.StaticInfo.DocumentType ) )
			{
				using ( var q = myDBScope.CreateCommand( "update DocumentHeader set ServerTimestamp=@st where DocumentId=" + tDoc.DocumentInfo.DBDocumentID.ToString() ) )
				{
					// The header's ServerTimestamp becomes the largest row ServerTimeStamp.Time,
					// or 0 when no row has one.
					var changedRows = tDoc.Rows.Where( row => ( (IRowDecorationStorage) row.Decoration ).ServerTimeStamp != null );
					uint ts = changedRows.Any() ? changedRows.Max( row => ( (IRowDecorationStorage) row.Decoration ).ServerTimeStamp.Time ) : 0;
					var param = myDBScope.CreateParameter( System.Data.DbType.Int64, "@st", ts );
					q.Parameters.Add( param );
					q.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Unless the preferences say to keep them, this stamps the save time and modifying user on
		/// the row. On the server side it also stamps ServerTimeStamp, and it always clears the
		/// dirty flag, so the row is not written as changed again.
		/// </summary>
		private static void setTimeStampAndClearDirty( DBStorageScope myDBScope, TranslationRowImpl row )
		{
			if ( !myDBScope.SavePreferences.KeepModifTimeAndUser )
			{
				( (IRowDecorationStorage) row.Decoration ).SetLastModified( myDBScope.SavePreferences.SaveTimeStamp, myDBScope.SavePreferences.ModifyingUserName );
			}

			if ( myDBScope.IsServerSide )
			{
				( (IRowDecorationStorage) row.Decoration ).ServerTimeStamp = myDBScope.SavePreferences.SaveTimeStamp;
			}
			( (IRowDecorationStorage) row.Decoration ).ClearDirty();
		}

		/// <summary>
		/// Puts newRow at idxInBlock of an in-memory block and stamps it. On the client side, for
		/// server document types, it first compares newRow with the row it replaces to set sync
		/// flags. A clean row is left out, so the row already at that index stays.
		/// </summary>
		private static void placeRowIntoSaveBlock( DBStorageScope myDBScope, byte documentType, List<TranslationRowImpl> rowList, int blockOffsetInDoc, int idxInBlock, TranslationRowImpl newRow )
		{
			if ( !newRow.Decoration.Dirty ) return; // Crutial to skip not-dirty changes, only for new row inserts (copy).

			if ( !myDBScope.IsServerSide && !myDBScope.SavePreferences.NoCommitToServer && DocumentTypes.IsServer( documentType ) )
			{
				TranslationRowImpl old = rowList[ idxInBlock ];
				if ( newRow.CheckChangesAndSetSynchFlags( old ) )
				{
					myDBScope.HasChangesForServerSync = true;
				}
			}
			rowList[ idxInBlock ] = newRow;
			setTimeStampAndClearDirty( myDBScope, newRow );
		}

		/// <summary>
		/// Partial save a document with a known-to-be-different number of rows. (Splits and joins are treated the same way here.)
		/// </summary>
		/// <param name="srcDoc">The whole document, try to save just the selected row range.</param>
		/// <param name="srcRangeStartIdx">From.</param>
		/// <param name="srcRangeLength">Height of the range to save.</param>
		public static SaveResult SaveRows( DBStorageScope myDBScope, Guid projectGuid, TransDocCoreForSaving srcDoc, int srcRangeStartIdx, int srcRangeLength, int trgDocDataBaseID, int trgRangeStartIdx, int trgOverwriteRangeLength )
		{
			// Splices srcRangeLength source rows over trgOverwriteRangeLength stored rows starting
			// at trgRangeStartIdx of the target document. When the lengths differ, later blocks
			// are moved by the difference. A view saved to its own ID is broken into one call per
			// member document.
			if ( srcDoc.IsDataCorrupt ) throw new InvalidOperationException( "Attempting to save document after a complex operation has failed and left data in unpredictable state" );

			// The header is written first, so that a document with ID -1 gets its real ID before
			// any block is keyed by it.
			if ( srcDoc.DocumentInfo.Dirty || srcDoc.DocumentInfo.DBDocumentID == -1 ) // new insert counts as dirty
			{
				UpdateDocumentHeader( myDBScope, projectGuid, srcDoc.DocumentInfo );

				// For views: the header of the document wasn't stored already as "empty doc"
				if ( !srcDoc.IsView )
				{
					// For a plain document the target becomes its own, possibly new, ID.
					trgDocDataBaseID = srcDoc.DocumentInfo.DBDocumentID;
				}
				if ( srcDoc.IsView )
				{
					foreach ( DocumentInfo member in srcDoc.MemberDocumentInfos.GetAllViewMemebers() )
					{
						if ( member.Dirty ) UpdateDocumentHeader( myDBScope, projectGuid, member );
					}
				}
			}
			UpdateMinRequiredContentVersion( myDBScope, srcDoc.DocumentInfo, srcDoc.MinRequiredContentVersion );


			// Reports the target rows trgRangeStartIdx..trgRangeStartIdx+srcRangeLength-1 as
			// modified.
			SaveResult retVal = new SaveResult( trgRangeStartIdx, trgRangeStartIdx + srcRangeLength - 1 );

			// view: go doc by doc
			if ( srcDoc.IsView && trgDocDataBaseID == srcDoc.DocumentInfo.DBDocumentID )
			{
				int[ ] viewsSourceDocIDs = buildViewSourceDocIdTable( srcDoc.DocumentInfo, srcDoc.SourceDocumentsOfView.DocInfos );

				var naturalSortedView = srcDoc.GetNaturalSortedRange( srcRangeStartIdx, srcRangeLength );

				// A marks the first row of the current group and B the first row after it.
				int A, B;
				A = B = 0; // range indices in document... first and first behind the doc
				var roInfos = naturalSortedView.ViewInfo.RowSourceInfos;
				while ( A < srcRangeLength )
				{
					short docId = roInfos[ A ].DocumentIndex;
					do
					{
						// A group holds rows of one member document with consecutive row indexes.
						// Natural-order rows (doc 0, row 4), (0, 5), (0, 7) form the groups {4, 5}
						// and {7}.
						B++;
					} while ( B != srcRangeLength && roInfos[ B ].DocumentIndex == docId && roInfos[ B ].RowIndex == roInfos[ B - 1 ].RowIndex + 1 );
					// Now in A..B is a same-docidx range.
					int rowIdxInDoc = roInfos[ A ].RowIndex;
					// Each group is saved with equal source and overwrite lengths, so no member
					// document shifts. Combine merges the results of each group, and the two lines
					// after it put the reported range back to the range of the view.
					retVal.Combine( SaveRows( myDBScope, projectGuid, naturalSortedView, A, B - A, viewsSourceDocIDs[ docId ], rowIdxInDoc, B - A ) );
					retVal.FirstModifiedRow = trgRangeStartIdx;
					retVal.LastModifiedRow = trgRangeStartIdx + srcRangeLength - 1;
					// Clean rows after a group are skipped, so the next group starts at a dirty
					// row or the loop ends.
					while ( B != srcRangeLength && !naturalSortedView[ B ].Decoration.Dirty )
					{
						B++;
					}
					A = B;
				}
				UpdateDocumentHeader( myDBScope, projectGuid, srcDoc.DocumentInfo );
				return retVal;
			}


			// document scope type
			DocumentInfo docInfo = srcDoc.DocumentInfo;
			byte documentType = srcDoc.DocumentInfo.StaticInfo.DocumentType;
			// For a view, the header and document type used below come from the member document
			// that owns the first saved row.
			if ( srcDoc.IsView )
			{
				docInfo = srcDoc.SourceDocumentsOfView.GetInfoForRow( srcRangeStartIdx );
				documentType = docInfo.StaticInfo.DocumentType;
			}

			// Possible splits/joins, flag doc.
			if ( srcRangeLength != trgOverwriteRangeLength )
			{
				( (IDocumentDynamicInfoStorageService) docInfo.DynamicInfo ).LastSplitJoin = myDBScope.SavePreferences.SaveTimeStamp;
				UpdateDocumentHeader( myDBScope, projectGuid, docInfo );
			}

			// Find the start block.
			int trgStartBlockSequence = getBlockStartValueForRow( myDBScope, trgDocDataBaseID, trgRangeStartIdx, true );

			// Load the first block
			List<TranslationRowImpl> blockRows = loadRowBlock( myDBScope, trgDocDataBaseID, trgStartBlockSequence, 0, -1, true );
			// Block is now [trgStartBlockSequence..trgStartBlockSequence+blockRows.Count-1]
			// [trgRangeStartIdx..trgRangeStartIdx+trgOverwriteRangeLength-1] is the overwritable piece in the range. 

			// Fast case 1: in the most simple case we have nothing to split/join and the new range ends before the end of the first block
			if ( srcRangeLength == trgOverwriteRangeLength && trgRangeStartIdx + trgOverwriteRangeLength <= trgStartBlockSequence + blockRows.Count )
			{
				int idxInBlock = trgRangeStartIdx - trgStartBlockSequence;
				while ( srcRangeLength > 0 )
				{
					placeRowIntoSaveBlock( myDBScope, documentType, blockRows, trgStartBlockSequence, idxInBlock, (TranslationRowImpl) srcDoc[ srcRangeStartIdx ] );
					idxInBlock++;
					srcRangeStartIdx++;
					srcRangeLength--;
				}
				// For a view, later rows from the same member document that also fall inside this
				// block are placed into it too, so they are written by the same UPDATE.
				if ( srcDoc.IsView )
				{
					int origSrcDocIdx = srcDoc.ViewInfo.RowSourceInfos[ srcRangeStartIdx - 1 ].DocumentIndex;
					while ( srcRangeStartIdx < srcDoc.Length )
					{
						RowOrigin rInfo = srcDoc.ViewInfo.RowSourceInfos[ srcRangeStartIdx ];
						if ( rInfo.DocumentIndex != origSrcDocIdx ) break;
						idxInBlock = rInfo.RowIndex - trgStartBlockSequence;
						if ( idxInBlock >= blockRows.Count ) break;
						placeRowIntoSaveBlock( myDBScope, documentType, blockRows, trgStartBlockSequence, idxInBlock, (TranslationRowImpl) srcDoc[ srcRangeStartIdx ] );
						srcRangeStartIdx++;
					}
				}
				using ( var q = myDBScope.CreateCommand( String.Format( "UPDATE DocumentData SET RowData=@data WHERE DocumentId={0} AND Seq={1}", trgDocDataBaseID, trgStartBlockSequence ) ) )
				{
					ByteBuffer buf = new ByteBuffer( SERIALIZER_BUFFERSIZE );
					// The whole block, with replaced and untouched rows, is serialized again in
					// order.
					for ( int i = 0; i < blockRows.Count; i++ ) blockRows[ i ].CompactSave( buf );
					DbParameter dataParam = myDBScope.CreateBinaryParameter( "@data" );
					q.Parameters.Add( dataParam );
					dataParam.Value = buf.GetRawBufferCopy();
					q.ExecuteNonQuery();
				}
			}
			else
			{
				// Bring all blocks into memory
				List<int> otherBlocks = getBlockSequenceList( myDBScope, trgDocDataBaseID, trgStartBlockSequence, trgRangeStartIdx + trgOverwriteRangeLength, true );

				// Block is now [trgStartBlockSequence..trgStartBlockSequence+blockRows.Count-1]+other blocks

				int lastModifBlockSequence = trgStartBlockSequence;
				if ( otherBlocks.Count > 0 ) lastModifBlockSequence = otherBlocks[ otherBlocks.Count - 1 ];

				// Fetch the data in case it doesn't match: if splits/joins happen then bring all the rest of the doc into memory
				if ( myDBScope.IsServerSide || documentType == 1 || documentType == 2 )  // Server side is full save: no chance of splits/joins
				{
					if ( srcRangeLength != trgOverwriteRangeLength ) throw new ApplicationException( "splitjoin not allowed, must do fullsave" );
					foreach ( int block in otherBlocks )
					{
						blockRows.AddRange( loadRowBlock( myDBScope, trgDocDataBaseID, block, 0, -1, true ) );
					}
				}
				else // Client side: this will be much faster
				{
					// Remove rows from blockRows until [trgStartBlockSequence..trgRangeStartIdx+trgNewRange.Length]
					int blockRowCountToKeep = trgRangeStartIdx + srcRangeLength - trgStartBlockSequence;
					while ( blockRowCountToKeep < blockRows.Count ) blockRows.RemoveAt( blockRows.Count - 1 );
					// Now [trgStartBlockSequence..trgRangeStartIdx+trgNewRange.Length]
					// Expand with the rows we're saving
					int sourceRowIdx = srcRangeStartIdx + trgStartBlockSequence + blockRows.Count - trgRangeStartIdx;
					while ( blockRows.Count < blockRowCountToKeep ) blockRows.Add( (TranslationRowImpl) srcDoc[ sourceRowIdx++ ] );
					// Now [trgStartBlockSequence..trgRangeStartIdx+trgNewRange.Length] and blockRows consists only of the save rows.

					int firstRowBehindMergeAreaInTrgDoc = trgRangeStartIdx + trgOverwriteRangeLength - lastModifBlockSequence; // The first trgNewRange.Length rows in otherBlocktail (they were "replaced" by the save).

					// Load the block after it
					blockRows.AddRange( loadRowBlock( myDBScope, trgDocDataBaseID, lastModifBlockSequence, firstRowBehindMergeAreaInTrgDoc, -1, true ) );
				}
				// From here on, trgRangeStartIdx is an index inside blockRows instead of a
				// document row index.
				trgRangeStartIdx -= trgStartBlockSequence; // save to variable: start in block
																 // Block is now [trgStartBlockSequence..trgStartBlockSequence+last block row] after fetches, and [0..blockRows.Count-1] for the start.
																 // No need to change trgStartBlockSequence.

				// Overwrite rows
				for ( int sourceRowIdx = srcRangeStartIdx; sourceRowIdx < srcRangeStartIdx + srcRangeLength; sourceRowIdx++ )
				{
					placeRowIntoSaveBlock( myDBScope, documentType, blockRows, trgStartBlockSequence, trgRangeStartIdx, (TranslationRowImpl) srcDoc[ sourceRowIdx ] );
					trgRangeStartIdx++;
				}

				// Delete TrgBlocks (from trgStartBlockSequence to lastmodifBlock), shift all doc block sequence by difference of trgNewRange.Length and trgRange.Length
				// .This includes the first block because we will rewrite all of the freed area.

				using ( var q = myDBScope.CreateCommand( String.Format( "DELETE FROM DocumentData WHERE DocumentId={0} AND Seq>={1} AND Seq<={2}", trgDocDataBaseID, trgStartBlockSequence, lastModifBlockSequence ) ) )
				{
					q.ExecuteNonQuery();
					if ( srcRangeLength != trgOverwriteRangeLength ) // Shift everything if necessary
					{
						// Blocks after the rewritten area move by the length difference, so each
						// Seq stays the index of its first row. In the 5-to-7 example, the block
						// at Seq 60 becomes Seq 62.
						q.CommandText = String.Format( "UPDATE DocumentData SET Seq=Seq+{1} WHERE DocumentId={0} AND Seq>{2}", trgDocDataBaseID, srcRangeLength - trgOverwriteRangeLength, lastModifBlockSequence );
						q.ExecuteNonQuery();
					}
				}

				// Make output block sizes into the document specific values. Code above is factored out because it needs to know block=clusters exactly where they are in the database.

				int clusterSize = srcDoc.DocumentInfo.StorageClusterSize;
				// A member document saved through a view uses the cluster size stored in its own
				// header.
				if ( srcDoc.DocumentInfo.DBDocumentID != trgDocDataBaseID ) clusterSize = GetDBClusterSize( myDBScope, trgDocDataBaseID );


				ByteBuffer buf = new ByteBuffer( SERIALIZER_BUFFERSIZE );
				using ( var q = myDBScope.CreateCommand( "" ) )
				{
					DbParameter dataParam = myDBScope.CreateBinaryParameter( "@data" );
					q.Parameters.Add( dataParam );

					int i, blockrows;
					for ( i = 0; i < blockRows.Count; )
					{
						buf.Reset();
						int remainingSrc = blockRows.Count - i;
						blockrows = 0;
						do
						{
							blockRows[ i + blockrows ].CompactSave( buf );
							blockrows++;
						} while ( blockrows != remainingSrc && ( blockrows != clusterSize || remainingSrc <= clusterSize * 1.5 ) );
						// Seq is the document index of the block's first row, found by offsetting
						// its blockRows index by the first block's Seq.
						q.CommandText = $"INSERT INTO DocumentData (DocumentId, Seq, RowData) VALUES ({trgDocDataBaseID}, {i + trgStartBlockSequence}, @data)";
						i += blockrows;
						dataParam.Value = buf.GetRawBufferCopy();
						q.ExecuteNonQuery();
					}
				}
			}

			// Update server timestamp
			if ( DocumentTypes.IsServer( documentType ) )
			{
				// On the server side the progress timestamp is set to the same value as the server
				// timestamp.
				string updateCommand = myDBScope.IsServerSide ? "update DocumentHeader set ServerTimestamp=@st, ProgressTimestamp=@st where DocumentId={0}" : "update DocumentHeader set ServerTimestamp=@st where DocumentId={0}";

				using ( var q = myDBScope.CreateCommand( String.Format( updateCommand, docInfo.DBDocumentID.ToString() ) ) )
				{
					uint ts = srcDoc.GetServerTimeStampOfLastChangedRow();
					var param = myDBScope.CreateParameter( System.Data.DbType.Int64, "@st", ts );
					q.Parameters.Add( param );
					q.ExecuteNonQuery();
				}
			}

			retVal.DocumentsAffectedBySave.Add( docInfo.DocumentGuid );
			// Computed the same way as in Save, from the scope flag raised while placing rows.
			retVal.HasChangesForServerSync = DocumentTypes.IsServer( documentType ) && !myDBScope.IsServerSide && !myDBScope.SavePreferences.NoCommitToServer && myDBScope.HasChangesForServerSync;
			return retVal;
		}

		/// <summary>
		/// Writes the version blob only on the client side and only when it is dirty. No matching
		/// header row means the document was deleted. The dirty flag is reset only after a
		/// successful update.
		/// </summary>
		private static void UpdateMinRequiredContentVersion( DBStorageScope myDBScope, DocumentInfo documentInfo, MinRequiredContentVersion minRequiredContentVersion )
		{
			if ( myDBScope.IsServerSide ) return;
			if ( !minRequiredContentVersion.Dirty ) return;

			string updateMinRequiredContentVersionStatement =
				$"UPDATE DocumentHeader SET MinRequiredContentVersion=@data WHERE DocumentId={documentInfo.DBDocumentID}";
			using ( var command = myDBScope.CreateCommand( updateMinRequiredContentVersionStatement ) )
			{
				var dataParam = myDBScope.CreateBinaryStreamParameter( "@data", minRequiredContentVersion.Version );
				command.Parameters.Add( dataParam );
				if ( command.ExecuteNonQuery() == 0 ) ThrowDocumentDeletedException();
				minRequiredContentVersion.ResetDirty();
			}
		}

		public static void ThrowDocumentDeletedException()
		{
			SqlHelper.ThrowRecordDeletedException( RentaZoResourceManager.Instance.GetString( "Common.TranslationDocument" ) );
		}

		public static void ThrowDocumentDivisionDeletedException()
		{
			SqlHelper.ThrowRecordDeletedException( RentaZoResourceManager.Instance.GetString( "Common.TranslationDocumentDivision" ) );
		}

		/// <summary>
		/// Reads the cluster size stored with the document header, and throws the document-deleted
		/// exception when no header row exists.
		/// </summary>
		public static int GetDBClusterSize( DBStorageScope myDBScope, int documentID )
		{
			using ( var q = myDBScope.CreateCommand( "SELECT DBClusterSize FROM DocumentHeader WHERE DocumentId=" + documentID.ToString() ) )
			using ( var r = q.ExecuteReader() )
			{
				if ( !r.Read() ) ThrowDocumentDeletedException();
				return r.GetInt16( 0 );
			}
		}

		/// <summary>
		/// On the server side the view links are removed first, by document GUID. Row blocks are
		/// deleted before the header.
		/// </summary>
		public static void DeleteDocument( DBStorageScope myDBScope, int documentId, Guid documentGuid )
		{
			if ( myDBScope.IsServerSide )
			{
				DeleteViewDocuments( myDBScope, documentGuid );
			}
			DeleteDocumentRows( myDBScope, documentId );
			DeleteDocumentHeader( myDBScope, documentId );
		}

		private static void DeleteViewDocuments( DBStorageScope myDBScope, Guid documentGuid )
		{
			using ( var myCommand = myDBScope.CreateCommand( "DELETE FROM ViewDocument WHERE DocumentId=@documentId" ) )
			{
				myCommand.Parameters.Add( myDBScope.CreateParameter( System.Data.DbType.Guid, "@documentId", documentGuid ) );
				myCommand.ExecuteNonQuery();
			}
		}

		public static Guid[ ] GetViewIdsContainingDocument( DBStorageScope myDBScope, Guid serverProjectId, Guid documentId )
		{
			List<Guid> views = new List<Guid>();
			using ( var q = myDBScope.CreateCommand( "SELECT ViewId FROM ViewDocument WHERE ProjectId=@projGuid AND DocumentId=@documentId" ) )
			{
				q.Parameters.Add( myDBScope.CreateParameter( System.Data.DbType.Guid, "@projGuid", serverProjectId ) );
				q.Parameters.Add( myDBScope.CreateParameter( System.Data.DbType.Guid, "@documentId", documentId ) );
				using ( var r = q.ExecuteReader() )
				{
					while ( r.Read() )
					{
						Guid viewId = r.GetGuid( 0 );
						views.Add( viewId );
					}
				}
			}
			// Distinct removes repeated view IDs, so each view appears once.
			return views.Distinct().ToArray();
		}

		public static void InsertViewDocuments( DBStorageScope myDBScope, Guid serverProjectId, Guid[ ] viewIds, Guid newDocumentId )
		{
			using ( var q = myDBScope.CreateCommand( "INSERT INTO ViewDocument (ViewId, ProjectId, DocumentId) VALUES (@viewId, @projGuid, @docGuid)" ) )
			{
				// Add returns the parameter's index; that slot gets each view ID in turn, while
				// the project and document parameters stay fixed. An empty viewIds inserts
				// nothing.
				int viewIdParam = q.Parameters.Add( myDBScope.CreateParameter( System.Data.DbType.Guid, "@viewId", null ) );
				q.Parameters.Add( myDBScope.CreateParameter( System.Data.DbType.Guid, "@projGuid", serverProjectId ) );
				q.Parameters.Add( myDBScope.CreateParameter( System.Data.DbType.Guid, "@docGuid", newDocumentId ) );

				foreach ( Guid viewId in viewIds )
				{
					q.Parameters[ viewIdParam ].Value = viewId;
					q.ExecuteNonQuery();
				}
			}
		}

		public static void UpdateDocumentHeader( DBStorageScope myDBScope, Guid projectGuid, DocumentInfo documentInfo )
		{
			// IDs below -1 are not in the database, so nothing is written for them.
			if ( documentInfo.DBDocumentID < -1 ) return; // only virtual ID -- this is possible in code if we have a new doc that is not inserted yet
			if ( documentInfo.DBDocumentID == -1 )
			{
				// A first save inserts the full header and takes the new identity; a cluster size
				// still at -1 becomes DefaultClusterSize before it is stored.
				if ( documentInfo.StorageClusterSize == -1 ) documentInfo.StorageClusterSize = DefaultClusterSize;
				documentInfo.DBDocumentID = insertDocumentHeader( myDBScope, projectGuid, documentInfo );
				return;
			}

			// Check image info changes, set sync flags
			if ( documentInfo.IsImage && !myDBScope.SavePreferences.NoCommitToServer )
			{
				using ( var q = myDBScope.CreateCommand( "select ImageData from DocumentHeader WHERE DocumentId=" + documentInfo.DBDocumentID.ToString() ) )
				using ( var r = q.ExecuteReader() )
				{
					bool foundOne = r.Read();
					if ( !foundOne || r.IsDBNull( 0 ) ) ThrowDocumentDeletedException();
					ByteBuffer serialized = new ByteBuffer( StorageService.SERIALIZER_BUFFERSIZE );
					serialized.SetFromDbDataReader( r, 0 );

					ImageDocumentInfo dbVersion = new ImageDocumentInfo( serialized );

					documentInfo.ImageInfo.CheckImageInfoChangesAndSetSyncFlags( dbVersion );
				}
			}

			// Save content
			string columnsToUpdate = "";

			if ( documentInfo.StaticInfo.Dirty )
			{
				columnsToUpdate += ", StaticInfo=@staticInfo";
			}
			if ( documentInfo.ImageInfo != null && documentInfo.ImageInfo.Dirty )
			{
				columnsToUpdate += ", ImageData=@imageData";
			}
			if ( documentInfo.DynamicInfo.Dirty )
			{
				columnsToUpdate += ", DynamicInfo=@dynamicInfo";
			}
			if ( documentInfo.DocumentComments.Dirty )
			{
				columnsToUpdate += ", Comments=@comments";
			}

			string updateCommand =
				String.Format(
					"UPDATE DocumentHeader SET DisplayName=@displayName{0}, SegmentStatistics=@segCounts WHERE DocumentId={1}",
					columnsToUpdate,
					documentInfo.DBDocumentID.ToString() );

			using ( var q = myDBScope.CreateCommand( updateCommand ) )
			{
				// Set timestamps for unsaved info
				( (IDocumentDynamicInfoStorageService) documentInfo.DynamicInfo ).LastSaved = myDBScope.SavePreferences.SaveTimeStamp;
				var nameParam = myDBScope.CreateParameter( System.Data.DbType.String, "@displayName", documentInfo.Name );

				q.Parameters.Add( nameParam );

				var segCountParam = myDBScope.CreateBinaryStreamParameter( "@segCounts", documentInfo.SegmentStatistics );
				q.Parameters.Add( segCountParam );

				if ( documentInfo.DocumentComments.Dirty )
				{
					// On the server side, comments being saved are stamped with the save time.
					if ( myDBScope.IsServerSide )
					{
						( (IDocumentCommentsStorage) documentInfo.DocumentComments ).ServerTimeStamp = myDBScope.SavePreferences.SaveTimeStamp;
					}
					var commentsParam = myDBScope.CreateBinaryStreamParameter( "@comments", documentInfo.DocumentComments );
					q.Parameters.Add( commentsParam );
				}

				if ( documentInfo.IsImage )
				{
					// On the server side, each dirty image part is stamped with the save time.
					if ( myDBScope.IsServerSide )
					{
						if ( documentInfo.ImageInfo.DirtyImageProperties ) ( (IDocumentImageInfoStorage) documentInfo.ImageInfo ).ImagePropertiesServerTimestamp = myDBScope.SavePreferences.SaveTimeStamp;
						if ( documentInfo.ImageInfo.DirtyLocalizedImage ) ( (IDocumentImageInfoStorage) documentInfo.ImageInfo ).LocalizedImageFileServerTimestamp = myDBScope.SavePreferences.SaveTimeStamp;
					}
					if ( documentInfo.ImageInfo.Dirty )
					{
						var imgInfoParam = myDBScope.CreateBinaryStreamParameter( "@imageData", documentInfo.ImageInfo );
						q.Parameters.Add( imgInfoParam );
					}
				}

				if ( documentInfo.DynamicInfo.Dirty )
				{
					var dynamicInfoParam = myDBScope.CreateBinaryStreamParameter( "@dynamicInfo", documentInfo.DynamicInfo );
					q.Parameters.Add( dynamicInfoParam );
				}
				if ( documentInfo.StaticInfo.Dirty )
				{
					var staticInfoParam = myDBScope.CreateBinaryStreamParameter( "@staticInfo", documentInfo.StaticInfo );
					q.Parameters.Add( staticInfoParam );
				}

				// Zero updated rows means the header no longer exists. Dirty flags are reset only
				// after a successful update.
				if ( q.ExecuteNonQuery() == 0 ) ThrowDocumentDeletedException();

				resetAllDirtyFlags( documentInfo );
			}
		}

		/// <summary>
		/// Clears the dirty flags of every header part, so the next UpdateDocumentHeader writes
		/// only what changes after this point.
		/// </summary>
		private static void resetAllDirtyFlags( DocumentInfo documentInfo )
		{
			documentInfo.StaticInfo.ResetDirty();
			documentInfo.DynamicInfo.ResetDirty();
			documentInfo.SegmentStatistics.ResetDirty();
			( (IDocumentCommentsStorage) documentInfo.DocumentComments ).ResetDirty();
			if(documentInfo.ImageInfo!=null) documentInfo.ImageInfo.ResetDirty();
		}

		/// <summary>
		/// Inserts a header with every part serialized and returns the new DocumentId. Unlike the
		/// update path, the timestamps set here use the current UTC time rather than the save
		/// timestamp.
		/// </summary>
		private static int insertDocumentHeader( DBStorageScope myDBScope, Guid projectGuid, DocumentInfo documentInfo )
		{
			using ( var q = myDBScope.CreateCommandWithProjAndDocGUIDParams(
				"INSERT INTO DocumentHeader (ProjectGuid, DocumentGuid, DisplayName, TargetLang, StaticInfo, DynamicInfo, SegmentStatistics, DBClusterSize, Comments, ImageData) VALUES (@projGuid, @docGuid, @displayName, @targetLang, @staticInfo, @dynamicInfo, @segCounts, @clusterSize, @comments, @imageData)"
				, projectGuid, documentInfo.DocumentGuid ) )
			{
				// Set timestamps for unsaved info
				( (IDocumentDynamicInfoStorageService) documentInfo.DynamicInfo ).LastSaved = TimeStamp.UtcNow;
				( (IDocumentDynamicInfoStorageService) documentInfo.DynamicInfo ).LastSplitJoin = TimeStamp.MinValue; // workaround: with this, split-join between exported-import and upsync will be reported properly as doc change
				// On the server side, inserted comments get the current time as their server
				// timestamp.
				if ( myDBScope.IsServerSide )
				{
					( (IDocumentCommentsStorage) documentInfo.DocumentComments ).ServerTimeStamp = TimeStamp.UtcNow;
				}
				if ( myDBScope.IsServerSide && documentInfo.IsImage )
				{
					// so that synch does not miss changes:
					( (IDocumentImageInfoStorage) documentInfo.ImageInfo ).ImagePropertiesServerTimestamp = ( (IDocumentImageInfoStorage) documentInfo.ImageInfo ).LocalizedImageFileServerTimestamp = TimeStamp.UtcNow;
				}

				var staticInfoParam = myDBScope.CreateBinaryStreamParameter( "@staticInfo", documentInfo.StaticInfo );
				q.Parameters.Add( staticInfoParam );

				var dynamicInfoParam = myDBScope.CreateBinaryStreamParameter( "@dynamicInfo", documentInfo.DynamicInfo );
				q.Parameters.Add( dynamicInfoParam );

				var segCountParam = myDBScope.CreateBinaryStreamParameter( "@segCounts", documentInfo.SegmentStatistics );
				q.Parameters.Add( segCountParam );

				// The display name here comes from DynamicInfo.DocumentName, while
				// UpdateDocumentHeader writes documentInfo.Name.
				var nameParam = myDBScope.CreateParameter( System.Data.DbType.String, "@displayName", documentInfo.DynamicInfo.DocumentName );
				q.Parameters.Add( nameParam );

				var langParam = myDBScope.CreateParameter( System.Data.DbType.String, "@targetLang", documentInfo.StaticInfo.TargetLangCode );
				q.Parameters.Add( langParam );

				var clusterSizeParam = myDBScope.CreateParameter( System.Data.DbType.Int16, "@clusterSize", documentInfo.StorageClusterSize );
				q.Parameters.Add( clusterSizeParam );

				var commentsParam = myDBScope.CreateBinaryStreamParameter( "@comments", documentInfo.DocumentComments );
				q.Parameters.Add( commentsParam );

				var imgInfoParam = myDBScope.CreateBinaryStreamParameter( "@imageData", documentInfo.ImageInfo );
				q.Parameters.Add( imgInfoParam );

				q.ExecuteNonQuery();

				q.Parameters.Clear();
				// @@identity on the same command returns the identity value last generated in this
				// session, which is the DocumentId just inserted.
				q.CommandText = "SELECT @@identity";
				object obj = q.ExecuteScalar();
				int newID = Convert.ToInt32( obj );

				resetAllDirtyFlags( documentInfo );
				return newID;
			}
		}

		/// <summary>
		/// Returns the first header matching the project and document GUIDs, and throws the
		/// document-deleted exception when none matches.
		/// </summary>
		public static DocumentInfo GetDocumentHeader( DBStorageScope myDBScope, Guid projectGuid, Guid documentGuid, bool useIndex )
		{
			StorageDocListFilter filter = new StorageDocListFilter( projectGuid, documentGuid );
			var headers = GetDocumentHeaders( myDBScope, filter, false, false, useIndex ).Select( x => x.DocumentInfo ).ToList();
			if ( headers.Count == 0 ) ThrowDocumentDeletedException();
			return headers[ 0 ];
		}

		/// <summary>
		/// Builds one SELECT whose WHERE clause holds only the filters that are set: project,
		/// document, target language. A null filter reads all headers. Optional columns follow the
		/// eleven fixed ones, which changes the ordinals read below.
		/// </summary>
		public static List<DocumentHeaderFromDB> GetDocumentHeaders( DBStorageScope myDBScope, StorageDocListFilter filter, bool readWorkflowStatus, bool readTranslationJobId, bool useIndex )
		{
			List<DocumentHeaderFromDB> infoList = new List<DocumentHeaderFromDB>();
			string selectCommand = "SELECT DocumentId, DocumentGuid, DisplayName, TargetLang, StaticInfo, DynamicInfo, SegmentStatistics, DBClusterSize, Comments, ImageData, WeightedCounts";
			if ( readWorkflowStatus ) selectCommand += ", WorkflowStatus, WorkflowDetails";
			if ( readTranslationJobId ) selectCommand += ", TranslationJobId";
			selectCommand += " FROM DocumentHeader";
			// The index hint is added only when filtering by project.
			if(useIndex && filter != null && filter.ProjectID != Guid.Empty)
			{
				selectCommand+=" with(index(IX_DocumentHeader))";
			}
			using ( var q = myDBScope.CreateCommand( selectCommand ) )
			{
				bool needAnd = false;
				if ( filter != null && filter.ProjectID != Guid.Empty )
				{
					q.CommandText += " WHERE ProjectGuid=@projGuid";
					needAnd = true;
					var param = myDBScope.CreateParameter( System.Data.DbType.Guid, "@projGuid", filter.ProjectID );
					q.Parameters.Add( param );
				}
				if ( filter != null && filter.DocumentID != Guid.Empty )
				{
					if ( needAnd ) q.CommandText += " and DocumentGuid=@docGuid";
					else q.CommandText += " WHERE DocumentGuid=@docGuid";
					needAnd = true;
					var param = myDBScope.CreateParameter( System.Data.DbType.Guid, "@docGuid", filter.DocumentID );
					q.Parameters.Add( param );
				}
				if ( filter != null && !string.IsNullOrEmpty( filter.TargetLangCode ) )
				{
					if ( needAnd ) q.CommandText += " and TargetLang=@trgLang";
					else q.CommandText += " WHERE TargetLang=@trgLang";
					needAnd = true;
					var param = myDBScope.CreateParameter( System.Data.DbType.String, "@trgLang", filter.TargetLangCode );
					q.Parameters.Add( param );
				}

				using ( var r = q.ExecuteReader() )
				{
					while ( r.Read() )
					{
						int DBDocumentID = r.GetInt32( 0 );
						Guid docGuid = r.GetGuid( 1 );
						string name = r.GetString( 2 );
						string lang = r.GetString( 3 );

						// One buffer is refilled with each blob column in turn, so every part must
						// be fully deserialized before the next column is loaded.
						ByteBuffer serialized = new ByteBuffer( r, 4 );
						DocumentStaticInfo staticInfo = new DocumentStaticInfo( docGuid, lang, serialized );
						serialized.SetFromDbDataReader( r, 5 );
						DocumentDynamicInfo dynamicInfo = new DocumentDynamicInfo( name, serialized );
						serialized.SetFromDbDataReader( r, 6 );
						SegmentCounts weCounts = new SegmentCounts( serialized );
						DocumentComments comments = new DocumentComments();
						// A null comments column yields empty comments, and a null image column
						// leaves ImageInfo null.
						if ( !r.IsDBNull( 8 ) )
						{
							serialized.SetFromDbDataReader( r, 8 );
							comments = new DocumentComments( serialized );
						}
						ImageDocumentInfo imgInfo = null;
						if ( !r.IsDBNull( 9 ) )
						{
							serialized.SetFromDbDataReader( r, 9 );
							imgInfo = new ImageDocumentInfo( serialized );
						}
						DocumentAnalyzedSize analyzedSize = ReadFromDb( r, 10 );
						DocumentInfo di = new DocumentInfo( staticInfo, dynamicInfo, weCounts, comments, imgInfo, analyzedSize );
						di.DBDocumentID = DBDocumentID; // must set after constructor which initilalizes
						di.StorageClusterSize = r.GetInt16( 7 );
						// A cluster size of zero or less would break block splitting, so loading
						// such a header fails.
						if ( di.StorageClusterSize <= 0 ) throw new Exception( "Trying to load a document having invalid cluster size" );

						ushort workflowStatus = 0;
						WorkflowDetails workflowDetails = null;
						if ( readWorkflowStatus )
						{
							workflowStatus = (ushort) r.GetInt16( 11 );
							if ( !r.IsDBNull( 12 ) )
							{
								serialized = new ByteBuffer( r, 12 );
								workflowDetails = new WorkflowDetails( serialized );
							}
						}
						int? translationJobId = null;
						// TranslationJobId is column 13 when the workflow columns come before it,
						// and column 11 otherwise.
						if ( readTranslationJobId && !r.IsDBNull( readWorkflowStatus ? 13 : 11 ) )
							translationJobId = r.GetInt32( readWorkflowStatus ? 13 : 11 );

						infoList.Add( new DocumentHeaderFromDB
						{
							DocumentInfo = di,
							WorkflowStatus = workflowStatus,
							Deadline = workflowDetails == null ? null : workflowDetails.Deadline,
							Role = workflowDetails == null ? (ushort) 127 : workflowDetails.Role,
							TranslationJobId = translationJobId
						} );
					}
				}
				return infoList;
			}
		}

		/// <summary>
		/// A null column gives a size whose parts are all NotAvailable; otherwise the size is
		/// deserialized from the column.
		/// </summary>
		private static DocumentAnalyzedSize ReadFromDb( System.Data.Common.DbDataReader dbReader, int columnOrdinal )
		{
			if ( dbReader.IsDBNull( columnOrdinal ) )
				return new DocumentAnalyzedSize( WeightedCounts.NotAvailable, AnalysisVectors.NotAvailable, PostTranslationAnalysisVectors.NotAvailable );
			ByteBuffer bb = new ByteBuffer( dbReader, columnOrdinal );
			return new DocumentAnalyzedSize( bb );
		}

		public static List<DocumentBasicInfo> ListDocumentBasicProperties( DBStorageScope myDBScope, Guid projectGuid )
		{
			List<DocumentBasicInfo> retVal = new List<DocumentBasicInfo>();

			using ( var q = myDBScope.CreateCommand( "SELECT DocumentId, DocumentGuid, DisplayName, TargetLang, ServerTimestamp FROM DocumentHeader WHERE ProjectGuid=@projGuid" ) )
			{
				q.Parameters.Add( myDBScope.CreateParameter( System.Data.DbType.Guid, "@projGuid", projectGuid ) );
				using ( var r = q.ExecuteReader() )
				{
					while ( r.Read() )
					{
						int dbDocumentId = r.GetInt32( 0 );
						Guid documentGuid = r.GetGuid( 1 );
						string name = r.GetString( 2 );
						string targetLang = r.GetString( 3 );
						// A null ServerTimestamp maps to TimeStamp.MinValue; stored values are
						// read as Int64 and narrowed to uint.
						TimeStamp docTimestamp = r.IsDBNull( 4 ) ? TimeStamp.MinValue : new TimeStamp( (uint) r.GetInt64( 4 ) );
						retVal.Add( new DocumentBasicInfo( documentGuid, dbDocumentId, targetLang, name, docTimestamp ) );
					}
				}
			}
			return retVal;
		}

		private static void DeleteDocumentHeader( DBStorageScope myDBScope, int documentId )
		{
			using ( var myCommand = myDBScope.CreateCommand( "DELETE FROM DocumentHeader WHERE DocumentId=" + documentId.ToString() ) )
			{
				myCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// fieldName is placed in the statement text as the column to set, so it must name a
		/// DocumentHeader column. When no row is updated, the method throws or returns false
		/// depending on throwExIfDocDoesNotExist.
		/// </summary>
		public static bool SaveExtraDocumentHeaderInfo( DBStorageScope myDBScope, int DBDocumentID, string fieldName, ICompactSerializable data, bool throwExIfDocDoesNotExist = true )
		{
			using ( var q = myDBScope.CreateCommand( String.Format( "UPDATE DocumentHeader SET {0}=@data WHERE DocumentId={1}", fieldName, DBDocumentID.ToString() ) ) )
			{
				var dataParam = myDBScope.CreateBinaryStreamParameter( "@data", data );
				q.Parameters.Add( dataParam );
				if ( q.ExecuteNonQuery() == 0 )
				{
					if ( throwExIfDocDoesNotExist )
						ThrowDocumentDeletedException();
					else
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns null when no header row exists. A null column returns null when allowEmpty is
		/// set, and throws otherwise.
		/// </summary>
		public static ByteBuffer LoadExtraDocumentHeaderInfo( DBStorageScope myDBScope, int DBDocumentID, string fieldName, bool allowEmpty = false )
		{
			using ( var q = myDBScope.CreateCommand( String.Format( "SELECT {0} FROM DocumentHeader WHERE DocumentId={1}", fieldName, DBDocumentID.ToString() ) ) )
			using ( var r = q.ExecuteReader() )
			{
				if ( r.Read() )
				{
					if ( r.IsDBNull( 0 ) )
					{
						if ( allowEmpty ) return null;
						throw new System.ApplicationException( "Data is null." );
					}
					return new ByteBuffer( r, 0 );
				}
			}
			return null;
		}
	}
}
