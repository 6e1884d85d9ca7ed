/*
 * Runs pre-translation of project documents inside the client, filling rows from translation
 * memories, corpora, term bases and, when chosen, machine translation, and running QA on rows. Two
 * static entry points each build a controller: one shows a settings dialog prefilled from saved
 * user options, the other takes content-source options and a fixed document list. Each constructor
 * derives match thresholds and corpus lookup settings, then hands itself to ClientJobExecuter,
 * while the protected overrides supply the lookups, rights checks and batch setup. currentDocument
 * is set and cleared around each document by the scope manager's callbacks, and most lookups read
 * it. Batch TM and corpus lookups are restarted whenever the processed target language changes,
 * and closed at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Bridarix.Utils.Application;

using RentaZo.Activator.Common;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.CoreStructures.Versioning;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.GUI.CorpusManager;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.Translation;
using RentaZo.TranslationMemory.Common;
using RentaZo.QA;
using RentaZo.Termbase;
using RentaZo.TranslationMemory;
using RentaZo.Application;
using Segment = RentaZo.CoreStructures.Segment;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow
using RentaZo.Common.Activation;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.TranslationEnvironment.MT.Common;
using PreTranslateAcceptance = RentaZo.Common.PreTranslateAcceptance;
using ExceptionHandler = RentaZo.Controls.Application.ExceptionHandler;
// The older names of the project's TM and corpus managers
using TranslationMemoryManager = RentaZo.TranslationMemory.ProjectTMManager;
using ClientCorpusManager = RentaZo.ReferenceDocuments.CorpusManager.ProjectCorpusManager;


namespace RentaZo.Project
{
	/// <summary>
	/// In-process pre-translation. This runs in the client.
	/// </summary>
	public class PreTranslateController : PreTranslateJobBase<IGuiContextOwnerForm>
	{
		/// <summary>
		/// Pops up a settings dialog and starts the recalculation.
		/// </summary>
		public static void ExecutePreTranslation( Form ownerForm, ProjectDocument projectDocument )
		{
			// Checked before events are suspended, so a null project never leaves the Document
			// refresh category suspended.
			if ( projectDocument == null )
				throw new ArgumentNullException( "projectLevel" );

			// Document refresh events stay suspended while the constructor runs the whole job, so
			// row changes do not each refresh the GUI; one event for the project is fired after
			// resuming.
			GUIChangeTracker.Instance.SuspendEvent( GUIRefreshCategories.Document );
			// The constructor does all the work, including the dialog and the job; the instance is
			// not kept.
			new PreTranslateController( ownerForm, projectDocument );
			GUIChangeTracker.Instance.ResumeEvent( GUIRefreshCategories.Document );
			GUIChangeTracker.Instance.FireGUIChangedEvent( GUIRefreshCategories.Document, projectDocument.ProjectGuid );
		}

		/// <summary>
		/// Starts the pretranslate with the given progress form and setting.
		/// </summary>
		public static void ExecutePreTranslation( ProgressForm progressForm, ProjectTranslationDocumentInfo[] documents, ProjectDocument projectDocument,
			ContentSourcePreTransOptions options )
		{
			if ( projectDocument == null )
				throw new ArgumentNullException( "projectLevel" );

			// Same suspend, run, resume and fire sequence as the dialog overload, but no dialog is
			// shown.
			GUIChangeTracker.Instance.SuspendEvent( GUIRefreshCategories.Document );
			new PreTranslateController( progressForm, documents, projectDocument, options );
			GUIChangeTracker.Instance.ResumeEvent( GUIRefreshCategories.Document );
			GUIChangeTracker.Instance.FireGUIChangedEvent( GUIRefreshCategories.Document, projectDocument.ProjectGuid );
		}

		/// <summary>
		/// Project whose settings, language codes, MT handler and user name provider feed the
		/// lookups and snapshots.
		/// </summary>
		protected ProjectDocument projectDocument;
		/// <summary>
		/// Set by DocumentProcessStarted and cleared by DocumentProcessEnd; the TB,
		/// non-translatable, QA, TM and MT lookups read it, so they only work between those two
		/// callbacks.
		/// </summary>
		private TranslationDocument currentDocument;
		/// <summary>
		/// Fixed document list from the content-source overload; it stays null for the dialog
		/// overload, which makes initPretranslate build the scope manager from scope instead.
		/// </summary>
		private ProjectTranslationDocumentInfo[] documents;

		private PreTranslateController( Form ownerForm, ProjectDocument projectDocument )
			: base( projectDocument )
		{
			this.projectDocument = projectDocument;

			// Term extraction is offered in the dialog only when an activated edition exists and
			// ranks above Embedded; a missing edition turns it off.
			Edition product = ActivationHandler.GetStrongestEdition( new Product( Product.ProductTypes.prRentaZo ) );
			bool termExtractonAvailable = product != null && product.EditionType > Edition.EditionTypes.Embedded;

			// Saved user options prefill the dialog and the confirmed options are saved back, so
			// the next run starts from the last choice.
			pretransOptions = LocalPretranslateOptions.LoadUserSettings();

			using ( PreTranslateForm form = new PreTranslateForm( termExtractonAvailable ) )
			{
				form.Options = pretransOptions;
				form.ShowDialog( ownerForm );
				// Cancelling returns before the job starts; the static caller still resumes and
				// fires the GUI event.
				if ( form.DialogResult == DialogResult.Cancel )
					return;

				scope = form.Scope;
				pretransOptions = form.Options;
				LocalPretranslateOptions.SaveUserSettings( pretransOptions );
			}

			// The good match rate always comes from the project's TM defaults, replacing whatever
			// the dialog returned.
			pretransOptions.GoodMatchRate = projectDocument.TMDefaultSettings.GoodMatchThreshold;

			// Maps the acceptance level to one threshold shared by TM and corpus lookups. The base
			// value is -1 when nothing else applies. ExactMatch gives 100, GoodMatch gives the
			// project's good match rate (for example 95 with a project threshold of 95), and
			// AnyMatch gives 101.
			pretransOptions.MatchThreshold = corpusLookupSettings.MatchThreshold = -1;
			if ( pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatch )
				pretransOptions.MatchThreshold = corpusLookupSettings.MatchThreshold = 100;
			else if ( pretransOptions.Acceptance == PreTranslateAcceptance.GoodMatch )
				pretransOptions.MatchThreshold = corpusLookupSettings.MatchThreshold = pretransOptions.GoodMatchRate;
			else if ( pretransOptions.Acceptance == PreTranslateAcceptance.AnyMatch )
				pretransOptions.MatchThreshold = corpusLookupSettings.MatchThreshold = 101;

			// Corpus fragment lookup follows whether fragment assembly settings exist.
			corpusLookupSettings.FragmentLookup = pretransOptions.FragmentAssemblySettings != null;

			// Only the single best corpus hit is requested, and monolingual lookup is off.
			corpusLookupSettings.MaxHitCount = 1;
			corpusLookupSettings.PerformMonoLingLookup = false;

			// Target number format overrides are registered only when fragment assembly is on,
			// while this overload always sets the source's default number settings.
			if ( pretransOptions.FragmentAssemblySettings != null )
			{
				foreach ( string lc in projectDocument.TargetLangCodes )
				{
					ImmersiveNumberSettings ins = ImmersiveEditorSettings.Instance.GetNumberFormatOverride( lc );
					pretransOptions.SetNumberSettingsForLang( ins );
				}
			}
			ImmersiveNumberSettings sourceInfoNumberSettings = ImmersiveEditorSettings.Instance.GetDefaultNumberSettings( projectDocument.SourceLangCode );
			pretransOptions.SetDefaultNumberSettingsForSource( sourceInfoNumberSettings );

			try
			{
				// Runs the job under a progress window owned by the owner form, passing false as
				// the third argument.
				ClientJobExecuter.ExecuteWithProgressForm( this, ownerForm, false );

				// After the job, multi-document scopes refresh errors and views of every open
				// translation document in the project; any other scope refreshes only the active
				// document, and only when its control is a TranslationControl.
				if ( scope == Scope.AllDocuments || scope == Scope.SelectedDocuments || scope == Scope.Selection )
				{
					foreach ( ProjectTranslationDocumentInfo info in projectDocument.TranslationInfos )
					{
						// Documents that are not open have no document or control and are skipped.
						if ( info.Document != null && info.Document.DocumentControl != null )
						{
							info.Document.RefreshAllErrorsFast();
							( ( TranslationControl )info.Document.DocumentControl ).UpdateView();
						}
					}
				}
				else
				{
					if ( RentaZoApp.Instance.WindowManager.ActiveDocument.DocumentControl is TranslationControl )
					{
						( ( TranslationDocument )RentaZoApp.Instance.WindowManager.ActiveDocument ).RefreshAllErrorsFast();
						( ( TranslationControl )RentaZoApp.Instance.WindowManager.ActiveDocument.DocumentControl ).UpdateView();
					}
				}
			}
			catch ( Exception e )
			{
				// A failure from the job or the refresh is wrapped with a localized message and
				// handed to the application exception handler instead of reaching the static
				// caller.
				string message = RentaZoResourceManager.Instance.GetString( "Project.PreTranslateController.PreTranslateController" );
				RentazoAppException exAppEx = new RentazoAppException( message, e );
				ExceptionHandler.Instance.ProcessException( exAppEx, true );
			}
		}

		private PreTranslateController( ProgressForm progressForm, ProjectTranslationDocumentInfo[] documents,
			ProjectDocument projectDocument, ContentSourcePreTransOptions options )
			: base( projectDocument )
		{
			this.documents = documents;
			this.projectDocument = projectDocument;

			Edition product = ActivationHandler.GetStrongestEdition( new Product( Product.ProductTypes.prRentaZo ) );
			bool termExtractonAvailable = product != null && product.EditionType > Edition.EditionTypes.Embedded;

			// This overload always processes exactly the given documents and builds fresh options
			// from the content-source settings rather than from user settings.
			scope = Scope.SpecifiedDocuments;
			pretransOptions = new PreTranslateOptions();
			// Acceptance is converted by a direct enum cast, so both enums must keep matching
			// underlying values.
			pretransOptions.Acceptance = ( PreTranslateAcceptance )options.Acceptance;
			pretransOptions.OnlyUnambiguousMatches = options.OnlyUnambiguousMatches;
			// Unlike the dialog overload, source number settings are set here only when fragment
			// search is requested.
			if ( options.FragmentSearch )
			{
				pretransOptions.FragmentAssemblySettings = TheFragmentAssemblySettings.GetSettings();
				foreach ( string targetLangCode in projectDocument.TargetLangCodes )
				{
					ImmersiveNumberSettings targetInfoNumberSettings = ImmersiveEditorSettings.Instance.GetNumberFormatOverride( targetLangCode );
					pretransOptions.SetNumberSettingsForLang( targetInfoNumberSettings );
				}
				ImmersiveNumberSettings sourceInfoNumberSettings = ImmersiveEditorSettings.Instance.GetDefaultNumberSettings( projectDocument.SourceLangCode );
				pretransOptions.SetDefaultNumberSettingsForSource( sourceInfoNumberSettings );
			}

			pretransOptions.UseMT = options.UseMachineTranslation;
			pretransOptions.AutoSplitJoin = options.AutoSplitJoin;
			pretransOptions.MinMatchImprovement = options.MinMatchImprovement;
			pretransOptions.MinSegmentLength = options.MinSegmentLength;
			pretransOptions.MaxNumberOfSegmentsToJoin = options.MaxNumberOfSegmentsToJoin;

			pretransOptions.GoodMatchRate = projectDocument.TMDefaultSettings.GoodMatchThreshold;

			// Same acceptance-to-threshold mapping as in the dialog overload.
			pretransOptions.MatchThreshold = corpusLookupSettings.MatchThreshold = -1;
			if ( pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatch )
				pretransOptions.MatchThreshold = corpusLookupSettings.MatchThreshold = 100;
			else if ( pretransOptions.Acceptance == PreTranslateAcceptance.GoodMatch )
				pretransOptions.MatchThreshold = corpusLookupSettings.MatchThreshold = pretransOptions.GoodMatchRate;
			else if ( pretransOptions.Acceptance == PreTranslateAcceptance.AnyMatch )
				pretransOptions.MatchThreshold = corpusLookupSettings.MatchThreshold = 101;

			corpusLookupSettings.FragmentLookup = pretransOptions.FragmentAssemblySettings != null;

			corpusLookupSettings.MaxHitCount = 1;
			corpusLookupSettings.PerformMonoLingLookup = false;

			try
			{
				// No refresh of open documents follows here, unlike the dialog overload.
				ClientJobExecuter.ExecuteWithProgressForm( this, progressForm, false );
			}
			catch ( Exception e )
			{
				string message = RentaZoResourceManager.Instance.GetString( "Project.PreTranslateController.PreTranslateController" );
				RentazoAppException exAppEx = new RentazoAppException( message, e );
				ExceptionHandler.Instance.ProcessException( exAppEx, true );
			}
		}

		protected override string getCurrentUsername()
		{
			return projectDocument.GetUserNamePovider().UserName;
		}

		/// <summary>
		/// Checks lookup rights on remote TMs and reference corpora, then creates the scope manager
		/// and configures before and after snapshots.
		/// </summary>
		protected override void initPretranslate()
		{
			// Which rights are missing from TMs?
			List<TMProjectInfo> missingTMRights = new List<TMProjectInfo>();
			// Only remote TMs are asked for the Lookup right; local TMs are not checked.
			foreach ( TMProjectInfo tmProjectInfo in TranslationMemoryManager.Instance.GetProjectInfos() )
			{
				if ( tmProjectInfo.GlobalInfo.Type == ResourceType.Remote )
				{
					IAuthorizationManager am = RemotingObjectFactory.GetAuthorizationManager( tmProjectInfo.GlobalInfo.Url, RemotingGuiBehavior.Unspecified );
					if ( !am.HasRight( tmProjectInfo.GlobalInfo.Guid, TranslationMemoryPCR.Permissions.Lookup ) )
						missingTMRights.Add( tmProjectInfo );
				}
			}

			// Answering Yes removes each TM lacking the right from the project for its language
			// and continues; No cancels the job with ProcessingCancelledException.
			if ( missingTMRights.Count > 0 )
			{
				string msg = RentaZoResourceManager.Instance.GetString( "Project.PreTranslateController.TMRightProblems" );
				// Each TM name goes on its own tab-indented line, so TMs A and B give "\n\tA\n\tB"
				// for the message placeholder.
				string tmNamesString = "";
				foreach ( TMProjectInfo tmProjectInfo in missingTMRights )
					tmNamesString += "\n\t" + tmProjectInfo.GlobalInfo.Name;

				if ( MessageBox.Show( base.GuiContext.OwnerForm, string.Format( msg, tmNamesString ), AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes )
				{
					foreach ( TMProjectInfo tmProjectInfo in missingTMRights )
						TranslationMemoryManager.Instance.RemoveFromProject( tmProjectInfo.GlobalInfo, tmProjectInfo.LanguageCode );
				}
				else
				{
					throw new ProcessingCancelledException();
				}
			}

			// Check RD rights
			List<CorpusInfo> missingRDRights = ClientCorpusManager.Instance.CheckPermissionsProject( CorpusPCR.Permissions.Lookup );
			// A null result counts as no missing rights. Any answer other than Yes returns here
			// before the scope manager is created; Yes continues without changing the corpora.
			if ( missingRDRights != null && missingRDRights.Count > 0 )
			{
				string msg = RentaZoResourceManager.Instance.GetString( "Project.PreTranslateController.RDRightsProblem" );
				if ( MessageBox.Show( base.GuiContext.OwnerForm, string.Format( msg, string.Join( ", ", missingRDRights.Select( ci => ci.Name ).ToArray() ) ), AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning ) != DialogResult.Yes )
					return;
			}

			// The start and end delegates are how currentDocument gets set and cleared around each
			// document.
			ScopeManagerOptions scopeOptions = new ScopeManagerOptions(
				new ScopeManager.TranslationDocumentProcessingDelegate( this.DocumentProcessStarted ),
				new ScopeManager.TranslationDocumentProcessingDelegate( this.DocumentProcessEnd ),
				projectDocument, null, true, true );

			ScopeManager newScopeManager;
			// A fixed document list takes precedence over scope.
			if ( documents == null )
				newScopeManager = new ScopeManager( scope, scopeOptions );
			else
				newScopeManager = new ScopeManager( documents, scopeOptions );
			scopeManager = newScopeManager;

			// Called when processing reaches a document with a different target language, so batch
			// lookups are reopened for the new pair.
			newScopeManager.TargetLanguageChangedCallback = new ScopeManager.TargetLanguageChangedDelegate( this.targetLanguageOfProcessedDocumentsChanged );

			newScopeManager.UndoMessage = RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.PreTranslate", null );

			// Both snapshots carry the same details built from acceptance, unambiguous-only and MT
			// flags; only the reason and comment differ.
			MinorVersionCreateParams snapshotParameters = new MinorVersionCreateParams(
				MinorCreationReason.BeforePreTranslate, projectDocument.GetUserNamePovider().UserName, MinorVersionDetailsHelper.Pretranslate( pretransOptions.Acceptance, pretransOptions.OnlyUnambiguousMatches, pretransOptions.UseMT ) );
			snapshotParameters.Comment = pretransOptions.NoteToSnapShotBeforePretranslate;

			MinorVersionCreateParams snapshotParameters2 = new MinorVersionCreateParams(
				MinorCreationReason.AfterPreTranslate, projectDocument.GetUserNamePovider().UserName, MinorVersionDetailsHelper.Pretranslate( pretransOptions.Acceptance, pretransOptions.OnlyUnambiguousMatches, pretransOptions.UseMT ) );
			snapshotParameters2.Comment = pretransOptions.NoteToSnapShotAfterPretranslate;

			// The after snapshot is requested only when asked for and neither auto split/join nor
			// fragment assembly is on; with either of them, no after snapshot is requested.
			scopeManager.InitScopeVersioning( pretransOptions.CreateSnapShotBeforePretranslate,
				pretransOptions.CreateSnapShotAfterPretranslate && !pretransOptions.AutoSplitJoin && pretransOptions.FragmentAssemblySettings == null,
				snapshotParameters, snapshotParameters2 );
		}

		/// <summary>
		/// Closes the TM and corpus batch lookups opened in
		/// targetLanguageOfProcessedDocumentsChanged.
		/// </summary>
		protected override void endPretranslate()
		{
			TranslationMemoryManager.Instance.EndBatchLookup();
			ClientCorpusManager.Instance.EndBatchLookupBest();
		}

		/// <summary>
		/// Ends the previous batch before beginning a new one for the new pair, so only one TM
		/// batch and one corpus batch are open at a time, and logs which MT plugin, if any, will be
		/// used.
		/// </summary>
		private void targetLanguageOfProcessedDocumentsChanged( TranslationDocument transDoc, LanguagePair newLanguagePair )
		{
			TranslationMemoryManager.Instance.EndBatchLookup();

			TranslationMemoryManager.Instance.BeginBatchLookup( -1, null, newLanguagePair.Source.LangCode, newLanguagePair.Target.LangCode, TMBatchLookupReason.Pretranslation );
			ClientCorpusManager.Instance.EndBatchLookupBest();

			// The shared corpus settings get the new codes before the corpus batch starts, so the
			// batch and later single lookups use the new pair.
			corpusLookupSettings.SrcLangCode = newLanguagePair.Source.LangCode;
			corpusLookupSettings.TrgLangCode = newLanguagePair.Target.LangCode;
			ClientCorpusManager.Instance.BeginBatchLookupBest( corpusLookupSettings );

			if ( pretransOptions.UseMT )
			{
				// The first selected plugin with a non-empty pre-translation name wins; with
				// plugins A and B where only B returns a name, B is logged. If none returns one,
				// including an empty selection, a warning is logged instead.
				string pluginName = null;
				foreach ( string pluginId in pretransOptions.GetSelectedMTPluginIdList( newLanguagePair ) )
				{
					pluginName = projectDocument.MTHandler.GetPreTranslationPluginName( newLanguagePair, pluginId );
					if ( !string.IsNullOrEmpty( pluginName ) )
						break;
				}
				if ( string.IsNullOrEmpty( pluginName ) )
				{
					jobInfo.LogWarningLocalized( ExceptionMessageSources.ImportantUserNotification, "Project.PreTranslateController.MTRequestedButNotFound", new object[] { newLanguagePair.Source.LangCode, newLanguagePair.Target.LangCode } );
				}
				else
				{
					jobInfo.LogInfoLocalized( ExceptionMessageSources.ImportantUserNotification, "Project.PreTranslateController.UsingMT", new object[] { newLanguagePair.Source.LangCode, newLanguagePair.Target.LangCode, pluginName } );
				}
			}
			else
			{
				jobInfo.LogInfoLocalized( ExceptionMessageSources.ImportantUserNotification, "Project.PreTranslateController.MTLookupNotRequested", new object[] { newLanguagePair.Source.LangCode, newLanguagePair.Target.LangCode } );
			}
		}

		/// <summary>
		/// A TM hit uses its TM's good match threshold and a corpus hit its corpus's, looked up by
		/// the hit's source resource guid; any other hit type, or a missing settings manager or
		/// entry, falls back to the default.
		/// </summary>
		protected override int getGoodMatchRate( int defaultGoodMatchRate, IFuzzyHit hit )
		{
			if ( hit is TMHit )
			{
				if ( TranslationMemoryManager.Instance.TMSettingsManager != null &&
					TranslationMemoryManager.Instance.TMSettingsManager[( hit.SourceResourceGuid )] != null )
					return ( TranslationMemoryManager.Instance.TMSettingsManager[( hit.SourceResourceGuid )].GoodMatchThreshold );
			}
			else if ( hit is CorpusHit )
			{
				if ( ClientCorpusManager.Instance.CorpusSettingsManager != null &&
					ClientCorpusManager.Instance.CorpusSettingsManager[( hit.SourceResourceGuid )] != null )
					return ( ClientCorpusManager.Instance.CorpusSettingsManager[( hit.SourceResourceGuid )].GoodMatchThreshold );
			}
			return defaultGoodMatchRate;
		}

		protected override global::RentaZo.Termbase.Common.TBHit[] doTBLookup( Segment sourceseg )
		{
			// Uses the current document's language pair, so it needs currentDocument to be set.
			return ProjectTBManager.Instance.Lookup( sourceseg,
				currentDocument.TranslationEnv.LanguagePair );
		}

		protected override List<VeldeViklatableHit> doVeldeViklationLookup( TranslationRow translationRow )
		{
			List<Highlight> highlights;
			// The highlights are discarded; the hits are copied into a new list.
			return new List<VeldeViklatableHit>( currentDocument.TranslationEnv.VeldeViklationManager.Lookup( translationRow.Source, out highlights, new NonVeldeVikLookUpOptions( false, null, null ) ) );
		}

		protected override NonTranslatableHit[] doNonTranslatableLookup( TranslationRow translationRow )
		{
			List<Highlight> highlights;
			return currentDocument.TranslationEnv.NonTranslatableManager.Lookup( translationRow.Source, out highlights, new NonVeldeVikLookUpOptions( false, null, null ) );
		}

		protected override NumberHit[] doNumberLookup( Segment sourceSegment )
		{
			// Uses the numberRecognizer field rather than the current document.
			return numberRecognizer.Lookup( sourceSegment );
		}

		protected override MachineTranslatableHit[] doMTLookup( Segment[] segm, Segment[] tmSource, Segment[] tmTarget )
		{
			// The pair combines the project source with the current document's target; exceptions
			// reported by the MT plugins are dropped.
			LanguagePair languagePair = new LanguagePair( projectDocument.SourceLangCode, currentDocument.DocumentInfo.TargetLangCode );
			Exception[] exceptions;
			return projectDocument.MTHandler.Lookup( new MTLookupOptions( languagePair, segm, tmSource, tmTarget,
				pretransOptions.GetSelectedMTPluginIdList( languagePair ), pretransOptions.GetSelectedAIQEForCurrentLanguagePair( languagePair ) ), out exceptions );
		}

		protected override void runQAOnRow( int segmentIndexInDocument )
		{
			// Without a translation environment or QA configuration the row is left unchecked and
			// its stored errors and warnings are not touched.
			if ( currentDocument.TranslationEnv == null || currentDocument.TranslationEnv.QAConfigurationManager == null )
				return;

			using ITermbaseForQAProvider termProvider = currentDocument.TBLookupProvider.GetLookupProviderForQA();
			QAEnvironment qae = new QAEnvironment( currentDocument.TranslationEnv.LanguagePair,
				currentDocument.TranslationEnv.QAConfigurationManager.Config,
				currentDocument.TranslationEnv.NonTranslatableManager,
				currentDocument.TranslationEnv.VeldeViklationManager,
				termProvider, null,
				currentDocument.TranslationEnv.QAConfigurationManager );

			// We must also take care of errors/warnings here because we want them reported in projects
			List<SegmentCheckInfo> errors = new List<SegmentCheckInfo>();
			List<SegmentCheckInfo> warnings = new List<SegmentCheckInfo>();

			// The row's own tag definition is passed so tag checks use that row's tags.
			QASegmentCheckService.ProcessSegment( new CheckableUnit( currentDocument.Accessor, segmentIndexInDocument,
				currentDocument.Accessor.GetTagDefinitionForRow( segmentIndexInDocument ) ), ref errors, ref warnings, qae, true );

			// The collected errors and warnings are stored on the row through the accessor, even
			// when both lists are empty.
			currentDocument.Accessor.SetErrors( segmentIndexInDocument, errors );
			currentDocument.Accessor.SetWarnings( segmentIndexInDocument, warnings );
		}

		protected override TMHit[,][] doTMBatchLookupBest( BatchLookupBestItem[] lookupItems, int matchThreshold, LanguagePair languagePair )
		{
			// The same threshold is passed for both threshold arguments, and the project's strict
			// sub-language setting controls sub-language matching.
			return TranslationMemoryManager.Instance.BatchLookupBest( lookupItems, pretransOptions.OnlyUnambiguousMatches, matchThreshold, matchThreshold, null, null, languagePair, projectDocument.StrictSubLangMatchingTM );
		}

		protected override CorpusHit[,][] doCorpusBatchLookupBest( Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs, CorpusLookupSettings options )
		{
			return ClientCorpusManager.Instance.BatchLookupBest( segments, precedingSegments, followingSegments, contextIDs, options );
		}

		protected override TMHit[] doTMLookup( Segment sourceseg, string context, Segment precedingseg, Segment followingseg, bool bestOnly )
		{
			// Source comes from the project and target from the current document, so
			// currentDocument must be set.
			return TranslationMemoryManager.Instance.Lookup( new BasicLookupParams( sourceseg, precedingseg, followingseg, context, bestOnly ), -1, projectDocument.SourceLangCode,
				currentDocument.DocumentInfo.TargetLangCode );
		}

		protected override CorpusHit[] doCorpusLookup( Segment sourceseg, Segment precedingseg, Segment followingseg, string contextID, CorpusLookupSettings lookupSettings )
		{
			// Returns only the hits from the lookup result.
			return ClientCorpusManager.Instance.Lookup( sourceseg, precedingseg, followingseg, contextID, corpusLookupSettings ).CorpusHits;
		}

		protected override bool isLangSupportedByMT( LanguagePair lp )
		{
			return projectDocument.MTHandler.IsLangPairSupported( lp );
		}

		protected void DocumentProcessStarted( TranslationDocument doc, int segmCount, IDocumentInfo documentInfo )
		{
			// Set before notifying the base, so lookups triggered for this document see it.
			currentDocument = doc;
			onDocumentProcessStarted( doc.Accessor, segmCount, doc.TargetLangCode );
		}

		protected void DocumentProcessEnd( TranslationDocument doc, int segmCount, IDocumentInfo documentInfo )
		{
			// The base is notified before currentDocument is cleared, so work during the end
			// notification can still read it.
			onDocumentProcessEnd( doc.Accessor, segmCount );
			currentDocument = null;
		}
	}
}
