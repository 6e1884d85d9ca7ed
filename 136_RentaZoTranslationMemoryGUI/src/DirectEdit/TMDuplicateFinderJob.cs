/*
 * Runs a duplicate-marking pass over the rows of a TMEditGrid as a job shown with a progress form.
 * FindDuplicates hands the job to ClientJobExecuter, which runs DoJob. DoJob walks the rows and
 * marks the group of each cluster-head row. It then sets the flag that FindDuplicates returns once
 * the executer has finished.
 */
#region Using directives

using System.Windows.Forms;
using RentaZo.Controls.Job;
using RentaZo.Common.Job;

#endregion

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
    class TMDuplicateFinderJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        /// <summary>
        /// Stays false if DoJob returns early on cancellation.
        /// </summary>
        private bool success;

        private TMEditGrid tmEditGrid;

        public TMDuplicateFinderJob(TMEditGrid tmEditGrid)
        {
            this.tmEditGrid = tmEditGrid;
        }

        public bool FindDuplicates(Form ownerForm)
        {
            ClientJobExecuter.ExecuteWithProgressForm(this, ownerForm, false, false);
            return success;
        }

        public override void DoJob()
        {
            JobInfo.MaxGlobalProgress = JobInfo.MaxProgress = tmEditGrid.RowCount;
            JobInfo.CurrentGlobalProgress = JobInfo.CurrentProgress = 0;

            for (int i = 0; i < tmEditGrid.RowCount; i++)
            {
                // A null row ends the scan, but success is still set afterwards.
                if (tmEditGrid.GetRow(i) == null)
                    break;

                if (tmEditGrid.IsRowClusterHead(i))
                {
                    tmEditGrid.MarkEntriesForDuplicatesOneGroup(i);

                    // Progress only advances on cluster heads, so the bar can stop short of
                    // RowCount.
                    JobInfo.CurrentProgress++;
                    JobInfo.CurrentGlobalProgress++;

                    if (JobInfo.IsCancelled)
                        return;
                }
            }

            this.success = true;
        }
    }
}
