/*
 * Builds the order level of the CMS Gateway job tree. The constructor splits an order's
 * translation jobs into one language group per source and target pair that passes the optional
 * language filter. It then derives the order's totals, assigned project, status and flat job array
 * from those groups. The filter methods first let each group prune its own children and then drop
 * groups left empty, so pruning runs bottom-up; the connection view model calls them on each of
 * its orders.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Project.ServerProject.CMSGateway.HierarchicalView;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    public class CGOrderViewModel : CGJobListViewItemViewModelBase
    {
        #region Private fields

        /// <summary>
        /// Keeps every language group built in the constructor; filtering removes groups from Items
        /// but not from this list, so Statuses and AssignedProjects still cover hidden groups.
        /// </summary>
        private readonly List<CGLanguageGroupViewModel> languageGroups;

        private CGOrderStatus status;
        private int totalJobs;
        private int newJobs;
        private string assignedProject;
        private CGTranslationJobViewModel[] jobs;

        #endregion

        #region Constructor

        public CGOrderViewModel(CGJobListViewModel listViewModel, CGOrder model, LanguageFilter languageFilter, CGJobListViewItemViewModelBase parent, Predicate<CGTranslationJob> isSelectionPropagatedToJob) : base(listViewModel, model.Name, NodeTypeEnum.Folder, model, parent)
        {
            languageGroups = new List<CGLanguageGroupViewModel>();
            // Jobs are grouped by source language first and by target language inside it, so an
            // order with en→de, en→fr and es→de jobs yields three groups. A null filter keeps
            // every job, and a source group whose jobs are all filtered out adds nothing.
            foreach (var sourceLangGroup in model.TranslationJobs.GroupBy(j => j.SourceLang))
            {
                languageGroups.AddRange(sourceLangGroup
                 .Where(job => languageFilter == null || languageFilter.HasMatch(job.SourceLang, job.TargetLang))
                 .GroupBy(job => job.TargetLang)
                 .Select(languageGroup => new CGLanguageGroupViewModel(listViewModel, sourceLangGroup.Key, languageGroup.Key, languageGroup, this, isSelectionPropagatedToJob)));
            }

            AddItemRange(languageGroups);

            // Summed after AddItemRange so these read the groups just added; with no groups both
            // totals are 0.
            totalJobs = Items.Sum((langGroup) => (langGroup as CGLanguageGroupViewModel).TotalJobs).Value;
            newJobs = Items.Sum((langGroup) => (langGroup as CGLanguageGroupViewModel).NewJobs).Value;

            // With no groups the helper returns null.
            assignedProject = AssignedProjectHelper.GetAssignedProject(Items.Select(i => (CGJobListViewItemViewModelBase)i));
            status = StatusHelper.GetStatus(Items.Select(i => (CGLanguageGroupViewModel)i));
            // ToArray takes a snapshot at construction, so later filtering of Items does not
            // shrink this array.
            jobs = Items.SelectMany(langGroup => (langGroup as CGLanguageGroupViewModel).Jobs).ToArray();
        }

        #endregion

        public void FilterJobs(Func<CGTranslationJobViewModel, bool> pred)
        {
            // Copy taken so Items is not changed while the groups are being visited; groups left
            // with no items afterwards are removed from Items.
            List<HierarchicalListViewItemViewModelBase> projectItems = Items.ToList();
            projectItems.ForEach(langGroup => (langGroup as CGLanguageGroupViewModel).FilterJobs(pred));
            projectItems = projectItems.Where((langGroup) => (langGroup as CGLanguageGroupViewModel).HasItems).ToList();
            Items.RemoveAll(item => !projectItems.Contains(item));
        }

        #region Public properties

        public CGOrder Order => model as CGOrder;
        public override string OrderId => Order.OrderId;

        public override string SortableID => Order.OrderId;

        /// <summary>
        /// The resource key is built from the enum name, so each CGOrderStatus value needs a
        /// matching entry; sorting uses the numeric enum value instead of this localized text.
        /// </summary>
        public override object Status => RentaZoResourceManager.Instance.GetTrickyString($"CGOrderViewModel.CGOrderStatus.{status.ToString()}");
        public override int? SortableStatus => (int)status;

        public override int? TotalJobs => totalJobs;
        public override int? NewJobs => newJobs;

        public override string AssignedProject => assignedProject;

        public CGTranslationJobViewModel[] Jobs => jobs;

        public string[] Statuses => languageGroups.SelectMany(p => p.Statuses).ToArray();

        public string[] AssignedProjects => languageGroups.SelectMany(p => p.AssignedProjects).ToArray();

        #endregion

        #region Public methods

        /// <summary>
        /// Only Name is lower-cased, so itemName must already be lower case for matches to be
        /// case-insensitive. Returns true if the order name or any group below it matches, checking
        /// all groups, not just the visible ones.
        /// </summary>
        public bool FilterByItemName(string itemName)
        {
            if (Name.ToLower().Contains(itemName))
                return true;

            return languageGroups.Any(p => p.FilterByItemName(itemName));
        }

        /// <summary>
        /// A match on the order name keeps the whole subtree. If nothing below matches either,
        /// every group is removed; otherwise each group prunes itself and groups left empty are
        /// removed.
        /// </summary>
        public void FilterByItemNameAndHide(string itemName)
        {
            if (Name.ToLower().Contains(itemName))
                return;

            if (!FilterByItemName(itemName))
            {
                Items.Clear();
                return;
            }

            List<HierarchicalListViewItemViewModelBase> projectItems = Items.ToList();
            projectItems.ForEach(project => (project as CGLanguageGroupViewModel).FilterByItemNameAndHide(itemName));
            projectItems = projectItems.Where((project) => (project as CGLanguageGroupViewModel).HasItems).ToList();
            Items.RemoveAll(item => !projectItems.Contains(item));
        }

        /// <summary>
        /// Combines the parent's hash with the order ID using the 19/31 scheme, so the same order
        /// ID under different connections hashes differently; the arithmetic wraps on overflow in
        /// the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 19;

            if (HasParent)
            {
                hash = hash * 31 + parent.GetHashCode();
            }

            hash = hash * 31 + Order.OrderId.GetHashCode();

            return hash;
        }

        #endregion
    }
}
