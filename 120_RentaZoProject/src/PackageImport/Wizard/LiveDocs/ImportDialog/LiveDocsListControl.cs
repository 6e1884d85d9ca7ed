using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace RentaZo.Project.PackageImport.Wizard.LiveDocs.ImportDialog
{
	/// <summary>
	/// One tab of the LiveDocs import dialogs: a search box (the view model's SearchKeyword) over the
	/// listed LiveDocs corpora (name and languages); the chosen corpus is SelectedItem.
	/// Written from its callers (ImportLiveDocsDialog and BulkImportLiveDocsDialog); no part holds it.
	/// </summary>
	internal class LiveDocsListControl : UserControl
	{
		public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
			nameof(ViewModel), typeof(ImportLiveDocsControlViewModel), typeof(LiveDocsListControl),
			new PropertyMetadata(null, (d, e) => ((LiveDocsListControl)d).searchTextBox.DataContext = e.NewValue));

		public static readonly DependencyProperty CollectionViewProperty = DependencyProperty.Register(
			nameof(CollectionView), typeof(ICollectionView), typeof(LiveDocsListControl),
			new PropertyMetadata(null, (d, e) => ((LiveDocsListControl)d).listView.ItemsSource = (ICollectionView)e.NewValue));

		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
			nameof(SelectedItem), typeof(LiveDocsItem), typeof(LiveDocsListControl),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		private readonly TextBox searchTextBox;
		private readonly ListView listView;

		public LiveDocsListControl()
		{
			searchTextBox = new TextBox { Margin = new Thickness(0, 0, 0, 6) };
			searchTextBox.SetBinding(TextBox.TextProperty, new Binding(nameof(ImportLiveDocsControlViewModel.SearchKeyword)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
			DockPanel.SetDock(searchTextBox, Dock.Top);

			var gridView = new GridView();
			gridView.Columns.Add(new GridViewColumn { Header = "Name", DisplayMemberBinding = new Binding(nameof(LiveDocsItem.Name)) });
			gridView.Columns.Add(new GridViewColumn { Header = "Languages", DisplayMemberBinding = new Binding(nameof(LiveDocsItem.Languages)) });
			listView = new ListView { View = gridView, SelectionMode = SelectionMode.Single };
			listView.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(SelectedItem)) { Source = this, Mode = BindingMode.TwoWay });

			var panel = new DockPanel();
			panel.Children.Add(searchTextBox);
			panel.Children.Add(listView);
			Content = panel;
		}

		public ImportLiveDocsControlViewModel ViewModel
		{
			get => (ImportLiveDocsControlViewModel)GetValue(ViewModelProperty);
			set => SetValue(ViewModelProperty, value);
		}

		public ICollectionView CollectionView
		{
			get => (ICollectionView)GetValue(CollectionViewProperty);
			set => SetValue(CollectionViewProperty, value);
		}

		public LiveDocsItem SelectedItem
		{
			get => (LiveDocsItem)GetValue(SelectedItemProperty);
			set => SetValue(SelectedItemProperty, value);
		}
	}
}
