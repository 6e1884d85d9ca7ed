/*
 * Exports the manual and confirmed alignment links of a document as translation-memory entries
 * into the primary memory of the target language. The static Execute builds a controller, and its
 * constructor does the whole job: it checks that such a memory exists, asks the user to confirm
 * (optionally confirming all unconfirmed links through the caller's delegate), then hands
 * exportDocumentInBackground to the base class to run with progress. The background step collects
 * entries in a fixed-size batch container, flushes it to the memory manager whenever it fills and
 * once at the end, and keeps exportedCount for the closing or error message.
 */
using System;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.ResFx;
// The older names this controller uses, pointed at the current classes: 169's ProjectTMManager is the
// memory manager, 071's Segment (what TMEntry and 158's aligned rows hold) the segment.
using TranslationMemoryManager = RentaZo.TranslationMemory.ProjectTMManager;
using ISegment = RentaZo.CoreStructures.Segment;
using SegmentCollection = System.Collections.Generic.IList<RentaZo.CoreStructures.Segment>;

#pragma warning disable 693
namespace RentaZo.Alignment
{
    public class AlignmentExportController : AsyncProcessingBase
    {
        public delegate void ConfirmAllUnconfirmedDelegate();

        /// <summary>
        /// The created instance is not kept; all of the work, dialogs included, happens inside its
        /// constructor.
        /// </summary>
        public static void Execute(Form ownerForm, SegmentCollection source, SegmentCollection target, AlignmentLinkCollection links,
            TranslationMemoryManager translationMemoryManager, ConfirmAllUnconfirmedDelegate confirmDelegate, LanguagePair documentLanguagePair)
        {
            new AlignmentExportController(ownerForm, source, target, links, translationMemoryManager, confirmDelegate, documentLanguagePair);
        }

        private SegmentCollection source;
        private SegmentCollection target;
        private AlignmentLinkCollection links;
        private TranslationMemoryManager translationMemoryManager;
        private LanguagePair documentLanguagePair;
        /// <summary>
        /// Counts links that are Manual or Confirmed and have both indexes set. This count sizes
        /// the progress bar and fills the confirmation texts, and it is recounted after the confirm
        /// delegate runs.
        /// </summary>
        private int exportableCount;
        private int exportedCount;
        /// <summary>
        /// Holds the number of all links, exportable or not, which is shown as the total in the
        /// result and error messages.
        /// </summary>
        private int allCount;

        /// <summary>
        /// Entries wait here until BatchSize of them gather, then go to the memory manager in one
        /// call.
        /// </summary>
        private ObjectBatchContainer<TMEntry> entryBatchContainer
            = new ObjectBatchContainer<TMEntry>(RentaZo.Common.Application.GlobalApplicationData.BatchSize);

