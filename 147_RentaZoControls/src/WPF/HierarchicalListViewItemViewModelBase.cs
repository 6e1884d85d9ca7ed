using System.Collections.Generic;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// A row of a HierarchicalListView: a node with child rows, shown below it while it is expanded.
    /// (In no part of the first commit; written from its callers.)
    /// </summary>
    public class HierarchicalListViewItemViewModelBase : ViewModelBase, IHierarchicalListViewItemViewModelBase
    {
        private readonly List<HierarchicalListViewItemViewModelBase> items = new List<HierarchicalListViewItemViewModelBase>();
        private string name;
        private bool isExpanded = true;
        private bool isSelected;
        private bool isMouseOver;

        public virtual NodeTypeEnum NodeType { get; protected set; }

        public virtual string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        public virtual string FullPath => Name;

        public HierarchicalListViewItemViewModelBase Parent { get; private set; }

        public bool HasParent => Parent != null;

        public bool HasItems => items.Count > 0;

        /// <summary>The list that shows this row (set while it is in one), told when the row expands or collapses.</summary>
        internal HierarchicalListViewViewModel Owner { get; set; }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (Set(ref isExpanded, value))
                    Owner?.OnItemExpandedChanged(this);
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { Set(ref isSelected, value); }
        }

        public bool IsMouseOver
        {
            get { return isMouseOver; }
            set { Set(ref isMouseOver, value); }
        }

        public List<HierarchicalListViewItemViewModelBase> GetChildrenList()
        {
            return items;
        }

        public void AddItem(HierarchicalListViewItemViewModelBase item)
        {
            InsertItem(items.Count, item);
        }

        public void InsertItem(int index, HierarchicalListViewItemViewModelBase item)
        {
            item.Parent = this;
            item.Owner = Owner;
            items.Insert(index, item);
            RaisePropertyChanged(nameof(HasItems));
        }

        public void RemoveItem(HierarchicalListViewItemViewModelBase item)
        {
            if (items.Remove(item))
            {
                item.Parent = null;
                RaisePropertyChanged(nameof(HasItems));
            }
        }
    }
}
