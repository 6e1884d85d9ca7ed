using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Reflection;
using RentaZo.CoreStructures;
using RentaZo.Common;
using Bridarix.Utils.Serialization;
using RentaZo.Common.Activation;
using RentaZo.Common.Job;

namespace RentaZo.Translation.Storage.Legacy
{
	public class SqlCeStorageService : StorageServiceBase
	{
		private const string DbColumnName_ExternalPreviewInfo = "ExternalPreviewInfo";

		public const string DBFileName = "DocumentData.sdf";

		/// <summary>
		/// Checks if a project database already exists in the project folder.
		/// </summary>
		/// <param name="projectPath">Path where the DB file is supposed to be.</param>
		/// <returns>Does the DB file exist?</returns>
		public static bool DatabaseExists(string projectPath)
		{
			string filepath = System.IO.Path.Combine(projectPath, DBFileName);
			return System.IO.File.Exists(filepath);
		}

		/// <summary>
		/// Create a new DB file.
		/// </summary>
		/// <param name="projectPath">Project folder.</param>
		/// <param name="projectID">ID of the project that this DB serves.</param>
		public static SqlCeStorageService CreateDatabase(string projectPath, Guid projectID, IProjectContext projectContext)
		{
			// The file must not exist yet, since createFileFromResource throws. The version is
			// stamped before the normal constructor runs, so its schema validation sees a current
			// database.
			createFileFromResource(projectPath);
			setDBVerison(projectPath);
			return new SqlCeStorageService(projectPath, projectID, projectContext);
		}


		private static void createFileFromResource(string projectPath)
		{
			string filepath = System.IO.Path.Combine(projectPath, DBFileName);
			// Refuses to overwrite, so an existing project database is never replaced by the empty
			// template.
			if (System.IO.File.Exists(filepath))
				throw new InvalidOperationException("Attempting to create project DB but file already exists");
			if (!System.IO.Directory.Exists(projectPath))
				System.IO.Directory.CreateDirectory(projectPath);

			// Copies the empty template database embedded in this assembly into the project
			// folder, 64 KB at a time.
			Stream inStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Translation.Storage.DocumentData.sdf");
			FileStream os = File.Create(filepath);

			byte[] buf = new byte[64 * 1024];
			int len;
			while ((len = inStream.Read(buf, 0, 64 * 1024)) > 0)
			{
				os.Write(buf, 0, len);
			}
			os.Close();
			inStream.Close();
		}

		private static void setDBVerison(string projectPath)
		{
			// Uses the bare constructor, which skips validation; the fresh template would
			// otherwise be checked before its version is set.
			SqlCeStorageService dbs = new SqlCeStorageService(projectPath);
			dbs.connectToDatabase();
			using (var dbsc = dbs.GetDBWriterScope())
			{
				SqlCeStorageServiceHelper.UpdateDBVersion(dbsc);
				dbsc.CommitDBTransaction();
			}
			dbs.closeConnection();
		}


		#region StorageService implementation


		#region construction, disposal, initialize

		private readonly string projectPath;
		private readonly Guid projectGUID;
		private readonly IProjectContext projectContext;

		private SqlCeStorageService(string projectPath)
		{
			this.projectPath = projectPath;
		}

		/// <summary>
		/// Constructs a Project DB wrapper object, and in the process it checks if the DB needs migration from an older known version.
		/// If migration is required, you need to instantiate the class with <c>migrateIfLegacyVersion = true</c>.
		/// </summary>
		/// <param name="projectPath">Path of project folder.</param>
		/// <param name="projectID">ID of the project.</param>
		/// <param name="projectContext">Reference to the project context we're loading these documents into</param>
		/// <param name="migrateIfLegacyVersion">If the database schema is older than the current version, shall we try to migrate?</param>
		public SqlCeStorageService(string projectPath, Guid projectID, IProjectContext projectContext, bool migrateIfLegacyVersion = false)
		{
			// From here to the end of the constructor the connection is opened first, so every
			// failure path below must close it again.
			this.isServerSide = false;
			this.projectPath = projectPath;
			this.projectGUID = projectID;
			this.projectContext = projectContext;
			this.connectToDatabase();
			try
			{
				using (var dbsc = this.GetDBWriterScope())
				{
					try
					{
						//if compatible with current version, nothing else to do
						SqlCeStorageServiceHelper.ValidateDBSchemaAndVersion(dbsc);
					}
					catch (DBMigrationRequiredException)
					{
						// Without migration permission, the migration exception propagates and the
						// outer catch closes the connection, so no exclusive lock is left on the
						// file.
						if (migrateIfLegacyVersion)
						{
							// On migration the project ID is rewritten before the schema update,
							// and both run in the same transaction.
							SqlCeStorageServiceHelper.ChangeProjectID(dbsc, projectID);
							SqlCeStorageServiceHelper.PerformDBSchemaUpdate(dbsc);
						}
						else
						{
							throw;
						}
					}

					// Reached only when validation passed or migration succeeded.
					dbsc.CommitDBTransaction();
				}
			}
			catch
			{
				this.closeConnection();
				throw;
			}
		}

