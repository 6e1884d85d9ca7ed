using System;
using System.Windows;
using System.Windows.Input;

namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// The item of the hierarchical list view.
    /// </summary>
    public class HierarchicalListViewItem : System.Windows.Controls.ListViewItem
    {
        /// <summary>
        /// Gets the fixed height.
        /// </summary>
        /// <value>
        /// The fixed height.
        /// </value>
        public static double FixedHeight => 24;
        /// <summary>
        /// The HelperIsMouseOver dependency property.
        /// It is bound to the IsMouseOver property of the view model (indirectly, without setting the source directly),
        /// and is used to work around a TreeView limitation:
        /// https://social.msdn.microsoft.com/Forums/vstudio/en-US/2e1e5197-8a48-49bd-9fbb-847dda9d1551/after-drag-and-drop-treeviewitems-property-ismouseover-false-if-mouse-not-moved-?forum=wpf.
        /// </summary>
        public static readonly DependencyProperty HelperIsMouseOverProperty =
            DependencyProperty.Register("HelperIsMouseOver", typeof(Boolean), typeof(HierarchicalListViewItem),
                new PropertyMetadata(false, OnHelperIsMouseOverPropertyChanged));

        /// <summary>
        /// Called when [helper is mouse over property changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void OnHelperIsMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListViewItem me = d as HierarchicalListViewItem;

            // Rows whose DataContext is not a HierarchicalListViewItemViewModelBase ignore the
            // change, so a missing or different data context never throws here.
            if (!(me.DataContext is HierarchicalListViewItemViewModelBase viewModel))
                return;

            // The view model receives the value mirrored from the binding, not the control's own
            // IsMouseOver.
            viewModel.IsMouseOver = me.HelperIsMouseOver;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [helper is mouse over].
        /// </summary>
        /// <value><c>true</c> if [helper is mouse over]; otherwise, <c>false</c>.</value>
        public bool HelperIsMouseOver
        {
            get => (Boolean)GetValue(HelperIsMouseOverProperty);
            set => SetValue(HelperIsMouseOverProperty, value);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.PreviewMouseDoubleClick" /> routed event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            // The base call runs first so its handling of the event still happens.
            base.OnPreviewMouseDoubleClick(e);
            if (!(DataContext is HierarchicalListViewItemViewModelBase viewModel))
                return;
            // Only plain nodes and folders other than job group folders toggle; job group folders
            // and other node types keep the default double-click behaviour.
            if ((viewModel.NodeType == NodeTypeEnum.Node) || ((viewModel.NodeType == NodeTypeEnum.FolderNode) &&
                                                             !(viewModel is RentaZo.Controls.Job.JobGroupItemViewModel)))
            {
                // Marking the event handled keeps later handlers on the route from acting on the
                // same double-click as well.
                e.Handled = true;
                viewModel.IsExpanded = !viewModel.IsExpanded;
            }
        }
    }
}
