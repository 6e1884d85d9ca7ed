/*
 * Provides two termbase helpers for the translation editor. TBEditHelper opens an editor for a
 * termbase hit, either a local form or a web page for QTerm termbases, and rescans the active
 * segment once the edit is confirmed. TBExampleUpdater sets the enabled state of two pairs of link
 * labels from concordance and translation-grid events. It also writes a chosen source or target
 * text into a term's Example, saves the entry and refreshes the grid's termbase hits. Handlers
 * should be attached before StartEvents, and Dispose detaches what StartEvents subscribed.
 */
using System;
using System.Threading.Tasks;

using RentaZo.Common;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using RentaZo.Termbase.Common;
using RentaZo.Project.ConcordanceUI;
using RentaZo.Termbase;
using RentaZo.Translation;
using RentaZo.Project;
using RentaZo.Termbase.GUI;
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using System.Windows.Forms;
using RentaZo.Common.ResFx;
using RentaZo.Translation.Termbase.Interfaces;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.Controls.GUIChangeTracking;

namespace RentaZo.Project.TermbaseServices
{
    /// <summary>
    /// Termbase edit helper for rentaZo.
    /// </summary>
    public class TBEditHelper : ITBEditHelper
    {
        /// <summary>
        /// Edit a termbase entry.
        /// </summary>
        /// <param name="translationDocument">Active translation document.</param>
        /// <param name="projectContext">Project context.</param>
        /// <param name="tbHit">The termbase entry to edit.</param>
        public void EditTB(Translation.TranslationDocument translationDocument, Translation.IProjectContext projectContext, Termbase.Common.TBHit tbHit)
        {
            // Refreshes the hit's termbase registration with ProjectTBManager before either editor
            // opens, so the edit runs against a current registration.
            ProjectTBManager.Instance.UpdateRemoteRegistrations(new Guid[] { tbHit.ProjectInfo.GlobalInfo.Guid }, false, true);

            // QTerm termbases are edited in a web page; all others are edited in the local entry
            // form.
            if (!tbHit.ProjectInfo.GlobalInfo.IsQTerm)
            {
                // The form gets the plain text of both sides of the hit and the document's
                // language codes, and the using block disposes it after it closes.
                using (EditTBEntryForm dlg = EditTBEntryForm.CreateForEdit(tbHit.Entry, tbHit.GetText1.FinalView.PlainText, tbHit.GetText2.FinalView.PlainText, tbHit.SourceLanguage, tbHit.TargetLanguage, tbHit.ProjectInfo, null,
                    translationDocument.GetSourceLanguageCode(), translationDocument.GetTargetLanguageCode()))
                {
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        // Only a confirmed edit rescans the active segment, which reloads hits
                        // that may now show the changed entry.
                        getTranslationControl().DoScanSegment();
                    }
                }
            } else
            {
                // Stays null unless the project is a local copy, in which case the online
                // project's GUID is passed to the web page.
                Guid? onlineDocumentProjectGuid = null;
                if (projectContext.IsLocalCopyProject)
                {
                    onlineDocumentProjectGuid =
                        projectContext.OnlineDocumentProjectGuid;
                }

                // A true result means the entry was changed, and it triggers the same rescan as
                // the local form.
                if (QTermWebBrowserForm.ShowEditEntryPage(tbHit.QTermWebAddress, tbHit.ProjectInfo.Guid,
                    tbHit.SourceTBName, tbHit.Entry.ID, tbHit.SourceLanguage, tbHit.TargetLanguage,
                    tbHit.ProjectInfo.GlobalInfo.Url, onlineDocumentProjectGuid))
                {
                    getTranslationControl().DoScanSegment();
                }
            }
        }