		public void UpdateProjectID(Guid newProjectID)
		{
			using (var dbsc = this.GetDBWriterScope())
			{
				SqlCeStorageServiceHelper.ChangeProjectID(dbsc, newProjectID);
				dbsc.CommitDBTransaction();
			}
		}

		/// <summary>
		/// Get the reading interface for the DBMS.
		/// </summary>
		/// <param name="savePref">Optionally, you can provide SavePreferences here... currently SaveStatus "Committed" is supported.</param>
		/// <returns>The scope object that serves as the reading interface.</returns>
		protected override DBStorageScope GetDBReaderScope(SavePreferences savePref = null)
		{
			// When a scope is already active on this thread or context, a nested scope is returned
			// so the calls share one connection and transaction. Save preferences that differ from
			// the outer scope are rejected.
			if (DBStorageScope.Current == null)
				return new DBStorageScope(SqlCeClientFactory.Instance, this.getConnection(), this.isServerSide, false, savePref, projectContext);
			else
			{
				if (!SavePreferences.AreCompatible(savePref, DBStorageScope.Current.SavePreferences))
					throw new InvalidOperationException("Using nested DB scope, cannot use save preferences.");
				return DBStorageScope.Current.GetNested();
			}

		}

		/// <summary>
		/// Same as GetDBReaderScope, but the scope can be used to both read and write.
		/// </summary>
		/// <param name="savePref"></param>
		/// <returns></returns>
		protected override DBStorageScope GetDBWriterScope(SavePreferences savePref = null)
		{
			if (DBStorageScope.Current == null)
				return this.createDBWriterScope(savePref);
			else
			{
				if (!SavePreferences.AreCompatible(savePref, DBStorageScope.Current.SavePreferences))
					throw new InvalidOperationException("Using nested DB scope, cannot use save preferences.");
				return DBStorageScope.Current.GetNested();
			}
		}

		protected DBStorageScope createDBWriterScope(SavePreferences savePref = null)
		{
			return new DBStorageScope(SqlCeClientFactory.Instance, this.getConnection(), this.isServerSide, true, savePref, projectContext);
		}

		/// <summary>
		/// Top-level scope that the caller owns and must commit and dispose. It fails if any scope
		/// is already open, so it never silently nests.
		/// </summary>
		public DBStorageScope BeginLongScopeWithTransaction(SavePreferences savePref)
		{
			if (DBStorageScope.Current != null)
				throw new InvalidOperationException("Another transaction is still pending.");

			return this.createDBWriterScope(savePref);
		}

		#region DB connection

		protected SqlCeConnection dbConnection;

		/// <summary>
		/// Throws if no connection is open. It reopens a connection once if it is broken; if it is
		/// still closed after that, it fails.
		/// </summary>
		protected SqlCeConnection getConnection()
		{
			//if there is no active connection: error
			if (dbConnection == null)
				throw new InvalidOperationException("there is no open connection");

			//connection is broken: close & open
			if (dbConnection.State == System.Data.ConnectionState.Broken)
			{
				this.closeConnection();
				this.connectToDatabase();
			}
			//connection is still closed: error
			if (dbConnection.State == System.Data.ConnectionState.Closed)
				throw new Exception("Unable to restore the broken database connection");

			return dbConnection;
		}

		protected void connectToDatabase()
		{
			if (dbConnection != null)
				throw new InvalidOperationException("a previous connection is still open");

			// Exclusive mode lets only one connection open the file at a time, so a second service
			// on the same project fails to connect.
			string sdfPath = System.IO.Path.Combine(projectPath, DBFileName);
			string maxDBSize = "128";
			// Max Database Size is in MB: 128 by default, raised to 4091 when activation is not
			// initialized or auth code 105 equals 1.
			if (!ActivationHandler.IsInitialized || ActivationHandler.GetAuthCode(105) == 1)
				maxDBSize = "4091";

			string conStr = "Data Source = " + sdfPath + "; Max Database Size = " + maxDBSize + "; Mode = Exclusive";
			dbConnection = new SqlCeConnection(conStr);
			dbConnection.Open();
		}
		protected void closeConnection()
		{
			if (dbConnection != null) dbConnection.Close();
			dbConnection = null;
		}

