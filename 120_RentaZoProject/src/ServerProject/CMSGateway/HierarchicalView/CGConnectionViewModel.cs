/*
 * Forms the root node for one CMS Gateway connection. It has no model and no parent, and it owns
 * one order view model per order in the connection, each built with the same language filter and
 * selection predicate. Filtering removes orders from Items only after each order has pruned
 * itself. Jobs, OrderIds, Statuses and AssignedProjects read the full orderViewModels list and so
 * ignore any filtering.
 */
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.CMSGateway;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ServerProject.CMSGateway.HierarchicalView
{
    public class CGConnectionViewModel : CGJobListViewItemViewModelBase
    {

        #region Private fields

        /// <summary>
        /// Holds all orders from construction, including ones later hidden from Items.
        /// </summary>
        private readonly List<CGOrderViewModel> orderViewModels = new List<CGOrderViewModel>();

        #endregion

        #region Constructor

        public CGConnectionViewModel(CGJobListViewModel listViewModel, CGConnectionWithOrders model, LanguageFilter languageFilter, Predicate<CGTranslationJob> isSelectionPropagatedToJob)
            : base(listViewModel, model.ConnectionName, NodeTypeEnum.Folder, null, null)
        {
            foreach (CGOrder order in model.Orders)
            {
                CGOrderViewModel orderViewModel = new CGOrderViewModel(listViewModel, order, languageFilter, this, isSelectionPropagatedToJob);
                orderViewModels.Add(orderViewModel);

                AddItem(orderViewModel);
            }
        }

        #endregion

        /// <summary>
        /// Lets every order prune its jobs, then removes orders left with no language groups.
        /// </summary>
        public void FilterJobs(Func<CGTranslationJobViewModel, bool> pred)
        {
            List<HierarchicalListViewItemViewModelBase> projectItems = Items.ToList();
            projectItems.ForEach(order => (order as CGOrderViewModel).FilterJobs(pred));
            projectItems = projectItems.Where((project) => (project as CGOrderViewModel).HasItems).ToList();
            Items.RemoveAll(item => !projectItems.Contains(item));
        }

        /// <summary>
        /// Keeps only orders that satisfy pred, without looking inside them; orders already removed
        /// from Items stay removed.
        /// </summary>
        public void FilterOrders(Func<CGOrderViewModel, bool> pred)
        {
            List<HierarchicalListViewItemViewModelBase> projectItems = Items.ToList().Where(order => pred(order as CGOrderViewModel)).ToList();
            Items.RemoveAll(item => !projectItems.Contains(item));
        }

        public CGTranslationJobViewModel[] Jobs => orderViewModels.SelectMany(p => p.Jobs).ToArray();

        public string[] OrderIds => orderViewModels.Select(p => p.OrderId).ToArray();

        public string[] Statuses => orderViewModels.SelectMany(p => p.Statuses).ToArray();

        public string[] AssignedProjects => orderViewModels.SelectMany(p => p.AssignedProjects).ToArray();

        #region Public methods

        /// <summary>
        /// Expects itemName in lower case, like the order and group checks it calls.
        /// </summary>
        public bool FilterByItemName(string itemName)
        {
            if (Name.ToLower().Contains(itemName))
                return true;

            return orderViewModels.Any(p => p.FilterByItemName(itemName));
        }

        /// <summary>
        /// A connection-name match keeps everything. Otherwise each order prunes itself, which
        /// clears orders with no match at any level, and those empty orders are then removed.
        /// </summary>
        public void FilterByItemNameAndHide(string itemName)
        {
            if (Name.ToLower().Contains(itemName))
                return;

            List<HierarchicalListViewItemViewModelBase> projectItems = Items.ToList();

            projectItems.ForEach(project => (project as CGOrderViewModel).FilterByItemNameAndHide(itemName));

            projectItems = projectItems.Where((project) => (project as CGOrderViewModel).HasItems).ToList();
            Items.RemoveAll(item => !projectItems.Contains(item));
        }

        /// <summary>
        /// Hashes only the connection name, so connections with equal names get equal hashes; child
        /// orders fold this value into theirs.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        #endregion
    }
}
