using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using Bridarix.Utils.Serialization;
using System.Data.SqlServerCe;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Common.Activation;
using DocumentType = RentaZo.CoreStructures.DocumentTypes;

namespace RentaZo.Translation.Storage
{
	/// <summary>
	/// Class that handles the document data in a project. The project is itself
	/// represented by a folder. This folder contains exactly one
	/// SQL Server Compact database (one .sdf file), and the document data
	/// of the project is stored in this database.
	/// </summary>
	public class SqlCeStorageService : StorageServiceBase, ISqlCeStorageService
	{
		private const string DbColumnName_ExternalPreviewInfo = "ExternalPreviewInfo";
		/// <summary>
		/// The name of the project's data file.
		/// </summary>
		public const string DBFileName = "DocumentData.sdf";

		/// <summary>
		/// Creates a new project db in the specified folder.
		/// </summary>
		/// <param name="projectPath"></param>
		/// <param name="projectID"></param>
		/// <param name="projectContext"></param>
		/// <returns></returns>
		public static SqlCeStorageService CreateDatabase(string projectPath, Guid projectID, IProjectContext projectContext)
		{
			// The template file is copied first. The version is then written through a temporary
			// service, which uses the private constructor that skips validation, before the real
			// service opens and validates the file.
			createFileFromResource(projectPath);

			// we need to open it to put the version number into the Settings table.
			setDBVerison(projectPath);

			SqlCeStorageService retVal = new SqlCeStorageService(projectPath, projectID, projectContext);
			return retVal;
		}

		public static bool DatabaseExists(string projectPath)
		{
			string dbPath = Path.Combine(projectPath, DBFileName);
			return File.Exists(dbPath);
		}

		private static void createFileFromResource(string projectPath)
		{
			string dbPath = Path.Combine(projectPath, DBFileName);
			// An existing project file is never overwritten.
			if (File.Exists(dbPath))
			{
				throw new InvalidOperationException("Attempting to create project DB but file already exists");
			}

			if (!Directory.Exists(projectPath))
			{
				Directory.CreateDirectory(projectPath);
			}

			const string dataFileResourceName = "RentaZo.Translation.Storage." + DBFileName;
			Assembly asm2 = Assembly.GetExecutingAssembly();
			Stream resStream = asm2.GetManifestResourceStream(dataFileResourceName);
			FileStream myStream = File.Create(dbPath);

			// The embedded template is copied in 64 KB chunks.
			byte[] buffer = new byte[0x10000];
			int readCount;
			while ((readCount = resStream.Read(buffer, 0, 0x10000)) > 0)
			{
				myStream.Write(buffer, 0, readCount);
			}

			myStream.Close();
			resStream.Close();
		}

		/// <summary>
		/// Updates the DB version number in an existing but empty project DB.
		/// </summary>
		/// <param name="projectPath"></param>
		private static void setDBVerison(string projectPath)
		{
			// This instance has no project ID or context, and it is closed again before the real
			// service is created.
			SqlCeStorageService tempStorageService = new SqlCeStorageService(projectPath);
			tempStorageService.connectToDatabase();

			using(DBStorageScope writerScope = tempStorageService.GetDBWriterScope())
			{
				SqlCeStorageServiceHelper.UpdateDBVersion(writerScope);
				writerScope.CommitDBTransaction();
			}
			tempStorageService.closeConnection();
		}

		private readonly string projectPath;
		private readonly Guid projectGUID;
		private readonly IProjectContext projectContext;
		private SqlCeConnection dbConnection;
		private bool disposed;

		private SqlCeStorageService(string projectPath)
		{
			this.projectPath = projectPath;
		}

		/// <summary>
		/// Opens the project database and validates its schema and version.
		/// </summary>
		/// <param name="projectPath"></param>
		/// <param name="projectID"></param>
		/// <param name="projectContext"></param>
		/// <param name="migrateIfLegacyVersion">If true and the project database requires migration then it will be automatically migrated.</param>
		public SqlCeStorageService(string projectPath, Guid projectID, IProjectContext projectContext, bool migrateIfLegacyVersion = false)
		{
			isServerSide = false;

			this.projectPath = projectPath;
			projectGUID = projectID;
			this.projectContext = projectContext;

			connectToDatabase();

			// If validation or migration fails, the connection is closed before the exception is
			// rethrown, so a failed constructor does not leave the file locked.
			try
			{
				using (var dbsc = GetDBWriterScope())
				{
					try
					{
						SqlCeStorageServiceHelper.ValidateDBSchemaAndVersion(dbsc);
					}
					catch (DBMigrationRequiredException)
					{
						// Migration first writes the given project ID and then updates the schema,
						// both in the same transaction as the validation.
						if (migrateIfLegacyVersion)
						{
							SqlCeStorageServiceHelper.ChangeProjectID(dbsc, projectID);
							SqlCeStorageServiceHelper.PerformDBSchemaUpdate(dbsc);
						}
						else
						{
							throw;
						}
					}
					dbsc.CommitDBTransaction();
				}
			}
			catch
			{
				closeConnection();
				throw;
			}
		}

