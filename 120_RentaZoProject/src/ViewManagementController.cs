/*
 * Builds one new view document per target language by merging the rows of the selected translation
 * documents, optionally filtered and sorted. The static CreateView entry builds a controller and
 * runs createViewProcess. That method runs three checks (open documents, handoff split/join
 * settings, LQA model match), may warn about split/join, narrows the language list, and then shows
 * filter dialogs until at least one language yields a non-empty view. createViews runs
 * createViewProcessBg in the background once per language, and the two exchange data through
 * fields: currentLang is set before each run and createdProjectTranslationDocumentInfo is read
 * after it. Repetition detection fills repetitionTable before the row filter and the sort comparer
 * read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Project.LogicAndData;
using RentaZo.Controls.Async;
using RentaZo.Translation;
using RentaZo.Translation.ChangeTracking;
using RentaZo.CoreStructures;
using RentaZo.Project.Logic;
using Bridarix.Utils;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.Telemetry;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Project
{
	/// <summary>
	/// The controller for handling the create view and filter view.
	/// </summary>
	public class ViewManagementController : AsyncProcessingBase
    {
        /// <summary>
        /// Resolved from the dependency container when the controller is built; GetService returns
        /// null when no logger is registered, so every use goes through the null-conditional
        /// operator.
        /// </summary>
        private readonly IRentazoTelemetryLogger telemetryLogger = RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

        /// <summary>
        /// The document GUIDs chosen by the caller, in caller order; getDocGuidForLanguage keeps
        /// this order for each language, and all three pre-checks iterate this array.
        /// </summary>
        private Guid[] docGuidsAllLangs = null;

		/// <summary>
		/// Target language codes to build views for; createViewProcess replaces it with the
		/// languages common to every selected document when more than one language is given.
		/// </summary>
		private List<string> allLanguages = null;
		/// <summary>
		/// Languages whose view came out with no segments in the last createViews run; the dialog
		/// loops compare its count with allLanguages to decide whether to ask again.
		/// </summary>
		private List<string> emptyViewLanguages = null;

        /// <summary>
        /// Language of the background run in progress; createViews sets it before each run because
        /// the background delegate takes no arguments.
        /// </summary>
        private string currentLang = null;

		/// <summary>
		/// Set to true when the filtering dialog is to be shown when the view is created.
		/// </summary>
		private bool showFilterOptions = false;
		
		/// <summary>
		/// Filter options used to filter the "origin" documents.
		/// </summary>
		private ViewCreateFilterOptions filterOptions;
		
		/// <summary>
		/// Sorting options to be applied to the documents
		/// </summary>
		private DocumentSortingOptions sortingOptions;
		
		/// <summary>
		/// True when the filteringOptions field is filled in.
		/// </summary>
		private bool hasValidFilterOptions = false;

        /// <summary>
        /// Taken from the filter dialog; stays null when no dialog is shown.
        /// </summary>
        private string viewName = null;

		/// <summary>
		/// The document for which the view is to be created
		/// </summary>
		private ProjectDocument projectDoc = null;

		/// <summary>
		/// The view info created by the last background run.
		/// </summary>
		private ProjectTranslationDocumentInfo createdProjectTranslationDocumentInfo = null;

		/// <summary>
		/// Document GUIDs sorted in the current way. Set separately for each language.
		/// </summary>
		private List<Guid> documentGuidsByIndex = null;

		/// <summary>
		/// Repetition list, may be needed for sorting/filtering if the user filters repetitions.
		/// </summary>
		private RepetitionTable repetitionTable = null;

		/// <summary>
		/// Wraps the WinForms form as an IParentForm and forwards to the other overload.
		/// </summary>
		public static ProjectTranslationDocumentInfo[] CreateView(Guid[] translationDocs, List<string> languages, ProjectDocument projectDocument, System.Windows.Forms.Form parentForm)
		{
			return CreateView(translationDocs, languages, projectDocument, ParentForm.CreateParentForm(parentForm));
		}

		/// <summary>
		/// Always passes null filter options and requests the dialog, so this path always shows the
		/// filter form. Returns null on cancel or failed check, otherwise only the views that have
		/// segments.
		/// </summary>
		public static ProjectTranslationDocumentInfo[] CreateView(Guid[] translationDocs, List<string> languages, ProjectDocument projectDocument, Bridarix.Utils.IParentForm parentForm)
		{
			ViewManagementController view = new ViewManagementController(translationDocs, languages, null, true, projectDocument, parentForm);
			return view.createViewProcess();
		}

		/// <summary>
		/// Wraps the form and delegates to the IParentForm constructor.
		/// </summary>
		private ViewManagementController(Guid[] translationDocs, List<string> languages, ViewCreateFilterOptions? filterOptions, bool showFilterOptions, ProjectDocument projectDocument, System.Windows.Forms.Form parentForm)
			: this(translationDocs, languages, filterOptions, showFilterOptions, projectDocument, ParentForm.CreateParentForm(parentForm))
		{
		}


		/// <summary>
		/// With no options given, filterOptions keeps its default value and hasValidFilterOptions
		/// stays false, which forces the filter dialog in createViewProcess.
		/// </summary>
		private ViewManagementController(Guid[] translationDocs, List<string> languages, ViewCreateFilterOptions? filterOptions, bool showFilterOptions, ProjectDocument projectDocument, Bridarix.Utils.IParentForm parentForm)
			: base(parentForm)
		{
			this.docGuidsAllLangs = translationDocs;
			this.allLanguages = languages;
			if (filterOptions.HasValue)
			{
				this.filterOptions = filterOptions.Value;
				this.hasValidFilterOptions = true;
			}
			else
			{
				this.hasValidFilterOptions = false;
			}
			this.showFilterOptions = showFilterOptions;

			this.projectDoc = projectDocument;
		}


		private ProjectTranslationDocumentInfo[] createViewProcess()
		{
			// The checks run left to right and stop at the first false; the open-document check
			// runs first and may already have closed documents by the time a later check fails.
			if(!checkForOpenMemberDocs() || !checkForHandoffMembership() || !checkForLQAModelConsistency())
			{
				return null;
			}

			// Check for the deactivate split join
			bool showSplitJoinLimitationWarning = false;
			// The warning is raised as soon as one selected document has exactly one view listed
			// for it and that view does not have NoSplitJoin set.
			foreach (Guid guid in docGuidsAllLangs)
			{
				List<ProjectTranslationDocumentInfo> viewsWithParentDoc = projectDoc.GetViewsOfTranslationDocument(guid);

				if (viewsWithParentDoc.Count == 1) {
					if (!viewsWithParentDoc[0].DocumentInfo.DynamicInfo.NoSplitJoin)	{
						showSplitJoinLimitationWarning = true;
						break;
					}
				}
			}
			
			if (showSplitJoinLimitationWarning)
			{
				string message = RentaZoResourceManager.Instance.GetString("Project.CreateView.SplitJoinLimitationWarning");
				DialogResult result = MessageBoxEx.ShowFromUIThread(message, AppDefines.AppName, MessageBoxButtons.OKCancel);
				if (result == DialogResult.Cancel)
				{
					return null;
				}
			}
			
			// Cleared first so a single-language run leaves no language restriction for the next
			// scope.
			projectDoc.LanguageIsoCodesInNextScope = null;

            // With one language the matching step is skipped and that language is used as given.
            if (allLanguages.Count > 1)
            {
                List<string> langList = getLanglistFromDocIDs();
                if (langList.Count == 0)
                {
                    MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("Project.CreateView.NoMatchingLanguage"), AppDefines.AppName);
                    return null;
                }
                else
                {

                    // The next scope and this run both use only the languages that every selected
                    // document has.
                    projectDoc.LanguageIsoCodesInNextScope = langList;
                    allLanguages = langList;
                }
            }

			// This local hides the field: the dialog is shown when requested or when no options
			// were supplied.
			bool showFilterOptions = this.showFilterOptions || !this.hasValidFilterOptions;

			List<ProjectTranslationDocumentInfo> translationInfos = null;
			if (showFilterOptions)
			{
				// Pointing emptyViewLanguages at allLanguages makes the counts equal, so both
				// dialog loops run at least once; createViews replaces it with a fresh list.
				emptyViewLanguages = allLanguages;
				// The document length is passed only when exactly one document is selected,
				// otherwise -1.
				using (FilterViewFormSimple filterView = new FilterViewFormSimple(this.filterOptions, docGuidsAllLangs.Length == 1, docGuidsAllLangs.Length == 1 ? GetDocumentLength(docGuidsAllLangs[0]) : -1, projectDoc))
				{
					// Repeats while every language produced an empty view. If the user cancels the
					// background work in language i, createViews has added at most i entries, so
					// the count is lower and the loop ends with translationInfos null.
					while (emptyViewLanguages.Count == allLanguages.Count)
					{
						DialogResult dr = filterView.ShowDialog(ownerForm);
						if (dr == DialogResult.Cancel)
						{
							return null;
						}
						else if (dr == DialogResult.Retry)
						{
							this.filterOptions = filterView.FilteringSettings;
							using (FilterViewForm filterViewAdvanced = new FilterViewForm(this.filterOptions, docGuidsAllLangs.Length == 1,
								docGuidsAllLangs.Length == 1 ? GetDocumentLength(docGuidsAllLangs[0]) : -1, projectDoc))
							{
								// After the advanced form runs, the outer loop condition is also
								// false unless every view was empty, and then the advanced form is
								// shown again rather than the simple one.
								while (emptyViewLanguages.Count == allLanguages.Count)
								{
									// Carries the name typed in the simple form into each showing
									// of the advanced form.
									filterViewAdvanced.ViewName = filterView.ViewName;
									if (filterViewAdvanced.ShowDialog(ownerForm) != DialogResult.OK)
									{
										return null;
									}
									this.filterOptions = filterViewAdvanced.FilteringSettings;
									this.viewName = filterViewAdvanced.ViewName;
									this.sortingOptions = filterViewAdvanced.SortingSettings;
									translationInfos = createViews();

									if (translationInfos != null && translationInfos.Count > 0)
									{
										// Telemetry is sent only when at least one non-empty view
										// was built.
										CollectTelemetryDataFromAdvancedCreateViewForm();
									}
								}
							}
						}
						else
						{
							// The simple form offers no sorting, so original order is used and no
							// row sort happens.
							this.viewName = filterView.ViewName;
							this.filterOptions = filterView.FilteringSettings;
							this.sortingOptions = DocumentSortingOptions.OriginalSorting;
							translationInfos = createViews();

							if (translationInfos != null && translationInfos.Count > 0)
							{
								CollectTelemetryDataFromSimpleCreateViewForm();
							}
						}
					}
				}
			}
			else
			{
				// Uses the options given to the constructor without asking the user.
				translationInfos = createViews();
			}

			if (translationInfos == null)
			{
				return null;
			}

			return translationInfos.ToArray();
		}

		/// <summary>
		/// Builds one view per language in allLanguages and sorts each result into the returned
		/// list or into emptyViewLanguages. Returns null when the user cancels.
		/// </summary>
		private List<ProjectTranslationDocumentInfo> createViews()
		{
			emptyViewLanguages = new List<string>();
			List<ProjectTranslationDocumentInfo> lstProjectTranslationDocumentInfo = new List<ProjectTranslationDocumentInfo>();
			// Reserves three overall progress units for each language.
			setMaxProgressForAll(3 * allLanguages.Count);
			for(int i=0; i< allLanguages.Count; i++)
			{
				currentLang = allLanguages[i];
				// After this returns, cancelled and createdProjectTranslationDocumentInfo reflect
				// the run for currentLang.
				execInBackgroundWithProgress(createViewProcessBg, RentaZoResourceManager.Instance.GetString("Project.CreateView"));
				// A cancel discards the whole batch, including views already built for earlier
				// languages.
				if(cancelled)
				{
					return null;
				}
				// Example: for de and fr, if de has no matching rows and fr has 12, only the fr
				// view is returned and de is named in the message.
				if( createdProjectTranslationDocumentInfo.AllSegmentCount == 0)
				{
                    emptyViewLanguages.Add(createdProjectTranslationDocumentInfo.TargetLangCode);
				}
				else
				{
					lstProjectTranslationDocumentInfo.Add(createdProjectTranslationDocumentInfo);
				}
			}

			showEmptyViewMessageIfNeeded(emptyViewLanguages);

			return lstProjectTranslationDocumentInfo;
		}

		/// <summary>
		/// One message when every language is empty; otherwise, if some are empty, their codes are
		/// put into the format string, one per line.
		/// </summary>
		private void showEmptyViewMessageIfNeeded(List<string> emptyViewLanguages)
		{
			if (emptyViewLanguages.Count == allLanguages.Count)
			{
				MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(ownerForm, RentaZoResourceManager.Instance.GetString("Project.CreateView.AllViewsAreEmpty"),
					AppDefines.AppName);
			}
			else if (emptyViewLanguages.Any())
			{
				StringBuilder languageList = new StringBuilder();
				foreach (string language in emptyViewLanguages)
				{
					languageList.AppendLine(language);
				}
				MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(ownerForm, String.Format(
					RentaZoResourceManager.Instance.GetString("Project.CreateView.SomeViewsAreEmpty"), languageList.ToString()),
					AppDefines.AppName);
			}
		}

        /// <summary>
        /// Keeps a project target language only if every selected document has a translation in it,
        /// looked up by the document's language-independent group id. Example: documents in groups
        /// G1 and G2 keep fr only when both [fr, G1] and [fr, G2] exist. The output follows the
        /// order of TargetLangCodes.
        /// </summary>
        private List<string> getLanglistFromDocIDs()
		{
			List<string> OutputLangList = new List<string>();
            foreach (string lang in projectDoc.TargetLangCodes)
            {
                bool match = true;
                foreach (Guid docid in docGuidsAllLangs)
                {
                    ProjectTranslationDocumentInfo docInfo = projectDoc.TranslationInfos[docid];

                    Guid LIindepGroupID = docInfo.DocumentInfo.StaticInfo.LangIndependentGroupId;
                    if (projectDoc.TranslationInfos[lang, LIindepGroupID] == null)
                    {
                        match = false;
                        break;
                    }


                }

                if (match) OutputLangList.Add(lang);

            }
			
			return OutputLangList;

		}

		/// <summary>
		/// Disallows (warns) merging of segments from translations with different LQA models.
		/// </summary>
		/// <returns></returns>
		private bool checkForLQAModelConsistency()
		{
			// A single document needs no comparison.
			if (docGuidsAllLangs.Length > 1)
			{
				// When more than one document is merged, we check to ensure they have the same LQA settings.
				// We do this by reading the LQA model revision of all the documents, and when there is a difference,
				// we warn the user and stop the view creation.
				Guid lqaModel = Guid.Empty;
				bool init = true;
				foreach (Guid docID in this.docGuidsAllLangs)
				{
					ProjectTranslationDocumentInfo docInfo = projectDoc.TranslationInfos[docID];
					LQAModel currentDocumentLqaModel = ((IClientApplication) ClientApplication.Instance).CurrentProjectDocument.StorageService.LoadDocumentLQAModel(docInfo.DocumentInfo, null);
					if (init)
					{
						// The first document's revision is the reference; the first differing
						// document stops the loop.
						lqaModel = currentDocumentLqaModel.RevisionID;
						init = false;
					}
					else
					{
						if (lqaModel != currentDocumentLqaModel.RevisionID)
						{
							MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("Project.CreateView.LQAModelMismatch"), AppDefines.AppName,
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Disallows split/join of the document if other handoff instances allow split/join, as they could become
		/// out of sync and will report an error - they won't be able to continue the handoff because the doc
		/// will appear changed.
		/// </summary>
		/// <returns></returns>
		private bool checkForHandoffMembership()
		{
			// The handoff configuration is looked up per role, not per document, so one role
			// setting that allows split/join blocks every selected document that has someone
			// assigned to that role.
			foreach (Guid docID in this.docGuidsAllLangs)
			{
				// This loop variable hides the currentLang field; the lambda uses it right away.
				foreach (string currentLang in allLanguages)
				{
					// Only the non-view handoff entry for this document and language is checked.
					HandoffDocumentInfo documentInfo = projectDoc.HandoffInfo.GetDocumentInfo(
														i => i.LanguageShortName == currentLang
														&& i.DocumentGuid == docID
														&& !i.DocumentIsView);

					if (documentInfo != null)
					{
						if (null != documentInfo.Translator)
						{
							HandoffConfiguration config = projectDoc.HandoffInfo.GetGeneralHandoffConfigForRole(HandoffRoles.Translator);
							if ((null != config) && config.AllowJoinSplitIfPossible)
							{
								MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("Project.CreateView.SourceDocInHandoffAllowsSplitJoin"), AppDefines.AppName, 
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
								return false;
							}
						}
	
						if (null != documentInfo.Reviewer1)
						{
							HandoffConfiguration config = projectDoc.HandoffInfo.GetGeneralHandoffConfigForRole(HandoffRoles.Reviewer1);
							if ((null != config) && config.AllowJoinSplitIfPossible)
							{
								MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("Project.CreateView.SourceDocInHandoffAllowsSplitJoin"), AppDefines.AppName, 
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
								return false;
							}
						}

						if (null != documentInfo.Reviewer2)
						{
							HandoffConfiguration config = projectDoc.HandoffInfo.GetGeneralHandoffConfigForRole(HandoffRoles.Reviewer2);
							if ((null != config) && config.AllowJoinSplitIfPossible)
							{
								MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("Project.CreateView.SourceDocInHandoffAllowsSplitJoin"), AppDefines.AppName, 
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Closes every open translation document that is among the selected GUIDs, asking once for
		/// confirmation before the first close. Refusing returns false, and nothing has been closed
		/// at that point. With a single language, open documents in other languages are skipped.
		/// </summary>
		private bool checkForOpenMemberDocs()
		{
			bool confirmedThatWeWillCloseTheDocs = false;

			foreach (Document doc in ((IAppModel)ClientApplication.Instance).WindowManager.OpennedDocuments)
			{
				if (doc is TranslationDocument)
				{
					if (allLanguages.Count == 1 && (doc as TranslationDocument).TargetLangCode != allLanguages[0])
					{
						continue;
					}

					for (int j = 0; j < this.docGuidsAllLangs.Length; j++)
					{
						if(this.docGuidsAllLangs[j] == (doc as TranslationDocument).DocumentGuid)
						{

							if (!confirmedThatWeWillCloseTheDocs)
							{
								DialogResult res = MessageBox.Show(((ContainerControl)((Document)doc).DocumentControl).ParentForm, 
									RentaZoResourceManager.Instance.GetString("Project.CreateView.ComponentDocOpen.Text"), 
									RentaZoResourceManager.Instance.GetString("Project.CreateView.ComponentDocOpen.Caption"), 
									MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
								if (res != DialogResult.OK)
								{
									return false;
								}
								confirmedThatWeWillCloseTheDocs = true;
							}

							((IAppModel)ClientApplication.Instance).WindowManager.OnCloseDocument((Document)(doc as TranslationDocument), false);
							((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.CloseDocument(doc as TranslationDocument);
							// An open document matches at most one selected GUID, so the search
							// stops here.
							break;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// This executes as a background task and waits on the message pump of the UI thread to 
		/// finish.
		/// </summary>
		private void createViewProcessBg()
		{
            // Project-file refreshes stay suspended for the whole run; the finally block resumes
            // them on every exit, including cancel and exceptions.
            GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.ProjectFiles); // Skip GUI refreshes
			try
			{

				// Documents opened into this scope stay open while rows are read and are released
				// when it is disposed.
				using (TranslationDocumentScopeMultiple docCache = new TranslationDocumentScopeMultiple(projectDoc))
				{
					setMaxProgress(projectDoc.TranslationInfos.Count);
                    // Opens every document of currentLang in the scope and returns only the
                    // selected ones, in caller order.
                    List<Guid> docGuidsForCurrentLang = getDocGuidForLanguage(docCache, currentLang);
					
					// Must run before the row loop, because both the frequency filter and the
					// repetition sort read repetitionTable.
					hadleRepetionDetectionIfNeeded(docGuidsForCurrentLang);

					// Returns without setting a result; createViews checks cancelled before
					// reading it.
					if (cancelled)
					{
						return;
					}


					// Progress for the row loop counts one step per selected document.
					setMaxProgress(docGuidsAllLangs.Length);
					resetProgress(false);
					bool isAnyInlineTagSpaceChanged = false;
					List<Guid> docGuids = new List<Guid>();
					List<RowOrigin> rowOrigins = new List<RowOrigin>();
					SegmentCounts segCounts = new SegmentCounts();
					int allSegmentCount = 0;
					// Collects the distinct change-tracking states of the merged documents; the
					// view's default state is derived from this set below.
					HashSet<ChangeTrackingEnabledStates> docsChangeTrackingStates = new HashSet<ChangeTrackingEnabledStates>();

                    foreach (Guid dka in docGuidsForCurrentLang)
					{
						// A document with no matching rows is never added to docGuids, so indices
						// stay contiguous. Example: A, B and C are selected and B has no matches.
						// A gets index 0, B's index 1 is unused, and C also gets 1, so docGuids is
						// [A, C].
						int docIndex = docGuids.Count;   // Next index in the array will be added here.
						TranslationDocument td = null;
						foreach (ProjectTranslationDocumentInfo ptdi in projectDoc.TranslationInfos)
						{
							if (ptdi.DocumentGuid == dka)
							{
								td = ptdi.Document;
								break;
							}
						}

						ChangeTrackingEnabledStates changeTrackingState = td.GetChangeTrackingEnabledStateForCurrentUserRole();
						docsChangeTrackingStates.Add(changeTrackingState);

						// Counts all rows, matched or not, so the total can later tell whether
						// anything was filtered out.
						allSegmentCount += td.RowCount;
						bool atLeastOneRowMatches = false;
						// The row index here is the raw position; rowMatchesCreateFilter throws if
						// the accessor is filtered or sorted.
						for (int j = 0; j < td.Accessor.RowCount; j++)
						{
							if (rowMatchesCreateFilter(j, td.Accessor, this.filterOptions))
							{
								rowOrigins.Add(new RowOrigin((short)docIndex, j));

								TranslationRow row = td[j];
								isAnyInlineTagSpaceChanged |= row.Source.FinalView.NumberOfInlineTags > 0;
								segCounts.AddRowInfo(td[j]);
								atLeastOneRowMatches = true;

								// Cancellation is checked only after a matching row and leaves no
								// result.
								if (cancelled)
								{
									return;
								}
							}
						}

						if (atLeastOneRowMatches)
						{
							docGuids.Add(dka);
						}
						stepProgressValue(false);
					}
					stepProgress(false);

					// documentGuidsByIndex must be set before sorting, because the comparer maps
					// each DocumentIndex to a GUID through it.
					if (sortingOptions != DocumentSortingOptions.OriginalSorting)
					{
						documentGuidsByIndex = docGuids;
						rowOrigins.Sort(sortingCompareRows);
					}
			
					// Example: three documents with 100 rows in total, 40 match, original order:
					// 40 is not 100, so the view gets NoSplitJoin. If all 100 match in original
					// order, split/join stays allowed.
					bool isDataFilteredOrSorted = (sortingOptions != DocumentSortingOptions.OriginalSorting) || allSegmentCount != rowOrigins.Count;
					

					// The same default state is used for all four change-tracking settings.
					ChangeTrackingEnabledStates newDocumentState = ChangeTrackingCommandHandler.GetDefaultEnabledState(docsChangeTrackingStates);
					ChangeTrackingDocumentSettings changeTrackingSettings = new ChangeTrackingDocumentSettings(newDocumentState, newDocumentState, newDocumentState, newDocumentState);

                    // The view gets fresh GUIDs and the current language; the ViewSource flag is
                    // true only when every row was taken.
                    DocumentInfo dmInfo = new DocumentInfo(
                        new DocumentStaticInfo(Guid.NewGuid(), this.currentLang,
                            new ViewSource(docGuids, rowOrigins, (rowOrigins.Count == allSegmentCount)), Guid.NewGuid()),
                        new DocumentDynamicInfo(viewName, changeTrackingSettings)
                        {
                            NoSplitJoin = isDataFilteredOrSorted
                        },
                        segCounts,
                        new DocumentComments(),
                        null,
						DocumentAnalyzedSize.CreateNotAvailable()
                        );

					ProjectTranslationDocumentInfo newPTDI = new ProjectTranslationDocumentInfo(dmInfo, new WorkflowInfo());
					setMaxProgress(1);
					resetProgress(false);

					// Read by createViews once this background run returns.
					this.createdProjectTranslationDocumentInfo = newPTDI;
					stepProgress(false);
					return;
				}
			}
			finally
			{
                GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.ProjectFiles);
			}
		}

		/// <summary>
		/// Detection runs when a frequency threshold of 1 or more is set, when the status filter
		/// asks for repetitions or non-repetitions, or when sorting by repetition count. Otherwise
		/// repetitionTable is left as it is.
		/// </summary>
		private void hadleRepetionDetectionIfNeeded(List<Guid> docGuidsForCurrentLang)
		{
			bool repetitionDetectionNeeded = filterOptions.frequencyThreshold >= 1;
			if (filterOptions.statusSettings != null)
			{
				repetitionDetectionNeeded |= filterOptions.statusSettings.RepetitionYes || filterOptions.statusSettings.RepetitionNo;
			}
			repetitionDetectionNeeded |= (
				(sortingOptions == DocumentSortingOptions.RepetitionCount)
				|| (sortingOptions == DocumentSortingOptions.RepetitionCountReverse)
			);

			if (repetitionDetectionNeeded)
			{
				// A read-only scope with undo suppressed, since detection only reads the
				// documents.
				ScopeManagerOptions smo = new ScopeManagerOptions(null, null, projectDoc, null, true, true);
				smo.IsReadOnlyScope = true;
                // The scope covers only the current language's documents, so repetitions are
                // counted within one language.
                using (ScopeManager sm = new ScopeManager(docGuidsForCurrentLang.Select(x=>projectDoc.GetTranslationDocumentOrViewInfo(x)).ToArray(), smo, false))
				{
					sm.SuppressUndo(true);
					RepetitionDetection repDetection = new RepetitionDetection(sm, null, false);
					repDetection.Execute();
					repetitionTable = repDetection.RepetitionTable;
				}
			}
		}

        /// <summary>
        /// The first pass collects the selected GUIDs in TranslationInfos order and opens each
        /// current-language document. The second pass reorders them to caller order. Example:
        /// selected [B, A] with infos ordered A, B gives [A, B] and then [B, A]. Selected GUIDs
        /// with no document in this language are left out.
        /// </summary>
        private List<Guid> getDocGuidForLanguage(TranslationDocumentScopeMultiple dc, string langCode)
        {
            List<Guid> orderedlist = new List<Guid>();

            foreach (ProjectTranslationDocumentInfo pdi in projectDoc.TranslationInfos)
            {
                if (pdi.TargetLangCode == langCode)
                {
                    dc.OpenDocument(pdi);
                    
                    foreach(Guid docGuid in docGuidsAllLangs)
                    {
                        if (pdi.DocumentGuid == docGuid)
                        {
                            orderedlist.Add(docGuid);
                        }
                    } 
                }
            }

            List<Guid> finallist = new List<Guid>();

            foreach (Guid docGuid in docGuidsAllLangs)
            {
                foreach(Guid id in orderedlist)
                {
                    if (id == docGuid)
                    {
                        finallist.Add(id);
                        break;
                    }
                }

            }


            return finallist;


        }

		/// <summary>
		/// Used by List.Sort only when the sorting is not original. DocumentIndex is mapped to the
		/// document through documentGuidsByIndex. Other options are passed on to
		/// TranslationDocument.SortingCompare with the repetition table.
		/// </summary>
		private int sortingCompareRows(RowOrigin row1, RowOrigin row2)
		{
			int index1 = row1.DocumentIndex;
			TranslationDocument doc1 = projectDoc.TranslationInfos[documentGuidsByIndex[row1.DocumentIndex]].Document;
			int index2 = row2.DocumentIndex;
			TranslationDocument doc2 = projectDoc.TranslationInfos[documentGuidsByIndex[row2.DocumentIndex]].Document;

			if (sortingOptions == DocumentSortingOptions.OriginalSorting)
			{
				// Orders by document name, then by document index when the names are equal.
				if (doc1.Name != doc2.Name)
				{
					return doc1.Name.CompareTo(doc2.Name);
				}
				else
				{
					return (index1.CompareTo(index2));
				}
			}

			return TranslationDocument.SortingCompare(doc1.GetRowNoFilterSort(row1.RowIndex), doc2.GetRowNoFilterSort(row2.RowIndex), repetitionTable, doc1.DocumentGuid, doc2.DocumentGuid, sortingOptions);
		}

		/// <summary>
		/// All conditions must hold, and the first one that fails returns false.
		/// </summary>
		private bool rowMatchesCreateFilter(int index, DocumentAccessor acc, ViewCreateFilterOptions viewCreateFilterOptions)
		{
			// Filtering relies on index being the row's raw position, which a filtered or sorted
			// accessor would not give.
			if (acc.IsFilteredSorted)
			{
				throw new InvalidOperationException("Document from which view is to be created is filtered/sorted.");
			}

			// Rows occurring fewer times than the threshold are dropped. Example: with threshold
			// 3, a segment found twice is excluded.
			if (filterOptions.frequencyThreshold >= 1)
			{
				bool repeated, present;
				int count;
				present = repetitionTable.IsRepetition(acc.DocumentGuid, acc[index].RowID, out repeated, out count);
				if (count < filterOptions.frequencyThreshold)
					return false;
				if (!filterOptions.keepDuplicates && count > 1 & !repeated)
					return false;
			}

			// Any one source keyword match is enough, and each keyword has its own case
			// sensitivity. A null list skips the test, but an empty non-null list excludes every
			// row.
			if (filterOptions.keywordsSource != null)
			{
				bool foundMatching = false;
				foreach (KeyValuePair<string, bool> keywordPair in filterOptions.keywordsSource)
				{
					if (foundMatching)
					{
						break;
					}
					FilterPredicate pred = new FilterPredicate(new DocumentFilteringOptions() { SourceContent = keywordPair.Key, CaseSensitiveContent = keywordPair.Value });
					foundMatching |= (pred.MatchFilterText(acc[index].Source.FinalView.PlainText, SourceOrTarget.Source)).HasMatch;
				}
				if (!foundMatching)
				{
					return false;
				}
			}

			// Same rule as for source keywords, applied to the target text.
			if (filterOptions.keywordsTarget != null)
			{
				bool foundMatching = false;
				foreach (KeyValuePair<string, bool> keywordPair in filterOptions.keywordsTarget)
				{
					if (foundMatching)
					{
						break;
					}
					FilterPredicate pred = new FilterPredicate(new DocumentFilteringOptions() { TargetContent = keywordPair.Key, CaseSensitiveContent = keywordPair.Value });
					foundMatching |= (pred.MatchFilterText(acc[index].Target.FinalView.PlainText, SourceOrTarget.Target)).HasMatch;
				}
				if (!foundMatching)
				{
					return false;
				}
			}

			// The range applies only when both bounds are set. It is inclusive on the zero-based
			// row index, so start 10 and end 19 keep 10 rows.
			if (filterOptions.segmentRangeStart > -1 && filterOptions.segmentRangeEnd > -1)
			{
				if (index < filterOptions.segmentRangeStart || index > filterOptions.segmentRangeEnd)
				{
					return false;
				}
			}

			// The status filter is checked by the accessor, which also gets the repetition table.
			if (!acc.RowMatchesFilter(index, filterOptions.statusSettings, repetitionTable))
			{
				return false;
			}

			return true;
		}

        /// <summary>
        /// Returns the segment count of the given document's info; used to size the filter dialogs
        /// when a single document is selected.
        /// </summary>
        public int GetDocumentLength(Guid docName)
        {
            return projectDoc.TranslationInfos[docName].AllSegmentCount;
        }

        /// <summary>
        /// The reported action is chosen in order: a frequency threshold other than -1, then a
        /// status filter, then both range bounds set; with none of these it stays the plain glue
        /// action.
        /// </summary>
        private void CollectTelemetryDataFromSimpleCreateViewForm()
        {
            var telemetryData = new CreateSimpleViewEvent()
            {
                Action = CommonCreateViewActionTypes.SimplyGlueDocumentsTogether,
                KeepDuplicates = filterOptions.keepDuplicates,
                SegmentRangeStart = filterOptions.segmentRangeStart,
                SegmentRangeEnd = filterOptions.segmentRangeEnd,
            };

            if (filterOptions.frequencyThreshold != -1)
            {
                telemetryData.Action = CommonCreateViewActionTypes.ExtractRepetitions;
            }
            else if (filterOptions.statusSettings != null)
            {
                telemetryData.Action = CommonCreateViewActionTypes.OnlyRowsThatAre;
                telemetryData.CommonRowFilter = filterOptions.statusSettings.GetCommonType();
            }
            else if (filterOptions.segmentRangeStart != -1 && filterOptions.segmentRangeEnd != -1)
            {
                telemetryData.Action = CommonCreateViewActionTypes.SplitDocument;
            }

            telemetryLogger?.TrackEvent(telemetryData);
        }

        /// <summary>
        /// Copies the advanced settings. The keyword flags are true only for non-null, non-empty
        /// lists, and the status fields are filled only when status settings exist.
        /// </summary>
        private void CollectTelemetryDataFromAdvancedCreateViewForm()
        {
            var telemetryData = new CreateAdvancedViewEvent()
            {
                KeepDuplicates = this.filterOptions.keepDuplicates,
                FrequencyTreshold = filterOptions.frequencyThreshold,
                SegmentRangeStart = filterOptions.segmentRangeStart,
                SegmentRangeEnd = filterOptions.segmentRangeEnd,
                SortingOptions = this.sortingOptions,
                SourceKeywordsChanged = filterOptions.keywordsSource?.Count > 0,
                TargetKeywordsChanged = filterOptions.keywordsTarget?.Count > 0,
            };

            if (filterOptions.statusSettings != null)
            {
                telemetryData.CommonRowFilter = filterOptions.statusSettings.GetCommonType();
                telemetryData.HasMatchrate = filterOptions.statusSettings.HasMatchrate;
                telemetryData.MatchrateLower = filterOptions.statusSettings.MatchrateLower;
                telemetryData.MatchrateUpper = filterOptions.statusSettings.MatchrateUpper;
                telemetryData.StatusNotStarted = filterOptions.statusSettings.StatusNotStarted;
                telemetryData.StatusEdited = filterOptions.statusSettings.StatusEdited;
                telemetryData.StatusAssembled = filterOptions.statusSettings.StatusAssembled;
                telemetryData.StatusPreBelow100 = filterOptions.statusSettings.StatusPreBelow100;
                telemetryData.StatusPreUnambiguous = filterOptions.statusSettings.StatusPreUnambiguous;
                telemetryData.StatusMultiple100_101Matches = filterOptions.statusSettings.StatusMultiple100_101Matches;
                telemetryData.StatusMachineTranslated = filterOptions.statusSettings.StatusMachineTranslated;
                telemetryData.StatusXTranslated = filterOptions.statusSettings.StatusXTranslated;
                telemetryData.StatusConfirmed = filterOptions.statusSettings.StatusConfirmed;
                telemetryData.StatusReviewer1Confirmed = filterOptions.statusSettings.StatusReviewer1Confirmed;
                telemetryData.StatusProofread = filterOptions.statusSettings.StatusProofread;
                telemetryData.StatusRejected = filterOptions.statusSettings.StatusRejected;
                telemetryData.LockedMatchingOptions = filterOptions.statusSettings.LockedMatching;
                telemetryData.AutoSplitJoined = filterOptions.statusSettings.AutoSplitJoined;
                telemetryData.HasError = filterOptions.statusSettings.HasError;
                telemetryData.HasUnsupressedWarning = filterOptions.statusSettings.HasLiveWarning;
                telemetryData.Repetition = filterOptions.statusSettings.RepetitionYes;
                telemetryData.NotRepetition = filterOptions.statusSettings.RepetitionNo;
                telemetryData.StatusTcMatch = filterOptions.statusSettings.StatusTCMatch;
                telemetryData.HasComment = filterOptions.statusSettings.HasComment;
                telemetryData.AutoPropagated = filterOptions.statusSettings.AutoPropagated;
                telemetryData.HasFindReplaceMark = filterOptions.statusSettings.HasFindReplaceMark;
                telemetryData.HasChangeTracked = filterOptions.statusSettings.HasChangeTracked;
                telemetryData.BilingUpdateWarning = filterOptions.statusSettings.BilingUpdateWarning;
                telemetryData.HasChange = filterOptions.statusSettings.HasChange;
                telemetryData.HasConflictAccepted = filterOptions.statusSettings.HasConflictAccepted;
                telemetryData.HasConflictRejected = filterOptions.statusSettings.HasConflictRejected;
                telemetryData.HasLastModifyingUserName = filterOptions.statusSettings.HasLastModifyingUserName;
                // The null-conditional Count makes this false when the list is null.
                telemetryData.LastModifyingUserNamesChanged = filterOptions.statusSettings.LastModifyingUserNames?.Count > 0;
                telemetryData.HasModifyingTranslator = filterOptions.statusSettings.HasModifyingTranslator;
                telemetryData.ModifyingTranslatorsChanged = filterOptions.statusSettings.ModifyingTranslators?.Count > 0;
                telemetryData.HasModifiedAfter = filterOptions.statusSettings.HasModifiedAfter;
                telemetryData.InsertedMatchEdited = filterOptions.statusSettings.InsertedMatchEdited;
                telemetryData.TranslatedFromScrach = filterOptions.statusSettings.NoInsertedMatch;
                telemetryData.CommentTextContainsChanged = filterOptions.statusSettings.CommentText != null;
                telemetryData.HasLqaError = filterOptions.statusSettings.HasLQAError;
                telemetryData.HasRentaZoTagSource = filterOptions.statusSettings.HasRentaZoTagSource;
                telemetryData.HasRentaZoTagTarget = filterOptions.statusSettings.HasRentaZoTagTarget;
                telemetryData.SourceInlineTagsChanged = filterOptions.statusSettings.InlineTagsSource != null;
                telemetryData.TargetInlineTagsChanged = filterOptions.statusSettings.InlineTagsTarget != null;
            }

            telemetryLogger?.TrackEvent(telemetryData);
        }
	}
}
