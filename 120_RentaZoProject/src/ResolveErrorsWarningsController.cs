using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Bridarix.Utils;
using RentaZo.Common.Data;

using RentaZo.ApplicationFramework;
using RentaZo.Application;

using RentaZo.Common;
using RentaZo.CoreStructures;

using RentaZo.Controls;
using RentaZo.Translation;
using RentaZo.Project.TabDocuments.SegmentInfoListing;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.Logic;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project
{
	public partial class ResolveErrorsWarningsController
	{
		/// <summary>
		/// Set only by the TM entry points, and handed to the resulting document when the scope is
		/// TMCheckCurrent.
		/// </summary>
		private ITMDirectEditHandler tmDirectEditHandler = null;
		private TMGlobalInfo tmInfo = null;

		/// <summary>
		/// Compared with the row's document assignment role when locked rows are included. A locked
		/// row is kept only when its role equals this value.
		/// </summary>
		private const int proofReadWriteRole = 3000;

		/// <summary>
		/// Returns without doing anything when no project document is open or the scope dialog is
		/// not closed with OK. The chosen scope is read before the form is disposed.
		/// </summary>
		public static void ExecuteResolveErrorsWarnings()
		{
			var projDoc = ClientApplication.Instance.CurrentProjectDocument;
			if (projDoc == null) return;
			Scope scope;
			using (ResolveErrorsWarningsScopeForm rewf = new ResolveErrorsWarningsScopeForm())
			{
				rewf.ShowDialog(ThreadParentFormHelper.ApplicationMainForm);
				if (rewf.DialogResult != DialogResult.OK)
					return;
				scope = rewf.Scope;
			}
			// onlyErrors is false, so warnings are listed too. includeLockedRows keeps its default
			// of false.
			var me = new ResolveErrorsWarningsController(scope, null, null,false);
			me.Execute();
		}

		/// <summary>
		/// Used only when the scope is SelectedDocuments, and passed to ScopeManager instead of the
		/// scope.
		/// </summary>
		ProjectTranslationDocumentInfo[] tdd = null;
		/// <summary>
		/// When non-null, this manual definition takes precedence over both scope and tdd when the
		/// ScopeManager is built.
		/// </summary>
		ScopeManager.ManualScopeDefinition scopeM = null;
		Scope scope;
		bool onlyErrors;
		bool includeLockedRows;
		/// <summary>
		/// Counts every item added in one collection run. It drives both the listing limit and
		/// MoreUndisplayed.
		/// </summary>
		int numErrorsWarningsCollected = 0;
		/// <summary>
		/// IMPORTANT:  
		/// The error warning tab list cannot display more than 10000 because of GUI limitation(too slow). 
		/// The record count limiting is turned to off in case of report generation.
		/// tmErrors and tmWarnings contains segmentcheckdisplay infos for tm_external querying(during resolve error/warnigs for tm).
		/// </summary>
		public const int maxNumberToCollect = 10000;
		/// <summary>
		/// Must be non-null for a TMCheckCurrent run, because collectErrorsWarningsForTM reads
		/// their Count without a check.
		/// </summary>
		List<SegmentCheckDisplayInfo> tmErrors = null;
		List<SegmentCheckDisplayInfo> tmWarnings = null;

		/// <summary>
		/// Works without an open project, because the constructor lets TMCheckCurrent through
		/// without a project document.
		/// </summary>
		public static void ExecuteResolveErrorsWarningsOnTM(List<SegmentCheckDisplayInfo> tmErrors, List<SegmentCheckDisplayInfo> tmWarnings, ITMDirectEditHandler tmDirectEditHandler, TMGlobalInfo tmGlobalInfo)
		{
			var me = new ResolveErrorsWarningsController(Scope.TMCheckCurrent, null, null, false);
			me.tmDirectEditHandler = tmDirectEditHandler;
			me.tmInfo = tmGlobalInfo;
			me.tmErrors = tmErrors;
			me.tmWarnings = tmWarnings;
			me.Execute();
		}

		/// <summary>
		/// 222's QA run controller opens the resolving of a TM with its direct edit session only. The findings this
		/// screen lists carry their rows, which the service's TM check does not keep, so they are collected by the QA run
		/// job on the TM (as 120's QA run controller does) and handed on.
		/// </summary>
		public static void ExecuteResolveErrorsWarningsOnTM(ITMDirectEditHandler tmDirectEditHandler, TMGlobalInfo tmGlobalInfo)
		{
			// Runs a QA job over Scope.TM with the user's locked-row setting, behind a progress
			// form. The resolve tab opens only if the job finished successfully, using the errors
			// and warnings the job collected.
			var job = new QARunJob(RentaZoApp.Instance.CurrentProject, Scope.TM,
				RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.IncludeLockedRowsinQA, false, true);
			job.TMInfo = tmGlobalInfo;
			job.TMDirectEditHandler = tmDirectEditHandler;
			RentaZo.Controls.Job.ClientJobExecuter.ExecuteWithProgressForm(job, ThreadParentFormHelper.ApplicationMainForm, false, false);
			if (job.FinishedSuccessfully)
				ExecuteResolveErrorsWarningsOnTM(job.TMErrors, job.TMWarnings, tmDirectEditHandler, tmGlobalInfo);
		}

		/// <summary>
		/// The scope is validated against the current window state by the constructor, which throws
		/// ArgumentException if it does not fit.
		/// </summary>
		public static void ExecuteResolveErrorsWarnings(Scope scope,bool onlyErrors,bool includeLockedRows)
		{			
			var me = new ResolveErrorsWarningsController(scope, null, null,onlyErrors);
			me.includeLockedRows = includeLockedRows;
			me.Execute();
		}
		public static void ExecuteResolveErrorsWarnings(ProjectTranslationDocumentInfo[] tdd, bool onlyErrors,bool includeLockedRows)
		{
			var me = new ResolveErrorsWarningsController(Scope.SelectedDocuments, null, tdd,onlyErrors);
			me.includeLockedRows = includeLockedRows;
			me.Execute();
		}

		/// <summary>
		/// Filled by the collect methods, cleared at the start of each run, and assigned to the
		/// created document.
		/// </summary>
		SortableBindingList<SegmentCheckDisplayInfo> segmentCheckDisplayInfos = new SortableBindingList<SegmentCheckDisplayInfo>();

		/// <summary>
		/// Only validates the scope against the current application state and stores the arguments.
		/// Each failure throws ArgumentException naming "scope", and nothing is collected here.
		/// </summary>
		private ResolveErrorsWarningsController(Scope scope, ScopeManager.ManualScopeDefinition scopeM, ProjectTranslationDocumentInfo[] tdd,bool onlyErrors)
		{
			var projDoc = ClientApplication.Instance.CurrentProjectDocument;
			this.onlyErrors = onlyErrors;
			this.scope = scope;
			this.tdd = tdd;
			this.scopeM = scopeM;

			// Every scope except TMCheckCurrent needs an open project document.
			if (scope != Scope.TMCheckCurrent && projDoc == null)
			{
				throw new ArgumentException("Only TM check can be performed without any openned project.", "scope");
			}
			// Scopes that depend on a cursor or selection need a translation document to be the
			// active window.
			if (scope == Scope.Selection || scope == Scope.FromCursor || scope == Scope.ActiveDocument)
			{
				if (!(ClientApplication.Instance.WindowManager.ActiveDocument is TranslationDocument))
				{
					throw new ArgumentException("This check can be performed when active document is a translation document!", "scope");
				}
			}
			if (scope == Scope.ProjectSelectedDocuments)
			{
				// The || short-circuits, so the cast to ProjectControl only happens when the
				// active document is a ProjectDocument.
				if (!(ClientApplication.Instance.WindowManager.ActiveDocument is ProjectDocument) ||
					((ProjectControl)ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl).
						GetSelectedDocumentsAndDivisions() == null)
				{
					throw new ArgumentException("SelectedDocuments check can be performed from Project Manager with selected translation documents!", "scope");
				}
			}
		}

		/// <summary>
		/// Collects the findings, creates the resolve document, configures it and opens it in a
		/// tab, replacing any existing resolve tab.
		/// </summary>
		private void Execute()
		{
			var form = ThreadParentFormHelper.ApplicationMainForm;
			// The main form is disabled and shows a wait cursor while collecting. It is re-enabled
			// when this method finishes, also when an exception is thrown part way through.
			form.Enabled = false;
			form.Cursor = Cursors.WaitCursor;
			try
			{

			// Resetting the list and count here means each run starts from an empty listing.
			segmentCheckDisplayInfos.Clear();
			numErrorsWarningsCollected = 0;

			bool isTMResolve = scope == Scope.TMCheckCurrent;

			// Passed by ref to collectErrorsWarnings, which replaces it with the definition the
			// ScopeManager resolved. It ends up as ScopeForRefresh, so a later refresh can reuse
			// the same rows. For TM runs it stays as scopeM, which is null from the TM entry
			// points.
			ScopeManager.ManualScopeDefinition origScopeM = scopeM;			
			if (scope == Scope.TMCheckCurrent)
			{
				//tdd is not supported by ScopeManager for a TM.
				collectErrorsWarningsForTM();
			}
			else
			{
				collectErrorsWarnings(scope,tdd, ref origScopeM);
			}
			
			ResolveErrorWarningDocument doc = ClientApplication.Instance.WindowManager.OnNewDocument(typeof(ResolveErrorWarningDocument),
				RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarnings.Caption")) as ResolveErrorWarningDocument;
			doc.IsTMResolve = isTMResolve;			
			doc.SegmentCheckDiplayInfos = segmentCheckDisplayInfos;
			doc.OnlyErrors = onlyErrors;
			doc.IncludeLockedRows = includeLockedRows;
			// Collection stops right after the item that pushes the count above the limit. With a
			// limit of 10000, finding 10001 or more items stops at a count of 10001, so this is
			// true. Finding exactly 10000 leaves it false.
			doc.MoreUndisplayed = numErrorsWarningsCollected > maxNumberToCollect;
			doc.ScopeForRefresh = origScopeM;
			
			// TM resolving also needs the direct edit handler and TM info, a fresh query filter,
			// and the default sort on the source dimension.
			if (isTMResolve)
			{
				doc.tmDirectEditHandler = this.tmDirectEditHandler;
				doc.tmInfo = this.tmInfo;

				doc.QueryFilter = new QueryFilter();
				doc.SortOrder = QueryWindowSortOrder.Default;
				doc.SortDimension = QueryWindowSortDimension.Source;
			}
			
			
			// Opened inside the try, so the main form is re-enabled even if opening the tab
			// throws.
			OpenResolveErrorsWarnigTab(doc);
			}
			finally
			{
				form.Enabled = true;
				form.Cursor = Cursors.Default;
			}
		}


		/// <summary>
		/// Builds a TM resolve document without opening it. Report mode is used, so no listing
		/// limit applies.
		/// </summary>
		public static ResolveErrorWarningDocument getResolveErrorsWarningsOnTMDocument(List<SegmentCheckDisplayInfo> tmErrors,
			List<SegmentCheckDisplayInfo> tmWarnings, ITMDirectEditHandler tmDirectEditH, TMGlobalInfo tmGlobalInfo)
		{
			ResolveErrorsWarningsController controller = new ResolveErrorsWarningsController(Scope.TMCheckCurrent, null, null, false);
			controller.tmDirectEditHandler = tmDirectEditH;
			controller.tmInfo = tmGlobalInfo;
			controller.tmErrors = tmErrors;
			controller.tmWarnings = tmWarnings;

			ResolveErrorWarningDocument resDoc = controller.createErrorWarningDocument();
			return resDoc;
		}

		/// <summary>
		/// Builds the document in report mode without opening a tab and without disabling the main
		/// form. The caller decides what to do with it.
		/// </summary>
		public static ResolveErrorWarningDocument getResolveErrorsWarningsDocument(Scope scope, bool onlyErrors, bool includeLockedRows)
		{
			var controller = new ResolveErrorsWarningsController(scope, null, null, onlyErrors);
			controller.includeLockedRows = includeLockedRows;
			
			ResolveErrorWarningDocument resDoc = controller.createErrorWarningDocument();
			return resDoc;
		}

		/// <summary>
		/// Follows the same steps as Execute, but passes generateReport true to both collect
		/// methods, so the listing limit is switched off, and it returns the document instead of
		/// showing it.
		/// </summary>
		public ResolveErrorWarningDocument createErrorWarningDocument()
		{
			segmentCheckDisplayInfos.Clear();
			numErrorsWarningsCollected = 0;

			bool isTMResolve = scope == Scope.TMCheckCurrent;
			ScopeManager.ManualScopeDefinition origScopeM = scopeM;
			if (scope == Scope.TMCheckCurrent)
			{
				//tdd is not supported by ScopeManager for a TM.
				collectErrorsWarningsForTM(true);
			}
			else
			{
				collectErrorsWarnings(scope, tdd, ref origScopeM,true);
			}

			ResolveErrorWarningDocument doc = ClientApplication.Instance.WindowManager.OnNewDocument(typeof(ResolveErrorWarningDocument),
				RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarnings.Caption")) as ResolveErrorWarningDocument;
			doc.IsTMResolve = isTMResolve;
			doc.SegmentCheckDiplayInfos = segmentCheckDisplayInfos;
			doc.OnlyErrors = onlyErrors;
			doc.IncludeLockedRows = includeLockedRows;
			doc.MoreUndisplayed = numErrorsWarningsCollected > maxNumberToCollect;
			doc.ScopeForRefresh = origScopeM;

			if (isTMResolve)
			{
				doc.tmDirectEditHandler = this.tmDirectEditHandler;
				doc.tmInfo = this.tmInfo;

				doc.QueryFilter = new QueryFilter();
				doc.SortOrder = QueryWindowSortOrder.Default;
				doc.SortDimension = QueryWindowSortDimension.Source;
			}
			return doc;
	    }

		/// <param name="scope">TD/SelectedTDs/TMCurrent/...</param>
		/// <param name="tdd">Only used for scope.SelectedDocuments</param>
		private void collectErrorsWarnings(Scope scope, ProjectTranslationDocumentInfo[] tdd, ref ScopeManager.ManualScopeDefinition scopeM, bool generateReport=false)
		{
			// TMCheckCurrentLanguages uses the current target language, or all target languages
			// when none is current. TMCheckAll uses all target languages. Any other scope uses
			// only the current one.
			List<string> curLangCodes = new List<string>();
			if (scope == Scope.TMCheckCurrentLanguages)
			{
				if (ClientApplication.Instance.CurrentProjectDocument.CurrentTargetLangCode!=null)
					curLangCodes.Add(ClientApplication.Instance.CurrentProjectDocument.CurrentTargetLangCode);
				else curLangCodes.AddRange(ClientApplication.Instance.CurrentProjectDocument.TargetLangCodes);
			}
			else if (scope == Scope.TMCheckAll)
			{
				curLangCodes.AddRange(ClientApplication.Instance.CurrentProjectDocument.TargetLangCodes);
			}
			else
			{
				curLangCodes.Add(ClientApplication.Instance.CurrentProjectDocument.CurrentTargetLangCode);
			}
			
			ScopeManager def;
			ScopeManagerOptions opts = new ScopeManagerOptions(null,null,
				ClientApplication.Instance.CurrentProjectDocument, curLangCodes,
				false,includeLockedRows);
			// A manual definition wins, then the document list for SelectedDocuments, and
			// otherwise the scope itself.
			if (scopeM != null)
				def = new ScopeManager(scopeM, opts);
			else if (scope == Scope.SelectedDocuments)
				def = new ScopeManager(tdd, opts, false);
			else
				def = new ScopeManager(scope, opts, false);
			using (def)
			{
				def.SuppressUndo(false);
				// Written back through the ref parameter before iterating, so the caller gets the
				// resolved definition even if collection stops early at the limit.
				scopeM = def.GetScopeDefinition();
				foreach (var item in def)
				{
					// This filter applies only when locked rows are included, the project is a
					// local copy, and the user is not the PM. Unlocked rows are never skipped by
					// it.
					if (includeLockedRows &&
					   ClientApplication.Instance.CurrentProjectDocument.IsLocalCopyProject // include locks
					   && !ClientApplication.Instance.CurrentProjectDocument.UserIsPMInOnlineProject // not the PM
					   && item.Decoration.Locked)// and this is a locked row
					{// check the role, keep only the proof holder's rows
						int rowLockType = ClientApplication.Instance.CurrentProjectDocument.GetDocumentAssignmentRole(
							item.DocumentInfo.DocumentGuid, false, item.RowIndex);
						if (rowLockType != proofReadWriteRole)// not the proof holder
							continue;// skip row
					}

					// Errors are always listed as not ignored. Only warnings are checked against
					// ignore info.
					foreach (SegmentCheckInfo sci in item.Decoration.Errors)
					{
						SegmentCheckDisplayInfo scdi =
							new SegmentCheckDisplayInfo(sci, item.RowID,
								item.TranslationDocument.QualifiedName ?? item.TranslationDocument.DisplayName,
								item.TranslationDocument.FullPath,
								item.TranslationDocument.DocumentGuid, item.TranslationDocument.Accessor.GetOriginalIndex(item.RowIndex),
								SegmentCheckDisplayInfo.SegmentCheckType.Error, false);

						ProjectDocument projDoc = ClientApplication.Instance.CurrentProjectDocument;
						if (projDoc != null)
						{
							// The document language is set only when the project has more than one
							// target language, where rows from different languages can appear in
							// one list.
							if (projDoc.ProjectInfo.CoreInfo.TargetLangCodes.Count > 1)
							{
								scdi.DocLangCode = item.TranslationDocument.TargetLangCode;
							}
						}						
						segmentCheckDisplayInfos.Add(scdi);
						numErrorsWarningsCollected++;

						// The break only leaves the error loop. The check right after it then
						// returns, which also skips this row's warnings and all further rows.
						if (this.IsListingLimitReached(numErrorsWarningsCollected, generateReport))
						{
							break;
						}
					}
					if (this.IsListingLimitReached(numErrorsWarningsCollected, generateReport))
					{
						return;
					}

					// Warnings are left out entirely when onlyErrors is set. Warnings from the
					// TranslationMemory generator are always skipped here.
					if (!onlyErrors)
					{
						foreach (SegmentCheckInfo sci in item.Decoration.Warnings)
						{
							if (sci.GeneratorId == ErrorWarningProviderID.TranslationMemory)
								continue;
							IgnoreInfo igInfo;
							// Ignored warnings are still listed. The flag is passed into the
							// display info rather than filtering the warning out.
							bool isIgnored = item.Decoration.IsSegmentCheckIgnored(sci, out igInfo);
							SegmentCheckDisplayInfo scdi = new SegmentCheckDisplayInfo(sci, item.RowID,
								item.TranslationDocument.QualifiedName ?? item.TranslationDocument.DisplayName,
								item.TranslationDocument.FullPath, 
								item.TranslationDocument.DocumentGuid, item.TranslationDocument.Accessor.GetOriginalIndex(item.RowIndex),
								SegmentCheckDisplayInfo.SegmentCheckType.Warning, isIgnored);

							ProjectDocument projDoc = ClientApplication.Instance.CurrentProjectDocument;
							if (projDoc != null)
							{
								if (projDoc.ProjectInfo.CoreInfo.TargetLangCodes.Count > 1)
								{
									scdi.DocLangCode = item.TranslationDocument.TargetLangCode;
								}
							}
							
							segmentCheckDisplayInfos.Add(scdi);
							numErrorsWarningsCollected++;
							if (this.IsListingLimitReached(numErrorsWarningsCollected, generateReport))
							{
								break;
							}
						}
					}
					if (this.IsListingLimitReached(numErrorsWarningsCollected, generateReport))
					{
						return;
					}
				}
			}
		}


		/// <summary>
		/// Merges the two lists by DiplayedRowNumber, as in the merge step of merge sort. On a tie
		/// the error goes first. Example: error rows [2,5] and warning rows [2,3] give E2, W2, W3,
		/// E5. The output is ordered only if each input list already is.
		/// </summary>
		private void collectErrorsWarningsForTM(bool generateReport=false)
		{
			int i=0;//index for tmErrors
			int j=0;//index for tmWarnings
			int errCount = tmErrors.Count;
			int warnCount = tmWarnings.Count;
			// Each pass adds exactly one item from one of the lists. Once a list is used up, the
			// rest of the other list is copied in order.
			while(i<errCount || j<warnCount)
			{
				//tmWarnings list is exhausted
				if (j == warnCount)
				{
					segmentCheckDisplayInfos.Add(tmErrors[i]);
					numErrorsWarningsCollected++;
					i++;
				}
				//tmErrors list is exhausted
				else if (i == errCount)
				{
					segmentCheckDisplayInfos.Add(tmWarnings[j]);
					numErrorsWarningsCollected++;
					j++;
				}
				else
				{
					SegmentCheckDisplayInfo currWarning=tmWarnings[j];
					SegmentCheckDisplayInfo currError=tmErrors[i];
					int warnLineNum=currWarning.DiplayedRowNumber;
					int errLineNum=currError.DiplayedRowNumber;
					if (errLineNum <= warnLineNum)
					{
						segmentCheckDisplayInfos.Add(currError);
						numErrorsWarningsCollected++;
						i++;
					}
					else
					{
						segmentCheckDisplayInfos.Add(currWarning);
						numErrorsWarningsCollected++;
						j++;
					}
				}
				if (this.IsListingLimitReached(numErrorsWarningsCollected, generateReport))
				{
					return;
				}
			}
		}

		/// <summary>
		/// True only outside report mode and only when the count is strictly above
		/// maxNumberToCollect. Adding the 10001st item is therefore what triggers it.
		/// </summary>
		private bool IsListingLimitReached(int number, bool generateReport)
		{
			return !generateReport && (number > maxNumberToCollect);
		}

		/// <summary>
		/// Closes the first open ResolveErrorWarningDocument found, if any, and then shows the new
		/// one. The loop stops at the first match, so at most one old tab is closed.
		/// </summary>
		private void OpenResolveErrorsWarnigTab(ResolveErrorWarningDocument resDoc)
		{
			bool found = false;
			Document doc = null;

			for (int i = 0; i < ClientApplication.Instance.WindowManager.Documents.Count; i++)
			{
				doc = ClientApplication.Instance.WindowManager.Documents[i];
				if (doc is ResolveErrorWarningDocument)
				{
					found = true;
					break;
				}
			}
			
			// reopen
			if (found)
			{
				ClientApplication.Instance.WindowManager.OnCloseDocument(doc, false);
			}
			
			ClientApplication.Instance.WindowManager.OnShowDocument(resDoc, true);
		}

        internal static void UpdateResolveErrorsWarningsTab(ScopeManager.ManualScopeDefinition scope, bool onlyErrors, bool includeLockedRows)
		{
            // The scope passed in is a manual definition, and it takes precedence in
            // collectErrorsWarnings. Running through Execute replaces the open resolve tab with
            // the refreshed listing.
            var me = new ResolveErrorsWarningsController(Scope.SegmentInfoListingUpdate, scope, null, onlyErrors);
			me.includeLockedRows = includeLockedRows;
			me.Execute();
		}

	}

}
