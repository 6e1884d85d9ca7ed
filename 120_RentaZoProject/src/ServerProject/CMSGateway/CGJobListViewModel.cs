/*
 * Presents a filterable, sortable tree of CMS gateway connections with their orders and
 * translation jobs, and reports which jobs and orders the user has selected. The filter properties
 * call applyFilters when their value changes; the item-name filter waits for a 200 ms pause first.
 * applyFilters keeps the connections that match every active filter, removes non-matching children
 * from them, and passes the result to addConnections. addConnections rebuilds the visible list
 * from scratch, sorts it and marks the auto-selected jobs again. The selection helpers read the
 * flattened item collection, so they see only rows that are currently in the list.
 */
using RentaZo.Controls.WPF;
using RentaZo.Languages;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Project.ServerProject.CMSGateway.HierarchicalView;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    public class CGJobListViewModel : HierarchicalListViewViewModel
    {
        public delegate void SelectionChangedDelegate();

        /// <summary>
        /// These localized strings act as marker values: filters compare against them by equality,
        /// and choosing the "all" entry means that filter is off.
        /// </summary>
        private readonly static string allItem = RentaZo.Common.RentaZoResourceManager.Instance.GetString("CGJobListViewModel.AllItem");

        private readonly static string anyTimeItem = RentaZo.Common.RentaZoResourceManager.Instance.GetString("CGJobListViewModel.AnyTimeItem");

        private readonly static string inAFewHoursItem = RentaZo.Common.RentaZoResourceManager.Instance.GetString("CGJobListViewModel.InAFewHoursItem");

        private readonly static string todayItem = RentaZo.Common.RentaZoResourceManager.Instance.GetString("CGJobListViewModel.TodayItem");

        private readonly static string inADayItem = RentaZo.Common.RentaZoResourceManager.Instance.GetString("CGJobListViewModel.InADayItem");

        /// <summary>
        /// Job IDs that addConnections marks as selected every time the list is rebuilt; when null,
        /// no automatic selection happens.
        /// </summary>
        private readonly int[] autoSelectedTranslationJobIds;

        /// <summary>
        /// This holds the deferred Select from the constructor, so each enumeration builds new
        /// connection view models from the source data. The pruning in applyFilters therefore
        /// starts from complete trees each time.
        /// </summary>
        private IEnumerable<CGConnectionViewModel> connections;

        private string filterStatus;

        private string filterLastAction;

        private string filterId;

        private string filterAssignedProject;

        /// <summary>
        /// One-shot debounce timer for the item-name filter; it is replaced on every keystroke.
        /// </summary>
        private Timer filterItemNameTimer;

        /// <summary>
        /// The context the item-name setter ran on; the timer callback uses it to run applyFilters
        /// there.
        /// </summary>
        private SynchronizationContext uiContext;

        /// <summary>
        /// Set to true by every applyFilters run that has connections; this class never sets it
        /// back to false.
        /// </summary>
        public bool FilterChanged
        {
            get;
            private set;
        }

        private string filterItemName = "";

        private IEnumerable<CGOrderViewModel> OrderViewModels
        {
            get
            {
                return from viewModel in SuspendableObservableCollection.Cast<CGJobListViewItemViewModelBase>()
                       where viewModel is CGOrderViewModel
                       select viewModel as CGOrderViewModel;
            }
        }

        public string[] JobStatuses
        {
            get
            {
                if (connections == null)
                {
                    return null;
                }
                // Combines the distinct statuses of all connections, appends the "all" entry and
                // reverses the list, so "all" comes first. For example, statuses New and Done
                // become all, Done, New.
                return connections.SelectMany((CGConnectionViewModel p) => p.Statuses).Distinct().Append(allItem).Reverse()
                    .ToArray();
            }
        }

        public string FilterStatus
        {
            get
            {
                return filterStatus;
            }
            set
            {
                // Only a real change raises PropertyChanged and re-filters, so setting the same
                // value again does not rebuild the list.
                if (!(filterStatus == value))
                {
                    filterStatus = value;
                    RaisePropertyChanged("FilterStatus");
                    applyFilters();
                }
            }
        }

        /// <summary>
        /// The first entry, "any time", is the value applyFilters treats as no last-action filter.
        /// </summary>
        public string[] LastActionFilterItems => new string[4] { anyTimeItem, inAFewHoursItem, todayItem, inADayItem };

        public string FilterLastAction
        {
            get
            {
                return filterLastAction;
            }
            set
            {
                if (!(filterLastAction == value))
                {
                    filterLastAction = value;
                    RaisePropertyChanged("FilterLastAction");
                    applyFilters();
                }
            }
        }

        public string[] OrderIds
        {
            get
            {
                if (connections == null)
                {
                    return null;
                }
                return connections.SelectMany((CGConnectionViewModel p) => p.OrderIds).Distinct().Append(allItem).Reverse()
                    .ToArray();
            }
        }

        public string FilterId
        {
            get
            {
                return filterId;
            }
            set
            {
                if (!(filterId == value))
                {
                    filterId = value;
                    RaisePropertyChanged("FilterId");
                    applyFilters();
                }
            }
        }

        public string[] AssignedProjects
        {
            get
            {
                if (connections == null)
                {
                    return null;
                }
                return connections.SelectMany((CGConnectionViewModel p) => p.AssignedProjects).Distinct().Append(allItem).Reverse()
                    .ToArray();
            }
        }

        public string FilterAssignedProject
        {
            get
            {
                return filterAssignedProject;
            }
            set
            {
                if (!(filterAssignedProject == value))
                {
                    filterAssignedProject = value;
                    RaisePropertyChanged("FilterAssignedProject");
                    applyFilters();
                }
            }
        }

        public string FilterItemName
        {
            get
            {
                return filterItemName;
            }
            set
            {
                if (!(filterItemName == value))
                {
                    filterItemName = value;
                    RaisePropertyChanged("FilterItemName");
                    // Each change disposes the pending timer and starts a new one-shot 200 ms
                    // timer (period -1 means it does not repeat). The list is filtered only after
                    // typing pauses. The callback runs on a pool thread, so Send runs applyFilters
                    // synchronously on the captured context.
                    uiContext = SynchronizationContext.Current;
                    filterItemNameTimer?.Dispose();
                    filterItemNameTimer = new Timer(delegate
                    {
                        uiContext.Send(delegate
                        {
                            applyFilters();
                        }, null);
                    }, null, 200, -1);
                }
            }
        }

        /// <summary>
        /// Hides the checkbox column and shows the border; the parameterless path leaves
        /// connections null, so every filter is a no-op.
        /// </summary>
        public CGJobListViewModel()
            : base(isCheckBoxColumnListed: false)
        {
            base.BorderVisible = true;
        }

        public CGJobListViewModel(IEnumerable<CGConnectionWithOrders> connections, LanguageFilter languageFilter, int[] autoSelectedTranslationJobIds)
            : this()
        {
            this.autoSelectedTranslationJobIds = autoSelectedTranslationJobIds;
            // Each connection view model gets isSelectionPropagatedToJob, so
            // SelectionPropagationPredicate is read at call time rather than copied.
            this.connections = connections.Select((CGConnectionWithOrders connection) => new CGConnectionViewModel(this, connection, languageFilter, isSelectionPropagatedToJob));
            addConnections(this.connections);
        }

        /// <summary>
        /// Sets a view-level predicate, separate from applyFilters. It hides items whose Name or ID
        /// text does not start with the given, case-sensitive prefix; objects of other types stay
        /// visible. With name "Ab" and id "12", an item "Abc" with ID 123 stays and one with ID 45
        /// is hidden. When both arguments are blank, the predicate is null and filtering is
        /// cleared.
        /// </summary>
        public void SetFilter(string name, string idText)
        {
            Predicate<object> predicateViewFilter = null;
            if (!string.IsNullOrWhiteSpace(name) || !string.IsNullOrWhiteSpace(idText))
            {
                predicateViewFilter = delegate (object vm)
                {
                    if (!(vm is CGJobListViewItemViewModelBase cGJobListViewItemViewModelBase))
                    {
                        return true;
                    }
                    if (!string.IsNullOrWhiteSpace(name) && !cGJobListViewItemViewModelBase.Name.StartsWith(name))
                    {
                        return false;
                    }
                    return (!string.IsNullOrWhiteSpace(idText) && !cGJobListViewItemViewModelBase.ID.ToString().StartsWith(idText)) ? false : true;
                };
            }
            SetViewModelFilterPredicate(predicateViewFilter);
        }

        private void applyFilters()
        {
            if (connections == null)
            {
                return;
            }
            FilterChanged = true;
            bool isItemNameFilterNotSet = FilterItemName == "";
            bool isIdFilterNotSet = FilterId == allItem || FilterId == null;
            bool isAssignedProjectFilterNotSet = FilterAssignedProject == allItem || FilterAssignedProject == null;
            bool isStatusFilterNotSet = FilterStatus == allItem || FilterStatus == null;
            bool isLastActionFilterNotSet = FilterLastAction == anyTimeItem || FilterLastAction == null;
            // A connection is kept only if it matches every active filter. Status can match either
            // the connection's own statuses or any job's status text; last action needs at least
            // one job within the range.
            List<CGConnectionViewModel> list = connections.Where((CGConnectionViewModel p) => (isItemNameFilterNotSet || p.FilterByItemName(FilterItemName.ToLower())) && (isIdFilterNotSet || p.OrderIds.Contains(FilterId)) && (isAssignedProjectFilterNotSet || p.AssignedProjects.Contains(FilterAssignedProject)) && (isStatusFilterNotSet || p.Statuses.Contains(FilterStatus) || p.Jobs.Any((CGTranslationJobViewModel j) => j.Status.ToString() == FilterStatus)) && (isLastActionFilterNotSet || p.Jobs.Any((CGTranslationJobViewModel j) => lastActionFilterMatches(j.TranslationJob.LastAction)))).ToList();
            // Kept connections are pruned further, so only matching jobs, name hits and the chosen
            // order remain under them.
            if (!isStatusFilterNotSet || !isLastActionFilterNotSet || !isAssignedProjectFilterNotSet)
            {
                list.ForEach(delegate (CGConnectionViewModel p)
                {
                    p.FilterJobs((CGTranslationJobViewModel j) => (isStatusFilterNotSet || j.Status.ToString() == filterStatus) && (isLastActionFilterNotSet || lastActionFilterMatches(j.TranslationJob.LastAction)) && (isAssignedProjectFilterNotSet || j.AssignedProject == FilterAssignedProject));
                });
            }
            if (!isItemNameFilterNotSet)
            {
                list.ForEach(delegate (CGConnectionViewModel c)
                {
                    c.FilterByItemNameAndHide(FilterItemName.ToLower());
                });
            }
            if (!isIdFilterNotSet)
            {
                list.ForEach(delegate (CGConnectionViewModel p)
                {
                    p.FilterOrders((CGOrderViewModel project) => project.OrderId == FilterId);
                });
            }
            // filtered: true is passed to SetItemsExpandedState, so the rebuilt tree's expansion
            // differs from the initial load.
            addConnections(list, filtered: true);
        }

        /// <summary>
        /// Compares times against UtcNow. At 14:00 UTC, "in a few hours" accepts actions after
        /// 06:00, "in a day" accepts those after 14:00 the previous day, and "today" accepts the
        /// current UTC calendar date. Any other value throws.
        /// </summary>
        private bool lastActionFilterMatches(DateTime lastAction)
        {
            if (FilterLastAction == anyTimeItem)
            {
                return true;
            }
            if (FilterLastAction == inAFewHoursItem)
            {
                return lastAction > DateTime.UtcNow.AddHours(-8.0);
            }
            if (FilterLastAction == todayItem)
            {
                return lastAction.Date == DateTime.UtcNow.Date;
            }
            if (FilterLastAction == inADayItem)
            {
                return lastAction > DateTime.UtcNow.AddDays(-1.0);
            }
            throw new Exception("Unexpected case");
        }

        private void addConnections(IEnumerable<CGConnectionViewModel> connections, bool filtered = false)
        {
            // Clears the list and adds back only connections that still have items, so connections
            // emptied by filtering disappear.
            ClearItems();
            AddItemRangeRecursively(from p in connections
                                    where p.HasItems
                                    select p, 1);
            SetItemsExpandedState(filtered);
            // Sorting runs after every rebuild because the filtered list is built in source order.
            Sort("SortedName", ListSortDirection.Ascending);
            if (autoSelectedTranslationJobIds == null)
            {
                return;
            }
            // Runs after every rebuild, so the given IDs are marked selected again in the new
            // rows; jobs without an ID are skipped.
            foreach (CGTranslationJobViewModel translationJobViewModel in TranslationJobViewModels)
            {
                if (translationJobViewModel.ID.HasValue && autoSelectedTranslationJobIds.Contains(translationJobViewModel.ID.Value))
                {
                    translationJobViewModel.IsManuallySelected = true;
                }
            }
        }

        public event SelectionChangedDelegate SelectionChanged;

        public void FireSelectionChanged()
        {
            this.SelectionChanged?.Invoke();
        }

        /// <summary>
        /// Flattened view of the job rows currently in the list; rows removed by filtering are not
        /// included.
        /// </summary>
        private IEnumerable<CGTranslationJobViewModel> TranslationJobViewModels => from viewModel in SuspendableObservableCollection.Cast<CGJobListViewItemViewModelBase>()
                                                                                   where viewModel is CGTranslationJobViewModel
                                                                                   select viewModel as CGTranslationJobViewModel;

        public IEnumerable<CGTranslationJob> GetSelectedJobs()
        {
            // A null selection state counts as not selected; the query is deferred and reflects
            // the state at the time it is enumerated.
            return from job in TranslationJobViewModels
                   where job.IsManuallySelected ?? false
                   select job.TranslationJob;
        }

        public IEnumerable<CGOrder> GetSelectedOrders()
        {
            // An order counts as selected when at least one of its jobs is manually selected.
            return from order in OrderViewModels
                   where order.Jobs.Any((CGTranslationJobViewModel j) => j.IsManuallySelected ?? false)
                   select order.Order;
        }

        public void DeselectAllJobs()
        {
            foreach (CGTranslationJobViewModel translationJobViewModel in TranslationJobViewModels)
            {
                translationJobViewModel.IsManuallySelected = false;
            }
        }

        public void ReverseJobSelection()
        {
            foreach (CGTranslationJobViewModel translationJobViewModel in TranslationJobViewModels)
            {
                // Flips each visible job's selection.
                translationJobViewModel.IsManuallySelected = !translationJobViewModel.IsManuallySelected.Value;
            }
        }

        public Predicate<CGTranslationJob> SelectionPropagationPredicate { get; set; }

        /// <summary>
        /// With no predicate set, selection propagates to every job.
        /// </summary>
        private bool isSelectionPropagatedToJob(CGTranslationJob job)
        {
            if (SelectionPropagationPredicate == null)
            {
                return true;
            }
            return SelectionPropagationPredicate(job);
        }

        public override object NameColumnContent => RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("CGJobListView.ItemNameColumn.Header");

        public override object NameColumnTooltip => null;

        public override double NameColumnInitialWidth => 200.0;
    }
}
