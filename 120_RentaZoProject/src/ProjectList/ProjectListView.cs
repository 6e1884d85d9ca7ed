using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.ProjectList
{
	/// <summary>
	/// The dashboards' project list (the list part of ProjectListWithPanelsView): a plain WPF list
	/// of the projects (ProjectItemViewModel) with one column for each shown property, built in
	/// code. It tells its command handler (the dashboard) when the selection, the projects or the
	/// user's sort change, and opens a project on double click or Enter. The list manager fills
	/// Projects; DisplayState keeps which projects (local or remote, archived or not) are listed.
	/// </summary>
	[NonLocalized]
	public class ProjectListView : UserControl, IProjectList
	{
		/// <summary>The columns in their default order: the ProjectItemViewModel property each shows and its width.</summary>
		private static readonly (string Property, double Width)[] defaultColumns =
		{
			("Name", 260), ("TypeString", 110), ("WorkflowStatusString", 130), ("Size", 90), ("Location", 240), ("Description", 200)
		};

		private readonly ObservableCollection<ProjectItemViewModel> projects = new ObservableCollection<ProjectItemViewModel>();
		private readonly ListView listView;
		private readonly GridView gridView;
		private readonly TextBlock busyText;
		private readonly DisplayState displayState;
		/// <summary>Every column, shown or not, by its id (the property it shows).</summary>
		private readonly Dictionary<string, GridViewColumn> columns = new Dictionary<string, GridViewColumn>();
		private string sortPropertyName;
		private ListSortDirection sortDirection;

		public event LayoutChangedDelegate LayoutChanged;

		public event SortDirectiveChangedDelegate SortDirectiveChanged;

		public ProjectListView()
		{
			this.gridView = new GridView();
			foreach (var column in defaultColumns)
			{
				GridViewColumn gridViewColumn = new GridViewColumn
				{
					Header = new GridViewColumnHeader
					{
						Content = RentaZoResourceManager.Instance.GetString("ProjectListView.Column." + column.Property) ?? column.Property,
						Tag = column.Property
					},
					DisplayMemberBinding = new Binding(column.Property),
					Width = column.Width
				};
				this.columns[column.Property] = gridViewColumn;
				this.gridView.Columns.Add(gridViewColumn);
			}

			this.listView = new ListView
			{
				View = this.gridView,
				ItemsSource = this.projects,
				SelectionMode = SelectionMode.Extended
			};
			this.listView.SelectionChanged += this.listView_SelectionChanged;
			this.listView.MouseDoubleClick += this.listView_MouseDoubleClick;
			this.listView.KeyDown += this.listView_KeyDown;
			this.listView.AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(this.columnHeader_Click));

			this.busyText = new TextBlock
			{
				Text = RentaZoResourceManager.Instance.GetString("ProjectListView.Loading"),
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center,
				Visibility = Visibility.Collapsed
			};

			Grid grid = new Grid();
			grid.Children.Add(this.listView);
			grid.Children.Add(this.busyText);
			this.Content = grid;

			this.projects.CollectionChanged += this.projects_CollectionChanged;
			this.displayState = new DisplayState(this);
		}

		public IDashboardCommandHandler CommandHandler { get; set; }

		public ObservableCollection<ProjectItemViewModel> Projects
		{
			get { return this.projects; }
		}

		public ProjectItemViewModel SelectedProject
		{
			get { return this.listView.SelectedItem as ProjectItemViewModel; }
			set
			{
				this.listView.SelectedItem = value;
				if (value != null)
				{
					this.listView.ScrollIntoView(value);
				}
			}
		}

		/// <summary>
		/// The selected projects in list order (a new list on every read); setting selects exactly
		/// the given ones that are listed.
		/// </summary>
		public IEnumerable<ProjectItemViewModel> SelectedProjects
		{
			get { return this.listView.SelectedItems.Cast<ProjectItemViewModel>().OrderBy(p => this.listView.Items.IndexOf(p)).ToList(); }
			set
			{
				this.listView.SelectedItems.Clear();
				foreach (ProjectItemViewModel project in value ?? Enumerable.Empty<ProjectItemViewModel>())
				{
					if (this.projects.Contains(project))
					{
						this.listView.SelectedItems.Add(project);
					}
				}
			}
		}

		public IEnumerable<ProjectItemViewModel> MemorizableItems
		{
			get { return this.projects; }
		}

		public IEnumerable<ProjectItemViewModel> SelectedItems
		{
			get { return this.SelectedProjects; }
			set { this.SelectedProjects = value; }
		}

		/// <summary>
		/// The number of projects the list shows (after its view's filter).
		/// </summary>
		public int ShownProjectCount
		{
			get { return this.listView.Items.Count; }
		}

		/// <summary>
		/// The columns' ids, widths and whether they are shown, in their order (shown ones first);
		/// setting applies the given ones, in the given order, and leaves the others as they are.
		/// </summary>
		public List<GridViewColumnSettings> ColumnSettings
		{
			get
			{
				List<GridViewColumnSettings> settings = this.gridView.Columns
					.Select(c => new GridViewColumnSettings(this.idOf(c), c.ActualWidth > 0 ? c.ActualWidth : c.Width, true)).ToList();
				settings.AddRange(this.columns.Where(c => !this.gridView.Columns.Contains(c.Value))
					.Select(c => new GridViewColumnSettings(c.Key, c.Value.Width, false)));
				return settings;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				int position = 0;
				foreach (GridViewColumnSettings setting in value)
				{
					GridViewColumn column;
					if (setting == null || setting.Id == null || !this.columns.TryGetValue(setting.Id, out column))
					{
						continue;
					}
					if (setting.Width > 0)
					{
						column.Width = setting.Width;
					}
					this.gridView.Columns.Remove(column);
					if (setting.IsVisible)
					{
						this.gridView.Columns.Insert(Math.Min(position, this.gridView.Columns.Count), column);
						position++;
					}
				}
			}
		}

		public IProjectListDisplayState DisplayState
		{
			get { return this.displayState; }
		}

		public ProjectListLooks Look
		{
			get { return this.displayState.Look; }
			set { this.displayState.Look = value; }
		}

		public ProgressCalculationMode ProgressCalculationMode { get; set; }

		public void Clear()
		{
			this.projects.Clear();
		}

		/// <summary>
		/// Lets go of the handler and the projects; the list is not used afterwards.
		/// </summary>
		public void Cleanup()
		{
			this.projects.CollectionChanged -= this.projects_CollectionChanged;
			this.listView.SelectionChanged -= this.listView_SelectionChanged;
			this.CommandHandler = null;
			this.projects.Clear();
		}

		void IProjectList.Focus()
		{
			this.listView.Focus();
		}

		/// <summary>
		/// Re-reads the projects' shown values (and re-applies the sort and filter).
		/// </summary>
		public void Refresh()
		{
			CollectionViewSource.GetDefaultView(this.projects).Refresh();
		}

		/// <summary>
		/// While busy (the list manager is listing), the list cannot be used and says it is loading.
		/// </summary>
		public void SetBusy(bool isBusy)
		{
			this.SyncInvoke(() =>
			{
				this.listView.IsEnabled = !isBusy;
				this.busyText.Visibility = isBusy ? Visibility.Visible : Visibility.Collapsed;
			});
		}

		/// <summary>
		/// Sorts the list by the property; the dashboard's sort box asks for it, so the command
		/// handler is not told back.
		/// </summary>
		public void Sort(string propertyName, ListSortDirection sortDirection)
		{
			if (string.IsNullOrEmpty(propertyName))
			{
				return;
			}
			this.sortPropertyName = propertyName;
			this.sortDirection = sortDirection;
			ICollectionView view = CollectionViewSource.GetDefaultView(this.projects);
			using (view.DeferRefresh())
			{
				view.SortDescriptions.Clear();
				view.SortDescriptions.Add(new SortDescription(propertyName, sortDirection));
			}
			this.SortDirectiveChanged?.Invoke(propertyName, sortDirection);
		}

		public void SyncInvoke(Action method)
		{
			if (this.Dispatcher.CheckAccess())
			{
				method();
			}
			else
			{
				this.Dispatcher.Invoke(method);
			}
		}

		/// <summary>
		/// Called by DisplayState after its layout changed (the new one is already stored).
		/// </summary>
		internal void HandleLayoutChange(ProjectListLayouts oldLayout)
		{
			this.LayoutChanged?.Invoke(oldLayout, this.displayState.Layout);
		}

		private string idOf(GridViewColumn column)
		{
			return this.columns.First(c => c.Value == column).Key;
		}

		private void projects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.CommandHandler?.HandleCollectionChange();
		}

		private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.CommandHandler?.HandleSelectionChange();
		}

		private void openSelectedProject()
		{
			ProjectItemViewModel project = this.SelectedProject;
			if (project != null && this.CommandHandler != null && this.CommandHandler.IsOpenEnabled(project))
			{
				this.CommandHandler.Open(project);
			}
		}

		private void listView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Only a double click on a project row opens it (not one on a header or the empty area).
			if (ItemsControl.ContainerFromElement(this.listView, e.OriginalSource as DependencyObject) is ListViewItem)
			{
				this.openSelectedProject();
			}
		}

		private void listView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				this.openSelectedProject();
				e.Handled = true;
			}
		}

		/// <summary>
		/// A click on a column header sorts by that column (again: the other way round), and the
		/// dashboard is told, so its sort box follows.
		/// </summary>
		private void columnHeader_Click(object sender, RoutedEventArgs e)
		{
			string propertyName = (e.OriginalSource as GridViewColumnHeader)?.Tag as string;
			if (propertyName == null)
			{
				return;
			}
			ListSortDirection direction = propertyName == this.sortPropertyName && this.sortDirection == ListSortDirection.Ascending
				? ListSortDirection.Descending
				: ListSortDirection.Ascending;
			this.Sort(propertyName, direction);
			this.CommandHandler?.HandleSortDirectiveChange(propertyName, direction);
		}
	}
}