		public void UpdateProjectID(Guid newProjectID)
		{
			using (var dbsc = GetDBWriterScope())
			{
				SqlCeStorageServiceHelper.ChangeProjectID(dbsc, newProjectID);
				dbsc.CommitDBTransaction();
			}
		}

		/// <summary>
		/// Provides a DB reader scope administered by this storage service.
		/// Will be used to encapsulate every action that does not require a DB write.
		/// </summary>
		/// <returns></returns>
		protected override DBStorageScope GetDBReaderScope(SavePreferences savePref = null)
		{
			DBStorageScope retVal;
			// A new reader scope is opened only at the outermost level. Inside an existing scope,
			// the nested scope shares its connection and transaction, so the save preferences must
			// be compatible.
			if (DBStorageScope.Current == null)
			{
				retVal = new DBStorageScope(SqlCeClientFactory.Instance, getConnection(), isServerSide, false, savePref, projectContext, CommitSqlCeTransaction);
			}
			else
			{
				if (!SavePreferences.AreCompatible(savePref,DBStorageScope.Current.SavePreferences))
				{
					throw new InvalidOperationException("Using nested DB scope, cannot use save preferences.");
				}
				retVal = DBStorageScope.Current.GetNested();
			}
			return retVal;
		}

		/// <summary>
		/// Provides a DB writer scope administered by this storage service.
		/// Will be used to encapsulate every action that requires a DB write.
		/// </summary>
		/// <returns></returns>
		protected override DBStorageScope GetDBWriterScope(SavePreferences savePref = null)
		{
			DBStorageScope retVal;
			// Writers nest the same way as readers. Only the outermost call creates a new
			// transaction.
			if (DBStorageScope.Current == null)
			{
				retVal = createDBWriterScope(savePref);
			}
			else
			{
				if (!SavePreferences.AreCompatible(savePref, DBStorageScope.Current.SavePreferences))
				{
					throw new InvalidOperationException("Using nested DB scope, cannot use save preferences.");
				}
				retVal = DBStorageScope.Current.GetNested();
			}

			return retVal;
		}

		/// <summary>
		/// Creates a new DB writer scope administered by this storage service.
		/// </summary>
		/// <returns></returns>
		protected DBStorageScope createDBWriterScope(SavePreferences savePref = null)
		{
			DBStorageScope retVal = new DBStorageScope(SqlCeClientFactory.Instance, getConnection(), isServerSide, true, savePref, projectContext, CommitSqlCeTransaction);
			return retVal;
		}

		/// <summary>
		/// Begins a long-running DB writer scope with its own transaction.
		/// Throws if another transaction is still pending.
		/// </summary>
		/// <returns></returns>
		public DBStorageScope BeginLongScopeWithTransaction(SavePreferences savePref)
		{
			// A long scope must be the outermost one. It is never nested into a pending scope, so
			// it always owns its own transaction.
			if (DBStorageScope.Current != null)
			{
				throw new InvalidOperationException("Another transaction is still pending.");
			}
			DBStorageScope retVal = createDBWriterScope(savePref);
			return retVal;
		}

		/// <summary>
		/// Gets an open connection to the project database.
		/// </summary>
		/// <returns></returns>
		protected SqlCeConnection getConnection()
		{
			if (dbConnection == null)
			{
				throw new InvalidOperationException("there is no open connection");
			}
			// A broken connection is reopened once. Closed after that means the reopen failed.
			if (dbConnection.State == ConnectionState.Broken)
			{
				// A broken connection is closed and opened again.
				this.closeConnection();
				connectToDatabase();
			}
			if (dbConnection.State == ConnectionState.Closed)
			{
				throw new Exception("Unable to restore the broken database connection");
			}
			return dbConnection;
		}

		/// <summary>
		/// Opens and configures connection to the dabase.
		/// </summary>
		protected void connectToDatabase()
		{
			// Only one connection is held per service. A second call without closing first throws.
			if (dbConnection != null)
			{
				throw new InvalidOperationException("a previous connection is still open");
			}

			string dbPath = Path.Combine(projectPath, DBFileName);
			// The database size limit is in MB. It is 128 by default and rises to 4091 when
			// activation has not been initialised or the per-database memory auth code equals 1.
			string maxDBSize = "128";
			// if the activation is not done or the memory size auth code is enabled then we should increase DB Size
			if(!ActivationHandler.IsInitialized || ActivationHandler.GetAuthCode(AuthorizationId.ENGINE_MEMORY_SIZE_PER_DATABASE_IN_MB) == 1)
			{
				maxDBSize = "4091";
			}
			// Exclusive mode keeps any other process from opening the project file while this
			// connection is open.
			string connString = "Data Source = " + dbPath + "; Max Database Size = " + maxDBSize + "; Mode = Exclusive";

			dbConnection = new SqlCeConnection(connString);

			dbConnection.Open();
		}

