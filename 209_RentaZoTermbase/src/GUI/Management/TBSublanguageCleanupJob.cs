/*
 * Merges one language of a term base into another, as a cancellable job with a progress form.
 * DoJob opens a direct edit handler and walks the entries by index. For each entry holding the
 * language to delete, it removes that language and either re-creates it under the target language
 * or appends its terms to the existing target. It then saves the entry with the handler's user
 * name as modifier. CleanUp starts the job through the client job executer.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Utils.Gui;

namespace RentaZo.Termbase.GUI.Management
{

    public class TBSublanguageCleanupJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        private readonly string langToDelete;
        private readonly string langToMergeInto;
        private readonly TBGlobalInfo tbinfo;

        public TBSublanguageCleanupJob(
            string langToDelete,
            string langToMergeInto,
            TBGlobalInfo tbinfo
        ) {
            this.langToDelete = langToDelete;
            this.langToMergeInto = langToMergeInto;
            this.tbinfo = tbinfo;
        }

        public override void DoJob()
        {
            TBDirectAccessHelper.InitTBDirectEditHandler(tbinfo, out ITBDirectEditHandler directEditHandler);
            if (directEditHandler != null)
            {
                // Both progress counters count entries, one step per entry, whether or not the
                // entry changed.
                JobInfo.MaxGlobalProgress = JobInfo.MaxProgress = directEditHandler.ItemCount;
                for (int i = 0; i < directEditHandler.ItemCount; ++i)
                {
                    TBEntry item = directEditHandler.GetItem(i).Entry;
                    if (item.Languages.ContainsStrict(this.langToDelete)) {
                        TBItem tbLangToDelete = item.Languages[this.langToDelete];
                        item.Languages.Remove(this.langToDelete);

                        // When the entry lacks the target language, the removed item is rebuilt
                        // under the target language, keeping its ID, moderation flag, definition,
                        // custom metas and terms. For example, an entry holding only the deleted
                        // language ends up holding only the target language, with the same terms.
                        if (!item.Languages.ContainsStrict(this.langToMergeInto)) {
                            TBItem new_tbItem = new TBItem(
                                tbLangToDelete.ID,
                                tbLangToDelete.NeedsModeration,
                                this.langToMergeInto,
                                tbLangToDelete.Definition,
                                tbLangToDelete.CustomMetas.MetaInfos
                            );
                            new_tbItem.Terms.AddRange(tbLangToDelete.Terms);
                            item.Languages.Add(new_tbItem);
                        } else {
                            TBItem tbLangToMergeInto = item.Languages[this.langToMergeInto];
                            tbLangToDelete.Terms.ForEach(t =>
                            {
                                tbLangToMergeInto.Terms.Add(t);
                            });
                            // The target keeps its own definition; the deleted language's
                            // definition is copied only when the target has none.
                            if (string.IsNullOrEmpty(tbLangToMergeInto.Definition) && !string.IsNullOrEmpty(tbLangToDelete.Definition)) {
                                tbLangToMergeInto.Definition = tbLangToDelete.Definition;
                            }
                        }
                        item.Modifier = directEditHandler.UserName;
                        directEditHandler.UpdateItem(i, item, true);
                    }

                    JobInfo.CurrentProgress++;
                    JobInfo.CurrentGlobalProgress++;
                    // Cancellation is checked only after the current entry has been saved, so
                    // entries already processed are not undone here.
                    if (JobInfo.IsCancelled)
                    {
                        break;
                    }
                }
            }

            // Reached even when no handler was obtained or the loop was cancelled.
            TBDirectAccessHelper.UnInitTBDirectEditHandler(tbinfo, ref directEditHandler);
        }

        public void CleanUp(Form ownerForm)
        {
            ClientJobExecuter.ExecuteWithProgressForm(this, ownerForm, false, false);
        }
    }
}
