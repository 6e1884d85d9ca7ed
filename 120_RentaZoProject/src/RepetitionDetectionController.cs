using System;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Translation;

namespace RentaZo.Project
{
    /// <summary>
    /// Controller class implementing the functionality neseccary for repetition detection.
    /// </summary>
    public class RepetitionDetectionController
    {
        /// <summary>
        /// This method is like calling CalculateProjectRepetitions for each project doc.
        /// </summary>
        /// <param name="projectDoc">The document of the project.</param>
        /// <param name="langcodes">Target languages.</param>
        /// <param name="progressListener">Object which gets called during processing.</param>
        public static void ExecuteProjectWideDetection(ProjectDocument projectDoc, string[] langcodes, IProgressContext progressListener = null)
        {
            if (projectDoc == null)
                throw new ArgumentNullException("projectDoc");

            // Nothing to do if the project has no docs.
            if (projectDoc.TranslationInfos.Count == 0)
                return;

            // Don't do repetition detection in local copy projects.
            if (projectDoc.IsLocalCopyProject)
                return;

            // Open dynamic-view translation documents have their filter and sorting reset and
            // their undo history cleared on the UI thread before detection rebuilds the repetition
            // data.
            foreach (var documentOpenned in ((RentaZo.ApplicationFramework.IAppModel)Application.ClientApplication.Instance).WindowManager.OpennedDocuments)
            {
                var transDocument = documentOpenned as TranslationDocument;
                if (transDocument != null && transDocument.IsDynamicView)
                    documentOpenned.DocumentControl.SyncInvoke(delegate()
                    {
                        ((TranslationControl)transDocument.DocumentControl).ResetFilterAndSorting();
                        transDocument.Accessor.ClearUndoRedoLists();
                    });
            }

            // The scope covers every document of the listed target languages and is read-only;
            // langcodes must not be null.
            var options = new ScopeManagerOptions(null, null, projectDoc, langcodes.ToList(), true, true);
            options.IsReadOnlyScope = true;

            using (var sm = new ScopeManager(Scope.ProjectForSelectedLanguages, options))
            {
                // Undo is suppressed so that detection leaves no undoable changes.
                sm.SuppressUndo(true);
                var rd = new RepetitionDetection(sm, progressListener);
                rd.Execute();

                //copy non-salvaged documents (with 0 segments) in rep data to new
                // remark: inefficient
                var repData = rd.RepetitionTable;
                // Documents with no segments get empty entries in the repetition table for the
                // chosen languages; this runs after Execute so the later update includes them.
                foreach (var doc in projectDoc.TranslationInfos.Where(d => d.AllSegmentCount == 0 && langcodes.Any(l => l == d.TargetLangCode)))
                {
                    repData.NewDocument(doc.DocumentGuid, doc.TargetLangCode);
                }

                // The project is saved automatically once the repetitions have been updated, still
                // inside the scope manager's using block.
                projectDoc.UpdateRepetitions(langcodes, repData);
                projectDoc.AutoSave();
            }
        }
    }
}
