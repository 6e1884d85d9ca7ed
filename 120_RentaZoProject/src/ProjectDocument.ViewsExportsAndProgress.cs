/*
 * Adds views to the project, exports its documents and reports on them, closes documents and their
 * views, exposes project metadata, and works out translation progress. ExportDocument first counts
 * errors through GetDocumentErrorWarningCounts and may stop at a dialog. It then splits the
 * selection into SDL packages, TIPP packages, rejected PDF/XLIFF documents and a normal export,
 * and shows one report at the end. The progress methods turn segment, word or character statistics
 * into role-based completion counts, choosing the unit from the user's ProgressCalculationMode
 * setting. The property setters for CreatedBy, Subject, Domain, ClientID and ProjectID write to
 * ProjectInfo.CoreInfo and then call updateEntryInfosBasedOnProjectMetaData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.XmlUtils;
using RentaZo.Project.Dialogs;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.LogicAndData.SDLPackage;
using RentaZo.Project.LogicAndData.TIPPPackage;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Translation.Progress;
using RentaZo.Translation.UserSettings;
using RentaZo.TranslationEnvironment;
using Bridarix.Utils.Utils;
using ClientResx = RentaZo.Common.RentaZoResourceManager;

namespace RentaZo.Project {
	public partial class ProjectDocument : ProjectDocumentBase, IRentaZoProject, IProject, IProjectDiscussionContext, IAddTermSource, IProjectDocument, ProjectInfoWithInternalID, IProjectInfo, IHandoffImportProjectContext {

		public bool CreateView(Guid[] docGuids) {
			// A set is used so that documents sharing a target language add that language only
			// once; for example, three documents in de, de and fr give the controller the list de,
			// fr.
			HashSet<string> langs = new HashSet<string>();
			docGuids.ToList().ForEach(g => langs.Add(TranslationInfos[g].TargetLangCode));
			var createdViews = ViewManagementController.CreateView(docGuids, langs.ToList(), this, parentForm);
			// A null result from the controller means no views were made, so the method returns
			// false without raising the project-changed notification.
			if (createdViews == null) {
				return false;
			}
			// The result is true if at least one returned view is non-null, and each such view is
			// added and saved in turn.
			bool succeeded = false;
			foreach (ProjectTranslationDocumentInfo view in createdViews) {
				if (view != null) {
					AddView(view);
					succeeded = true;
				}
			}
			// This runs whenever the controller returned a list, even if every entry in it was
			// null.
			HandoffInfo.OnProjectChanged();
			return succeeded;
		}
		public void AddView(ProjectTranslationDocumentInfo vinfo) {
			ViewInfos.Add(vinfo);
			// The new view is saved straight away, with only its document and workflow info, so it
			// is stored as soon as it appears in ViewInfos.
			StorageService.SaveDocumentPropertiesAndExtraInfos(vinfo.DocumentInfo, vinfo.WorkflowInfo, null, null,null);
		}

		#region Exports

		internal void ExportDocument(ProjectTranslationDocumentInfo[] docInfos, ProjectExportControllerBase.ExportPathModes exportPathMode, LeverageExportOptions leverageExportOptions = null) {
			try {
				// Refresh events for the project file list are suspended for the whole export, and
				// the finally block resumes them on every exit, including the early returns after
				// the dialog.
				GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.ProjectFiles);

				ExportUnfinishedDocumentOptions exportUnfinishedDocumentOptions = null;
				// The unfinished-document check is skipped when the leverage options ask to export
				// source text.
				if (leverageExportOptions == null || !leverageExportOptions.ExportSourceText) {
					ExDocItem[] eds = GetDocumentErrorWarningCounts(docInfos);
					if (eds.Sum(d => d.Errors + d.EmptySegments) > 0) {
						ExportUnfinishedDocumentForm uif = new ExportUnfinishedDocumentForm();
						// The option to resolve errors is offered only when at least one document
						// has errors, not when the count comes only from empty segments.
						uif.IsResolveErrorsRadioButtonVisible = eds.Sum(d => d.Errors) > 0;
						using (ExportUnfinishedDocumentForm f = uif) {
							DialogResult result = f.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm);
							if (result != DialogResult.OK) {
								return;
							}
							// Choosing to resolve opens the resolve tool on the documents that
							// have errors and ends the export without exporting anything.
							if (!f.ProceedWithExport) {
								// Resolve errors and warnigs
								List<ProjectTranslationDocumentInfo> docsWithErrors = new List<ProjectTranslationDocumentInfo>();
								foreach (ExDocItem ed in eds) {
									if (ed.Errors > 0) {
										docsWithErrors.Add(ed.DocInfo);
									}
								}
								ResolveErrorsWarningsController.ExecuteResolveErrorsWarnings(docsWithErrors.ToArray(), true, true);
								return;
							} else {
								// The behaviour chosen in the dialog is passed on to every export
								// path below; it stays null when no dialog was shown.
								exportUnfinishedDocumentOptions = f.ExportBehavior;
							}
						}
					}
				}

				var documents = new List<ProjectTranslationDocumentInfo>(docInfos);

				
				// then the SDL-packages:
				var sdlPackageDocuments = documents.Where(tdi => exportPathMode == ProjectExportControllerBase.ExportPathModes.Dialog && tdi.IsSDLPackageDocument).ToList();
				documents.RemoveAll(sdlPackageDocuments);
				if (sdlPackageDocuments.Any()) {
					// The results of the package exports are not collected, so the final report
					// holds only the PDF rejections and the normal export's results.
					LocalSDLPackageExportController.ExportPackage(this, sdlPackageDocuments.Select(tdi => tdi.DocumentGuid).ToArray(), exportUnfinishedDocumentOptions, null);
				}

				// then the TIPP packages:
				var tippPackageDocuments = documents.Where(tdi => exportPathMode == ProjectExportControllerBase.ExportPathModes.Dialog && tdi.IsTIPPPackageDocument).ToList();
				documents.RemoveAll(tippPackageDocuments);
				if (tippPackageDocuments.Any()) {
					ClientJobExecuter.ExecuteWithProgressForm(new TIPPPackageExportController(this, tippPackageDocuments.Select(tdi => tdi.DocumentGuid).ToArray(), exportUnfinishedDocumentOptions),
						parentForm, false, false);
				}

				// then the normal exports:
				List<ExportResult> exportResults = new List<ExportResult>();

				// PDF docs are not supported to export with XLIFF converter.
				List<ProjectTranslationDocumentInfo> pdfDocsForXliff = documents.Where(d => Path.GetExtension(d.ExportPath).Equals(".pdf")
					&& d.FilterName.Equals("RentaZo.DocConverters.XLIFF.XLIFFConverter")).ToList();
				if (pdfDocsForXliff != null && pdfDocsForXliff.Count > 0) {


					documents.RemoveAll(pdfDocsForXliff);
					foreach (var doc in pdfDocsForXliff) {
						// Each rejected PDF document is recorded as a failed result with a
						// localized message, so it still appears in the report.
						exportResults.Add(ExportResult.Failed(doc.DocumentGuid, doc.Name, new Exception(
							ClientResx.Instance.GetString("Project.ProjectDocument.NoTransPDFSupportAtExport"))));
					}
				}

				if (documents.Any()) {
					LocalExportController normalExportController =
						new LocalExportController(this, documents.ToArray(),
							CreateExportControllerOptions(exportUnfinishedDocumentOptions, leverageExportOptions, true));
					// The export runs only if preparation for the given path mode succeeds;
					// otherwise only the PDF failures, if any, are reported.
					if (normalExportController.PrepareNormalExport(exportPathMode)) {
						ClientJobExecuter.ExecuteWithProgressForm(normalExportController, parentForm, false, false);
						exportResults.AddRange(normalExportController.ExportResults);

						if (exportPathMode == ProjectExportControllerBase.ExportPathModes.Dialog) {
							if (documents.Any(tdi => tdi.IsIdiomWorldserverPackageDocument || tdi.IsSdlWorldserverPackageDocument)) {
								// For Worldserver package documents exported through the dialog,
								// the path each one was actually written to becomes its stored
								// export path.
								storeResultingExportPathAsExportPath(
									documents.Where(tdi => tdi.IsIdiomWorldserverPackageDocument || tdi.IsSdlWorldserverPackageDocument),
									normalExportController.ExportResults);
							}
						}
					}
				}
				ExportReportData reportData = new ExportReportData(exportResults);
				ExportReportHandler.ShowExportReport(reportData, parentForm);
			} finally {
				GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.ProjectFiles);
			}
		}

		private void storeResultingExportPathAsExportPath(IEnumerable<ProjectTranslationDocumentInfo> documents, IEnumerable<ExportResult> exportResults) {
			// An inner join on document GUID skips documents that have no export result; if one
			// has several results, each is applied and saved in turn, so the last one wins.
			var docsExportPath = documents.Join(exportResults, ptdi => ptdi.DocumentGuid, er => er.DocumentGuid,
				(ptdi, er) => new {DocInfo = ptdi, ExportPath = er.ExportedFilePath});
			foreach (var docExportPath in docsExportPath) {
				docExportPath.DocInfo.ExportPath = docExportPath.ExportPath;
				// The properties are saved for each document so that the new export path is kept.
				StorageService.SaveDocumentProperties(docExportPath.DocInfo.DocumentInfo, null);
			}
		}

		internal ExDocItem[] GetDocumentErrorWarningCounts(ProjectTranslationDocumentInfo[] docInfos) {
			ExDocItem[] items;
			int errors, warnings;
			// The summed error and warning totals are thrown away here; only the per-document
			// items are returned.
			GetDocumentErrorWarningCounts(docInfos, out items, out errors, out warnings);
			return items;
		}

		/// <summary>The documents' error counts with the sums of their errors and warnings (written from ProjectTranslationsControl's send to source).</summary>
		internal void GetDocumentErrorWarningCounts(ProjectTranslationDocumentInfo[] docInfos, out ExDocItem[] items, out int errors, out int warnings) {
			List<ProjectTranslationDocumentInfo> docInfosAndViews = new List<ProjectTranslationDocumentInfo>();
			foreach (ProjectTranslationDocumentInfo docInfo in docInfos) {
				docInfosAndViews.Add(docInfo);
				// Each document is followed by the views whose first member document is that
				// document, so those views are counted as well.
				docInfosAndViews.AddRange(TranslationInfos.Where((tdi) => (tdi.IsView && tdi.DocumentInfo.ViewInfo.MemberDocuments[0] == docInfo.DocumentInfo.DocumentGuid)));
			}
			docInfos = docInfosAndViews.ToArray();

			List<ExDocItem> docItems = new List<ExDocItem>();
			DelayedProgressForm f = new DelayedProgressForm(ClientResx.Instance.GetString("Project.Exporting.Caption.Normal"));
			int errorSum = 0, warningSum = 0;
			// The counting loop runs inside a delayed progress form, and the closure adds to the
			// local sums, which are copied to the out parameters after Do returns.
			f.Do(() => {
				foreach (ProjectTranslationDocumentInfo docInfo in docInfos) {
					int err = 0;
					int warn;
					// The error count comes back as the return value and the warning count through
					// the out parameter.
					err = StorageService.GetErrorCountOfDocument(docInfo, out warn);
					errorSum += err;
					warningSum += warn;
					int empty = 0;
					int post = 0;
					docItems.Add(new ExDocItem(docInfo, err, post, empty));
				}
			});
			items = docItems.ToArray();
			errors = errorSum;
			warnings = warningSum;
		}

		public void ExportBilingualDocument(ProjectTranslationDocumentInfo[] docInfos) {
			try {
				GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.ProjectFiles);

				// A bilingual export leaves unfinished documents unchanged and skips the error
				// dialog that the normal export shows.
				LocalExportController exportController = new LocalExportController(this, docInfos, CreateExportControllerOptions(ExportUnfinishedDocumentOptions.NoChange(), null, false));
				if (exportController.PrepareBilingualExport()) {
					ClientJobExecuter.ExecuteWithProgressForm(exportController, parentForm,false, false);
				}
				// The report is shown even when preparation fails, using whatever results the
				// controller holds at that point.
				ExportReportData reportData = new ExportReportData(exportController.ExportResults.ToList());
				ExportReportHandler.ShowExportReport(reportData, parentForm);
			} finally {
				GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.ProjectFiles);
			}
		}

		#endregion

		#region Document closing

		/// <summary>
		/// Closing here only clears the Document reference on the first matching translation or
		/// view info; windows are closed by the callers through the WindowManager.
		/// </summary>
		public void CloseDocument(Document DocumentToClose) {
			if (DocumentToClose == null) {
				return;
			}
			foreach (ProjectTranslationDocumentInfo tdi in TranslationInfos) {
				if (tdi.Document == DocumentToClose) {
					// A document whose GUID is in docsBeingListed keeps its reference, and the
					// method returns without checking the views.
					if (docsBeingListed.Contains(tdi.Document.DocumentGuid)) {
						return;
					}
					tdi.Document = null;
					return;
				}
			}
			foreach (ProjectTranslationDocumentInfo tdi in ViewInfos) {
				if (tdi.Document == DocumentToClose) {
					tdi.Document = null;
					return;
				}
			}
		}

		public void CloseDocumentAndRelatedViews(ProjectTranslationDocumentInfo docInfo) {
			// Closing a document also closes its open views; closing an open view closes the
			// member documents of that view that are open.
			if (!docInfo.IsView) {
				foreach (ProjectTranslationDocumentInfo tdi in GetViewsOfTranslationDocument(docInfo.DocumentInfo.DocumentGuid)) {
					if (tdi.Document != null) {
						// The window manager is told only when a control is showing the document,
						// but the reference is cleared in either case.
						if (tdi.Document.DocumentControl != null) {
							ClientApplication.Instance.WindowManager.OnCloseDocument(tdi.Document, false);
						}
						CloseDocument(tdi.Document);
					}
				}
			} else if (docInfo.IsView && docInfo.Document != null) {
				foreach (ProjectTranslationDocumentInfo tdi in TranslationInfos) {
					if (tdi.Document != null && docInfo.Document.IsView && docInfo.DocumentInfo.ViewInfo.MemberDocuments.Contains(tdi.DocumentGuid)) {
						if (tdi.Document.DocumentControl != null) {
							ClientApplication.Instance.WindowManager.OnCloseDocument(tdi.Document, false);
						}
						CloseDocument(tdi.Document);
					}
				}
			}
			// The document itself is closed last, after its related views or member documents.
			if (docInfo.Document != null) {
				if (docInfo.Document.DocumentControl != null) {
					ClientApplication.Instance.WindowManager.OnCloseDocument(docInfo.Document, false);
				}
				CloseDocument(docInfo.Document);
			}
		}

		#endregion
		public void SaveDocument(Document doc) {
			// Saving is passed to the window manager together with the project directory.
			ClientApplication.Instance.WindowManager.OnSaveDocument(doc, ProjectDirectory);
		}
		public override string ProjectDirectory { get => projectDirectory; set => projectDirectory = value; }
		public TranslationEnvironmentManager TranslationEnvironments { get => translationEnvironments; set => translationEnvironments = value; }
		public DateTime CreationDate {
			get => this.ProjectInfo.CoreInfo.CreationDate;
			set => this.ProjectInfo.CoreInfo.CreationDate = value;
		}
		public override string CreatedBy {
			get => this.ProjectInfo.CoreInfo.CreatedBy;
			set {
				this.ProjectInfo.CoreInfo.CreatedBy = value;
				updateEntryInfosBasedOnProjectMetaData();
			}
		}
		public override object GetLocalCopyCreator() {
			return LocalCopyCreator;
		}
        public LocalCopyCreator LocalCopyCreator {
			// A local copy uses the creator recorded in its server connection info, and a local
			// copy of a team project uses the handoff creator user; if either is null, a creator
			// is built from CreatedBy.
			get {
				if (IsLocalCopyProject) {
					LocalCopyCreator serverProjectCreator = this.ProjectInfo.ServerProjectConnectInfo.LocalCopyCreator;
					return serverProjectCreator == null ? new LocalCopyCreator(this.CreatedBy) : serverProjectCreator;
				}
				if (this.ProjectInfo.CoreInfo.Type == ProjectType.LocalCopyOfTeamProject) {
					LocalCopyCreator serverHandoffInfo = this.ProjectInfo.ServerHandoffInfo.CreatorUser;
					return serverHandoffInfo == null ? new LocalCopyCreator(this.CreatedBy) : serverHandoffInfo;
				}
				// Any other project type has no local copy creator.
				return null;
			}
        }
		public override string Subject {
			get => this.ProjectInfo.CoreInfo.Subject;
			set {
				this.ProjectInfo.CoreInfo.Subject = value;
				updateEntryInfosBasedOnProjectMetaData();
			}
		}
		public override string Domain {
			get => this.ProjectInfo.CoreInfo.Domain;
			set {
				this.ProjectInfo.CoreInfo.Domain = value;
				updateEntryInfosBasedOnProjectMetaData();
			}
		}
		public override string ClientID {
			get => this.ProjectInfo.CoreInfo.ClientID;
			set {
				this.ProjectInfo.CoreInfo.ClientID = value;
				updateEntryInfosBasedOnProjectMetaData();
			}
		}
		public override string ProjectID {
			get => this.ProjectInfo.CoreInfo.ProjectID;
			set {
				this.ProjectInfo.CoreInfo.ProjectID = value;
				updateEntryInfosBasedOnProjectMetaData();
			}
		}
		Guid ProjectInfoWithInternalID.ProjectGuid { get => ProjectGuid; }
		public DateTime? Deadline {
			get => this.ProjectInfo.CoreInfo.Deadline;
			set => this.ProjectInfo.CoreInfo.Deadline = value;
		}

		#region Progress calculation
		/// <summary>
		/// Each mode picks the confirmed, reviewer-1-confirmed, proofread and total counts in one
		/// unit from a division's statistics; an unknown mode throws.
		/// </summary>
		private DocumentProgressCounts SliceSegmentCountsToDocumentProgressCounts(SegmentCounts segmentCounts) {
			DocumentProgressCounts counts;
			switch (UserApplicationData.Instance.ProgressCalculationMode) {
				case ProgressCalculationMode.Segments:
					counts = new DocumentProgressCounts(segmentCounts.SegmentsConfirmed, segmentCounts.SegmentsReviewer1Confirmed, segmentCounts.SegmentsProofread, segmentCounts.SegmentsAll);
					break;
				case ProgressCalculationMode.Words:
					counts = new DocumentProgressCounts(segmentCounts.WordsConfirmed, segmentCounts.WordsReviewer1Confirmed, segmentCounts.WordsProofread, segmentCounts.WordsAll);
					break;
				case ProgressCalculationMode.Characters:
					counts = new DocumentProgressCounts(segmentCounts.CharsConfirmed, segmentCounts.CharsReviewer1Confirmed, segmentCounts.CharsProofread, segmentCounts.CharsAll);
					break;
				default:
					throw new NotSupportedException("Not supported calculation mode.");
			}
			return counts;
		}

		/// <summary>
		/// Same selection as above, but taken from the document's own counters instead of a
		/// division's statistics.
		/// </summary>
		private DocumentProgressCounts TranslationInfoToDocumentProgressCounts(ProjectTranslationDocumentInfo tdi) {
			DocumentProgressCounts counts;
			switch (UserApplicationData.Instance.ProgressCalculationMode) {
				case ProgressCalculationMode.Segments:
					counts = new DocumentProgressCounts(tdi.ConfirmedSegmentCount, tdi.Reviewer1ConfirmedSegmentCount, tdi.ProofreadSegmentCount, tdi.AllSegmentCount);
					break;
				case ProgressCalculationMode.Words:
					counts = new DocumentProgressCounts(tdi.ConfirmedWordCount, tdi.Reviewer1ConfirmedWordCount, tdi.ProofreadWordCount, tdi.AllWordCount);
					break;
				case ProgressCalculationMode.Characters:
					counts = new DocumentProgressCounts(tdi.ConfirmedCharCount, tdi.Reviewer1ConfirmedCharCount, tdi.ProofreadCharCount, tdi.AllCharCount);
					break;
				default:
					throw new NotSupportedException("Not supported calculation mode.");
			}
			return counts;
		}

		private DocumentProgressCounts TranslationInfoToPmDocumentProgressCounts(ProjectTranslationDocumentInfo tdi) {
			var workflowInfo = tdi.WorkflowInfo.BasicWorkflowInfo;
			bool translatorAssigned = false;
			bool reviewer1Assigned = false;
			bool reviewer2Assigned = false;
			// With divisions, a role counts as assigned if any division assigns it; without
			// divisions, the document's own workflow info decides.
			if (tdi.HasAssignedDivisions) {
				foreach (var division in tdi.AssignedDivisions) {
					if (division.BasicWorkflowInfo.IsTranslatorAssigned) {
						translatorAssigned = true;
					}
					if (division.BasicWorkflowInfo.IsReviewer1Assigned) {
						reviewer1Assigned = true;
					}
					if (division.BasicWorkflowInfo.IsReviewer2Assigned) {
						reviewer2Assigned = true;
					}
				}
			} else {
				translatorAssigned = workflowInfo.IsTranslatorAssigned;
				reviewer1Assigned = workflowInfo.IsReviewer1Assigned;
				reviewer2Assigned = workflowInfo.IsReviewer2Assigned;
			}

			// The project-manager counts come from the shared service, which is given the
			// document's statistics, the three assignment flags and the unit taken from the
			// current mode.
			var counts = progressCountsService.GetProgressCountsForPm(
				tdi.DocumentInfo.SegmentStatistics,
				translatorAssigned, reviewer1Assigned, reviewer2Assigned,
				UserApplicationData.Instance.ProgressCalculationMode.ToProgressCalculationUnit());

			return counts;
		}

		private bool IsDocEmpty(ProjectTranslationDocumentInfo tdi) {
			// A document counts as empty when it has segments but no words or no characters; for
			// example, 3 segments and 0 words gives true.
			return ((tdi.AllWordCount == 0 || tdi.AllCharCount == 0) && tdi.AllSegmentCount != 0);
		}

		/// <summary>
		/// Returns the progress for the logged in user based on the role of the logged in user.
		/// </summary>
		private RoleProgressInfo GetProjectLanguageProgress(string targetLangIsoCode) {
			return GetProjectLanguageRoleProgress(targetLangIsoCode, null);
		}

		/// <summary>
		/// Returns the progress calculated by the user's role.
		/// </summary>
		private RoleProgressInfo GetProjectLanguageRoleProgress(string targetLangIsoCode, ushort? role) {
			int allMinusLocked = 0;
			int completed = 0;

			// The project-manager total is used only in online projects when no role is given.
			if (UserIsPMInOnlineProject && !role.HasValue) {
				// first check if any of the documents is empty
				bool hasIgnoredDoc = TranslationInfos.Any(IsDocEmpty);
				if (hasIgnoredDoc) {
					return new RoleProgressInfo(0, 0, -1);
				}

				// else calculate the total progress percentage
				var progressCounts = TranslationInfos
					.Where(tdi => tdi.TargetLangCode == targetLangIsoCode)
					.Select(TranslationInfoToPmDocumentProgressCounts);
				int percentage = progressCalculator.GetProgressPercentageForPm(progressCounts);
				return new RoleProgressInfo(0, 0, percentage);
			}

			// The empty check runs before the language filter, so an empty document in any
			// language returns -1 at once.
			foreach (ProjectTranslationDocumentInfo tdi in TranslationInfos) {
				if (IsDocEmpty(tdi)) {
					return new RoleProgressInfo(0, 0, -1);
				}

				if (tdi.TargetLangCode == targetLangIsoCode) {

					// In local, local-copy and try-out projects the stored role replaces any role
					// passed in, for this and every later matching document.
					if (IsLocalProject) {
						// for offline projects the role of the current user is stored in a project setting
						role = RoleForLocalProject;
					}

					var divisions = tdi.AssignedDivisions;
					// if the doc has any divisions, and the role is not given, then:
					// we should sum the values of the assigned division's progress
					// with respect to the current user automatically, based on our user role
					if (divisions != null && divisions.Any() && !role.HasValue) {
						// Each division adds the completed count for its own role, while the total
						// added once below is the whole document's unlocked count.
						foreach (var division in divisions) {
							ushort divisionRole = division.BasicWorkflowInfo.Role;
							var divProgressCounts = SliceSegmentCountsToDocumentProgressCounts(division.SegmentStatistics);
							completed += divProgressCounts.GetCompletedCountForRole(divisionRole);
						}
						allMinusLocked += GetAllMinusLockedUnitCount(tdi);
					}
					// else case the we calculate based on the role of the user
					else {
						// Without a given role, the user's assignment role for the document is
						// looked up.
						ushort inRole = role ?? GetDocumentAssignmentRole(tdi.DocumentGuid, true);
						var docProgressCounts = TranslationInfoToDocumentProgressCounts(tdi);
						completed += docProgressCounts.GetCompletedCountForRole(inRole);
						allMinusLocked += GetAllMinusLockedUnitCount(tdi);
					}
				}
			}
			// With no unlocked units the percentage is 0; otherwise the fraction is truncated, so
			// 2 completed out of 3 gives 66.67, which is stored as 66.
			double percentageD = ((allMinusLocked !=0) ? (completed / (double)allMinusLocked) * 100 : 0d);
			return new RoleProgressInfo(completed, allMinusLocked, (int) percentageD);
		}

		/// <summary>
		/// Online project types are not in this list, so they keep whatever role the caller passed.
		/// </summary>
		private bool IsLocalProject =>
			ProjectInfo.CoreInfo.Type == ProjectType.Local || ProjectInfo.CoreInfo.Type == ProjectType.LocalCopyOfTeamProject ||
			ProjectInfo.CoreInfo.Type == ProjectType.TryOut;

		/// <summary>
		/// Locked units are taken out of the total, in the same unit as the progress mode; for
		/// example, 100 words with 20 locked gives 80.
		/// </summary>
		private static int GetAllMinusLockedUnitCount(ProjectTranslationDocumentInfo tdi) {
			switch (UserApplicationData.Instance.ProgressCalculationMode) {
				case ProgressCalculationMode.Segments:
					return tdi.AllSegmentCount - tdi.LockedSegmentCount;

				case ProgressCalculationMode.Words:
					return tdi.AllWordCount - tdi.LockedWordCount;

				case ProgressCalculationMode.Characters:
					return tdi.AllCharCount - tdi.LockedCharCount;

				default:
					throw new NotSupportedException("Not supported calculation mode.");
			}
		}

		/// <summary>
		/// Returns the progress of the current project as the average of every language.
		/// </summary>
		public double GetProjectProgressPercent() {
			double p = 0;
			// Each language has the same weight in the average, and -1 from any language is
			// returned at once.
			foreach (var l in TargetLangCodes) {
				var prog = GetProjectLanguageProgress(l);
				if (prog.Percent == -1) {
					return prog.Percent;
				}
				p += prog.Percent;
			}
			// With no target languages this is 0 divided by 0, which gives NaN for a double.
			return p / TargetLangCodes.Count;
		}
		#endregion
		public int AllSegmentCount {
			get {
				int totalCount = 0;
				// Only TranslationInfos are summed, so views added to ViewInfos are not counted.
				foreach (ProjectTranslationDocumentInfo tdi in TranslationInfos) {
					totalCount += tdi.AllSegmentCount;
				}
				return totalCount;
			}
		}
	}
}
