/*
 * Tri-state checkbox selection for a tree of CG job rows, plus column values that are empty unless
 * a derived row overrides them. A user change through IsManuallySelected pushes the value down to
 * descendants, then each ancestor in turn recomputes its state from its children, and finally the
 * owning list is notified once. Internal propagation runs through setIsManuallySelectedInternally,
 * which moves in one direction only so the downward and upward passes do not set each other off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Controls.WPF;
using RentaZo.Project.ServerProject;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    /// <summary>
    /// Client-side view model for CG job items in the CGJobListHierarchicalList.
    /// </summary>
    public class CGJobListViewItemViewModelBase : HierarchicalListViewItemViewModelBase
    {
        /// <summary>
        /// The owning list, notified after every user-made selection change.
        /// </summary>
        private readonly CGJobListViewModel listViewModel;

        /// <summary>
        /// The selection state of this row. Because this can change in response to an item
        /// somewhere in the hierarchy being expanded, we have to keep it around even when the
        /// row is not loaded. It's aggregated, though, when all loaded rows are selected
        /// (or if any one of them is deselected).
        /// </summary>
        private bool? isManuallySelected;

        /// <summary>
        /// parent goes into the base class's parent field, which the upward pass walks; every row
        /// starts unselected.
        /// </summary>
        public CGJobListViewItemViewModelBase(CGJobListViewModel listViewModel, string name,
                                              NodeTypeEnum nodeType, object model = null, CGJobListViewItemViewModelBase parent = null)
          : base(name, name, false, nodeType, model)
        {
            this.listViewModel = listViewModel;
            this.parent = parent;
            isManuallySelected = false;
        }

        public virtual int? ID => null;

        public virtual string SortableID => null;

        public virtual object Status => null;

        public virtual int? SortableStatus => null;

        public virtual string LastAction => null;

        public virtual DateTime SortableLastAction => DateTime.MinValue;

        public virtual string OrderId => null;

        public virtual string AssignedProject => null;

        public virtual int? TotalJobs => null;

        public virtual int? NewJobs => null;

        private void onChildManuallySelectedChanged()
        {
            setIsManuallySelectedInternally(aggregateChildStates(), isGoingUpwards: true);
        }

        /// <summary>
        /// Returns null as soon as a child is indeterminate or children disagree, true when all are
        /// true, false when all are false or there are none; true, true, false gives null.
        /// </summary>
        private bool? aggregateChildStates()
        {
            bool seenFalse = false;
            bool seenTrue = false;
            foreach (CGJobListViewItemViewModelBase child in Items.Cast<CGJobListViewItemViewModelBase>())
            {
                if (child.IsManuallySelected == null)
                {
                    return null;
                }

                if (child.IsManuallySelected == true)
                {
                    if (seenFalse)
                    {
                        return null;
                    }
                    seenTrue = true;
                }
                else
                {
                    if (seenTrue)
                    {
                        return null;
                    }
                    seenFalse = true;
                }
            }
            return seenTrue;
        }

        /// <summary>
        /// Upward calls carry an aggregate that may be null and only go on to the parent; downward
        /// calls always get a bool from setChildrenStates. Neither direction fires the list's
        /// selection event.
        /// </summary>
        private void setIsManuallySelectedInternally(bool? value, bool isGoingUpwards)
        {
            isManuallySelected = value;
            if (isGoingUpwards)
            {
                (parent as CGJobListViewItemViewModelBase)?.onChildManuallySelectedChanged();
            }
            else
            {
                setChildrenStates(value.Value);
            }
            RaisePropertyChanged(nameof(IsManuallySelected));
        }

        public bool? IsManuallySelected
        {
            get => isManuallySelected;
            set
            {
                // A null assignment becomes the opposite of the stored value.
                if (value == null)
                {
                    value = !isManuallySelected.Value;
                }
                isManuallySelected = value;
                // Children are updated first and the field may be re-aggregated at the end of
                // setChildrenStates, so the parent reads the final value.
                setChildrenStates(value.Value);
                (parent as CGJobListViewItemViewModelBase)?.onChildManuallySelectedChanged();
                RaisePropertyChanged(nameof(IsManuallySelected));
                listViewModel.FireSelectionChanged();
            }
        }

        /// <summary>
        /// A leaf keeps the value just set because there is nothing to re-aggregate.
        /// </summary>
        private void setChildrenStates(bool value)
        {
            if (Items.Count == 0)
            {
                return;
            }

            foreach (CGJobListViewItemViewModelBase child in childrenToPropagateTo(value))
            {
                child.setIsManuallySelectedInternally(value, isGoingUpwards: false);
            }

            // Selecting skips opted-out children, so the result can be null: three children with
            // one opted out and unselected give true, true, false.
            isManuallySelected = aggregateChildStates();
        }

        private IEnumerable<CGJobListViewItemViewModelBase> childrenToPropagateTo(bool value)
        {
            return Items.Cast<CGJobListViewItemViewModelBase>()
                        .Where(child => !value || child.isManuallySelectedPropagatedToThis());
        }

        /// <summary>
        /// Derived rows can return false to stay out of an ancestor's selection.
        /// </summary>
        protected virtual bool isManuallySelectedPropagatedToThis()
        {
            return true;
        }
    }
}
