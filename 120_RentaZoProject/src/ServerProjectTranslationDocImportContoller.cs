/*
 * Imports files into a server project and keeps their translation documents in memory rather than
 * in a project store. Each imported or fetched document is cached in a static dictionary under its
 * name, "#" and its target language. A ServerProjectTranslationDocInfo record is added to the
 * project detail's list for each document, and a bilingual .mbd is exported into the working
 * directory. Documents already on the server are downloaded as .mbd files and merged with the
 * server's copy. Updates from a bilingual file are sent back as a chunked sync upload followed by
 * a server job the code waits on. Assignees of re-imported documents are restored at the end from
 * a snapshot taken in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.Doc;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.Utils;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerDocument;
using RentaZo.Networking.Common.ServerProject.DocumentSync;
using RentaZo.Security;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
// The older document records, as in TranslationDocImportControllerBase: a project document's record is
// ProjectTranslationDocumentInfo (its IsView tells a view), read through 071's IDocumentInfo.
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using TranslationViewInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using IDocumentInfo = RentaZo.CoreStructures.IDocumentInfo;
using DocumentInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using Language = RentaZo.Languages.Language;
using IOHelper = Bridarix.Utils.IOHelper;
using TempPathHelper = Bridarix.Utils.TempPathHelper;
using ByteBufferWithStream = Bridarix.Utils.Serialization.ByteBufferWithStream;
using UploaderDownloader = RentaZo.Controls.Job.UploaderDownloader; // 147's chunked transfer
using InfoState = RentaZo.Networking.Common.InfoState; // 062's client-side state of a server document (the older Added is New: added on the client)
using IServerDocumentManager = RentaZo.Networking.Common.ServerProject.IServerDocumentManager; // the server's document manager contract (062), as the built server controllers take it

namespace RentaZo.Project
{
	public partial class ServerProjectTranslationDocImportContoller : TranslationDocImportControllerBase
	{
		/// <summary>
		/// Temporary root for server project working folders; CleanupTempDirs deletes it as a
		/// whole, so nothing kept here survives that call.
		/// </summary>
		public static readonly string ImportDirectory = Path.Combine( TempPathHelper.GetTempPathC(), @"RentaZoServerProjectImports\" );

		/// <summary>
		/// Server-project import modes, mapped one to one onto the base ImportModeEnum by
		/// getImportModeFromSPEnum.
		/// </summary>
		public enum ImportModeEnumSP
		{
			Normal,
			ImportAs,
			Bilingual,
			ImportFolder
		}

		/// <summary>
		/// Segmentation, QA, non-translatable and other rule resources for the import; may be null
		/// only in Bilingual mode, which the constructor and
		/// prepareOperationInMainThreadWithProgressFormShown enforce.
		/// </summary>
		private IImportResourceContainer importResourceContainer;
		protected ServerProjectDetailedInfo projectDetailedInfo;
		private TranslationEnvironment.TranslationEnvironment translationEnv;

		/// <summary>
		/// Copy of the project's ProjectDirectory taken in the constructor; bilingual exports and
		/// opened documents use it.
		/// </summary>
		private string currentWorkingDirectory;
		private bool usedForPublishProject;
		/// <summary>
		/// Assignment snapshot of the project's records before the import, used by
		/// finalizeOperationInMainThread to give re-imported documents their former assignees.
		/// </summary>
		private List<ServerProjectTranslationDocInfo> docInfosBeforeImport;

		/// <summary>
		/// Runs an interactive import, where the files are asked from the user, and reports true
		/// only if at least one file was imported.
		/// </summary>
		public static bool Execute( System.Windows.Forms.Form ownerForm, ImportModeEnumSP importMode, IImportResourceContainer importResourceContainer,
			ServerProjectDetailedInfo projectDetailedInfo, string currentTargetLang )
		{
			ServerProjectTranslationDocImportContoller docImporter = new ServerProjectTranslationDocImportContoller( ownerForm, null, importMode, importResourceContainer, projectDetailedInfo, currentTargetLang );
			docImporter.Execute();
			return docImporter.successFileCount > 0;
		}

		/// <summary>
		/// Imports the given files without GUI suppression, with unique document names and not as a
		/// publish run, and hands back the per-file results instead of a success flag.
		/// </summary>
		public static TranslationDocImportControllerBase.DocumentImportResult[] ExecuteDontAddToProject(
			System.Windows.Forms.Form ownerForm, ImportModeEnumSP importMode, IImportResourceContainer importResourceContainer,
			ServerProjectDetailedInfo projectDetailedInfo, string currentTargetLang,
			ProgressForm progressForm, string[] fileNames, string[] converterNames, object[] filterConfigs, bool runInCurrentThread )
		{
			ServerProjectTranslationDocImportContoller docImporter = new ServerProjectTranslationDocImportContoller( ownerForm,
				importMode, importResourceContainer, projectDetailedInfo, currentTargetLang, progressForm, fileNames, converterNames, filterConfigs,
				false, true, false );
			docImporter.Execute();
			return docImporter.importResult;
		}

		/// <summary>
		/// Static, so it is shared by every controller instance and entries outlive one import; key
		/// example: DisplayName "Guide" in "fr-FR" is "Guide#fr-FR", and the same name in another
		/// language gets its own entry.
		/// </summary>
		private static Dictionary<string, TranslationDocument> documents = new Dictionary<string, TranslationDocument>();

		private static ImportModeEnum getImportModeFromSPEnum( ImportModeEnumSP e )
		{
			// Any value outside the four members, such as an integer cast to the enum, throws
			// ArgumentException.
			switch( e )
			{
				case ImportModeEnumSP.Bilingual:
					return ImportModeEnum.Bilingual;
				case ImportModeEnumSP.ImportAs:
					return ImportModeEnum.ImportAs;
				case ImportModeEnumSP.ImportFolder:
					return ImportModeEnum.ImportFolder;
				case ImportModeEnumSP.Normal:
					return ImportModeEnum.Normal;
				default:
					throw new ArgumentException( "e" );
			}
		}

		/// <summary>
		/// The files are asked from the user (no file names given); no GUI suppression, unique document
		/// names, not a publish run. Written from its caller, Execute above.
		/// </summary>
		public ServerProjectTranslationDocImportContoller( Form ownerForm, ProgressForm progressForm, ImportModeEnumSP importMode, IImportResourceContainer importResourceContainer,
			ServerProjectDetailedInfo projectDetailedInfo, string currentTargetLang )
			: this( ownerForm, importMode, importResourceContainer, projectDetailedInfo, currentTargetLang, progressForm, null, null, null, false, true, false )
		{
		}

		/// <summary>
		/// Full constructor; the base gets the project's source and target languages and a name
		/// provider built on the server project info.
		/// </summary>
		public ServerProjectTranslationDocImportContoller( Form ownerForm, ImportModeEnumSP importMode, IImportResourceContainer importResourceContainer,
			ServerProjectDetailedInfo projectDetailedInfo, string currentTargetLang, ProgressForm progressForm, string[] fileNames, string[] converterNames, object[] filterConfigs,
			bool suppressGuiInteraction, bool setUniqueDocumentNames, bool usedForPublishProject)
			: base( ownerForm, progressForm, getImportModeFromSPEnum( importMode ), projectDetailedInfo.ServerProjectInfo, new ServerProjectNameProvider( projectDetailedInfo.ServerProjectInfo ), projectDetailedInfo.ServerProjectInfo.SourceLangCode, projectDetailedInfo.ServerProjectInfo.TargetLangCodes, currentTargetLang, fileNames, converterNames, filterConfigs )
		{
			// GUI suppression also skips the base's language-handling check for .mbd files.
			skipLanguageHandlingCheckForMbds = suppressGuiInteraction;
			this.setUniqueDocumentNames = setUniqueDocumentNames;
			if( projectDetailedInfo == null )
				throw new ArgumentNullException( "projectDetailedInfo" );
			if( importResourceContainer == null && this.importMode != ImportModeEnum.Bilingual )
				throw new ArgumentNullException( @"importResourceContainer is null for a nonbilingual import mode." );

			this.projectDetailedInfo = projectDetailedInfo;
			this.importResourceContainer = importResourceContainer;
			this.usedForPublishProject = usedForPublishProject;

			// The passed project info is changed in place: a project without a directory gets a
			// unique "sp" subfolder of ImportDirectory, which later steps all rely on.
			if( string.IsNullOrEmpty( projectDetailedInfo.ServerProjectInfo.ProjectDirectory ) )
			{
				projectDetailedInfo.ServerProjectInfo.ProjectDirectory = IOHelper.GetUniqueSubfolder( ImportDirectory, "sp" );
			}
			currentWorkingDirectory = projectDetailedInfo.ServerProjectInfo.ProjectDirectory;
			// The snapshot holds new records built from each record's name, language, assignee
			// ids, names and deadlines, so changes to the live records during the import leave it
			// as it was.
			docInfosBeforeImport = new List<ServerProjectTranslationDocInfo>();
			foreach( ServerProjectTranslationDocInfo docInfo in projectDetailedInfo.ServerProjectTranslationDocs )
				docInfosBeforeImport.Add( new ServerProjectTranslationDocInfo(docInfo.Name, docInfo.TargetLangCode, docInfo.TranslatorId, docInfo.TranslatorName, docInfo.TranslatorDeadline,
					docInfo.Reviewer1Id, docInfo.Reviewer1Name, docInfo.Reviewer1Deadline, docInfo.Reviewer2Id, docInfo.Reviewer2Name, docInfo.Reviewer2Deadline ) );
		}

		/// <summary>
		/// A server project has no storage service: the converted rows are made the older in-memory document (the rows'
		/// segments converted to the older ones with their formatting and tags by 147's GridSegmentConverter, each row's state,
		/// lock and comments as its status), which the controller caches as it caches every document of the server project
		/// (SaveDocument) until AddTranslationInfo exports it for the upload; its record, not yet in the project's list, keeps
		/// the name and export path, and the file's path is kept for the server record.
		/// </summary>
		protected override TranslationDocInfo StoreImportedDocument( RentaZo.DocConverterFramework.Sdk.ImportTask importTask, Guid documentGuid, string documentName, string sourceFilePath, string exportPath )
		{
			// A missing or unsuccessful task yields null, and no record, cache entry or path entry
			// is made.
			if( importTask == null || importTask.Status != RentaZo.DocConverterFramework.Sdk.ImportTask.ImportStatus.Successful )
				return null;
			string targetLangCode = currentLanguagePair.Target.LangCode;
			TranslationDocInfo docInfo = TranslationDocInfo.CreateNew( documentGuid, targetLangCode );
			docInfo.Name = documentName;
			docInfo.ExportPath = exportPath;
			TranslationDocument doc = CreateOlderDocument( importTask, documentGuid, targetLangCode );
			docInfo.Document = doc;
			// The record keeps no source path, so it is kept here by guid for
			// CreateServerProjectTranslationDocInfo_From_TranslationDocInfo.
			importedSourceFilePaths[ documentGuid ] = sourceFilePath;
			SaveDocument( docInfo, doc );
			return docInfo;
		}

		/// <summary>
		/// The older in-memory document of the rows of a file converted on the built path, under the given guid and in the given
		/// target language (StoreImportedDocument above; 237's server import controller stores it the server's way).
		/// </summary>
		public static TranslationDocument CreateOlderDocument( RentaZo.DocConverterFramework.Sdk.ImportTask importTask, Guid documentGuid, string targetLangCode )
		{
			// Each row adds exactly one source, one target and one status, so the three lists stay
			// index-aligned; afterUpdatedDocumentFromBilingual reads them by the same index.
			TranslationDocument doc = new TranslationDocument( targetLangCode );
			doc._data._source = new SegmentCollection();
			doc._data._target = new SegmentCollection();
			doc._data._translationStatusCollection = new TranslationStatusCollection();
			foreach( RentaZo.CoreStructures.TranslationRow row in importTask.Content.RowsAsReadOnly() )
			{
				Segment source = RentaZo.Controls.GridSegmentConverter.ToGridSegment( row.Source );
				// Only the source segment carries the row id; the target segment gets none.
				source.Id = row.RowID;
				doc._data._source.Add( source );
				doc._data._target.Add( RentaZo.Controls.GridSegmentConverter.ToGridSegment( row.Target ) );
				TranslationSegmentStatus status = new TranslationSegmentStatus();
				status.TranslationState = olderState( row.Decoration.TranslationState );
				status.Locked = row.Decoration.Locked;
				List<string> notes = new List<string>();
				foreach( RentaZo.CoreStructures.Comment comment in row.Decoration.Comments )
					notes.Add( comment.Text );
				// Comment texts become one note joined by newlines, e.g. "a" and "b" give "a\nb",
				// and a row with no comments gets an empty note.
				status.Note = string.Join( "\n", notes );
				doc._data._translationStatusCollection.Add( status );
			}
			doc._data.DocumentGuid = documentGuid;
			return doc;
		}

		/// <summary>
		/// Source file paths of documents stored by this controller, keyed by document guid.
		/// </summary>
		private readonly Dictionary<Guid, string> importedSourceFilePaths = new Dictionary<Guid, string>();

		public void Execute()
		{
			run();
		}

		protected override void finalizeOperationInMainThread()
		{
			base.finalizeOperationInMainThread();
			// Only records added by this import (state New) are touched; when a name and language
			// match several snapshot entries, the last one wins.
			foreach( ServerProjectTranslationDocInfo docInfo in projectDetailedInfo.ServerProjectTranslationDocs )
				if( docInfo.InfoState == InfoState.New )
					foreach( ServerProjectTranslationDocInfo docInfoOld in docInfosBeforeImport )
					{
						if( docInfoOld.Name == docInfo.Name && docInfoOld.TargetLangCode == docInfo.TargetLangCode )
						{
							docInfo.TranslatorId = docInfoOld.TranslatorId;
							docInfo.TranslatorName = docInfoOld.TranslatorName;
							docInfo.TranslatorDeadline = docInfoOld.TranslatorDeadline;
							docInfo.Reviewer1Id = docInfoOld.Reviewer1Id;
							docInfo.Reviewer1Name = docInfoOld.Reviewer1Name;
							docInfo.Reviewer1Deadline = docInfoOld.Reviewer1Deadline;
							docInfo.Reviewer2Id = docInfoOld.Reviewer2Id;
							docInfo.Reviewer2Name = docInfoOld.Reviewer2Name;
							docInfo.Reviewer2Deadline = docInfoOld.Reviewer2Deadline;
						}
						
					}
		}

		protected override IImportResourceContainer ImportResourceContainer
		{
			get { return importResourceContainer; }
		}

		protected override Guid AddTranslationDocInfoForTargetLang( TranslationDocInfo sourceDocInfo, string targetLangCode, string exportPath )
		{
			// The source record is found by the name and language of the document being cloned; if
			// it is missing, the clone can't be made and the import throws.
			ServerProjectTranslationDocInfo serverProjectDocInfo = projectDetailedInfo.ServerProjectTranslationDocs.FindByNameAndLang( sourceDocInfo.Name, sourceDocInfo.TargetLangCode );
			if( serverProjectDocInfo == null )
				throw new Exception( "Could not find ServerProjectTranslationDocInfo for cloning." );

			ServerProjectTranslationDocInfo newServerProjectDocInfo = serverProjectDocInfo.CloneForLang( targetLangCode );
			newServerProjectDocInfo.ExportPath = exportPath;
			projectDetailedInfo.ServerProjectTranslationDocs.Add( newServerProjectDocInfo );

			return newServerProjectDocInfo.DocumentGuid;
		}

		protected override void ProcessAlternativeTargetLangs()
		{
			base.ProcessAlternativeTargetLangs();

			// Runs only for multi-target bilingual imports with results; i walks items in step
			// with ImportResults, so both must be in the same order and count.
			if( importToMultipleTargetLangs && importResult != null && bilingualImportSettings.FileCount > 0 )
			{
				int i = 0;
				foreach (DocumentImportResult dir in ImportResults)
				{
					if( dir.Success )
					{
						ServerProjectTranslationDocInfo serverProjectDocInfo = projectDetailedInfo.ServerProjectTranslationDocs.FindByNameAndLang( dir.TranslationDocInfo.DisplayName, dir.TranslationDocInfo.TargetLangCode );
						if( serverProjectDocInfo == null )
							throw new Exception( "Could not find ServerProjectTranslationDocInfo for cloning." );
						if( bilingualImportSettings.GetImportToAllLang( items[i] ) )
						{
							// Example: targets de, fr and it with a result in de give clones for
							// fr and it, each taking the source record's export path;
							// currentLanguagePair ends on the last cloned language.
							foreach( string targetLangCode in targetLangCodes )
							{
								if( targetLangCode == dir.TranslationDocInfo.TargetLangCode )
									continue;
								ServerProjectTranslationDocInfo newServerProjectDocInfo = serverProjectDocInfo.CloneForLang( targetLangCode );
								string orignalFilePath = newServerProjectDocInfo.OriginalPath;
								currentLanguagePair = new LanguagePair( currentLanguagePair.Source, new Language( targetLangCode ) ); // the current pair is made anew (its target is read-only)
								newServerProjectDocInfo.ExportPath = serverProjectDocInfo.ExportPath;
								projectDetailedInfo.ServerProjectTranslationDocs.Add( newServerProjectDocInfo );
							}
						}
					}
					i++;
				}
			}
		}

		protected override bool prepareOperationInMainThreadWithProgressFormShown()
		{
			// True means the operation stops; a stop from the base is passed on before any
			// environment is built.
			if( base.prepareOperationInMainThreadWithProgressFormShown() )
				return true;

			// The environment is built for the source language and the first target language only.
			translationEnv = new TranslationEnvironment.TranslationEnvironment( new LanguagePair( projectDetailedInfo.ServerProjectInfo.SourceLangCode, targetLangCodes[ 0 ] ) );
			if( importResourceContainer != null )
			{
				// If segmentation can't be prepared, the environment is disposed and the import
				// stops.
				if( !translationEnv.PrepareSegmentationHandlerForSourceOnly( importResourceContainer.SegmentationRuleResources ) )
				{
					translationEnv.Dispose();
					return true;
				}
				translationEnv.PrepareQAConfiguration( importResourceContainer.QAConfigResources );
				translationEnv.PrepareNonTranslatableHandler( importResourceContainer.NonTranslatableRuleResources );
				translationEnv.PrepareVeldeViklatableHandler( importResourceContainer.VeldeViklationRuleResources );
			}
			else if( importMode != ImportModeEnum.Bilingual )
				throw new Exception( @"ImportResourceContainer is null for a nonbilingual import mode." );

			// The working directory is created here so later exports and downloads have a folder
			// to write to.
			if( !Directory.Exists( currentWorkingDirectory ) )
				Directory.CreateDirectory( currentWorkingDirectory );

			return false;
		}

		protected override void finalizeOperationInBackgroundThread()
		{
			base.finalizeOperationInBackgroundThread();
			// Only the QA and non-translatable managers are disposed here; translationEnv stays
			// assigned.
			if( translationEnv != null )
			{
				translationEnv.DisposeQAConfigurationManager();
				translationEnv.DisposeNonTranslatableManager();
			}
		}

		/// <summary>
		/// Lazy builder used by getTranslationEnvironment when no environment was made in
		/// prepareOperationInMainThreadWithProgressFormShown; unlike there, the segmentation result
		/// is not checked.
		/// </summary>
		private void createTranslationEnvironment()
		{
			translationEnv = new TranslationEnvironment.TranslationEnvironment( new LanguagePair( projectDetailedInfo.ServerProjectInfo.SourceLangCode, targetLangCodes[ 0 ] ) );
			if( importResourceContainer != null )
			{
				translationEnv.PrepareSegmentationHandlerForSourceOnly( importResourceContainer.SegmentationRuleResources );
				translationEnv.PrepareQAConfiguration( importResourceContainer.QAConfigResources );
				translationEnv.PrepareNonTranslatableHandler( importResourceContainer.NonTranslatableRuleResources );
				translationEnv.PrepareVeldeViklatableHandler( importResourceContainer.VeldeViklationRuleResources );
			}
			else if( importMode != ImportModeEnum.Bilingual )
				throw new Exception( @"ImportResourceContainer is null for a nonbilingual import mode." );
		}

		protected override string summaryTemplate
		{
			get { return RentaZoResourceManager.Instance.GetString( "SPTranslationDocImporter.SummaryTemplate" ); }
		}

		protected override long calculateMaxProgress()
		{
			return base.calculateMaxProgress();
		}

		protected override string uniqueDocumentName( string originalFileName )
		{
			// The new name is made unique against the names of every record in the project list,
			// whatever their language.
			string[] allDocNames = new string[ projectDetailedInfo.ServerProjectTranslationDocs.Count ];
			for (int i = 0; i < allDocNames.Length; i++)
				allDocNames[ i ] = projectDetailedInfo.ServerProjectTranslationDocs[ i ].Name;
			return NameHelper.GetUniqueName( originalFileName, allDocNames );
		}

		protected override void AddTranslationInfo( TranslationDocInfo docinfo, string orignalPathOfFile )
		{
			// (the record's target language is in its static info, set when it was made: no language pair to keep)
			docinfo.Document.NoSplitJoin = !projectDetailedInfo.ServerProjectInfo.CanSplitJoin;
			ServerProjectTranslationDocInfo serverDocInfo = CreateServerProjectTranslationDocInfo_From_TranslationDocInfo(docinfo);
			// The server record is appended before the document is cached and exported; a cancel
			// right after leaves the record and the cache entry in place but skips the bilingual
			// export.
			projectDetailedInfo.ServerProjectTranslationDocs.Add( serverDocInfo );

			SaveDocument( docinfo, docinfo.Document );

			base.setCurrentFileStatus( RentaZoResourceManager.Instance.GetString( "Common.PostProcessing" ) );
			if(cancelled)
				return;

			ApplicationFramework.DocumentTypeMapping docDef = ApplicationFramework.DocTypeManager.DocumentTypeMappingTable[ docinfo.GetDocType() ];
			// (the current document keeps its record's segment statistics as its rows change: no status percent to recount)

			BiLingExporter biLingExporter = new BiLingExporter();
			// The bilingual file is written to the path chosen in
			// CreateServerProjectTranslationDocInfo_From_TranslationDocInfo.
			biLingExporter.Execute( serverDocInfo.BilingualPath, progressForm, currentWorkingDirectory, docinfo, true );
		}

		private ServerProjectTranslationDocInfo CreateServerProjectTranslationDocInfo_From_TranslationDocInfo( TranslationDocInfo docinfo )
		{
			string bilingPath;
			// A publish run puts the language in the file name, so one document in several
			// languages gives distinct files: "Guide" in "de" is "Guide#de.mbd"; otherwise it is
			// "Guide.mbd".
			if (usedForPublishProject)
				bilingPath = Path.Combine(this.currentWorkingDirectory, docinfo.Name + "#" + docinfo.TargetLangCode + ".mbd");
			else
				bilingPath = Path.Combine(this.currentWorkingDirectory, docinfo.Name + ".mbd");

			string sourceFilePath;
			if( !importedSourceFilePaths.TryGetValue( docinfo.DocumentGuid, out sourceFilePath ) ) // a document this controller stored keeps its file path here (its record holds none)
				sourceFilePath = docinfo.SourceFilePath;
			ServerProjectTranslationDocInfo newdocinfo = new ServerProjectTranslationDocInfo(docinfo.DocumentGuid, docinfo.Name, docinfo.TargetLangCode, sourceFilePath, docinfo.ExportPath, bilingPath, docinfo.IsAbstractDocument, projectDetailedInfo.ServerProjectInfo.LiveDocsProject);
			((ServerProjectTranslationDocInfo)newdocinfo).TotalSegmentCount = docinfo.AllSegmentCount;

			return (ServerProjectTranslationDocInfo)newdocinfo;
		}

		protected override bool CheckExistingTranslationDocument( string filePath, out List<IDocumentInfo> docinfList )
		{
			docinfList = new List<IDocumentInfo>();
			bool isDuplicated = false;
			// Every record whose original path equals filePath (exact, case-sensitive match) is
			// collected, e.g. one file imported into three languages yields three records.
			foreach (ServerProjectTranslationDocInfo srvprjinfo in projectDetailedInfo.ServerProjectTranslationDocs)
			{
				if( srvprjinfo.OriginalPath == filePath )
				{
					docinfList.Add( srvprjinfo );
					isDuplicated = true;
				}
			}
			return isDuplicated;
		}

		protected override TranslationDocument GetDocument( IDocumentInfo docinfo )
		{
			// Non-server and New records are served only from the cache; if no entry was saved for
			// them, the dictionary indexer throws KeyNotFoundException.
			if( !( docinfo is ServerProjectTranslationDocInfo ) || ((ServerProjectTranslationDocInfo)docinfo).InfoState == InfoState.New ) // a record this controller stored (StoreImportedDocument) is cached too
				return documents[ docinfo.DisplayName + "#" + docinfo.TargetLangCode ];
			if( documents.ContainsKey( docinfo.DisplayName + "#" + docinfo.TargetLangCode ) )
				return documents[ docinfo.DisplayName + "#" + docinfo.TargetLangCode ];

			// For a server document not yet cached, its .mbd is downloaded into the project's
			// "Source Files" folder and read with BiLingImporter.
			StringCollection sc = new StringCollection();
			sc.Add( docinfo.DisplayName + @".mbd" );
			RemoteFileDownloader.ExecuteRemoteFileDownloadNoProgressForm( projectDetailedInfo.ServerURL, projectDetailedInfo.ServerProjectInfo.Name, projectDetailedInfo.ServerProjectInfo.Guid, sc, Path.Combine( projectDetailedInfo.ServerProjectInfo.ProjectDirectory, @"Source Files" ) );

			using( BiLingImporter biLingImporter = new BiLingImporter( Path.Combine( Path.Combine( projectDetailedInfo.ServerProjectInfo.ProjectDirectory, @"Source Files" ), docinfo.DisplayName + @".mbd" ) , projectDetailedInfo.ServerProjectInfo.ProjectDirectory, null ) )
			{
				biLingImporter.Import();
				biLingImporter.FinishImport();
				// The imported record and document take the server record's guid, export path and
				// target language, so the cached copy matches the server's.
				biLingImporter.TranslationDocInfo.DocumentGuid = ((ServerProjectTranslationDocInfo)docinfo).DocumentGuid;
				// (the record's language pair dropped, as in the base: the current record holds its target language in its static info)
				biLingImporter.TranslationDocInfo.ExportPath = ((ServerProjectTranslationDocInfo)docinfo).ExportPath;
				biLingImporter.TranslationDocInfo.Document.TargetLangCode = ((ServerProjectTranslationDocInfo)docinfo).TargetLangCode;
				biLingImporter.TranslationDocInfo.Document._data.DocumentGuid = ((ServerProjectTranslationDocInfo)docinfo).DocumentGuid;

				documents[ biLingImporter.TranslationDocInfo.Name + "#" + biLingImporter.TranslationDocInfo.TargetLangCode ] = biLingImporter.TranslationDocInfo.Document;
			}

			// The downloaded document is passed to GetDocumentFromServer, and the document it
			// returns replaces the cache entry under the record's key.
			documents[ docinfo.DisplayName + "#" + docinfo.TargetLangCode ] = ServerProjectDocOperations.GetDocumentFromServer( (ServerProjectTranslationDocInfo)docinfo, projectDetailedInfo.ServerURL, projectDetailedInfo.ServerProjectInfo.Guid, documents[ docinfo.DisplayName + "#" + docinfo.TargetLangCode ] ).Document;
			documents[ docinfo.DisplayName + "#" + docinfo.TargetLangCode ]._data.TranslationDocumentType = ( projectDetailedInfo.ServerProjectInfo.LiveDocsProject ? TranslationDocumentType.OnlineLive : TranslationDocumentType.OnlineDesktop ); // the older in-memory document's type (its data's); LiveDocument/ServerProjectDocument are OnlineLive/OnlineDesktop

			return documents[ docinfo.DisplayName + "#" + docinfo.TargetLangCode ];
		}

		protected override TranslationEnvironment.TranslationEnvironment getTranslationEnvironment()
		{
			if( translationEnv == null )
				createTranslationEnvironment();
			return translationEnv;
		}

		protected override IDocumentInfo[] TranslationInfos
		{
			get
			{
				IDocumentInfo[] docinfoList = new IDocumentInfo[ projectDetailedInfo.ServerProjectTranslationDocs.Count ];
				// Starts at -1 because of the pre-increment, so the first record fills slot 0.
				int i = -1;
				foreach( ServerProjectTranslationDocInfo di in projectDetailedInfo.ServerProjectTranslationDocs )
				{
					docinfoList[ ++i ] = di;
				}
				return docinfoList;
			}
		}

		protected override TranslationViewInfo[] ViewInfos
		{
			get
			{
				// Server projects have no views, so this is always an empty array.
				return new TranslationViewInfo[ 0 ];
			}
		}

		protected override void SaveDocument( IDocumentInfo docinfo, TranslationDocument docData )
		{
			// A later save under the same name and language replaces the earlier document.
			documents[ docinfo.DisplayName + "#" + docinfo.TargetLangCode ] = docData;
			documents[ docinfo.DisplayName + "#" + docinfo.TargetLangCode ]._data.TranslationDocumentType = ( projectDetailedInfo.ServerProjectInfo.LiveDocsProject ? TranslationDocumentType.OnlineLive : TranslationDocumentType.OnlineDesktop ); // the older in-memory document's type (its data's); LiveDocument/ServerProjectDocument are OnlineLive/OnlineDesktop
		}

		protected override void OpenDocument( IDocumentInfo docinfo )
		{
			// Server records that are Unchanged are not opened; every other record is opened
			// through the window manager from the working directory.
			if( docinfo is ServerProjectTranslationDocInfo && ( (ServerProjectTranslationDocInfo)docinfo ).InfoState == InfoState.Unchanged )
				return;

			string filePath = ApplicationFramework.DocTypeManager.GetDocumentPath( typeof( TranslationDocument ), docinfo.DisplayName, currentWorkingDirectory ); // every translation document's type (ProjectTranslationDocumentInfo.GetDocType)
			RentaZo.Application.RentaZoApp.Instance.WindowManager.OnOpenDocument( filePath ); // the application's window manager
		}

		protected override void afterUpdatedDocumentFromBilingual( IDocumentInfo foundDocInfo, TranslationDocument doc )
		{
			// The sync request is keyed by the document guid, so an empty guid is refused.
			if(foundDocInfo.DocumentGuid == Guid.Empty)
				throw new Exception("The document is supposed to have a valid GUID.");

			string currentUserName = ClientSessionManager.Instance.GetServerInfo( projectDetailedInfo.ServerURL ).Username;
			string strToCompareWith = currentUserName;
			ushort assignedUserRole; // the role's number (105's DocumentAssignmentRole holds the values)
			// The user's role comes from case-insensitive comparison of the session's user name
			// with the translator and reviewer names.
			bool isTranslatorCurrentUser = strToCompareWith.Equals( foundDocInfo.TranslatorName, StringComparison.InvariantCultureIgnoreCase );
			bool isReviewer1CurrentUser = strToCompareWith.Equals( foundDocInfo.Reviewer1Name, StringComparison.InvariantCultureIgnoreCase );
			bool isReviewer2CurrentUser = strToCompareWith.Equals( foundDocInfo.Reviewer2Name, StringComparison.InvariantCultureIgnoreCase );
			assignedUserRole = ServerProjectRoleHelper.GetUserAssignmentRole( isTranslatorCurrentUser, isReviewer1CurrentUser, isReviewer2CurrentUser );

			ClientDocumentChanges changes = new ClientDocumentChanges();
			changes.DocumentGuid = foundDocInfo.DocumentGuid;
			changes.TargetLang = foundDocInfo.TargetLangCode;
			changes.ClientDocumentAssignmentRole = assignedUserRole;
			// The current request carries the row ids (the older SourceGuids) and whole rows (the older source, target and
			// status lists): each older row is made a current row (toChangedRow).
			for (int i = 0; i < doc._data._source.Count; i++)
			{
				changes.RowGuids.Add( doc.DataAccessor.GetSourceId( i ) );
				changes.ChangesIndexes.Add( i );
				changes.ChangesRows.Add( toChangedRow( doc.DataAccessor.GetSourceId( i ), doc._data._source[ i ], doc._data._target[ i ], doc._data._translationStatusCollection[ i ], currentUserName ) );
			}
		
			IServerDocumentManager serverDocumentManger = (IServerDocumentManager)RemotingClientHelper.Instance.GetObject( typeof( IServerDocumentManager ), projectDetailedInfo.ServerURL, "ServerDocumentManager" );
			using( RemotingInvocationContext remotingInvocationContext = new RemotingInvocationContext( RemotingInvocationContext.TimeOutEnum.Long ) )
			using( TempFileStream stream = TempFileStream.Create( FileAccess.ReadWrite ) )
			{
				// The request carries only this document's changes: no metadata on known documents
				// and no new documents.
				ServerDocumentSyncRequest request = new ServerDocumentSyncRequest( projectDetailedInfo.ServerProjectInfo.Guid, true );
				request.GetMetaOnKnowDocuments = false;
				request.GetNewDocuments = false;
				request.Documents.Add( changes );

				ByteBufferWithStream buffer = new ByteBufferWithStream( stream );
				// The request is serialized into a temporary file stream, which is then uploaded
				// under a fresh upload id.
				ByteBufferWithStream.CompactSave(buffer, request, true);
				Guid uploadFileId = Guid.NewGuid();

				// Chunked upload: each call seeks to the requested offset, reads up to numBytes,
				// sends what was read and returns that count; the cancel check always answers
				// false.
				UploaderDownloader.Upload( delegate( byte[] buffer2, int numBytes, long offset )
				{
					stream.Seek( offset, SeekOrigin.Begin );
					int count = stream.Read( buffer2, 0, numBytes );
					ClientJobManager.Instance.SendBytes( projectDetailedInfo.ServerURL, uploadFileId, buffer2,
						count, offset );
					return count;
				}, stream.Length, delegate() { return false; } );

				// The server job starts only after the whole upload and reads it by the upload id;
				// EndJob runs in the finally block, so the job is ended even if waiting throws.
				Guid jobGuid = serverDocumentManger.BeginSynchronize( uploadFileId );
				ClientJobManager.Instance.RegisterServerJob( this.projectDetailedInfo.ServerURL, jobGuid, false );
				try
				{
					ClientJobManager.Instance.WaitForJobToFinish( jobGuid, false, true, delegate() { return false; } );
				}
				finally
				{
					ClientJobManager.Instance.EndJob( jobGuid );
				}
			}
		}

		/// <summary>
		/// An older row of the in-memory document as the current row the sync request carries: its segments converted with
		/// their formatting and tags (147's GridSegmentConverter), the row id, and the status's state, lock and note (a comment of the user).
		/// </summary>
		private static RentaZo.CoreStructures.TranslationRowImpl toChangedRow( Guid rowId, Segment source, Segment target, TranslationSegmentStatus status, string userName )
		{
			// A null status leaves the default decoration; a non-empty note becomes one user
			// comment on the target, by the given user, time-stamped now in UTC.
			RentaZo.CoreStructures.RowDecorationImpl decoration = new RentaZo.CoreStructures.RowDecorationImpl();
			if( status != null )
			{
				decoration.TranslationState = currentState( status.TranslationState );
				decoration.Locked = status.Locked;
				if( !string.IsNullOrEmpty( status.Note ) )
					decoration.AddComment( new RentaZo.CoreStructures.Comment( status.Note, userName, new Bridarix.Utils.TimeStamp( DateTime.Now.ToUniversalTime() ), 0, RentaZo.CoreStructures.CommentOrigin.User, RentaZo.CoreStructures.CommentAppliesTo.Target ) );
			}
			return new RentaZo.CoreStructures.TranslationRowImpl( RentaZo.Controls.GridSegmentConverter.ToCoreSegment( source ), RentaZo.Controls.GridSegmentConverter.ToCoreSegment( target ),
				new RentaZo.CoreStructures.RowMeta( rowId, source == null ? null : source.Context, null, null, null, 0, 0 ), decoration );
		}

		/// <summary>The older state (105's TranslationState) as the current state number (071's TranslationStates).</summary>
		private static ushort currentState( TranslationState state )
		{
			// NotStarted and any state not listed map to NotStarted.
			switch( state )
			{
				case TranslationState.PreTranslated: return RentaZo.CoreStructures.TranslationStates.PreTranslated;
				case TranslationState.PartiallyEdited: return RentaZo.CoreStructures.TranslationStates.PartiallyEdited;
				case TranslationState.ManuallyConfirmed: return RentaZo.CoreStructures.TranslationStates.ManuallyConfirmed;
				case TranslationState.Reviewer1Confirmed: return RentaZo.CoreStructures.TranslationStates.Reviewer1Confirmed;
				case TranslationState.AssembledFromFragments: return RentaZo.CoreStructures.TranslationStates.AssembledFromFragments;
				case TranslationState.Proofread: return RentaZo.CoreStructures.TranslationStates.Proofread;
				case TranslationState.MachineTranslated: return RentaZo.CoreStructures.TranslationStates.MachineTranslated;
				case TranslationState.Rejected: return RentaZo.CoreStructures.TranslationStates.Rejected;
				default: return RentaZo.CoreStructures.TranslationStates.NotStarted;
			}
		}

		/// <summary>The current state number as the older state (the one currentState maps to it).</summary>
		private static TranslationState olderState( ushort state )
		{
			// Inverse of currentState found by scanning the enum; NotStarted is skipped in the
			// scan, so a number no other state maps to falls back to NotStarted.
			foreach( TranslationState s in Enum.GetValues( typeof( TranslationState ) ) )
				if( s != TranslationState.NotStarted && currentState( s ) == state )
					return s;
			return TranslationState.NotStarted;
		}

		/// <summary>
		/// First of three removal steps: the record leaves the project list, and a New record's
		/// cached document prepares its cleanup in the project's working subfolder.
		/// </summary>
		protected override void PrepareRemoveDocument( IDocumentInfo docinfo )
		{
			projectDetailedInfo.ServerProjectTranslationDocs.Remove( docinfo as ServerProjectTranslationDocInfo );

			string workingDir = ApplicationFramework.DocTypeManager.DocumentTypeMappingTable[ typeof( TranslationDocument ) ].WorkingDirectory;
			if( docinfo is ServerProjectTranslationDocInfo && ( (ServerProjectTranslationDocInfo)docinfo ).InfoState == InfoState.New )
				GetDocument( docinfo ).OnPrepareCleanup( projectDetailedInfo.ServerProjectInfo.ProjectDirectory + "\\" + workingDir );
		}

		protected override void CancelRemoveDocument( IDocumentInfo docinfo )
		{
			// Undoes PrepareRemoveDocument; the record is appended to the end of the list, not put
			// back at its former place.
			projectDetailedInfo.ServerProjectTranslationDocs.Add( docinfo as ServerProjectTranslationDocInfo );

			string workingDir = ApplicationFramework.DocTypeManager.DocumentTypeMappingTable[ typeof( TranslationDocument ) ].WorkingDirectory;
			if( docinfo is ServerProjectTranslationDocInfo && ( (ServerProjectTranslationDocInfo)docinfo ).InfoState == InfoState.New )
				GetDocument( docinfo ).OnCancelCleanup( projectDetailedInfo.ServerProjectInfo.ProjectDirectory + "\\" + workingDir );
		}

		protected override void CommitRemoveDocument( IDocumentInfo docinfo )
		{
			ServerProjectTranslationDocInfo serverProjDocInfo = docinfo as ServerProjectTranslationDocInfo;
			string workingDir = ApplicationFramework.DocTypeManager.DocumentTypeMappingTable[ typeof( TranslationDocument ) ].WorkingDirectory;
			// Only server records are cleaned up, and of those only New ones, whose documents are
			// in the cache.
			if( serverProjDocInfo == null )
				return;

			if( serverProjDocInfo.InfoState == InfoState.New )
				GetDocument( docinfo ).OnCommitCleanup( projectDetailedInfo.ServerProjectInfo.ProjectDirectory + "\\" + workingDir );
		}

		protected override IBilingualImporterSupportsUpdate createBilingualImporter( string filename )
		{
			// The resource container reaches the factory only if it is a ServerProjectDocument;
			// otherwise the as cast passes null.
			return BilingualImportUpdateFactory.CreateImporter( filename, GetDocExetension(filename), this, progressForm, importResourceContainer as ServerProjectDocument, projectDetailedInfo );
		}

		protected override void handleFinish()
		{
			// Without results the base summary is used; without a progress form no summary is
			// written.
			if( importResult == null )
			{
				base.handleFinish();
				return;
			}
			if( progressForm == null )
				return;

			int successNum = 0;
			foreach( DocumentImportResult div in importResult )
				if( div.Success )
					successNum++;
			// Total counts items plus extra documents in multi-file bilingual files, and failures
			// are total minus successes: 3 items, 2 extra and 4 successes give 5, 4 and 1.
			string summary = string.Format( summaryTemplate, (items.Count+extraDocCountInMultiFileBilingFiles).ToString(), successNum.ToString(), (items.Count+extraDocCountInMultiFileBilingFiles - successNum).ToString(), warningCount.ToString() );

			appendProgressLine( summary );
		}

		public static void CleanupTempDirs()
		{
			// Deletes the whole temporary tree recursively; any failure, such as a file still in
			// use, is ignored.
			if( Directory.Exists( ImportDirectory ) )
				try
				{
					Directory.Delete( ImportDirectory, true );
				}
				catch{}
		}
	}
}