		#endregion

		/// <summary>
		/// Idempotent; repeated calls do nothing after the first.
		/// </summary>
		public override void Dispose()
		{
			if (this.disposed)
				return;

			this.disposed = true;

			this.closeConnection();
		}
		#endregion




		#region Fields

		private bool disposed;
		#endregion

		#endregion

		#region public interface

		/// <summary>
		/// List all documents in the DB, and collect some basic info about them.
		/// (Since there are typically not many documents per project, let's fill in everything at once, don't bother with lazy loading.)
		/// </summary>
		/// <returns>A list of document infos.</returns>
		public List<DocumentInfo> ListDocuments()
		{
			return ListDocuments(null);
		}

		public List<DocumentInfo> ListDocuments(StorageDocListFilter filter)
		{
			using (var dbrsc = this.GetDBReaderScope())
				return StorageService.GetDocumentHeaders(dbrsc, filter, false, false, false).Select(x => x.DocumentInfo).ToList();
		}

		/// <summary>
		/// Load basic information for all the documents of the project.
		/// </summary>
		public List<DocumentBasicInfo> ListDocumentBasicProperties()
		{
			using (var dbrsc = this.GetDBReaderScope())
				return StorageService.ListDocumentBasicProperties(dbrsc, this.projectGUID);
		}





		#region DOC PROPS

		/// <summary>
		/// Save basic document properties (name etc):
		/// insert it into the DB if needed; update existing property if it already exists.
		/// <para> Extra infos: workflowInfo, tagDefinitions, externalPreviewInfo <b>are not saved</b> in this method. </para>
		/// </summary>
		/// <param name="docInfo">Basic properties of the doc</param>
		public void SaveDocumentProperties(DocumentInfo docInfo, SavePreferences savePref = null)
		{
			using (var dbsc = this.GetDBWriterScope(savePref))
			{
				// Only the header is written; extra infos are untouched.
				StorageService.UpdateDocumentHeader(dbsc, projectGUID, docInfo);
				dbsc.CommitDBTransaction();
			}
		}


		/// <summary>
		/// Save document properties and extra infos, don't save documents contents and TM data.
		/// </summary>
		/// <param name="docInfo">Basic properties of the doc</param>
		/// <param name="workflowInfo">Optional: saved with property key WorkflowInfo. Save not done if null.</param>
		/// <param name="tagDefinitions">Optional: saved with property key TagDefinitions. Save not done if null.</param>
		/// <param name="externalPreviewInfo">Optional: saved with property key <see cref="DbColumnName_ExternalPreviewInfo" />. Save not done if null.</param>
		/// <param name="lqaModel">Optional: saved with property key LQAModel. Save not done if null.</param>
		public void SaveDocumentPropertiesAndExtraInfos(DocumentInfo docInfo, ICompactSerializable workflowInfo, ICompactSerializable tagDefinitions, ICompactSerializable externalPreviewInfo, ICompactSerializable lqaModel)
		{
			using (var dbsc = this.GetDBWriterScope())
			{
				StorageService.UpdateDocumentHeader(dbsc, projectGUID, docInfo);

				// Each extra info is written only when non-null, so passing null keeps the stored
				// value.
				if (workflowInfo != null)
					StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, "WorkflowInfo", workflowInfo, true);

				if (tagDefinitions != null)
					StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, "TagDefinitions", tagDefinitions, true);

				if (externalPreviewInfo != null)
					StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, DbColumnName_ExternalPreviewInfo, externalPreviewInfo, true);

