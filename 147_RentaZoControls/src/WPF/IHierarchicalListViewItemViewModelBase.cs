/*
 * View models of hierarchical list items report their node type.
 */
namespace RentaZo.Controls.WPF
{
    public interface IHierarchicalListViewItemViewModelBase
    {
        NodeTypeEnum NodeType { get; }
    }
}
