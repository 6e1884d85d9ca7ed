/*
 * Migrates a project folder from the older .mpr layout to the current project format.
 * PerformV5toV6Migration reads the same .mpr twice, once as the current ProjectInfo and once as
 * LegacyProjectInfo. It then runs the three Check methods, which sort local and remote TBs, TMs
 * and corpora into lists to convert and lists to drop. When conversion is needed, the user picks a
 * new name and folder, CopyPorjectContentDirectory copies the folder, and documents are rebuilt
 * from the legacy record and moved into the new layout. RemoveUnneededResources and
 * Migrator.AsyncConvert then finish the resources, and BinderQAConfigurations redirects old QA
 * type names during formatter deserialization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

using System.Windows.Forms;

using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Migration.Document;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TBEngineWrapper;
using RentaZo.Termbase.Common;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory;
using Bridarix.Utils;
using RentaZo.TranslationEnvironment;
using RentaZo.ReferenceDocuments;
using RentaZo.Translation;
using LanguageData = RentaZo.Languages.LanguageData;
using TBVersionException = RentaZo.TBEngineWrapper.TBVersionException; // what TermBase.AssertCompatibleVersion (TBEngineWrapper) throws

namespace RentaZo.Project.Migration
{
	#region ProjectInfo class

	// Named LegacyProjectInfo (the .mpr record of the older version, read under its element name ProjectInfo):
	// as ProjectInfo it would hide the current RentaZo.Project.ProjectInfo from the migraters of this namespace.
	[Serializable]
	[System.Xml.Serialization.XmlRoot("ProjectInfo")]
	public class LegacyProjectInfo
	{
		/// <summary>
		/// Every collection is created by the constructor, so an .mpr that lacks an element leaves
		/// an empty collection here rather than null; the XML serializer runs the parameterless
		/// constructor before filling properties.
		/// </summary>
		private LegacyTranslationInfoCollection translationInfos;
		private LegacyTranslationInfoCollection deletedTranslationInfos;
		private LegacyViewInfoCollection viewInfos;
		private ProjectInfoCore coreInfo;
		private ProjectStateInfo stateInfo;

		/// <summary>
		/// The resource collections also start empty. PerformV5toV6Migration reads only the
		/// document and view lists from this record and takes resources from the current
		/// ProjectInfo.
		/// </summary>
		private TMProjectInfoCollection tmProjectInfos;
		private TBProjectInfoCollection tbProjectInfos;
		private CorpusCollection rdProjectInfos;
		private ServerProjectConnectInformation serverProjectConnectInfo;
		private RentaZo.Networking.Common.ServerProject.SourceConnectionInfo sourceConnectionInfo;
		/// <summary>
		/// Stays ascending when the file carries no sorting order.
		/// </summary>
		private SortOrder trdocSortingOrder = SortOrder.Ascending;
		private int trdocSortingColumnIndex;
		private bool preferenceOfUserIsProofreader;
		/// <summary>
		/// A public field, so the XML serializer reads and writes it alongside the properties.
		/// </summary>
		public List<Guid> lastSelectedTBGuids = new List<Guid>();
		private TMEntryMetadata tmMetaDefaultValues = new TMEntryMetadata();
		/// <summary>
		/// This field and the two export path rules stay null unless the file supplies them.
		/// </summary>
		private IgnoreListSettings ignoreListSettings;

		private ExportPathRule projectFileExportPathRule;
		private ExportPathRule projectFolderExportPathRule;

		#region Constructor

		public LegacyProjectInfo()
		{
			translationInfos = new LegacyTranslationInfoCollection();
			deletedTranslationInfos = new LegacyTranslationInfoCollection();
			viewInfos = new LegacyViewInfoCollection();
			stateInfo = new ProjectStateInfo();
			// The core info is built from the full language table and then given an empty target
			// list, which the file's own values replace when present.
			coreInfo = new ProjectInfoCore( LanguageData.Languages );
			coreInfo.TargetLangCodes = new List<string>();

			tmProjectInfos = new TMProjectInfoCollection();
			tbProjectInfos = new TBProjectInfoCollection();
			rdProjectInfos = new CorpusCollection();
		}

		#endregion

		#region Public properties

		public LegacyTranslationInfoCollection TranslationInfos { get { return translationInfos; } set { translationInfos = value; } }
		public LegacyTranslationInfoCollection DeletedTranslationInfos { get { return deletedTranslationInfos; } set { deletedTranslationInfos = value; } }
		public LegacyViewInfoCollection ViewInfos { get { return viewInfos; } set { viewInfos = value; } }
		public ProjectInfoCore CoreInfo { get { return coreInfo; } set { coreInfo = value; } }
		public ProjectStateInfo StateInfo { get { return stateInfo; } set { stateInfo = value; } }

		/// <summary>
		/// Pairs the source with the first target code only. If the file adds no target to the
		/// constructor's empty list, the index throws ArgumentOutOfRangeException.
		/// </summary>
		public LanguagePair LanguagePair { get { return new LanguagePair( coreInfo.SourceLangCode, coreInfo.TargetLangCodes[ 0 ] ); } }

		public TMProjectInfoCollection TMProjectInfos { get { return tmProjectInfos; } set { tmProjectInfos = value; } }
		public TBProjectInfoCollection TBProjectInfos { get { return tbProjectInfos; } set { tbProjectInfos = value; } }
		public CorpusCollection RDProjectInfos { get { return rdProjectInfos; } set { rdProjectInfos = value; } }
		public ServerProjectConnectInformation ServerProjectConnectInfo { get { return serverProjectConnectInfo; } set { serverProjectConnectInfo = value; } }
		public RentaZo.Networking.Common.ServerProject.SourceConnectionInfo SourceConnectionInfo { get { return sourceConnectionInfo; } set { sourceConnectionInfo = value; } }
		/// <summary>
		/// Connected means only that SourceConnectionInfo was set; nothing else is checked.
		/// </summary>
		public bool IsSourceConnected { get { return sourceConnectionInfo != null; } }

		/// <summary>
		/// Holds no per-record value: reading or writing goes to the user settings singleton, so a
		/// value set here, including during deserialization, changes that shared setting.
		/// </summary>
		public string DocumentPath
		{
			get { return Controls.Application.UserSettings.UserApplicationData.Instance.DocumentPath; }
			set { Controls.Application.UserSettings.UserApplicationData.Instance.DocumentPath = value; }
		}

		public int TrdocSortingColumnIndex { get { return trdocSortingColumnIndex; } set { trdocSortingColumnIndex = value; } }
		public SortOrder TrdocSortingOrder { get { return trdocSortingOrder; } set { trdocSortingOrder = value; } }
		public bool PreferenceOfUserIsProofreader { get { return preferenceOfUserIsProofreader; } set { preferenceOfUserIsProofreader = value; } }

		public TMEntryMetadata TMMetaDefaultValues { get { return tmMetaDefaultValues; } set { tmMetaDefaultValues = value; } }

		public IgnoreListSettings IgnoreListSettings { get { return ignoreListSettings; } set { ignoreListSettings = value; } }

		public ExportPathRule ProjectFileExportPathRule { get { return projectFileExportPathRule; } set { projectFileExportPathRule = value; } }
		public ExportPathRule ProjectFolderExportPathRule { get { return projectFolderExportPathRule; } set { projectFolderExportPathRule = value; } }

		#endregion

		#region Public methods

		/// <summary>
		/// Each ContainsView overload passes straight to ViewInfos, matching by GUID, by document
		/// name alone, or by name plus target language.
		/// </summary>
		public bool ContainsView( Guid id, out string foundViewName, out string foundViewTargetLang ) { return ViewInfos.Contains( id, out foundViewName, out foundViewTargetLang ); }
		public bool ContainsView( string docName ) { return ViewInfos.Contains( docName ); }
		public bool ContainsView( string docName, string targetLangCode, out Guid foundViewGuid, out string foundViewName ) { foundViewGuid = Guid.Empty; foundViewName = null; return ViewInfos.Contains( docName, targetLangCode, out foundViewGuid, out foundViewName ); }

		/// <summary>
		/// The ContainsTrDocument overloads mirror the view lookups against TranslationInfos with
		/// the same three kinds of match.
		/// </summary>
		public bool ContainsTrDocument( Guid id, out string foundDocName, out string foundDocTargetLang ) { return TranslationInfos.Contains( id, out foundDocName, out foundDocTargetLang ); }
		public bool ContainsTrDocument( string docName ) { return TranslationInfos.Contains( docName ); }
		public bool ContainsTrDocument( string docName, string targetLangCode, out Guid foundDocGuid, out string foundDocName ) { foundDocGuid = Guid.Empty; foundDocName = null; return TranslationInfos.Contains( docName, targetLangCode, out foundDocGuid, out foundDocName ); }

		#endregion

		/// <summary>
		/// Server connection settings kept inside the legacy record. liveDocsProject starts true,
		/// and the empty constructor serves the serializer.
		/// </summary>
		[Serializable]
		public class ServerProjectConnectInformation
		{
			private string serverName;
			private Guid serverProjectGuid;
			private Guid forumGuid;
			private bool enableCommunication;
			private bool hasAdminRightOnServerProject;
			private bool liveDocsProject = true;
			private bool allowSplitJoin;
			private bool includePreview;
			private bool recordVersionHistory;
			private bool includeSkeleton;

			#region Constructors

			public ServerProjectConnectInformation()
			{
			}

			/// <summary>
			/// Copies the flags of the server project info. HasAdminRightOnServerProject is not
			/// taken from it and keeps false until set.
			/// </summary>
			public ServerProjectConnectInformation( string serverName, Networking.Common.ServerProject.ServerProjectInfo serverProjectInfo )
			{
				this.serverName = serverName;
				this.serverProjectGuid = serverProjectInfo.Guid;
				this.forumGuid = serverProjectInfo.ForumGuid;
				this.enableCommunication = serverProjectInfo.EnableComm;
				// Set through the property, which only stores the field, so the result is the same
				// as for the direct assignments around it.
				this.IncludeSkeleton = serverProjectInfo.IncludeSkeleton;
				liveDocsProject = serverProjectInfo.ServerDocsProject;
				this.allowSplitJoin = serverProjectInfo.CanSplitJoin;
				this.includePreview = serverProjectInfo.IncludePreview;
				this.recordVersionHistory = serverProjectInfo.RecordDocumentVersionHistory;
			}
			#endregion

			public string ServerName { get { return serverName; } set { serverName = value; } }
			public Guid ServerProjectGuid { get { return serverProjectGuid; } set { serverProjectGuid = value; } }
			public Guid ForumGuid { get { return forumGuid; } set { forumGuid = value; } }
			public bool EnableCommunication { get { return enableCommunication; } set { enableCommunication = value; } }
			public bool HasAdminRightOnServerProject { get { return hasAdminRightOnServerProject; } set { hasAdminRightOnServerProject = value; } }
			public bool LiveDocsProject { get { return liveDocsProject; } set { liveDocsProject = value; } }
			public bool AllowSplitJoin { get { return allowSplitJoin; } set { allowSplitJoin = value; } }
			public bool IncludePreview { get { return includePreview; } set { includePreview = value; } }
			public bool RecordVersionHistory { get { return recordVersionHistory; } set { recordVersionHistory = value; } }
			public bool IncludeSkeleton { get { return includeSkeleton; } set { includeSkeleton = value; } }
		}

	}

	#endregion

	public static class ProjectMigrator
	{
		/// <summary>
		/// Returns the migrated ProjectInfo, or null when the user declines a prompt, when the
		/// project type can't be migrated, or when copying or background conversion fails or is
		/// cancelled. projectDirectory is passed by ref so the caller learns the new folder when a
		/// copy is made; without conversion it keeps the value given.
		/// </summary>
		public static Project.ProjectInfo PerformV5toV6Migration( ref String projectDirectory )
		{
			// find .mpr file, and deserialize
			String mprPath = Directory.GetFiles( projectDirectory, "*.mpr" )[ 0 ];
			// Both reads parse the same file. The current type supplies everything that carries
			// over, and the legacy type supplies the document and view lists that must be
			// converted.
			Project.ProjectInfo projInfV6 = (Project.ProjectInfo)SerializationHelper.DeserializeXML( typeof( Project.ProjectInfo ), mprPath );
			LegacyProjectInfo projInfV5 = (LegacyProjectInfo)SerializationHelper.DeserializeXML( typeof( LegacyProjectInfo ), mprPath );

			// set new GUID
			projInfV6.CoreInfo.ID = Guid.NewGuid();

			// check included project resources 
			bool convertNeeded = false;
			bool futureResourcesIncluded = false;
			// True when the stored version is missing or below 4.0.100; the value is only passed
			// on to Migrator.AsyncConvert.
			bool doNotMigrateResources = projInfV6.CoreInfo.Version == null || !projInfV6.CoreInfo.Version.IsVersionMinimum( new RentaZoVersion( 4, 0, 100 ) );
			List<TBProjectInfo> tbinfos2convert = new List<TBProjectInfo>();
			List<TBProjectInfo> tbinfos2remove = new List<TBProjectInfo>();
			// The three Check calls share the two flags. Any of them may set convertNeeded for an
			// older resource or futureResourcesIncluded for a newer one, and each fills its own
			// lists. An unreadable local TM or a remote TM or TB of another version lands in a
			// remove list without setting a flag.
			CheckTBProjectInfos( projInfV6, ref convertNeeded, ref futureResourcesIncluded, tbinfos2convert, tbinfos2remove );
			List<TMProjectInfo> tminfos2convert = new List<TMProjectInfo>();
			List<TMProjectInfo> tmsToRemove = new List<TMProjectInfo>();
			CheckTMProjectInfos( projInfV6, ref convertNeeded, ref futureResourcesIncluded, tminfos2convert, tmsToRemove );
			List<CorpusInfo> corpusinfos2convert = new List<CorpusInfo>();
			List<CorpusInfo> corporaToRemove = new List<CorpusInfo>();
			CheckRDProjectInfos( projInfV6, ref convertNeeded, ref futureResourcesIncluded, corpusinfos2convert, corporaToRemove );
			// check ProjectInfoCore version
			bool forceVersionChange = false;
			// A missing version, which the line above allows, is treated as below 6.0.0.
			if ( projInfV6.CoreInfo.Version == null || !projInfV6.CoreInfo.Version.IsVersionMinimum( new RentaZoVersion( 6, 0, 0 ) ) )
			{
				// An old or missing core version is raised to the running product's version. That
				// alone forces the full copy-and-convert path, even when every resource is
				// current.
				projInfV6.CoreInfo.Version = ActivationHandler.GetMainProductVersion();
				forceVersionChange = true;
				convertNeeded = true;
			}

			// check future resource points arent revertible - remove them fast
			if ( futureResourcesIncluded )
			{
				string caption = RentaZoResourceManager.Instance.GetString( "Project.Migration.Caption" );
				string message = RentaZoResourceManager.Instance.GetString( "Project.MigrationProject.RemoveFutureResource.Text" );
				// Declining here leaves everything untouched, since no copy or removal has
				// happened yet.
				if ( MessageBoxEx.ShowFromUIThread( message, caption, MessageBoxButtons.YesNo ) != DialogResult.Yes ) return null;
			}

			ProjectMigrationForm pmForm = null;
			try
			{
				if ( convertNeeded )
				{
					// These refusals apply only on the conversion path. A handoff or local copy
					// project that has only future resources still reaches the removal step below.
					if ( projInfV6.CoreInfo.Type == ProjectType.Handoff )
					{
						string caption = RentaZoResourceManager.Instance.GetString( "Project.Migration.Caption" );
						string message = RentaZoResourceManager.Instance.GetString( "Project.MigrationProject.HandoffNoMigrate.Text" );
						MessageBoxEx.ShowFromUIThread( message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						return null;
					}
					else if ( projInfV6.CoreInfo.Type == ProjectType.LocalCopy )
					{
						string caption = RentaZoResourceManager.Instance.GetString( "Project.Migration.Caption" );
						string message = RentaZoResourceManager.Instance.GetString( "Project.LocalCopy.MigrateNotSupported.Text" );
						MessageBoxEx.ShowFromUIThread( message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
						return null;
					}

					// gather project names and ask for new project name and directory
					string currentProject = Path.GetFileName( projectDirectory );
					// The three flags tell the form whether any TM, TB or corpus is waiting for
					// conversion.
					pmForm = new ProjectMigrationForm( currentProject, tminfos2convert.Count > 0, tbinfos2convert.Count > 0, corpusinfos2convert.Count > 0 );
					if ( pmForm.ShowDialog() != DialogResult.OK ) return null;

					// set need2convert values based on neeed2migrate bools set in the form
					if ( !pmForm.Need2MigrateTM )
					{
						// A resource kind the user chose not to migrate moves wholesale to its
						// remove list, so it is dropped from the project instead of converted.
						tmsToRemove.AddRange( tminfos2convert );
						tminfos2convert.Clear();
					}
					if ( !pmForm.Need2MigrateTB )
					{
						tbinfos2remove.AddRange( tbinfos2convert );
						tbinfos2convert.Clear();
					}
					if ( !pmForm.Need2MigrateCorpora )
					{
						corporaToRemove.AddRange( corpusinfos2convert );
						corpusinfos2convert.Clear();
					}

					// create new dir, set new project name, and copy content dir - or kill migration
					string NewProjectDirectory = pmForm.ConvertedProjectPath;
					projInfV6.CoreInfo.Name = pmForm.ConvertedProjectName;
					// The copy is made before anything changes on disk, so the original folder
					// keeps its state; a failed or cancelled copy ends the migration with null.
					if ( !CopyPorjectContentDirectory( projectDirectory, NewProjectDirectory ) ) return null;
					// From here on the ref parameter names the new folder, which the caller
					// receives as well.
					projectDirectory = NewProjectDirectory;

					// set document paths
					String newDocPath = Path.Combine( NewProjectDirectory, "Documents" );
					// projectDirectory already holds the new folder, so this old-layout path also
					// points inside the copy, and the moves below rearrange copied files only.
					String oldDocPath = Path.Combine( projectDirectory, "Translation Documents" );

					// convert translation docinfos and view infos
					projInfV6.TranslationInfos = ConverterFactory.ConvertTranslationInfoCollection( projInfV5.TranslationInfos, newDocPath, oldDocPath );
					projInfV6.DeletedTranslationInfos = ConverterFactory.ConvertTranslationInfoCollection( projInfV5.DeletedTranslationInfos, newDocPath, oldDocPath );
					if ( projInfV5.ViewInfos.Count > 0 ) projInfV6.ViewInfos = ConverterFactory.ConvertViewInfoCollection( oldDocPath, projInfV5.ViewInfos, projInfV6.TranslationInfos );

					// move preview directories and document files into the new place
					foreach ( ProjectTranslationDocumentInfo trInf in ( (IEnumerable<ProjectTranslationDocumentInfo>)projInfV6.TranslationInfos ).Union<ProjectTranslationDocumentInfo>( (IEnumerable<ProjectTranslationDocumentInfo>)projInfV6.DeletedTranslationInfos ) )
					{
						// create document folder
						string newDocumentPath = Path.Combine( newDocPath, trInf.DocumentInfo.GetDocumentStorageDirectoryPath( NewProjectDirectory ) );
						// The storage folder is created before any file is moved into it;
						// CreateDirectory leaves an existing folder as it is.
						Directory.CreateDirectory( newDocumentPath );

						// move ".preview" directory
						string previewDirPath = Path.Combine( oldDocPath, string.Format( "{0}.preview", trInf.Name ) );
						// The preview folder is moved only when the copy contains one.
						if ( Directory.Exists( previewDirPath ) ) Directory.Move( previewDirPath, trInf.DocumentInfo.GetPreviewDirectoryPath( NewProjectDirectory ) );

						// setup files in new document directory
						foreach ( string vdFile in Directory.GetFiles( oldDocPath, string.Format( "{0}.???", trInf.Name ) ) )
						{
							// handle "skeleton file problem"
							string newHandoffFileName = Path.GetFileName( vdFile );
							// A file named exactly the document name plus one extension is renamed
							// to doc with that extension. For a document named report.docx,
							// report.docx.abc becomes doc.abc, and every other match keeps its own
							// name.
							if ( Path.GetFileNameWithoutExtension( vdFile ) == trInf.Name ) newHandoffFileName = "doc" + Path.GetExtension( vdFile );
							IOHelper.MoveFileRetry( vdFile, Path.Combine( newDocumentPath, newHandoffFileName ) );
						}
					}

					// remove old project file, and handoff files of project
					File.Delete( Path.Combine( NewProjectDirectory, Path.GetFileName( mprPath ) ) );
					// Together with the copied .mpr, TermExtract.xml and the TEX folder are
					// removed from the new folder when present; the original folder keeps them.
					if ( File.Exists( Path.Combine( NewProjectDirectory, "TermExtract.xml" ) ) ) File.Delete( Path.Combine( NewProjectDirectory, "TermExtract.xml" ) );
					if ( Directory.Exists( Path.Combine( NewProjectDirectory, "TEX" ) ) ) Directory.Delete( Path.Combine( NewProjectDirectory, "TEX" ), true );
				}

				// invoke Migrator to:
				//			-	convert TBs and TMs
				//			- convert Corpora
				//			-	remove future resources
				if ( convertNeeded || futureResourcesIncluded )
				{
					// remove unneeded resources, and collect step list for background task
					List<string> tasks = RemoveUnneededResources( projInfV6, tbinfos2remove, tmsToRemove, corporaToRemove );

					// get global infos from project infos
					List<TMGlobalInfo> gis = new List<TMGlobalInfo>();
					// Only resources still marked for conversion are passed on, and by now those
					// lists reflect the choices made in the form.
					foreach ( TMProjectInfo pi in tminfos2convert ) gis.Add( pi.GlobalInfo );
					List<TBGlobalInfo> tbglobals = new List<TBGlobalInfo>();
					// When no form was shown, as when only future resources are removed, the three
					// backup folders passed below are null. The step list from the removal is
					// handed on as well, and the converter's result decides between the project
					// and null.
					foreach ( TBProjectInfo pi in tbinfos2convert ) tbglobals.Add( pi.GlobalInfo );

					// run the asynchronous converter tasks
					if ( Migrator.AsyncConvert( ThreadParentFormHelper.ApplicationMainForm, tbglobals, gis, corpusinfos2convert,
						pmForm != null ? pmForm.TBBackupFolderPath : null,
						pmForm != null ? pmForm.TMBackupFolderPath : null,
						pmForm != null ? pmForm.CorpusBackupFolderPath : null,
						projInfV6, projectDirectory, doNotMigrateResources, forceVersionChange, tasks ) )
						return projInfV6;
					else
						return null;
				}
				else
				{
					// Even with nothing to convert and no future resources, the remove lists can
					// hold unreadable or mismatched resources. They are dropped here, and the step
					// list is not needed.
					RemoveUnneededResources( projInfV6, tbinfos2remove, tmsToRemove, corporaToRemove );
					return projInfV6;
				}
			}
			finally
			{
				// The form exists only on the conversion path and is disposed on every exit,
				// including the early returns.
				if ( pmForm != null ) pmForm.Dispose();
			}
		}

		#region Project dircetory copy logic

		/// <summary>
		/// Returns true only when the target differs from the source by plain string comparison,
		/// the user agrees to replace an existing target, and the copy runs to the end without
		/// being cancelled.
		/// </summary>
		public static bool CopyPorjectContentDirectory( String oldProjectDirectory, String newProjectDirectory )
		{
			// check for new project place viability
			if ( newProjectDirectory == oldProjectDirectory )
			{
				string caption = RentaZoResourceManager.Instance.GetString( "Project.Migration.Caption" );
				string message = RentaZoResourceManager.Instance.GetString( "Project.MigrationProject.SelfOverwriteError" );
				MessageBoxEx.ShowFromUIThread( message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error );
				return false;
			}

			// check if the directory already exists at that place - ask for deletion / kill migration
			if ( Directory.Exists( newProjectDirectory ) )
			{
				string caption = RentaZoResourceManager.Instance.GetString( "Project.Migration.Caption" );
				string message = RentaZoResourceManager.Instance.GetString( "Project.MigrationProject.DirectoryExists" );
				if ( MessageBoxEx.ShowFromUIThread( message, caption, MessageBoxButtons.YesNo ) != DialogResult.Yes ) return false;

				// remove project from list if existed before and delete old conv. project dir
				ProjectAdminInfoBlock block1 = ProjectRegisty.projectList.FirstOrDefault( x => x.ProjectFolderFullPath == newProjectDirectory );
				// An existing target is first taken out of the project registry by exact folder
				// path and then deleted recursively, so the copy starts in an empty place.
				if ( block1 != null ) ProjectRegisty.Remove( block1 );
				Directory.Delete( newProjectDirectory, true );
			}

			// copy project dir
			DelayedProgressForm dpf = new DelayedProgressForm( ThreadParentFormHelper.ApplicationMainForm, RentaZoResourceManager.Instance.GetString( "Migration.ProgressForm.CopyingFiles" ) );
			// Do runs the copy under the progress form. The copy routine polls the form's
			// Cancelled flag, which this method then reports as failure.
			dpf.Do( ( ) => recursiveCopyDirectory( oldProjectDirectory, newProjectDirectory, dpf ) );
			return !dpf.Cancelled;
		}

		private static void recursiveCopyDirectory( String source, String target, DelayedProgressForm form )
		{
			// Progress is sized by counting every file in the whole tree up front. Each copied
			// file adds one step below, and directories add none.
			int maxProgress = Directory.GetFiles( source, "*", SearchOption.AllDirectories ).Length;
			form.ProgressForm.SafeSetMaxProgress( maxProgress );
			form.ProgressForm.SafeSetMaxProgressForAll( maxProgress );

			// One ParallelOptions with its limited scheduler is shared by the whole recursion, so
			// nested parallel loops use the same scheduler.
			recursiveCopyDirectoryCore( source, target, new System.Threading.Tasks.ParallelOptions() { TaskScheduler = new LimitedConcurrencyLevelTaskScheduler( 8, 25 ) }, form );
		}

		private static void recursiveCopyDirectoryCore( String source, String target, System.Threading.Tasks.ParallelOptions options, DelayedProgressForm form )
		{
			// Adds a trailing separator so that joining a child name later gives a path inside
			// target.
			if ( target[ target.Length - 1 ] != Path.DirectorySeparatorChar )
				target += Path.DirectorySeparatorChar;

			if ( !Directory.Exists( target ) ) Directory.CreateDirectory( target );

			String[] files = Directory.GetFileSystemEntries( source );
			System.Threading.Tasks.Parallel.ForEach( files, options, element =>
			{
				// Cancellation is checked per entry, so entries already started finish, the rest
				// are skipped, and the copy can end partial.
				if ( form.Cancelled ) return;
				if ( Directory.Exists( element ) )
					recursiveCopyDirectoryCore( element, target + Path.GetFileName( element ), options, form );
				else
				{
					// Existing files are overwritten, and each copied file steps the progress once
					// to match the up-front count.
					File.Copy( element, target + Path.GetFileName( element ), true );
					form.ProgressForm.SafeStepProgress( true );
				}
			} );
		}

		#endregion

		#region Migration preparation logic

		/// <summary>
		/// Sorts the project's TMs by recorded version, 5 being current. A local TM below 5 is
		/// opened through the engine: if that throws, it is dropped; if the engine reports a
		/// version other than 5, it is queued for conversion; if it reports 5, only the stale
		/// recorded number is corrected. A local TM above 5 is dropped as a future resource. A
		/// remote TM of any version but 5 is dropped without setting either flag.
		/// </summary>
		private static void CheckTMProjectInfos( Project.ProjectInfo pInfV6, ref bool need2convert, ref bool need2removefutureresources, List<TMProjectInfo> tminfos2convert, List<TMProjectInfo> tmsToRemove )
		{
			foreach ( TMProjectInfo projectTMInf in pInfV6.TMProjectInfos )
			{
				switch ( projectTMInf.GlobalInfo.Type )
				{
					case ResourceType.Local:
						if ( projectTMInf.GlobalInfo.Version < 5 )
						{
							TMInfo realInfo = null;
							// The catch leaves the case with break, so a TM whose info can't be
							// read skips the version test below.
							try { realInfo = TMOperationsHelper.GetInfoFromEngine( projectTMInf.GlobalInfo.Guid, projectTMInf.GlobalInfo.Directory, true ); }
							catch ( Exception ) { tmsToRemove.Add( projectTMInf ); break; }

							if ( realInfo.Version != 5 )
							{
								tminfos2convert.Add( projectTMInf );
								need2convert = true;
							}
							else projectTMInf.GlobalInfo.Version = 5;
						}
						else if ( projectTMInf.GlobalInfo.Version > 5 )
						{
							tmsToRemove.Add( projectTMInf );
							need2removefutureresources = true;
						}
						break;
					case ResourceType.Remote:
						if ( projectTMInf.GlobalInfo.Version != 5 ) tmsToRemove.Add( projectTMInf );
						break;
				}
			}
		}

		/// <summary>
		/// Works like the TM check with 3 as the current data version. For a local corpus below 3
		/// the full properties XML is read: an unreadable file drops it, a file still below 3
		/// queues it for conversion, and any other file only raises the recorded version to 3. A
		/// local corpus above 3 is dropped as a future resource, and remote corpora are never
		/// touched.
		/// </summary>
		private static void CheckRDProjectInfos( Project.ProjectInfo pInfV6, ref bool need2convert, ref bool need2removefutureresources, List<CorpusInfo> corpusinfos2convert, List<CorpusInfo> corpuraToRemove )
		{
			foreach ( CorpusInfo projectRDInf in pInfV6.RDProjectInfos.CorpusList )
			{
				switch ( projectRDInf.GetResourceType() )
				{
					case ResourceType.Local:
						if ( projectRDInf.DataVersion < 3 )
						{
							// try to open the full XML
							CorpusProperties props = new CorpusProperties();
							try { props = (CorpusProperties)SerializationHelper.DeserializeXML( typeof( CorpusProperties ), Corpus.GetFullXMLFileName( projectRDInf.FullPath ) ); }
							catch ( Exception ) { props = null; }

							if ( props == null ) corpuraToRemove.Add( projectRDInf );
							else
							{
								if ( props.DataVersion < 3 )
								{
									corpusinfos2convert.Add( projectRDInf );
									need2convert = true;
								}
								else projectRDInf.DataVersion = 3;
							}
						}
						else if ( projectRDInf.DataVersion > 3 )
						{
							corpuraToRemove.Add( projectRDInf );
							need2removefutureresources = true;
						}
						break;
					case ResourceType.Remote:
						break;
				}
			}
		}

		/// <summary>
		/// Compares against TBGlobalInfo.CurrentVersion. For a local TB recorded as older,
		/// AssertCompatibleVersion checks its folder. If the check returns, break leaves the TB as
		/// it is, with the recorded version unchanged. A TBVersionException marked Legacy queues
		/// conversion, any other TBVersionException drops it as a future resource, and any other
		/// exception queues conversion. A newer local TB is dropped as a future resource, and a
		/// remote TB of another version is dropped without a flag.
		/// </summary>
		private static void CheckTBProjectInfos( Project.ProjectInfo pInfV6, ref bool need2convert, ref bool need2removefutureresources, List<TBProjectInfo> tbinfos2convert, List<TBProjectInfo> tbinfos2remove )
		{
			foreach ( TBProjectInfo projectTBInf in pInfV6.TBProjectInfos )
			{
				switch ( projectTBInf.GlobalInfo.Type )
				{
					case ResourceType.Local:
						if ( projectTBInf.GlobalInfo.Version < TBGlobalInfo.CurrentVersion )
						{
							try { TermBase.AssertCompatibleVersion( projectTBInf.GlobalInfo.Directory ); break; }
							catch ( TBVersionException tbve )
							{
								if ( tbve.Legacy ) { tbinfos2convert.Add( projectTBInf ); need2convert = true; }
								else { tbinfos2remove.Add( projectTBInf ); need2removefutureresources = true; }
							}
							catch ( Exception ) { tbinfos2convert.Add( projectTBInf ); need2convert = true; }
						}
						else if ( projectTBInf.GlobalInfo.Version > TBGlobalInfo.CurrentVersion )
						{
							tbinfos2remove.Add( projectTBInf );
							need2removefutureresources = true;
						}
						break;
					case ResourceType.Remote:
						if ( projectTBInf.GlobalInfo.Version != TBGlobalInfo.CurrentVersion ) tbinfos2remove.Add( projectTBInf );
						break;
				}
			}
		}

		/// <summary>
		/// Removes each listed resource from the project's collections in the order TMs, TBs,
		/// corpora, and returns one localized step description per removal in that same order.
		/// Empty lists give an empty step list.
		/// </summary>
		private static List<String> RemoveUnneededResources( Project.ProjectInfo pInfV6, List<TBProjectInfo> tbinfos2remove, List<TMProjectInfo> tmsToRemove, List<CorpusInfo> corporaToRemove )
		{
			List<string> resultingTasks = new List<string>();

			foreach ( TMProjectInfo inf in tmsToRemove )
			{
				pInfV6.TMProjectInfos.Remove( inf );
				resultingTasks.Add( string.Format( RentaZoResourceManager.Instance.GetString( "Migration.ProgressForm.RemovingProjectTM" ), inf.GlobalInfo.Name ) );
			}

			foreach ( TBProjectInfo inf in tbinfos2remove )
			{
				pInfV6.TBProjectInfos.Remove( inf );
				resultingTasks.Add( string.Format( RentaZoResourceManager.Instance.GetString( "Migration.ProgressForm.RemovingProjectTB" ), inf.GlobalInfo.Name ) );
			}

			foreach ( CorpusInfo inf in corporaToRemove )
			{
				pInfV6.RDProjectInfos.CorpusList.Remove( inf );
				resultingTasks.Add( string.Format( RentaZoResourceManager.Instance.GetString( "Migration.ProgressForm.RemovingProjectRD" ), inf.Name ) );
			}

			return resultingTasks;
		}

		#endregion
	}

	/// <summary>
	/// Custom binder to convert QA config classes to current version from V5
	/// </summary>
	public class BinderQAConfigurations : SerializationBinder
	{
		/// <summary>
		/// Rewrites the four QA type names of the old RentaZo.QA namespace to names under
		/// RentaZo.Project.Migration and keeps the assembly name given. Every other type name
		/// passes through unchanged. Type.GetType returns null when the resulting name can't be
		/// resolved.
		/// </summary>
		public override Type BindToType( string assemblyName, string typeName )
		{
			// class QAConfig ( and subclasses ) now reststed in rentazo.project namespace from rentazo.QA
			switch ( typeName )
			{
				case "RentaZo.QA.QAConfigurations":
					typeName = ( "RentaZo.Project.Migration.QAConfigurations" );
					break;
				case "RentaZo.QA.QALanguageSpecificConfiguration":
					typeName = ( "RentaZo.Project.Migration.QALanguageSpecificConfiguration" );
					break;
				case "RentaZo.QA.QATerminologyCheckDirection":
					typeName = ( "RentaZo.Project.Migration.QATerminologyCheckDirection" );
					break;
				case "RentaZo.QA.QATranslationConsintencyCheckDirection":
					typeName = ( "RentaZo.Project.Migration.QATranslationConsintencyCheckDirection" );
					break;
			}
			return Type.GetType( String.Format( "{0}, {1}", typeName, assemblyName ) );
		}
	}
}
