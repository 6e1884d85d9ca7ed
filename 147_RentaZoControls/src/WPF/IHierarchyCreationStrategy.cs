/*
 * Strategy that builds the tree of hierarchical list item view models.
 */
using System.Collections.Generic;

namespace RentaZo.Controls.WPF
{
    public interface IHierarchyCreationStrategy
    {
        IEnumerable<HierarchicalListViewItemViewModelBase> CreateTree();
    }
}