		/// <summary>
		/// Closes the database connection.
		/// </summary>
		protected void closeConnection()
		{
			if(dbConnection != null)
			{
				dbConnection.Close();
				dbConnection = null;
			}

		}

		/// <summary>
		/// IDisposable interface.
		/// </summary>
		public override void Dispose()
		{
			// A second Dispose call does nothing.
			if (disposed) return;

			disposed = true;
			closeConnection();
		}

		/// <summary>
		/// Gets the list of rows in the Documents table.
		/// </summary>
		/// <returns></returns>
		public List<DocumentInfo> ListDocuments()
		{
			return ListDocuments(null);
		}

		/// <summary>
		/// Gets the list of rows in the Documents table with the optional filter.
		/// </summary>
		/// <param name="filter"></param>
		/// <returns></returns>
		public List<DocumentInfo> ListDocuments(StorageDocListFilter filter)
		{
			List<DocumentInfo> retVal;

			using (DBStorageScope dbsc = GetDBReaderScope())
			{
				retVal = StorageService.GetDocumentHeaders(dbsc, filter, false, false, false).Select(x => x.DocumentInfo).ToList();
			}

			return retVal;
		}

		/// <summary>
		/// Gets the list of rows in the Documents table of all values needed for doc list without deserialization of Document.HtmlTemplate.
		/// </summary>
		public List<DocumentBasicInfo> ListDocumentBasicProperties()
		{
			List<DocumentBasicInfo> basicProperties;
			using (DBStorageScope dbsc = GetDBReaderScope())
			{
				basicProperties = StorageService.ListDocumentBasicProperties(dbsc, projectGUID);
			}
			return basicProperties;
		}

		/// <summary>
		/// Saves the properties of a document to the storage area.
		/// </summary>
		/// <param name="docInfo"></param>
		public void SaveDocumentProperties(DocumentInfo docInfo, SavePreferences savePref = null)
		{
			using (DBStorageScope dbsc = GetDBWriterScope(savePref))
			{
				StorageService.UpdateDocumentHeader(dbsc, projectGUID, docInfo);
				dbsc.CommitDBTransaction();
			}
		}