        /// <summary>
        /// The as-cast returns null when the active document is not a translation grid.
        /// </summary>
        private TranslationControl getTranslationControl()
        {
            return ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl as TranslationControl;
        }
    }

    /// <summary>
    /// Update example papanels.
    /// </summary>
    public class TBExampleUpdater : ITBExampleUpdater, IDisposable
    {
        /// <summary>
        /// Occurs when active segment linklabel visibility should be updated.
        /// </summary>
        public event LabelEnabledChanged OnUpdateFromActiveSegmentLinkLabelEnabledChanged;

        /// <summary>
        /// Occurs when concordance linklabel visibility should be updated.
        /// </summary>
        public event LabelEnabledChanged OnUpdateFromConcordanceLinkLabelEnabledChanged;

        /// <summary>
        /// Remembers the exact control subscribed in StartEvents, so Dispose detaches from that
        /// instance even if the active document has changed since.
        /// </summary>
        private TranslationControl subscribedTranslationControl;

        /// <summary>
        /// Public startup method (after setting event handlers).
        /// </summary>
        public void StartEvents()
        {
            // Each event is raised once with true and once with false as its first argument. For
            // the active segment, the true label is always enabled.
            if (null != OnUpdateFromActiveSegmentLinkLabelEnabledChanged)
            {
                OnUpdateFromActiveSegmentLinkLabelEnabledChanged(true, true);
            }
            if (null != OnUpdateFromConcordanceLinkLabelEnabledChanged)
            {
                // Both concordance labels need a visible concordance form with a non-empty
                // selected target.
                OnUpdateFromConcordanceLinkLabelEnabledChanged(true,
                    ConcordanceForm.IsVisible && !string.IsNullOrEmpty(ConcordanceForm.GetSelectedRowTarget()));
            }
            if (null != OnUpdateFromActiveSegmentLinkLabelEnabledChanged)
            {
                // With no translation grid, the ?. gives null, so the label is disabled.
                OnUpdateFromActiveSegmentLinkLabelEnabledChanged(false,
                    !string.IsNullOrEmpty(getTranslationControl()?.GetSelectedRowTarget())); 
            }
            if (null != OnUpdateFromConcordanceLinkLabelEnabledChanged)
            {
                OnUpdateFromConcordanceLinkLabelEnabledChanged(false,
                    ConcordanceForm.IsVisible && !string.IsNullOrEmpty(ConcordanceForm.GetSelectedRowTarget()));
            }

            // Grid events are subscribed only when a grid exists, while the concordance events are
            // always subscribed.
            TranslationControl tc = getTranslationControl();
            if (null != tc)
            {
                tc.TargetCellEmptyChanged += targetCellEmptyChanged;
                subscribedTranslationControl = tc;
            }
            GuiEventSources.ConcordanceFormVisibleChanged.Subscribe(concordanceFormVisibleChanged);
            GuiEventSources.ConcordanceHitSelectionChanged.Subscribe(concordanceHitSelectionChanged);
        }

        #region event handling
        /// <summary>
        /// Both concordance labels follow whether a hit is selected.
        /// </summary>
        private void concordanceHitSelectionChanged(object sender, ConcordanceHitSelectionChangedEventArgs e)
        {
            if (null != OnUpdateFromConcordanceLinkLabelEnabledChanged)
                OnUpdateFromConcordanceLinkLabelEnabledChanged(true, e.IsSelected);
            if (null != OnUpdateFromConcordanceLinkLabelEnabledChanged)
                OnUpdateFromConcordanceLinkLabelEnabledChanged(false, e.IsSelected);
        }

        /// <summary>
        /// Hiding the form disables both labels; showing it enables nothing until a hit is
        /// selected.
        /// </summary>
        private void concordanceFormVisibleChanged(object sender, ConcordanceFormVisibleChangedEventArgs e)
        {
            if (!e.IsVisible)
            {
                if (null != OnUpdateFromConcordanceLinkLabelEnabledChanged)
                    OnUpdateFromConcordanceLinkLabelEnabledChanged(true, false);
                if (null != OnUpdateFromConcordanceLinkLabelEnabledChanged)
                    OnUpdateFromConcordanceLinkLabelEnabledChanged(false, false);
            }
        }

        /// <summary>
        /// Only the false active-segment label tracks the target cell: an empty target disables it.
        /// </summary>
        private void targetCellEmptyChanged(bool isEmpty)
        {
            if (null != OnUpdateFromActiveSegmentLinkLabelEnabledChanged)
                OnUpdateFromActiveSegmentLinkLabelEnabledChanged(false, !isEmpty);
        }
        #endregion

        /// <summary>
        /// Update termbase entry example from concordance panel source.
        /// </summary>
        /// <param name="isSourceTerm">true if termbase entry source will be updated.</param>
        /// <param name="tbTerm">Termbase term.</param>
        /// <param name="tbHit">Termbase hit.</param>
        public async Task UpdateExampleFromConcordance(bool isSourceTerm, TBTerm tbTerm, TBHit tbHit)
        {
            // Nothing is written when the concordance form is hidden or the chosen text is null or
            // empty.
            string value = "";
            if (!ConcordanceForm.IsVisible)
            {
                return;
            }
            if (isSourceTerm)
            {
                value = ConcordanceForm.GetSelectedRowSource();
            }
            else
            {
                value = ConcordanceForm.GetSelectedRowTarget();
            }
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            await updateExample(tbHit, tbTerm, value);
        }

        /// <summary>
        /// Update termbase entry example from translation row.
        /// </summary>
        /// <param name="isSourceTerm">true if termbase entry target will be updated.</param>
        /// <param name="tbTerm">Termbase entry.</param>
        /// <param name="tbHit">Termbase query result.</param>
        public async Task UpdateExampleFromTranslationRow(bool isSourceTerm, TBTerm tbTerm, TBHit tbHit)
        {
            string value = "";
            // Does nothing without an active translation grid or when the selected row's chosen
            // side is empty.
            TranslationControl tc = getTranslationControl();
            if (null == tc)
            {
                return;
            }
            if (isSourceTerm)
            {
                value = tc.GetSelectedRowSource();
            }
            else
            {
                value = tc.GetSelectedRowTarget();
            }
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            await updateExample(tbHit, tbTerm, value);
        }

        /// <summary>
        /// Dispose event handlers.
        /// </summary>
        public void Dispose()
        {
            // The field is cleared before unsubscribing, so a second Dispose skips the grid
            // unsubscription.
            TranslationControl tc = subscribedTranslationControl;
            subscribedTranslationControl = null;
            if (null != tc)
            {
                tc.TargetCellEmptyChanged -= targetCellEmptyChanged;
            }
            GuiEventSources.ConcordanceFormVisibleChanged.Unsubscribe(concordanceFormVisibleChanged);
            GuiEventSources.ConcordanceHitSelectionChanged.Unsubscribe(concordanceHitSelectionChanged);
        }

        /// <summary>
        /// Saves the new example on the entry first, then looks up hits again for the active
        /// segment against this termbase alone and pushes them to the grid. If there is no active
        /// segment, the save still happens but the grid is not refreshed.
        /// </summary>
        private async Task updateExample(TBHit tbHit, TBTerm tbTerm, string newValue)
        {
            tbTerm.Example = newValue;
            ProjectTBManager.Instance.UpdateEntry(tbHit.Entry, tbHit.ProjectInfo);

            TBHit[] tbHits = await FetchTBHits(tbHit.ProjectInfo.Guid);
            if (null != tbHits)
            {
                TranslationControl tc = getTranslationControl();
                if (null != tc)
                {
                    tc.UpdateTBHits(tbHits);
                }
            }
        }

        /// <summary>
        /// The segment and language pair are read before the task starts. Only the lookup itself
        /// runs in the task, and the caller awaits it. A null result means there was no active
        /// segment.
        /// </summary>
        private async Task<TBHit[]> FetchTBHits(Guid tbGuid)
        {
            Segment segment = getTranslationControl()?.ActiveSourceSegment;
            if (null == segment)
            {
                return null;
            }

            LanguagePair langPair = getTranslationControl()?.Document.TranslationEnv.LanguagePair;

            return await Task.Factory.StartNew(() =>
            {
                return ProjectTBManager.Instance.Lookup(segment, langPair, tbGuid);
            });
        }

        /// <summary>
        /// Duplicates TBEditHelper's helper; it returns null when the active document is not a
        /// translation grid.
        /// </summary>
        private TranslationControl getTranslationControl()
        {
            return ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl as TranslationControl;
        }
    }
}
