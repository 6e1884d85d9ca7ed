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
        private bool isColoredBackground;
        private bool isAlwaysTransparent;

        /// <summary>Told when the row expands or collapses (136's TM file import rows sum up their files' warnings then).</summary>
        public delegate void IsExpandedChangedDelegate(HierarchicalListViewItemViewModelBase senderDataContext, bool newValue);

        public event IsExpandedChangedDelegate OnIsExpandedChanged;

        /// <summary>The row is drawn on a tinted background (a group row, a row that stands out).</summary>
        public bool IsColoredBackground
        {
            get { return isColoredBackground; }
            set { Set(ref isColoredBackground, value); }
        }

        /// <summary>The row's background stays transparent whatever its state.</summary>
        public bool IsAlwaysTransparent
        {
            get { return isAlwaysTransparent; }
            set { Set(ref isAlwaysTransparent, value); }
        }

        public HierarchicalListViewItemViewModelBase()
        {
        }

        /// <summary>
        /// A row named name (qualifiedName: the name with its folder path), of the given node type, that shows
        /// model; extension is the file extension a document row shows its icon by ("" for others).
        /// </summary>
        /// <summary>A row named name (also its qualified name, shown without a path) (160's archiving expression test list).</summary>
        // 120's finance lists (tasks and costs) make rows with a name and a kind only.
        public HierarchicalListViewItemViewModelBase(string name, NodeTypeEnum nodeType)
            : this(name, nodeType, null, string.Empty)
        {
        }

        public HierarchicalListViewItemViewModelBase(string name, NodeTypeEnum nodeType, object model, string extension)
            : this(name, name, false, nodeType, model, extension)
        {
        }

        public HierarchicalListViewItemViewModelBase(string name, string qualifiedName, bool showFullPath, NodeTypeEnum nodeType, object model, string extension = "")
        {
            this.name = name;
            QualifiedName = qualifiedName;
            this.showFullPath = showFullPath;
            NodeType = nodeType;
            this.model = model;
            Extension = extension;
        }

        public virtual NodeTypeEnum NodeType { get; protected set; }

        /// <summary>The name with its folder path (the lists trim it when they build a row's children).</summary>
        public string QualifiedName { get; set; }

        /// <summary>The object the row shows (document info, folder path, language, package details); the derived rows read it typed.</summary>
        protected object model;

        public object Model => model;

        public string Extension { get; protected set; }

        private bool showFullPath;

        /// <summary>Whether the row shows its qualified name instead of its name.</summary>
        public bool ShowFullPath
        {
            get { return showFullPath; }
            set { Set(ref showFullPath, value); }
        }

        /// <summary>The child rows.</summary>
        public List<HierarchicalListViewItemViewModelBase> Items => items;

        public virtual string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        public virtual string FullPath => Name;

        /// <summary>Whether the row is shown in the flat and filtered views (120's storage viewer hides some rows there); true by default.</summary>
        public virtual bool IsVisibleInFlatOrFilterView => true;

        private int? rowNumber;

        /// <summary>The number the Row column shows (set when the flat view is sorted; null before).</summary>
        public int? RowNumber
        {
            get { return rowNumber; }
            set { Set(ref rowNumber, value); }
        }

        /// <summary>Orders the rows of one level before their names do (e.g. folders before documents); 0 by default.</summary>
        public virtual int MasterLevelSortKey => 0;

        /// <summary>The text the Name column sorts by; the shown name by default.</summary>
        public virtual string SortableName => Name;

        /// <summary>The row this one is a child of; the derived rows read it directly.</summary>
        protected HierarchicalListViewItemViewModelBase parent;

        // Set by 120's people-and-prices rows (not focusable, a fixed height).
        protected bool isFocusable = true;
        protected int itemHeight;

        public HierarchicalListViewItemViewModelBase Parent
        {
            get { return parent; }
            private set { parent = value; }
        }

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
                {
                    Owner?.OnItemExpandedChanged(this);
                    OnIsExpandedChanged?.Invoke(this, value);
                }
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

        public void AddItemRange(IEnumerable<HierarchicalListViewItemViewModelBase> newItems)
        {
            foreach (var item in newItems)
                AddItem(item);
        }

        /// <summary>
        /// Orders the child rows the way HierarchicalListViewViewModel.SortItems orders a list, and theirs below
        /// them in turn.
        /// </summary>
        public void SortMyChildren(bool masterLevelSortingEnabled, string sortPropertyName, System.ComponentModel.ListSortDirection sortDirection)
        {
            var sorted = HierarchicalListViewViewModel.SortItems(items, masterLevelSortingEnabled, sortPropertyName, sortDirection);
            items.Clear();
            items.AddRange(sorted);
            foreach (var child in items)
                child.SortMyChildren(masterLevelSortingEnabled, sortPropertyName, sortDirection);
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