		/// <summary>
		/// Saves the properties, workflow data and tag definitions of a document to the storage area.
		/// </summary>
		/// <param name="docInfo"></param>
		/// <param name="workflowInfo">
		/// ICompactSerializable implementation that stores the workflow-relevant
		/// data of a document. It can be null, then the workflowInfo will not be saved.
		/// </param>
		public void SaveDocumentPropertiesAndExtraInfos(DocumentInfo docInfo, ICompactSerializable workflowInfo, ICompactSerializable tagDefinitions, ICompactSerializable externalPreviewInfo, ICompactSerializable lqaModel)
		{
			using (DBStorageScope dbsc = GetDBWriterScope())
			{
				StorageService.UpdateDocumentHeader(dbsc, projectGUID, docInfo);
				if(workflowInfo != null)
				{
					StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, "WorkflowInfo", workflowInfo, true);
				}
				if (tagDefinitions != null)
				{
					StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, "TagDefinitions", tagDefinitions, true);
				}
				if (externalPreviewInfo != null)
				{
					StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, DbColumnName_ExternalPreviewInfo, externalPreviewInfo, true);
				}
				if (lqaModel != null)
				{
					StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, "LQAModel", lqaModel, true);
				}
				dbsc.CommitDBTransaction();
			}
		}

		/// <summary>
		/// Loads the properties of a document from storage, identified by its GUID.
		/// </summary>
		/// <param name="docGuid"></param>
		/// <returns></returns>
		public DocumentInfo LoadDocumentProperties(Guid docGuid)
		{
			DocumentInfo retVal;
			using (DBStorageScope dbsc = GetDBReaderScope())
			{
				retVal = StorageService.GetDocumentHeader(dbsc, projectGUID, docGuid, false);
			}
			return retVal;
		}

		/// <summary>
		/// Loads the document described by the given document info.
		/// </summary>
		/// <param name="docInfo"></param>
		/// <param name="viewsSourceDocuments"></param>
		/// <returns></returns>
		public TranslationDocumentCore LoadDocument(DocumentInfo docInfo, ViewMemberDocumentContainer viewsSourceDocuments)
		{
			TranslationDocumentCore retVal;
			using (DBStorageScope dbsc = GetDBReaderScope())
			{
				MinRequiredVersion minRequiredContentVersion = getMinRequiredContentVersionOfDoc(dbsc, docInfo, viewsSourceDocuments);
				minRequiredContentVersion.AssertIsMinimumRequirementMetBy(
					MinRequiredVersionCurrentVersionHelper.CurrentRentaZoVersion,
					MinRequiredVersion.CheckReason.LoadDocument
				);
				List<TranslationRowImpl> rows = StorageService.Load(dbsc, docInfo, viewsSourceDocuments);
				retVal = new TranslationDocumentCore(docInfo, rows, viewsSourceDocuments);
				// Once the rows are loaded, the statistics match the database, so they start out
				// clean.
				docInfo.SegmentStatistics.ResetDirty();
				if (projectContext != null)
				{
					retVal.SetSlices(projectContext.GetDocumentDivisionInfos(docInfo.DocumentGuid), true);
				}
			}
			return retVal;
		}

		private MinRequiredVersion getMinRequiredContentVersionOfDoc(DBStorageScope dbsc, DocumentInfo docInfo, ViewMemberDocumentContainer viewsSourceDocuments)
		{
			if (!docInfo.IsView)
			{
				return ReadMinRequiredContentVersion(dbsc, docInfo);
			}

			// A view needs the highest minimum content version among all of its member documents.
			MinRequiredVersion minVersionForView = MinRequiredVersion.NotSpecified;
			foreach (DocumentInfo viewsSourceDocInfo in viewsSourceDocuments.GetAllViewMemebers())
			{
				minVersionForView = minVersionForView.IncreaseToAtLeast(ReadMinRequiredContentVersion(dbsc, viewsSourceDocInfo));
			}
			return minVersionForView;
		}

		private static MinRequiredVersion ReadMinRequiredContentVersion(DBStorageScope dbsc, DocumentInfo docInfo)
		{
			return MinRequiredContentVersion.LoadFromDatabase(
				StorageService.LoadExtraDocumentHeaderInfo(
					dbsc,
					docInfo.DBDocumentID,
					"MinRequiredContentVersion",
					true
				)
			);
		}

		public TagDefinitionContainer LoadTagDefinition(DocumentInfo docInfo, ViewMemberDocumentContainer viewsSourceDocuments)
		{
			// A view gets one tag definition per member document, keyed by document GUID. A
			// duplicate member GUID would make Dictionary.Add throw.
			TagDefinitionContainer retVal;
			using (DBStorageScope dbsc = GetDBReaderScope())
			{
				if(!docInfo.IsView)
				{
					retVal = 
						new TagDefinitionContainer(
							new TagDefinition(
								StorageService.LoadExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, "TagDefinitions", false)
							)
						);
				}
				else
				{
					var tagDefPerDocument = new Dictionary<Guid, TagDefinition>();
					foreach (var viewMember in viewsSourceDocuments.GetAllViewMemebers())
					{
						tagDefPerDocument.Add(
							viewMember.DocumentGuid,
							new TagDefinition(
								StorageService.LoadExtraDocumentHeaderInfo(dbsc, viewMember.DBDocumentID, "TagDefinitions", false)
							)
						);
					}
					retVal = new TagDefinitionContainer(tagDefPerDocument);
				}
			}
			return retVal;
		}

		public ExternalPreviewInfoContainer LoadExternalPreviewInfo(DocumentInfo docInfo, ViewMemberDocumentContainer viewsSourceDocuments)
		{
			ExternalPreviewInfoContainer retVal;
			using (DBStorageScope dbsc = GetDBReaderScope())
			{
				if (!docInfo.IsView)
				{
					ByteBuffer extPreviewInfo = StorageService.LoadExtraDocumentHeaderInfo(
						dbsc, docInfo.DBDocumentID, DbColumnName_ExternalPreviewInfo, true
					);
					// When no preview data is stored, an empty ExternalPreviewInfo is used instead
					// of null.
					ExternalPreviewInfo previewInfo = extPreviewInfo == null
						? new ExternalPreviewInfo(null, null)
						: new ExternalPreviewInfo(extPreviewInfo);
					retVal = new ExternalPreviewInfoContainer(previewInfo);
				}
				else
				{
					var previewInfoPerDocument = new Dictionary<Guid, ExternalPreviewInfo>();
					foreach (var viewMember in viewsSourceDocuments.GetAllViewMemebers())
					{
						ByteBuffer extPreviewInfo = StorageService.LoadExtraDocumentHeaderInfo(
							dbsc, viewMember.DBDocumentID, DbColumnName_ExternalPreviewInfo, true
						);
						ExternalPreviewInfo previewInfo = extPreviewInfo == null
							? new ExternalPreviewInfo(null, null)
							: new ExternalPreviewInfo(extPreviewInfo);
						previewInfoPerDocument.Add(viewMember.DocumentGuid, previewInfo);
					}
					retVal = new ExternalPreviewInfoContainer(previewInfoPerDocument);
				}
			}
			return retVal;
		}

		/// <summary>
		/// Saves a document, all its related information, including slice information, to storage.
		/// </summary>
		/// <param name="document">
		/// The document itself.
		/// </param>
		/// <param name="workflowInfo">
		/// ICompactSerializable implementation that stores the workflow-relevant
		/// data of a document.
		/// </param>
		/// <returns></returns>
		public SaveResult SaveDocumentAndAllInfos(TranslationDocumentCore document, ICompactSerializable workflowInfo, ICompactSerializable tagDefinitions, ICompactSerializable externalPreviewInfo, ICompactSerializable lqaModel, SavePreferences savePref = null)
		{
			return SaveDocumentAndAllInfos(document, workflowInfo, tagDefinitions, externalPreviewInfo, lqaModel, DocumentAnalyzedSize.CreateNotAvailable(), savePref);
		}

		/// <summary>
		/// Saves a document, all its related information, including slice information, to storage.
		/// </summary>
		/// <param name="document">
		/// The document itself.
		/// </param>
		/// <param name="workflowInfo">
		/// ICompactSerializable implementation that stores the workflow-relevant
		/// data of a document.
		/// </param>
		/// <returns></returns>
		public SaveResult SaveDocumentAndAllInfos(TranslationDocumentCore document, ICompactSerializable workflowInfo, ICompactSerializable tagDefinitions, ICompactSerializable externalPreviewInfo, ICompactSerializable lqaModel, DocumentAnalyzedSize analyzedSize, SavePreferences savePref = null)
		{
			SaveResult retVal = null;
			using (DBStorageScope dbWriterScope = GetDBWriterScope(savePref))
			{
				if (savePref == null)
				{
					savePref = new SavePreferences();
				}
				// Passing the outer scope through savePref makes SaveDocument reuse it rather than
				// commit on its own, so rows and extra header info are committed together in one
				// transaction.
				savePref.PreferredWriteScope = dbWriterScope;
				retVal = SaveDocument(document, savePref);
				// Extra infos are written only while the transaction is still valid. Otherwise the
				// scope is disposed uncommitted, and the row save is not committed here either.
				if (dbWriterScope.IsTransactionValid)
				{
					// Doc header params
					int dbDocumentID = document.DocumentInfo.DBDocumentID;
					StorageService.SaveExtraDocumentHeaderInfo(dbWriterScope, dbDocumentID, "WorkflowInfo", workflowInfo, true);
					StorageService.SaveExtraDocumentHeaderInfo(dbWriterScope, dbDocumentID, "TagDefinitions", tagDefinitions, true);
					StorageService.SaveExtraDocumentHeaderInfo(dbWriterScope, dbDocumentID, DbColumnName_ExternalPreviewInfo, externalPreviewInfo, true);
					StorageService.SaveExtraDocumentHeaderInfo(dbWriterScope, dbDocumentID, "LQAModel", lqaModel, true);
					StorageService.SaveExtraDocumentHeaderInfo(dbWriterScope, dbDocumentID, "WeightedCounts", DocumentAnalyzedSize.GetDataToSaveInDB(analyzedSize), true);
					dbWriterScope.CommitDBTransaction();
				}
			}
			return retVal;
		}

		/// <summary>
		/// Saves a document's rows, document properties, workflow info to storage.
		/// </summary>
		/// <param name="document">
		/// The document itself.
		/// </param>
		/// <param name="workflowInfo">
		/// ICompactSerializable implementation that stores the workflow-relevant
		/// data of a document.
		/// </param>
		/// <returns></returns>
		public SaveResult SaveDocumentAndWorkflowInfo(TranslationDocumentCore document, ICompactSerializable workflowInfo, SavePreferences savePref)
		{
			SaveResult retVal = null;
			using (DBStorageScope dbWriterScope = GetDBWriterScope(savePref))
			{
				// savePref must not be null here. Unlike the overload above, this method does not
				// create one.
				savePref.PreferredWriteScope = dbWriterScope;
				retVal = SaveDocument(document,savePref);
				if (dbWriterScope.IsTransactionValid)
				{
					int dbDocumentID = document.DocumentInfo.DBDocumentID;
					StorageService.SaveExtraDocumentHeaderInfo(dbWriterScope, dbDocumentID, "WorkflowInfo",
																										 workflowInfo, true);
					dbWriterScope.CommitDBTransaction();
				}
			}
			return retVal;
		}

		/// <summary>
		/// Saves the rows and document information of a document.
		/// </summary>
		/// <param name="document"></param>
		/// <param name="savePref">
		/// Defines parameters to saving.
		/// </param>
		/// <returns></returns>
		public SaveResult SaveDocument(TranslationDocumentCore document, SavePreferences savePref = null)
		{
			// first try to locate the first and last dirty row
			int firstDirtyIdx = 0;
			int lastDirtyIdx = document.Length - 1;

			// A view never asks for a full save. This stops a project master from saving its rows
			// again after subprojects that share those rows have been saved.
			if (document.IsView)
			{// PERF-NOTE: for Project Master with subprojects, all Subprojects are also view (but re-slotted), so if we save project master
				// and the subprojects then first we would mark the rows dirty for the project master and then for the subprojects also, but then
				// the subprojects get saved with the new information which makes the project master's rows dirty but project master ignores the call
				// because this is set.
				document.FullSaveNeeded = false;
			}

			// An empty document has no row to index, so it returns before the dirty-row scan. Only
			// the header is written, and only when it is dirty or a full save was requested.
			if (document.Rows.Count == 0)
			{
				if (document.DocumentInfo.Dirty || document.FullSaveNeeded)
				{
					SaveDocumentProperties(document.DocumentInfo, savePref);
				}
				return new SaveResult(-1, -1);
			}

			// we need this to know how many rows we need to save.
			if (!document.FullSaveNeeded)
			{
				// When nothing is dirty, both scans meet at the same index, so the check below on
				// Rows[firstDirtyIdx] tells "nothing dirty" apart from "one dirty row". Example:
				// rows 0..9 with only row 4 dirty gives first = 4 and last = 4, so one row is
				// saved.
				while (firstDirtyIdx < lastDirtyIdx && !document.Rows[firstDirtyIdx].Decoration.Dirty)
				{
					firstDirtyIdx++;
				}

				// This scan stops at firstDirtyIdx, never below it, so the save range length is
				// always at least 1.
				while (lastDirtyIdx > firstDirtyIdx && !document.Rows[lastDirtyIdx].Decoration.Dirty)
				{
					lastDirtyIdx--;
				}

				// If even the first candidate is clean, no row is dirty. Only the header and any
				// dirty slice infos are written, and (-1, -1) tells the caller that no rows were
				// saved.
				if (!document.Rows[firstDirtyIdx].Decoration.Dirty)
				{
					if (document.DocumentInfo.Dirty)
					{
						SaveDocumentProperties(document.DocumentInfo, savePref);
					}
					if (document.IsSliced)
					{
						if (document.SliceInfos.Any(si => si.Dirty) && projectContext != null)
						{// PERF-NOTE: only changed slicing is saved here
							projectContext.SaveChangedDivisionInfos(document.DocumentGuid, savePref);
						}
					}
					return new SaveResult(-1, -1);
				}
			}

			SaveResult retVal;
			DBStorageScope dbsc = null;
			bool isScopePreparedHere = false;
			// A caller that already owns a write scope passes it in here, so this save joins the
			// caller's transaction. Commit and disposal then belong to the caller, and
			// isScopePreparedHere stays false.
			if (savePref != null && savePref.PreferredWriteScope != null)
			{
				dbsc = savePref.PreferredWriteScope;
			}
			else
			{
				if (savePref == null)
					savePref = new SavePreferences();
				dbsc = GetDBWriterScope(savePref);
				isScopePreparedHere = true;
				// The new scope is stored back into savePref, so that SaveChangedDivisionInfos
				// below writes into the same transaction.
				savePref.PreferredWriteScope = dbsc;
			}
			dbsc.firstRowToSave = firstDirtyIdx;
			// This is an inclusive range. Example: first = 3 and last = 7 give a length of 5. When
			// FullSaveNeeded is set the scans are skipped, so the whole document, 0..Length-1, is
			// saved.
			dbsc.saveRangeLength = lastDirtyIdx - firstDirtyIdx + 1;
			retVal = StorageService.Save(dbsc, projectGUID, document);

			if (projectContext != null)
			{
				foreach (Guid docGuid in retVal.DocumentsAffectedBySave)
				{// PERF-NOTE: This is the only place where we save the slicing info for subproject docs in project master
					projectContext.SaveChangedDivisionInfos(docGuid, savePref);
				}
			}
			if (retVal.HasChangesForServerSync)
			{
				setLocalCopyPendingFlag(document, retVal, dbsc);
			}

			// The transaction is committed and the scope disposed only when this method created
			// them. If the transaction became invalid, it is disposed without committing.
			if (isScopePreparedHere)
			{
				if (dbsc.IsTransactionValid)
				{
					dbsc.CommitDBTransaction();
				}
				dbsc.Dispose();
			}
			return retVal;
		}

		/// <summary>
		/// Saves the rows affected by a split or join of a document.
		/// </summary>
		/// <param name="document"></param>
		/// <param name="savePref">
		/// Defines parameters to saving.
		/// </param>
		/// <returns></returns>
		public SaveResult SaveDocumentRowsAtSplitJoin(TranslationDocumentCore document, int srcRangeStartIdx, int srcRangeLength, int trgOverwriteRangeLength, SavePreferences savePref = null)
		{
			// Documents of the SourceOnlyImport type are never saved by row range. They always
			// take the full-save path.
			if (document.DocumentInfo.StaticInfo.DocumentType == DocumentType.SourceOnlyImport)
				document.FullSaveNeeded = true;

			if (document.FullSaveNeeded)
				return SaveDocument(document, null);

			if (savePref == null)
				savePref = new SavePreferences();

			int docDBID = document.DocumentInfo.DBDocumentID;
			int srcRangeStartIdxInDoc = srcRangeStartIdx;
			// In a view, the split or join is mapped onto the member document that owns the row.
			// Both the database ID and the row index are translated into that member's own
			// coordinates.
			if (document.IsView)
			{
				DocumentInfo docInfo = document.GetDocumentInfoForRow(srcRangeStartIdx);
				docDBID = docInfo.DBDocumentID;
				srcRangeStartIdxInDoc = document.ViewInfo.RowSourceInfos[srcRangeStartIdx].RowIndex;
				// A SourceOnlyImport member is loaded on its own. The affected range is replaced
				// with the view's rows, and the whole member document is saved, since a range save
				// is not used for this type.
				if (docInfo.StaticInfo.DocumentType == DocumentType.SourceOnlyImport)
				{
					TranslationDocumentCore docCore = LoadDocument(docInfo, null);
					TranslationRowImpl[] allRows = new TranslationRowImpl[srcRangeLength];
					for (int i = 0; i < srcRangeLength; i++)
					{
						allRows[i] = (TranslationRowImpl)document[srcRangeStartIdx + i];
					}
					docCore.ReplaceRowRange(srcRangeStartIdxInDoc, trgOverwriteRangeLength, allRows);
					docCore.FullSaveNeeded = true;
					return SaveDocument(docCore, null);
				}
			}

			SaveResult retVal;
			using (DBStorageScope dbsc = GetDBWriterScope(savePref))
			{
				savePref.PreferredWriteScope = dbsc;
				retVal = StorageService.SaveRows(dbsc, projectGUID, document, srcRangeStartIdx, srcRangeLength, docDBID, srcRangeStartIdxInDoc, trgOverwriteRangeLength);
				if (retVal.HasChangesForServerSync)
				{
					setLocalCopyPendingFlag(document, retVal, dbsc);
				}
				if (projectContext != null)
				{
					foreach (Guid docGuid in retVal.DocumentsAffectedBySave)
					{
						projectContext.SaveChangedDivisionInfos(docGuid, savePref);
					}
				}
				if (dbsc.IsTransactionValid)
				{
					dbsc.CommitDBTransaction();
				}
			}
			return retVal;
		}

		private void setLocalCopyPendingFlag(TranslationDocumentCore document, SaveResult sr, DBStorageScope dbsc)
		{
			// A plain document flags only itself. A view flags every member document that the save
			// touched, and writes a header only when that header is dirty.
			if (!document.IsView)
			{
				document.DocumentInfo.DynamicInfo.LocalCopyHasPendingChanges =  true;
				if (document.DocumentInfo.Dirty)
				{
					StorageService.UpdateDocumentHeader(dbsc, projectGUID, document.DocumentInfo);
				}
			}
			else
			{
				foreach (Guid docGuid in sr.DocumentsAffectedBySave)
				{
					DocumentInfo docInfo = document.MemberDocumentInfos.GetDocumentInfoByGuid(docGuid);
					docInfo.DynamicInfo.LocalCopyHasPendingChanges = true;
					if (docInfo.Dirty)
					{
						StorageService.UpdateDocumentHeader(dbsc, projectGUID, docInfo);
					}
				}
			}
		}

		public ByteBuffer LoadRepetitionForDocument(Guid documentGuid)
		{
			ByteBuffer retVal;
			using (DBStorageScope dbsc = GetDBReaderScope())
			{
				retVal = SqlCeStorageServiceHelper.LoadRepetitionForDocument(dbsc, projectGUID, documentGuid);
			}
			return retVal;
		}

		public void SaveRepetitions(IEnumerable<string> updatedLanguages, IEnumerable<IRepetitionDataSource> repData)
		{
			using (DBStorageScope dbsc = GetDBWriterScope())
			{
				SqlCeStorageServiceHelper.SaveRepetitions(dbsc, projectGUID, updatedLanguages, repData);
				dbsc.CommitDBTransaction();
			}
		}


		public void SaveDocumentWorkflowInfo(DocumentInfo docInfo, ICompactSerializable workflowInfo, SavePreferences savePref = null)
		{
			DBStorageScope dbsc = null;
			bool isScopePreparedHere = false;
			// The workflow info joins the caller's write scope when one is given. It is committed
			// and disposed here only when this method opened the scope itself.
			if (savePref != null && savePref.PreferredWriteScope != null)
			{
				dbsc = savePref.PreferredWriteScope;
			}
			else
			{
				dbsc = GetDBWriterScope(savePref);
				isScopePreparedHere = true;
			}
			StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, "WorkflowInfo",
																								 workflowInfo, true);
			if (isScopePreparedHere)
			{
				if (dbsc.IsTransactionValid)
				{
					dbsc.CommitDBTransaction();
				}
				dbsc.Dispose();
			}
		}

		public ByteBuffer LoadDocumentWorkflowInfo(DocumentInfo docInfo)
		{
			ByteBuffer retVal;
			using (DBStorageScope dbsc = GetDBReaderScope())
			{
				retVal = StorageService.LoadExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, "WorkflowInfo", false);
			}
			return retVal;
		}

		public LQAModel LoadDocumentLQAModel(DocumentInfo docInfo, ViewMemberDocumentContainer viewsSourceDocuments)
		{
			LQAModel retVal;
			using (DBStorageScope dbsc = GetDBReaderScope())
			{
				int dbDocId = docInfo.DBDocumentID;
				if (docInfo.IsView)
				{
					// A view reads the quality model of its first member only. A view with no
					// members returns null, while a missing stored model falls back to the default
					// empty model.
					if (viewsSourceDocuments.GetNumberOfMemers() == 0)
						return null;
					dbDocId = viewsSourceDocuments[0].DBDocumentID;
				}
				ByteBuffer modelBuff = StorageService.LoadExtraDocumentHeaderInfo(dbsc, dbDocId, "LQAModel", true);
				retVal = LQAModel.GetDefaultEmptyModel();
				if (modelBuff != null)
				{
					retVal = new LQAModel(modelBuff);
				}
			}
			return retVal;
		}

		public void SaveDocumentLQAModel(DocumentInfo docInfo, ICompactSerializable lqaModel)
		{
			using (DBStorageScope dbsc = GetDBWriterScope())
			{
				StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, "LQAModel", lqaModel, true);
				dbsc.CommitDBTransaction();
			}
		}
		public void DeleteDocument(DocumentInfo docInfo)
		{
			using (DBStorageScope dbsc = GetDBWriterScope())
			{
				StorageService.DeleteDocument(dbsc, docInfo.DBDocumentID, docInfo.DocumentGuid);
				dbsc.CommitDBTransaction();
			}
		}

		public void SaveDocumentTagDefinitions(DocumentInfo docInfo, ICompactSerializable tagDefinitions)
		{
			using (DBStorageScope dbsc = GetDBWriterScope())
			{
				StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, "TagDefinitions", tagDefinitions, true);
				dbsc.CommitDBTransaction();
			}
		 }

		public void SaveDocumentAnalyzedSize(DocumentInfo docInfo)
		{
			using (DBStorageScope dbsc = GetDBWriterScope())
			{
				StorageService.SaveExtraDocumentHeaderInfo(
					dbsc,
					docInfo.DBDocumentID,
					"WeightedCounts",
					DocumentAnalyzedSize.GetDataToSaveInDB(docInfo.AnalyzedSize),
					true);
				dbsc.CommitDBTransaction();
			}
		}

		public void SaveDocumentExternalPreviewInfo(DocumentInfo docInfo, ICompactSerializable externalPreviewInfo)
		{
			using (DBStorageScope dbsc = GetDBWriterScope())
			{
				StorageService.SaveExtraDocumentHeaderInfo(dbsc, docInfo.DBDocumentID, DbColumnName_ExternalPreviewInfo, externalPreviewInfo, true);
				dbsc.CommitDBTransaction();
			}
		}


		private void CommitSqlCeTransaction(DbTransaction transaction)
		{
			var sqlCeTransaction = (SqlCeTransaction)transaction;
			// Immediate mode flushes the commit to the file at once, rather than leaving it to a
			// deferred background flush.
			sqlCeTransaction.Commit(CommitMode.Immediate);
		}
	}
}
