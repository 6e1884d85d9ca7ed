/*
 * Runs project statistics and, with analysis on, TM and corpus lookups over a chosen scope of
 * translation documents. The static entry point shows the statistics form modally. The
 * constructors fix the scope, either a scope kind or an explicit document list. RunChecks must
 * pass before a run: open documents must share one target language, and memories and corpora
 * without lookup rights must be accepted or removed by the user. The protected overrides build a
 * read-only scope manager whose document and language callbacks restart batch lookups, and they
 * send lookups to the project TM and corpus managers. tmCountsPerTargetLangs and corpusCount,
 * filled in RunChecks and DocumentStart, feed NameList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;
using CorpusManager = RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Security;
using RentaZo.Translation;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project
{
	/// <summary>
	/// Statistics controller
	/// </summary>
	public partial class StatisticsController : StatisticsJob<IGuiContextOwnerForm>
	{
		/// <summary>
		/// When this is null, DocumentStart and DocumentEnd take the server path instead of the
		/// local project path.
		/// </summary>
		public ProjectDocument projectDocument;

		/// <summary>
		/// Read by getScopeManager only when Scope is SpecifiedDocuments.
		/// </summary>
		public ProjectTranslationDocumentInfo[] scopeDocuments;         // set only in scope mode

		public static void ExecuteStatisticsOnClient(Form ownerForm, ProjectDocument projectDocument)
		{
			if (projectDocument == null) throw new ArgumentNullException("projectLevel");

			// Refresh events for project statistics are held while the dialog is open, then
			// resumed, and one event is fired for this project so listeners refresh once.
			GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.ProjectStatistics);
			using (StatisticsForm frmStatistics = new StatisticsForm())
			{
				frmStatistics.SetLocalProjectMode(projectDocument);
				frmStatistics.ShowDialog(ownerForm);
			}
			GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.ProjectStatistics);
			GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.ProjectStatistics, projectDocument.ProjectGuid);
		}

		private StatisticsController(ProjectDocument projectDocument, StatisticsOptions opts)
			: base(projectDocument, opts)
		{
			this.projectDocument = projectDocument;
		}

		/// <summary>
		/// For scope kinds that need no document list; Selection is rejected because it is not
		/// handled by either public constructor.
		/// </summary>
		public StatisticsController(Scope scope, ProjectDocument projectDocument, StatisticsOptions opts)
			: this(projectDocument, opts)
		{
			if (scope == Scope.Selection)
				throw new ArgumentException("Wrong ctor is used.");
			this.Scope = scope;
		}

		/// <summary>
		/// Scope is forced to SpecifiedDocuments so that getScopeManager uses the given documents.
		/// </summary>
		public StatisticsController(ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] scopeDocuments, StatisticsOptions opts)
			: this(projectDocument, opts)
		{
			this.Scope = Scope.SpecifiedDocuments;
			this.scopeDocuments = scopeDocuments;
		}

		/// <summary>
		/// Returns false when the run must not start, because of a language conflict or a No on a
		/// rights prompt; true lets it proceed.
		/// </summary>
		public bool RunChecks()
		{
			TMProjectInfoCollection tmInfos;

			if (Scope == Scope.OpennedDocuments)
			{
				// The first translation document sets the reference target language, and any later
				// mismatch stops the run. Documents of other kinds are skipped, so a set with no
				// translation documents passes.
				string targetLang = null;
				foreach (Document doc in RentaZo.Application.RentaZoApp.Instance.WindowManager.OpennedDocuments)
				{
					if (doc is TranslationDocument)
					{
						if (targetLang == null)
							targetLang = (doc as TranslationDocument).TargetLangCode;
						else if ((doc as TranslationDocument).TargetLangCode != targetLang)
						{
							string warningMessage = RentaZoResourceManager.Instance.GetString("Project.Statistics.OpenDocumentsScope.MultipleTragetLansgWarning");
							string nameOfApp = AppDefines.AppName;

							MessageBox.Show(GuiContext.OwnerForm, warningMessage, nameOfApp,
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return false;
						}
					}
				}
			}

			// Analysis only: memories are checked per target language, so a project with three
			// targets can show the memory prompt up to three times; corpora are checked once. A No
			// on any prompt ends the run with false before analysis starts.
			if (this.StatisticsOptions.Analysis)
			{
				foreach (string targetLanguageCode in projectDocument.TargetLangCodes)
				{ // this has to be done for each target
					tmInfos = ProjectTMManager.Instance.GetProjectInfos(targetLanguageCode);

					// Only the first count per language is stored here; after a removal it is
					// overwritten at the refresh below.
					if (!tmCountsPerTargetLangs.ContainsKey(targetLanguageCode))
						tmCountsPerTargetLangs.Add(targetLanguageCode, tmInfos.Count);

					List<TMProjectInfo> unauthorizedTms = new List<TMProjectInfo>();
					foreach (TMProjectInfo tmInfo in tmInfos)
					{
						// Only remote memories are checked for the Lookup right; local ones are
						// never added to the list.
						if (tmInfo.GlobalInfo.TMType == TMType.Remote)
						{
							IAuthorizationManager authManager = RemotingObjectFactory.GetAuthorizationManager(tmInfo.GlobalInfo.Url, RemotingGuiBehavior.Auto);
							if (!authManager.HasRight(tmInfo.GlobalInfo.Guid, TranslationMemoryPCR.Permissions.Lookup))
							{
								unauthorizedTms.Add(tmInfo);
							}
						}
					}
					if (unauthorizedTms.Count > 0)
					{
						string messageTemplate = RentaZoResourceManager.Instance.GetString("Project.StatisticsController.TMRightProblems");
						// Each name goes on its own tab-indented line; memories named A and B give
						// "\n\tA\n\tB" for the message template.
						string tmList = "";
						foreach (TMProjectInfo tmInfo in unauthorizedTms)
						{
							tmList += "\n\t" + tmInfo.GlobalInfo.Name;
						}
						DialogResult result = MessageBox.Show(GuiContext.OwnerForm, String.Format(messageTemplate, tmList),
				AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

						// Yes removes each unauthorized memory from the project for its language,
						// then re-reads the list so the stored count matches what remains.
						if (result == DialogResult.Yes)
						{
							foreach (TMProjectInfo tmInfo in unauthorizedTms)
							{
								ProjectTMManager.Instance.RemoveFromProject(tmInfo.GlobalInfo, tmInfo.LanguageCode);
							}
							tmInfos = ProjectTMManager.Instance.GetProjectInfos(targetLanguageCode);
							tmCountsPerTargetLangs[targetLanguageCode] = tmInfos.Count;
						}
						else
						{
							return false;
						}
					}
				}

				// The corpus count and the corpus rights do not depend on the language, so they are
				// checked once.
				corpusCount = CorpusManager.ProjectCorpusManager.Instance.ProjectCorpusList.CorpusList.Count;

				List<CorpusInfo> unauthorizedCorpora = CorpusManager.ProjectCorpusManager.Instance.CheckPermissionsProject(CorpusPCR.Permissions.Lookup);
				// A null or empty result means no prompt. A Yes continues with the corpora left in
				// the project, since none are removed here.
				if (unauthorizedCorpora != null && unauthorizedCorpora.Count > 0)
				{
					string messageTemplate = RentaZoResourceManager.Instance.GetString("Project.StatisticsController.RDRightsProblem");

					DialogResult result = MessageBox.Show(GuiContext.OwnerForm, String.Format(messageTemplate,
						String.Join(", ", unauthorizedCorpora.Select((CorpusInfo ci) => { return ci.Name; }).ToArray())),
			AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
					if (result != DialogResult.Yes) return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns memory GUIDs for the current target language only, followed by the GUIDs of all
		/// project corpora.
		/// </summary>
		protected override Guid[] GuidList()
		{
			List<Guid> guidList = new List<Guid>();
			TMProjectInfoCollection tmInfos = ProjectTMManager.Instance.GetProjectInfos(currentLanguagePair.Target.LangCode);
			for (int ind = 0; ind < tmInfos.Count; ind++)
			{
				guidList.Add(tmInfos[ind].GlobalInfo.Guid);
			}
			foreach (CorpusInfo ci in CorpusManager.ProjectCorpusManager.Instance.ProjectCorpusList.CorpusList)
			{
				guidList.Add(ci.Guid);
			}
			return guidList.ToArray();
		}

		/// <summary>
		/// Unlike GuidList, this lists memory names for every target language recorded in
		/// tmCountsPerTargetLangs, re-read at call time so removed memories are gone, then the
		/// corpus names.
		/// </summary>
		protected override string[] NameList()
		{
			List<string> nameList = new List<string>();
			foreach (string targetLanguageCode in tmCountsPerTargetLangs.Keys)
			{
				TMProjectInfoCollection tmInfos = ProjectTMManager.Instance.GetProjectInfos(targetLanguageCode);
				for (int ind = 0; ind < tmInfos.Count; ind++)
				{
					nameList.Add(tmInfos[ind].GlobalInfo.Name);
				}
			}
			foreach (CorpusInfo ci in CorpusManager.ProjectCorpusManager.Instance.ProjectCorpusList.CorpusList)
			{
				nameList.Add(ci.Name);
			}
			return nameList.ToArray();
		}

		/// <summary>
		/// Batch sessions are only closed when analysis is on, matching
		/// targetLanguageOfProcessedDocumentsChanged, which only opens them in that case.
		/// </summary>
		protected override void endBatchLookup()
		{
			if (this.StatisticsOptions.Analysis)
			{
				ProjectTMManager.Instance.EndBatchLookup();
				CorpusManager.ProjectCorpusManager.Instance.EndBatchLookupBest();
			}
		}

		protected override void targetLanguageOfProcessedDocumentsChanged(LanguagePair newLangPair)
		{
			// A change of language pair during repetition detection leaves the lookup sessions
			// untouched.
			if (repDetectUnderway)
				return;

			if (this.StatisticsOptions.Analysis)
			{
				// A fresh temporary homogeneity memory is created per language pair. Both lookup
				// sessions are ended and restarted with the new source and target codes at a
				// threshold of 50. The corpus lookup asks for one best hit with fragment lookup
				// and no monolingual lookup.
				homogenityTM = TranslationMemoryMgr.CreateTemporaryTM(newLangPair.Source.LangCode, false);
				ProjectTMManager.Instance.EndBatchLookup();
				ProjectTMManager.Instance.BeginBatchLookup(50, false, newLangPair.Source.LangCode, newLangPair.Target.LangCode, TMBatchLookupReason.Statistics);
				CorpusManager.ProjectCorpusManager.Instance.EndBatchLookupBest();
				CorpusManager.ProjectCorpusManager.Instance.BeginBatchLookupBest(new CorpusLookupSettings()
				{
					MatchThreshold = 50,
					MaxHitCount = 1,
					PerformMonoLingLookup = false,
					SrcLangCode = newLangPair.Source.LangCode,
					TrgLangCode = newLangPair.Target.LangCode,
					FragmentLookup = true
				});
			}
		}


		protected override IScopeManager getScopeManager()
		{
			ScopeManager scopeManager;
			// When the current language pair has no target, every project target language is in
			// scope; otherwise only the current one is. Locked rows follow the options.
			ScopeManagerOptions smo = new ScopeManagerOptions(DocumentStart, DocumentEnd, projectDocument,
				(projectDocument.CurrentLanguagePair.Target == null) ? new List<string>(projectDocument.TargetLangCodes) : new List<string>(new string[] { projectDocument.CurrentTargetLangCode }),
				true,
				StatisticsOptions.IncludeLockedRows);
			smo.IsReadOnlyScope = true;
			if (Scope == Scope.SpecifiedDocuments)
				scopeManager = new ScopeManager(scopeDocuments, smo);
			else
				scopeManager = new ScopeManager(Scope, smo);
			// The document argument is dropped, and only the new language pair is forwarded.
			scopeManager.TargetLanguageChangedCallback = (transDoc, newLangPair) => this.targetLanguageOfProcessedDocumentsChanged(newLangPair);
			scopeManager.SuppressUndo(false);
			return scopeManager;
		}

		// actually handling the documents
		protected void DocumentStart(TranslationDocument doc, int segmentCount, IDocumentInfo documentInfo)
		{
			if (projectDocument == null) { onServerDocumentStart(doc, segmentCount, documentInfo); return; } // no local project: the server's statistics (StatisticsController.Server.cs)
			TMProjectInfoCollection tmInfos;

			// Counts are added only for languages not yet stored, so values refreshed in RunChecks
			// after removals are kept. corpusCount is reassigned with the same total on each pass.
			foreach (string targetLanguageCode in projectDocument.TargetLangCodes)
			{    // for each target
				tmInfos = ProjectTMManager.Instance.GetProjectInfos(targetLanguageCode);

				if (!tmCountsPerTargetLangs.ContainsKey(targetLanguageCode))
					tmCountsPerTargetLangs.Add(targetLanguageCode, tmInfos.Count);

				corpusCount = CorpusManager.ProjectCorpusManager.Instance.ProjectCorpusList.CorpusList.Count;
			}

			// The project's own info for this document GUID is passed on, not the documentInfo
			// parameter.
			onDocumentStart(doc.Accessor, segmentCount, projectDocument.GetTranslationDocumentOrViewInfo(doc.DocumentInfo.DocumentGuid));
		}

		protected void DocumentEnd(TranslationDocument doc, int segmentCount, IDocumentInfo documentInfo)
		{
			// The base end handler always runs first; the server end step follows only when there
			// is no local project.
			onDocumentEnd();
			if (projectDocument == null) onServerDocumentEnd(); // the server's statistics (StatisticsController.Server.cs)
		}

		protected override TMHit[,][] tmGetTMHits(BatchLookupBestItem[] lookupItems, int matchRateThreshold, Common.LanguagePair languagePair)
		{
			// The same threshold is passed in two positions, and sub-language matching follows the
			// project's StrictSubLangMatchingTM setting.
			return ProjectTMManager.Instance.BatchLookupBest(lookupItems, false, matchRateThreshold, matchRateThreshold, null, false, languagePair, projectDocument.StrictSubLangMatchingTM);
		}

		protected override CorpusHit[,][] corpusGetCorpusHits(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs, CorpusLookupSettings options)
		{
			// Segments, context arrays and settings are forwarded unchanged to the project corpus
			// manager.
			return CorpusManager.ProjectCorpusManager.Instance.BatchLookupBest(segments, precedingSegments, followingSegments, contextIDs, options);
		}
	}
}
