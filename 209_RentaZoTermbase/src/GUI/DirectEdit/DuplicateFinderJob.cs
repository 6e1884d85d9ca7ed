/*
 * Scans every row of the direct-edit handler on a progress form and feeds each live entry into a
 * DuplicatedEntryManager, which groups entries whose terms match. FindDuplicates runs DoJob
 * through the progress-form executer and returns whether the scan reached the end. The manager's
 * Sort is called only after the last row, so its result lists are built only when the method
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI.DirectEdit
{
    public class DuplicateFinderJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        private DuplicatedEntryManager duplicatedEntryManager;
        private ITBDirectEditHandler iTBDirectEditHandler;

        /// <summary>
        /// Keys are IDs of entries already deleted in the editor; rows whose entry ID is a key are
        /// left out of the scan, and only the keys are read.
        /// </summary>
        private Dictionary<int, int> deletedEntryIds;

        /// <summary>
        /// Set only at the end of a DoJob run that was not cancelled; FindDuplicates returns it.
        /// </summary>
        private bool success = false;

        public DuplicateFinderJob(DuplicatedEntryManager egt, ITBDirectEditHandler iTBDirectEditHandler,
            Dictionary<int, int> deletedEntryIds)
        {
            duplicatedEntryManager = egt;
            this.iTBDirectEditHandler = iTBDirectEditHandler;
            this.deletedEntryIds = deletedEntryIds;
        }
        
        public bool FindDuplicates(Form ownerForm)
        {
            
            ClientJobExecuter.ExecuteWithProgressForm(this,ownerForm,false,false);
            return success;
        }

        public override void DoJob()
        {

            JobInfo.MaxProgress = JobInfo.MaxGlobalProgress = iTBDirectEditHandler.ItemCount;

            JobInfo.CurrentProgress = JobInfo.CurrentGlobalProgress = 0;
            for (int i = 0; i < iTBDirectEditHandler.ItemCount; i++)
            {
                var item = iTBDirectEditHandler.GetItem(i);
                TBEntry entry = item.Entry;
                
                
                // Skips empty rows, entries with ID -1 and entries deleted in the editor; each
                // added wrapper keeps the row index i so results map back to the view.
                if (entry!=null && entry.ID!=-1 && !deletedEntryIds.ContainsKey(entry.ID))
                {
                    duplicatedEntryManager.AddEntry(new DuplicatedTBEntryWrapper(entry, duplicatedEntryManager.FilterOptions.DefaultAction, i, item.NeedsModeration));
                }

                JobInfo.CurrentProgress++;
                JobInfo.CurrentGlobalProgress++;

                // Returning here leaves success false and skips Sort.
                if (JobInfo.IsCancelled)
                {
                    return;
                }
            }

            duplicatedEntryManager.Sort();
            success = true;
        }
    }
}