        AlignmentExportController(Form ownerForm, SegmentCollection source, SegmentCollection target, AlignmentLinkCollection links,
            TranslationMemoryManager translationMemoryManager, ConfirmAllUnconfirmedDelegate confirmDelegate, LanguagePair documentLanguagePair)
            : base(ownerForm)
        {
            this.source = source;
            this.target = target;
            this.links = links;
            this.translationMemoryManager = translationMemoryManager;
            this.exportableCount = getExportableCount();
            this.exportedCount = 0;
            this.allCount = this.links.Count;
            this.documentLanguagePair = documentLanguagePair;

            string caption;
            string question;

            // If the target language code has no primary memory, the user is warned and nothing is
            // exported.
            ResourceProjectInfo targetLangTMInfo = translationMemoryManager.GetPrimaryInfo(documentLanguagePair.Target.LangCode);

            if (targetLangTMInfo == null)
            {
                caption = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentExportController.AlignmentExportController.Caption");
                question = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentExportController.AlignmentExportController.Text2");
                MessageBox.Show(ownerForm, question, caption,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Only unconfirmed links with both indexes set are counted, the same index rule that
            // getExportableCount applies.
            int unconfirmedCount = 0;
            foreach (AlignmentLink link in links)
            {
                if (link.Type == AlignmentLinkType.Unconfirmed && link.SourceIndex != -1 && link.TargetIndex != -1)
                    unconfirmedCount++;
            }

            // Yes confirms all unconfirmed links first, No exports only the links that are already
            // exportable, and Cancel stops. The message receives the exportable count, the
            // unconfirmed count and the memory name.
            if (unconfirmedCount > 0)
            {
                caption = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentExportController.AlignmentExportController.Caption");
                question = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentExportController.AlignmentExportController.Text3b");
                question = String.Format(question, exportableCount, unconfirmedCount, targetLangTMInfo.GenericGlobalInfo.Name);
                DialogResult dr = MessageBox.Show(ownerForm, question, caption,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dr == DialogResult.Cancel)
                    return;
                if (dr == DialogResult.Yes)
                {
                    confirmDelegate();
                    // Recounted so that the progress and the final message reflect the link types
                    // as they stand after the delegate ran.
                    exportableCount = getExportableCount();
                }
            }
            else
            {
                caption = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentExportController.AlignmentExportController.Caption");
                question = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentExportController.AlignmentExportController.Text3");
                question = String.Format(question, exportableCount, targetLangTMInfo.GenericGlobalInfo.Name);
                DialogResult dr = MessageBox.Show(ownerForm, question, caption,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (dr == DialogResult.No)
                    return;
            }

            // An exception escaping exportDocument is wrapped in a RentazoAppException and handed
            // to ExceptionHandler instead of propagating. Its message carries the exception text,
            // the number exported so far and the total link count.
            try
            {
                exportDocument();
            }
            catch (Exception ex)
            {
                string q = String.Format(RentaZoResourceManager.Instance.GetString("Alignment.AlignmentExportController.AlignmentExportController.Text"), ex.Message, this.exportedCount, this.allCount);
                RentazoAppException memoexc = new RentazoAppException(q, ex);
                ExceptionHandler.Instance.Process(memoexc);
            }
        }

        void exportDocument()
        {
            string s = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentExportController.AlignmentExportController.ProgressCaption");
            execInBackgroundWithProgress(new SimpleProcessingDelegate(exportDocumentInBackground), s);
		}

        void exportDocumentInBackground()
        {
            // BeginBatchAddEntry is paired with EndBatchAddEntry in the finally block, which runs
            // whether the loop completes, returns on cancel or throws.
            ResourceProjectInfo targetLangTMInfo = TranslationMemoryManager.Instance.GetPrimaryInfo(this.documentLanguagePair.Target.LangCode);

            TranslationMemoryManager.Instance.BeginBatchAddEntry(targetLangTMInfo.GenericGlobalInfo as TMGlobalInfo);
            try
            {
                string stepText = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentExportController.AlignmentExportController.ProgressText");
                updateProgressLabelText(stepText);
                // Both progress maxima are set to exportableCount, which is the number of times
                // stepProgress is called below when nothing is cancelled.
                this.setMaxProgressForAll(this.exportableCount);
                this.setMaxProgress(this.exportableCount);
                foreach (AlignmentLink link in links)
                {
                    // Uses the same Manual/Confirmed and both-indexes test as getExportableCount,
                    // so the exported links agree with the counted total; an index of -1 would not
                    // address a segment.
                    if (link.Type == AlignmentLinkType.Manual || link.Type == AlignmentLinkType.Confirmed)
                    {
                        if (link.SourceIndex != -1 && link.TargetIndex != -1)
                        {
                            // Each entry pairs the linked source and target segments. It also
                            // passes the source segments just before and just after the linked
                            // one, or null at the first and last position.
                            entryBatchContainer.Add(new TMEntry((ISegment)source[link.SourceIndex], (ISegment)target[link.TargetIndex],
                                true, false, DateTime.Now, (string)null, this.translationMemoryManager.EntryInfo,
                                link.SourceIndex > 0 ? source[link.SourceIndex - 1] : null,
                                link.SourceIndex + 1 < source.Count ? source[link.SourceIndex + 1] : null));
                            // A full batch is sent and emptied at once, so the container never
                            // holds more than BatchSize entries.
                            if (entryBatchContainer.IsFull())
                            {
                                addBatchToTM();
                                entryBatchContainer.Clear();
                            }
                            exportedCount++;
                            stepProgress(false);

                            // On cancel, entries still sitting in the partial batch are not sent,
                            // so they are taken out of exportedCount.
                            if (this.cancelled)
                            {
                                exportedCount -= ((TMEntry[])entryBatchContainer.Objects).Length;
                                string ret = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentExportController.AlignmentExportController.Text4");
                                ret = String.Format(ret, exportedCount, allCount);
                                this.finalMessage = ret;
                                return;
                            }
                        }
                    }
                }

                // Sends whatever the last, partly filled batch holds before the success message is
                // built.
                addBatchToTM();
                entryBatchContainer.Clear();

                string stAlignmentExportControllerAlignmentExportController_Text4 = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentExportController.AlignmentExportController.Text4");
                stAlignmentExportControllerAlignmentExportController_Text4 = String.Format(stAlignmentExportControllerAlignmentExportController_Text4,
                    exportedCount, allCount);
                this.finalMessage = stAlignmentExportControllerAlignmentExportController_Text4;

            }
            finally
            { this.translationMemoryManager.EndBatchAddEntry(); }

        }

        void addBatchToTM()
        {
            translationMemoryManager.BatchAddEntry((TMEntry[])entryBatchContainer.Objects);
        }

        /// <summary>
        /// Besides the base cancel handling, tells the memory manager to cancel its running
        /// operation.
        /// </summary>
        protected override void handleCancel()
        {
            base.handleCancel();
            this.translationMemoryManager.CancelOperation(true);
        }

        /// <summary>
        /// Counts links that are Manual or Confirmed and have both indexes other than -1. For
        /// example, links Manual(2,3), Confirmed(-1,4) and Unconfirmed(5,5) give 1.
        /// </summary>
        private int getExportableCount()
        {
            int ret = 0;
            foreach (AlignmentLink link in links)
            {
                if (link.Type == AlignmentLinkType.Manual || link.Type == AlignmentLinkType.Confirmed) // exportable
                {
                    if (link.SourceIndex != -1 && link.TargetIndex != -1)
                        ret++;
                }
            }
            return ret;
        }
    }
}