				if (lqaModel != null)
					StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, "LQAModel", lqaModel, true);

				dbsc.CommitDBTransaction();
			}
		}

		/// <summary>
		/// Loads basic properties for a document.
		/// (Not loading document contents, TM data or extra infos.)
		/// </summary>
		/// <param name="docGuid"></param>
		/// <returns></returns>
		public DocumentInfo LoadDocumentProperties(Guid docGuid)
		{
			using (var dbrsc = this.GetDBReaderScope())
				return StorageService.GetDocumentHeader(dbrsc, projectGUID, docGuid, false);
		}
		#endregion

		/// <summary>
		/// Load a document from the DB.
		/// </summary>
		/// <param name="docInfo">Metadata for the document.</param>
		/// <param name="viewsSourceDocuments">In case of a view: its source documents. StartRow, EndRow etc. properties MUST be set!</param>
		/// <returns></returns>
		public TranslationDocumentCore LoadDocument(DocumentInfo docInfo, ViewMemberDocumentContainer viewsSourceDocuments)
		{
			using (var dbrsc = this.GetDBReaderScope())
			{
				//load all required content versions for the doc
				RentaZo.Common.MinRequiredVersion minRequiredContentRentaZoVersion = getMinRequiredContentVersionOfDoc(dbrsc, docInfo, viewsSourceDocuments);
				// Throws when the stored content needs a newer RentaZo version than the running
				// one, before any rows are loaded.
				minRequiredContentRentaZoVersion.AssertIsMinimumRequirementMetBy(RentaZo.Common.MinRequiredVersionCurrentVersionHelper.CurrentRentaZoVersion, RentaZo.Common.MinRequiredVersion.CheckReason.LoadDocument);

				List<TranslationRowImpl> rows = StorageService.Load(dbrsc, docInfo, viewsSourceDocuments);
				var resultDoc = new TranslationDocumentCore(docInfo, rows, viewsSourceDocuments);

				// Freshly loaded statistics must not count as unsaved changes.
				docInfo.SegmentStatistics.ResetDirty();

				//Only a full document contains division infos.
				// A document in another document's view MUST not set/change these infos!
				if (this.projectContext != null)
					resultDoc.SetSlices(this.projectContext.GetDocumentDivisionInfos(docInfo.DocumentGuid), true);


				return resultDoc;
			}
		}

		/// <summary>
		/// For a view, the requirement is the highest of its member documents' requirements; for a
		/// plain document, it is the document's own.
		/// </summary>
		private RentaZo.Common.MinRequiredVersion getMinRequiredContentVersionOfDoc(DBStorageScope dbsc, DocumentInfo docInfo, ViewMemberDocumentContainer viewsSourceDocuments)
		{
			if (docInfo.IsView)
			{
				var result = RentaZo.Common.MinRequiredVersion.NotSpecified;
				
				foreach (DocumentInfo viewMemberDocInfo in viewsSourceDocuments.GetAllViewMemebers())
					result = result.IncreaseToAtLeast(ReadMinRequiredContentVersion(dbsc, viewMemberDocInfo));

				return result;
			}
			else
				return ReadMinRequiredContentVersion(dbsc, docInfo);
		}

		private static RentaZo.Common.MinRequiredVersion ReadMinRequiredContentVersion(DBStorageScope dbsc, DocumentInfo docInfo)
		{
			return MinRequiredContentVersion.LoadFromDatabase(StorageService.LoadExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, "MinRequiredContentVersion", true));
		}



		public TagDefinitionContainer LoadTagDefinition(DocumentInfo docInfo, ViewMemberDocumentContainer viewsSourceDocuments)
		{
			using (var dbrsc = this.GetDBReaderScope())
			{
				if (!docInfo.IsView)
				{
					return new TagDefinitionContainer(new TagDefinition(StorageService.LoadExtraDocumentHeaderInfo(dbrsc, docInfo.DBDocumentID, "TagDefinitions", false)));
				}
				else
				{
					var tagDefs = new Dictionary<Guid, TagDefinition>();
					foreach (DocumentInfo viewMemberDocInfo in viewsSourceDocuments.GetAllViewMemebers())
					{
						// Keyed by member document GUID; a GUID that appears twice among the
						// members would make Add throw.
						tagDefs.Add(viewMemberDocInfo.DocumentGuid, new TagDefinition(StorageService.LoadExtraDocumentHeaderInfo(dbrsc, viewMemberDocInfo.DBDocumentID, "TagDefinitions", false)));
					}
					return new TagDefinitionContainer(tagDefs);
				}
			}
		}

		public ExternalPreviewInfoContainer LoadExternalPreviewInfo(DocumentInfo docInfo, ViewMemberDocumentContainer viewsSourceDocuments)
		{
			using (var dbrsc = this.GetDBReaderScope())
			{
				if (!docInfo.IsView)
				{
					ByteBuffer bBuffer = StorageService.LoadExtraDocumentHeaderInfo(dbrsc, docInfo.DBDocumentID, DbColumnName_ExternalPreviewInfo, true);
					// A missing blob becomes an empty preview info rather than null.
					ExternalPreviewInfo epBuffer = (bBuffer == null) ? new ExternalPreviewInfo((IDictionary<string, string>)null, (IDictionary<int, string>)null) : new ExternalPreviewInfo(bBuffer);
					var result = new ExternalPreviewInfoContainer(epBuffer);
					return result;
				}
				else
				{
					var epInfos = new Dictionary<Guid, ExternalPreviewInfo>();
					foreach (DocumentInfo viewMemberDocInfo in viewsSourceDocuments.GetAllViewMemebers())
					{
						ByteBuffer bBuffer = StorageService.LoadExtraDocumentHeaderInfo(dbrsc, viewMemberDocInfo.DBDocumentID, DbColumnName_ExternalPreviewInfo, true);
						ExternalPreviewInfo epBuffer = (bBuffer == null) ? new ExternalPreviewInfo((IDictionary<string, string>)null, (IDictionary<int, string>)null) : new ExternalPreviewInfo(bBuffer);
						epInfos.Add(viewMemberDocInfo.DocumentGuid, epBuffer);
					}
					return new ExternalPreviewInfoContainer((IDictionary<Guid, ExternalPreviewInfo>)epInfos);
				}
			}
		}



		#region SAVE

		#region Save DOC

		/// <summary>
		/// Save all document-related things: document & all its extra infos
		/// </summary>
		/// <param name="document"></param>
		/// <param name="workflowInfo"></param>
		/// <param name="tagDefinitions"></param>
		/// <param name="externalPreviewInfo"></param>
		/// <param name="lqaModel"></param>
		public SaveResult SaveDocumentAndAllInfos(TranslationDocumentCore document, ICompactSerializable workflowInfo, ICompactSerializable tagDefinitions, ICompactSerializable externalPreviewInfo, ICompactSerializable lqaModel, SavePreferences savePref = null)
		{
			// Saves an analyzed size marked not available, which overwrites any stored size.
			return this.SaveDocumentAndAllInfos(document, workflowInfo, tagDefinitions, externalPreviewInfo, lqaModel, DocumentAnalyzedSize.CreateNotAvailable(),savePref);
		}


		public SaveResult SaveDocumentAndAllInfos(TranslationDocumentCore document, ICompactSerializable workflowInfo, ICompactSerializable tagDefinitions, ICompactSerializable externalPreviewInfo, ICompactSerializable lqaModel, DocumentAnalyzedSize analyzedSize, SavePreferences savePref = null)
		{
			SaveResult result = null;
			using (var dbsc = this.GetDBWriterScope(savePref))
			{
				// savePref is created here if needed so that SaveDocument writes through this same
				// scope instead of opening its own.
				if (savePref == null)
					savePref = new SavePreferences();

				savePref.PreferredWriteScope = dbsc;

				result = SaveDocument(document, savePref);

				// Extra infos and the commit are skipped when the document save invalidated the
				// transaction.
				if (dbsc.IsTransactionValid)
				{
					int docId = document.DocumentInfo.DBDocumentID;
					// Unlike SaveDocumentPropertiesAndExtraInfos, all five extra infos are written
					// here unconditionally, null values included.
					StorageService.SaveExtraDocumentHeaderInfo(dbsc, docId, "WorkflowInfo", workflowInfo, true);
					StorageService.SaveExtraDocumentHeaderInfo(dbsc, docId, "TagDefinitions", tagDefinitions, true);
					StorageService.SaveExtraDocumentHeaderInfo(dbsc, docId, DbColumnName_ExternalPreviewInfo, externalPreviewInfo, true);
					StorageService.SaveExtraDocumentHeaderInfo(dbsc, docId, "LQAModel", lqaModel, true);
					StorageService.SaveExtraDocumentHeaderInfo(dbsc, docId, DbColumnName_AnalyzedSize, DocumentAnalyzedSize.GetDataToSaveInDB(analyzedSize), true);

					dbsc.CommitDBTransaction();
				}
			}
			return result;
		}

		public SaveResult SaveDocumentAndWorkflowInfo(TranslationDocumentCore document, ICompactSerializable workflowInfo, SavePreferences savePref)
		{
			SaveResult result = null;
			using (var dbsc = this.GetDBWriterScope(savePref))
			{
				// savePref must not be null here; the method dereferences it without checking.
				savePref.PreferredWriteScope = dbsc;

				result = SaveDocument(document, savePref);
				if (dbsc.IsTransactionValid)
				{
					int docId = document.DocumentInfo.DBDocumentID;
					StorageService.SaveExtraDocumentHeaderInfo(dbsc, docId, "WorkflowInfo", workflowInfo, true);

					dbsc.CommitDBTransaction();
				}
			}
			return result;
		}


		/// <summary>
		/// Saves the document contents (i.e. TranslationRows and TM data associated with its segments).
		/// Does not save document properties (e.g. modified date, modified by), or other extra info!
		/// </summary>
		/// <param name="document"></param>
		public SaveResult SaveDocument(TranslationDocumentCore document, SavePreferences savePref = null)
		{
			int startIdx = 0;
			int endIdx = document.Length - 1;
			// Views never do a full save; only dirty-row ranges of a view are written.
			if (document.IsView)
				document.FullSaveNeeded = false;

			//0. Empty doc: just save properties
			if (document.Rows.Count == 0)
			{
				if (document.DocumentInfo.Dirty || document.FullSaveNeeded)
					this.SaveDocumentProperties(document.DocumentInfo, savePref);
				// A return value of (-1, -1) means no rows were written.
				return new SaveResult(-1, -1);
			}

			//1. Full save? Skip dirty check because if it IS fully dirty, we want the old-skool dirty check...
			if (!document.FullSaveNeeded)
			{
				//Find first dirty row...
				while (startIdx < endIdx && !document.Rows[startIdx].Decoration.Dirty)
					startIdx++;

				//Find last dirty row...
				while (document.Rows[endIdx].Decoration.Dirty == false && endIdx > startIdx)
					endIdx--;

				//No dirty rows?
				if (!document.Rows[startIdx].Decoration.Dirty)
				{
					//Save document properties if dirty
					if (document.DocumentInfo.Dirty)
						this.SaveDocumentProperties(document.DocumentInfo, savePref);
					if (document.IsSliced)
						//same goes for slices, but only if it's really dirty and exists
						if ((document.SlicesOfDocument?.Dirty ?? false) && this.projectContext != null)
							this.projectContext.SaveChangedDivisionInfos(document.DocumentGuid, savePref);

					return new SaveResult(-1, -1);
				}
			}


			// A write scope supplied through savePref is reused and not committed here; the caller
			// that owns it commits and disposes it.
			DBStorageScope dbsc = null;
			bool scopeCreatedHere = false;
			if (savePref != null && savePref.PreferredWriteScope != null)
				dbsc = savePref.PreferredWriteScope;
			else
			{
				if (savePref == null)
					savePref = new SavePreferences();
				dbsc = this.GetDBWriterScope(savePref);
				scopeCreatedHere = true;
				savePref.PreferredWriteScope = dbsc;
			}

			dbsc.firstRowToSave = startIdx;
			// On a full save, the range is the whole document, from 0 to Length - 1.
			dbsc.saveRangeLength = endIdx - startIdx + 1;

			SaveResult saveRes = StorageService.Save(dbsc, projectGUID, document);

			//save affected slice infos, if something changed
			if (this.projectContext != null)
				foreach (var guid in saveRes.DocumentsAffectedBySave)
					this.projectContext.SaveChangedDivisionInfos(guid, savePref);

			// Marks the affected documents as having pending changes, in the same transaction as
			// the row save.
			if (saveRes.HasChangesForServerSync)
			{
				setLocalCopyPendingFlag(document, saveRes, dbsc);
			}

			if (scopeCreatedHere)
			{
				if (dbsc.IsTransactionValid)
					dbsc.CommitDBTransaction();
				dbsc.Dispose();
			}
			return saveRes;
		}


		/// <summary>
		/// Save modifications on part of a document: used after split / join.
		/// </summary>
		/// <param name="document"></param>
		/// <param name="srcRangeStartIdx">start of the document range to save</param>
		/// <param name="srcRangeLength">length of the document range to save</param>
		/// <param name="trgOverwriteRangeLength">DB delete length: segments starting from SrcRangeStartIdx with this length will be DELETED in the database. 
		///  This range will be replaced with the contents of the document range [SrcRangeStartIdx, SrcRangeStartIdx + TrgOverwriteRangeLength)</param>
		/// <returns></returns>
		public SaveResult SaveDocumentRowsAtSplitJoin(TranslationDocumentCore document, int srcRangeStartIdx, int srcRangeLength,
			int trgOverwriteRangeLength, SavePreferences savePref = null)
		{

			// Legacy TMX documents cannot be updated by range, so they always take the full-save
			// path.
			if (document.DocumentInfo.StaticInfo.DocumentType == RentaZo.CoreStructures.DocumentTypes.SourceOnlyImport)
				document.FullSaveNeeded = true;

			if (document.FullSaveNeeded)
				return this.SaveDocument(document);

			if (savePref == null)
				savePref = new SavePreferences();

			SaveResult saveRes;
			var docId = document.DocumentInfo.DBDocumentID;
			var trgRangeStartIdx = srcRangeStartIdx;
			//if this is a view, save into the member document of the row
			if (document.IsView)
			{
				DocumentInfo docInfo = document.GetDocumentInfoForRow(srcRangeStartIdx);
				docId = docInfo.DBDocumentID;
				// For a view, the range start is translated to the row index inside the member
				// document that owns the first row.
				trgRangeStartIdx = document.ViewInfo.RowSourceInfos[srcRangeStartIdx].RowIndex;

				//legacy TMX member: replace the rows in the member document and save it in full
				if (docInfo.StaticInfo.DocumentType == RentaZo.CoreStructures.DocumentTypes.SourceOnlyImport)
				{
					// A legacy TMX member is reloaded, has its range replaced in memory, and is
					// saved in full. It does this outside the write scope used below.
					TranslationDocumentCore subDoc = LoadDocument(docInfo, null);
					var rowsToReplace = new TranslationRowImpl[srcRangeLength];
					for (int i = 0; i < srcRangeLength; i++)
						rowsToReplace[i] = document[srcRangeStartIdx + i] as TranslationRowImpl;

					subDoc.ReplaceRowRange(trgRangeStartIdx, trgOverwriteRangeLength, rowsToReplace);
					subDoc.FullSaveNeeded = true;
					saveRes = this.SaveDocument(subDoc);

					return saveRes;
				}
			}

			//Invalidate changed rows (in: UpdateRowContents, see: RebuildUpdatedRows) & save all rows in range
			using (var dbsc = this.GetDBWriterScope(savePref))
			{
				savePref.PreferredWriteScope = dbsc;
				saveRes = StorageService.SaveRows(dbsc, projectGUID, document, srcRangeStartIdx, srcRangeLength, docId, trgRangeStartIdx, trgOverwriteRangeLength);
				if (saveRes.HasChangesForServerSync)
				{
					setLocalCopyPendingFlag(document, saveRes, dbsc);
				}

				//save affected slice infos, if something changed
				if (this.projectContext != null)
					foreach (var guid in saveRes.DocumentsAffectedBySave)
						this.projectContext.SaveChangedDivisionInfos(guid, savePref);


				//save affected documents status props
				if (dbsc.IsTransactionValid)
					dbsc.CommitDBTransaction();
			}

			return saveRes;
		}


		/// <summary>
		/// Sets the pending-changes flag on the document, or on every affected member of a view,
		/// and writes the header only if the flag change made it dirty.
		/// </summary>
		private void setLocalCopyPendingFlag(TranslationDocumentCore document, SaveResult sr, DBStorageScope dbsc)
		{
			if (!document.IsView)
			{
				//set 'Local copy has pending changes' flag if it's not set yet
				document.DocumentInfo.DynamicInfo.LocalCopyHasPendingChanges = true;
				if (document.DocumentInfo.Dirty)
					StorageService.UpdateDocumentHeader(dbsc, projectGUID, document.DocumentInfo);
				//now let's save on in the caller method...
			}
			else
			{
				//save each affected doc 
				foreach (Guid guid in sr.DocumentsAffectedBySave)
				{
					// Every affected GUID must be a member of this view, because the lookup result
					// is used without a null check.
					DocumentInfo docInfo = document.MemberDocumentInfos.GetDocumentInfoByGuid(guid);
					docInfo.DynamicInfo.LocalCopyHasPendingChanges = true;
					if (docInfo.Dirty)
						StorageService.UpdateDocumentHeader(dbsc, projectGUID, docInfo);
				}
			}
		}

		#endregion

		#region Save GLOBALS

		/// <summary>
		/// Tries to retrieve the Repetition for a given document. If unsuccessful, returns null.
		/// </summary>
		/// <param name="documentGuid"></param>
		/// <returns>The repetition data blob that can be loaded with TmRepetition.LoadRepetition()</returns>
		public ByteBuffer LoadRepetitionForDocument(Guid documentGuid)
		{
			using (var dbrsc = this.GetDBReaderScope())
				return SqlCeStorageServiceHelper.LoadRepetitionForDocument(dbrsc, projectGUID, documentGuid);
		}

		public void SaveRepetitions(IEnumerable<string> updatedLanguages, IEnumerable<IRepetitionDataSource> repData)
		{
			using (var dbsc = this.GetDBWriterScope())
			{
				SqlCeStorageServiceHelper.SaveRepetitions(dbsc, projectGUID, updatedLanguages, repData);
				dbsc.CommitDBTransaction();
			}
		}

		#endregion

		#region Save & Load DOCUMENT EXTRA INFOS

		#region WORKFLOW

		/// <summary>
		///  Saves the workflowInfo into the document header's WorkflowInfo column.
		/// </summary>
		/// <param name="docInfo"></param>
		/// <param name="workflowInfo"></param>
		public void SaveDocumentWorkflowInfo(DocumentInfo docInfo, ICompactSerializable workflowInfo, SavePreferences savePref = null)
		{
			DBStorageScope dbsc = null;
			bool scopeCreatedHere = false;
			// Same scope-ownership rule as SaveDocument: a scope passed in through savePref is
			// left for the caller to commit.
			if (savePref != null && savePref.PreferredWriteScope != null)
				dbsc = savePref.PreferredWriteScope;
			else
			{
				dbsc = this.GetDBWriterScope(savePref);
				scopeCreatedHere = true;
			}


			StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, "WorkflowInfo", workflowInfo, true);
			if (scopeCreatedHere)
			{
				if (dbsc.IsTransactionValid)
					dbsc.CommitDBTransaction();
				dbsc.Dispose();
			}

		}

		/// <summary>
		/// Load workflow info from WorkflowInfo column of the document headers (called by JobStorage).
		/// </summary>
		/// <param name="docInfo"></param>
		/// <returns>WorkflowInfo blob; null if it was not found for the document</returns>
		public ByteBuffer LoadDocumentWorkflowInfo(DocumentInfo docInfo)
		{
			using (var dbrsc = this.GetDBReaderScope())
				return StorageService.LoadExtraDocumentHeaderInfo(dbrsc, docInfo.DBDocumentID, "WorkflowInfo", false);
		}

		#endregion

		#region LQA model

		public LQAModel LoadDocumentLQAModel(DocumentInfo docInfo, ViewMemberDocumentContainer viewsSourceDocuments)
		{
			using (var dbrsc = this.GetDBReaderScope())
			{
				//older docs don't have one, get default model
				int docGuidToLoadModelFrom = docInfo.DBDocumentID;
				if (docInfo.IsView)
				{
					// A view with no members has no model, and null is returned. Otherwise the
					// first member's model is used for the whole view.
					if (viewsSourceDocuments.GetNumberOfMemers() == 0)
						return null;
					docGuidToLoadModelFrom = viewsSourceDocuments[0].DBDocumentID;
				}

				ByteBuffer lqaModelBBuffer = StorageService.LoadExtraDocumentHeaderInfo(dbrsc, docGuidToLoadModelFrom, "LQAModel", true);
				// Documents without a stored model get the default empty model.
				LQAModel lqaModel = RentaZo.CoreStructures.LQAModel.GetDefaultEmptyModel();
				if (lqaModelBBuffer != null)
					lqaModel = new LQAModel(lqaModelBBuffer);

				return lqaModel;
			}
		}

		public void SaveDocumentLQAModel(DocumentInfo docInfo, ICompactSerializable lqaModel)
		{
			using (var dbsc = this.GetDBWriterScope())
			{
				StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, "LQAModel", lqaModel, true);
				dbsc.CommitDBTransaction();
			}
		}

		#endregion

		/// <summary>
		/// Remove a documents from the DB by DocumentInfo.DBDocumentID
		/// </summary>
		/// <param name="docInfo">document whose DB ID is used</param>
		public void DeleteDocument(DocumentInfo docInfo)
		{
			using (var dbsc = this.GetDBWriterScope())
			{
				// Deletes by DB ID, so DBDocumentID must be set on docInfo.
				StorageService.DeleteDocument(dbsc, docInfo.DBDocumentID, docInfo.DocumentGuid);
				dbsc.CommitDBTransaction();
			}
		}

		public void SaveDocumentTagDefinitions(DocumentInfo docInfo, ICompactSerializable tagDefinitions)
		{
			using (var dbsc = this.GetDBWriterScope())
			{
				StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, "TagDefinitions", tagDefinitions, true);
				dbsc.CommitDBTransaction();
			}
		}

		public void SaveDocumentAnalyzedSize(DocumentInfo docInfo)
		{
			using (var dbsc = this.GetDBWriterScope())
			{
				StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, DbColumnName_AnalyzedSize, DocumentAnalyzedSize.GetDataToSaveInDB(docInfo.AnalyzedSize), true);
				dbsc.CommitDBTransaction();
			}
		}

		public void SaveDocumentExternalPreviewInfo(DocumentInfo docInfo, ICompactSerializable externalPreviewInfo)
		{
			using (var dbsc = this.GetDBWriterScope())
			{
				StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, DbColumnName_ExternalPreviewInfo, externalPreviewInfo, true);
				dbsc.CommitDBTransaction();
			}
		}

		#endregion



		#endregion SAVE
		#endregion public interface
	}
}
