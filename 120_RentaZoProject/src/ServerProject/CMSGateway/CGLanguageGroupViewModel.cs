/*
 * Represents one source-to-target language pair as a folder node and creates a job row under it
 * for each translation job. The total, new-job count, assigned project, status and jobs array are
 * computed once in the constructor. The filter methods remove children from Items in place, while
 * jobViewModels keeps every job, so Statuses, AssignedProjects and FilterByItemName still see the
 * jobs that were removed.
 */
using RentaZo.Controls.WPF;
using RentaZo.Languages;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Project.ServerProject.CMSGateway.HierarchicalView;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    public class CGLanguageGroupViewModel : CGJobListViewItemViewModelBase
    {
        private readonly List<CGTranslationJobViewModel> jobViewModels;

        private int totalJobs;

        private int newJobs;

        private string assignedProject;

        private CGTranslationJobViewModel[] jobs;

        private CGOrderStatus status;

        public override int? TotalJobs => totalJobs;

        public override int? NewJobs => newJobs;

        public override string AssignedProject => assignedProject;

        public CGTranslationJobViewModel[] Jobs => jobs;

        /// <summary>
        /// Built from the full job list, so pruning by FilterJobs does not shrink it.
        /// </summary>
        public string[] Statuses => (from p in jobViewModels
                                     select (string)p.Status).ToArray();

        public string[] AssignedProjects => (from p in jobViewModels
                                             where !string.IsNullOrEmpty(p.AssignedProject)
                                             select p.AssignedProject).ToArray();

        public override object Status => RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("CGOrderViewModel.CGOrderStatus." + status.ToString());

        /// <summary>
        /// The display name is the two long language names joined by " &gt; "; it feeds name
        /// matching and the hash.
        /// </summary>
        public CGLanguageGroupViewModel(CGJobListViewModel listViewModel, string sourceLanguage, string targetLanguage, IEnumerable<CGTranslationJob> jobs, CGJobListViewItemViewModelBase parent, Predicate<CGTranslationJob> isSelectionPropagatedToJob)
            : base(listViewModel, Language.GetLongName(sourceLanguage) + " > " + Language.GetLongName(targetLanguage), NodeTypeEnum.Folder, null, parent)
        {
            jobViewModels = jobs.Select((CGTranslationJob job) => new CGTranslationJobViewModel(listViewModel, job, this, isSelectionPropagatedToJob)).ToList();
            AddItemRange(jobViewModels);
            totalJobs = base.Items.Count;
            // Counts jobs whose status is New, before any filtering; later removals do not update
            // this count or totalJobs.
            newJobs = base.Items.Count((HierarchicalListViewItemViewModelBase job) => (job as CGTranslationJobViewModel).TranslationJob.Status == CGTranslationJobStatus.New);
            assignedProject = HierarchicalView.AssignedProjectHelper.GetAssignedProject(base.Items.Select((HierarchicalListViewItemViewModelBase i) => (CGJobListViewItemViewModelBase)i));
            status = HierarchicalView.StatusHelper.GetStatus(base.Items.Select((HierarchicalListViewItemViewModelBase i) => (CGTranslationJobViewModel)i));
            this.jobs = base.Items.Select((HierarchicalListViewItemViewModelBase job) => job as CGTranslationJobViewModel).ToArray();
        }

        public void FilterJobs(Func<CGTranslationJobViewModel, bool> pred)
        {
            // Keeps only the jobs for which pred is true.
            Items.RemoveAll(job => !pred(job as CGTranslationJobViewModel));
        }

        /// <summary>
        /// Matches when the lowercased group name contains the text (callers pass lowercase) or
        /// when any job matches, even one already filtered out.
        /// </summary>
        public bool FilterByItemName(string itemName)
        {
            if (base.Name.ToLower().Contains(itemName))
            {
                return true;
            }
            return jobViewModels.Any((CGTranslationJobViewModel p) => p.FilterByItemName(itemName));
        }

        public void FilterByItemNameAndHide(string itemName)
        {
            // When the group name itself matches, every job is kept; otherwise only jobs that
            // match by name remain.
            if (!base.Name.ToLower().Contains(itemName))
            {
                Items.RemoveAll(job => !(job as CGTranslationJobViewModel).FilterByItemName(itemName));
            }
        }

        public override int GetHashCode()
        {
            int num = 19;
            if (base.HasParent)
            {
                // Hash starts at 19 and folds in the parent's hash and then the name's hash, each
                // step multiplying by 31. With no parent and a name hash of h, the result is 589 +
                // h.
                num = num * 31 + base.parent.GetHashCode();
            }
            return num * 31 + base.Name.GetHashCode();
        }
    }
}
