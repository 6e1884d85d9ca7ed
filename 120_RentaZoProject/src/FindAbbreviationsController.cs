/*
 * Finds possible abbreviation candidates in a user-chosen scope of a project and shows them for
 * the user to confirm. Execute turns off translation-grid refresh events, then builds the
 * controller, whose constructor does all the work. The constructor asks for the scope and sets up
 * a scope manager with per-document start and end callbacks. It then prepares segmentation data,
 * runs itself as a job with a progress form, and finally shows the candidates dialog.
 */
using System;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.SegmentationRules;

namespace RentaZo.Project
{
	class FindAbbreviationsController : FindAbbreviationsJobBase<IGuiContextOwnerForm>
	{

		#region Public election operations

		/// <summary>
		/// Szabályoktól függően megkeresi a lehetséges rövidítéseket,
		/// megjeleníti azokat, majd megkérdezi, hogy kívánják-e érvényesíteni.
		/// </summary>
        public static void Execute(Form parentForm, ProjectDocument pdoc)
        {
			// Grid refreshes stay suspended for the whole run; finally resumes them and fires one
			// change event for the project even after a cancel or an error.
			try {                
				GUIChangeTracker.Instance.SuspendEvent(RentaZo.Controls.GUIRefreshCategories.TranslationGrid);
				FindAbbreviationsController doCon = new FindAbbreviationsController(parentForm, pdoc);
			} finally {
				GUIChangeTracker.Instance.ResumeEvent(RentaZo.Controls.GUIRefreshCategories.TranslationGrid);
				GUIChangeTracker.Instance.FireGUIChangedEvent(RentaZo.Controls.GUIRefreshCategories.TranslationGrid, pdoc.ProjectGuid, null);
			}
		}
		#endregion

		#region Private constructor
		private FindAbbreviationsController(Form parentForm, ProjectDocument pdoc) {
			this.SourceLangCode = pdoc.SourceLangCode;
			Scope scope;
			using (FindAbbrCandidatesScopeForm scopeForm = new FindAbbrCandidatesScopeForm()) {
				DialogResult result = scopeForm.ShowDialog();
				// Cancelling returns before the try block, so no scope manager or segmentation
				// handler is created or disposed.
				if (result == DialogResult.Cancel) return;
				scope = scopeForm.Scope;
			}

			SegmentationHandler segmHandler = null;

			try {
				// onDocStart and onDocend are passed in here as callbacks that the scope manager
				// invokes around each document.
				ScopeManagerOptions options = new ScopeManagerOptions(this.onDocStart, this.onDocend, pdoc, null, true, false);
				ScopeManager manager = new ScopeManager(scope, options, false);
				manager.SuppressUndo(false);
				this.ScopeManager = manager;

				ListContainer abbrListContainer;
				// The out fields filled here, together with SourceLangCode, are state kept on the
				// controller for the job run that follows.
				AbbreviationsHelper.CreateSegmentationDataForFindAbbr(this.SourceLangCode, out segmHandler, out abbrListContainer,
					out this.ListNames, out this.SegRules, out this.ExistingLists);

				ClientJobExecuter.ExecuteWithProgressForm(this, parentForm, false, false);

                // A null and an empty candidate list are treated the same: the user sees a message
                // and the method leaves through finally.
                if ((this.NewAbbreviations == null) || (this.NewAbbreviations.Count == 0)) {
                    string str = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation.NoCandidates");
                    string text2 = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation.NoCandidates.Caption");
                    MessageBox.Show(parentForm, str, text2);
                    return;
                }
                using (ShowAbbrCandidatesForm form2 = new ShowAbbrCandidatesForm(this.SourceLangCode, this.NewAbbreviations, this.ScopeManager.GuidsOfDocuments, pdoc)) {
                    // Closing the dialog without OK, or OK with no abbreviations left, ends the
                    // operation without further action.
                    if ((form2.ShowDialog() != DialogResult.OK) || (form2.Abbreviations.Count == 0)) {
                        segmHandler.Dispose();
                        return;
                    }

					bool resegment = form2.Resegment;
                }
            }
            catch (Exception ex) {

                // Exceptions are wrapped with a localized message and passed to the application's
                // exception handler, so they do not reach Execute.
                string s = RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.FindAbbreviationsController");
                RentazoAppException appException = new RentazoAppException(s, ex);
                Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(appException, true);
			} finally {
				if (segmHandler != null) segmHandler.Dispose();
				ScopeManager.Dispose();
			}

		}
		#endregion

		#region Private event handlers

		/// <summary>
		/// Records whether the current document is a view, then passes its target language, name
		/// and accessor to DocStarted.
		/// </summary>
		private void onDocStart(RentaZo.Translation.TranslationDocument doc, int segmCount, IDocumentInfo documentInfo) {
            if (doc.IsView) {
                IsView = true;
            } else {
                IsView = false;
            }
            DocStarted(doc.TargetLangCode, doc.DocumentInfo.Name, doc.Accessor);
        }

		/// <summary>
		/// Counterpart of onDocStart; segmCount and documentInfo are not used.
		/// </summary>
		private void onDocend(RentaZo.Translation.TranslationDocument doc, int segmCount, IDocumentInfo documentInfo)	{
			DocEnded();
		}
		#endregion

	}
}
