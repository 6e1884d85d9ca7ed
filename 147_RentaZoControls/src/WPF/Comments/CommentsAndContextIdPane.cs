using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace RentaZo.Controls.WPF.Comments
{
    /// <summary>
    /// The editor's comment pane: the active row's context identifier (read-only, with the part
    /// the view model selects highlighted) above the list of its comments. Its DataContext is a
    /// CommentsAndContextIdViewModel. Double click edits a comment, Delete deletes it, where the
    /// comment allows it.
    /// </summary>
    [RentaZo.Utils.Gui.NonLocalized]
    public class CommentsAndContextIdPane : UserControl
    {
        private readonly TextBox tbContextId;
        private readonly ListView lvComments;
        private CommentsAndContextIdViewModel viewModel;

        public CommentsAndContextIdPane()
        {
            tbContextId = new TextBox { IsReadOnly = true, BorderThickness = new Thickness(0), Margin = new Thickness(2), IsReadOnlyCaretVisible = false };
            tbContextId.SetBinding(TextBox.TextProperty, new Binding(nameof(CommentsAndContextIdViewModel.ContextId)) { Mode = BindingMode.OneWay });
            tbContextId.SetBinding(VisibilityProperty, new Binding(nameof(CommentsAndContextIdViewModel.HasContextID)) { Converter = new BooleanToVisibilityConverter() });

            lvComments = new ListView { DisplayMemberPath = nameof(CommentViewModel.DisplayText) };
            lvComments.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Comments.CommentViewModels"));
            lvComments.SetBinding(Selector.SelectedItemProperty, new Binding("Comments.SelectedItem") { Mode = BindingMode.TwoWay });
            lvComments.MouseDoubleClick += (s, e) => execute((lvComments.SelectedItem as CommentViewModel)?.EditCommand);
            lvComments.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Delete) execute((lvComments.SelectedItem as CommentViewModel)?.DeleteCommand);
            };

            var panel = new DockPanel();
            DockPanel.SetDock(tbContextId, Dock.Top);
            panel.Children.Add(tbContextId);
            panel.Children.Add(lvComments);
            Content = panel;

            DataContextChanged += onDataContextChanged;
        }

        private static void execute(ICommand command)
        {
            if (command != null && command.CanExecute(null)) command.Execute(null);
        }

        private void onDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (viewModel != null) viewModel.PropertyChanged -= onViewModelPropertyChanged;
            viewModel = DataContext as CommentsAndContextIdViewModel;
            if (viewModel != null) viewModel.PropertyChanged += onViewModelPropertyChanged;
        }

        private void onViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(CommentsAndContextIdViewModel.ContextIdSelectionStart)
                && e.PropertyName != nameof(CommentsAndContextIdViewModel.ContextIdSelectionLength)) return;

            // The text may not have been bound yet: the selection is clipped to what it holds.
            var length = tbContextId.Text.Length;
            var start = System.Math.Min(System.Math.Max(viewModel.ContextIdSelectionStart, 0), length);
            tbContextId.Select(start, System.Math.Min(System.Math.Max(viewModel.ContextIdSelectionLength, 0), length - start));
        }

        public void ScrollToSelectedComment()
        {
            var selected = viewModel?.Comments?.SelectedItem;
            if (selected != null) lvComments.ScrollIntoView(selected);
        }
    }
}
