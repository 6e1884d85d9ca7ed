using RentaZo.Controls;
using RentaZo.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Grid = System.Windows.Controls.Grid; // not RentaZo.Controls.Grid (the old rich text box grid)
using System.Windows.Input;
using System.Windows.Media;

namespace RentaZo.Project
{
	public partial class TranslationsTabHierarchicalListView: UserControl
	{
		#region public dependency properties

		public static readonly DependencyProperty ListViewProperty = DependencyProperty.Register(
			"ListView",
			typeof(HierarchicalListView),
			typeof(TranslationsTabHierarchicalListView),
			new PropertyMetadata(onListViewPropertyChanged));

		public HierarchicalListView ListView
		{
			get { return (HierarchicalListView)GetValue(ListViewProperty); }
			set { SetValue(ListViewProperty, value); }
		}

		private static void onListViewPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TranslationsTabHierarchicalListView grpDocsView = d as TranslationsTabHierarchicalListView;
			if (grpDocsView != null)
			{
				// The old list view is unhooked and removed so a replaced view neither stays in
				// the grid nor keeps raising column events here.
				if (e.OldValue != null)
				{
					HierarchicalListView oldListView = e.OldValue as HierarchicalListView;
					oldListView.ColumnVisibilityOrSizeChanged -= grpDocsView.onListViewColumnVisibilityOrSizeChanged;
					grpDocsView.grid.Children.Remove(oldListView);
				}

				HierarchicalListView listView = e.NewValue as HierarchicalListView;
				if (listView == null)
				{
					return;
				}

				listView.ColumnVisibilityOrSizeChanged += grpDocsView.onListViewColumnVisibilityOrSizeChanged;

				grpDocsView.grid.Children.Add(listView);
				// Row 2 and column 0 sit under the toolbar; the details pane occupies column 1 of
				// the same row.
				Grid.SetRow(listView, 2);
				Grid.SetColumn(listView, 0);

				// A null IsChecked counts as unchecked, so the list view spans both columns.
				setListViewColumnSpan(
					listView,
					grpDocsView.tbShowDetails.IsChecked.HasValue && grpDocsView.tbShowDetails.IsChecked.Value);

				Panel.SetZIndex(listView, 2);
			}
		}

		private static void setListViewColumnSpan(HierarchicalListView listView, bool isDetailsViewVisible)
		{
			if (listView == null)
			{
				return;
			}

			// With the details pane shown the list takes only column 0; otherwise it spans both
			// columns and fills the width.
			if (isDetailsViewVisible)
			{
				Grid.SetColumnSpan(listView, 1);
			}
			else
			{
				Grid.SetColumnSpan(listView, 2);
			}
		}

		public static readonly DependencyProperty DetailsViewProperty = DependencyProperty.Register(
			"DetailsView", typeof(UIElement), typeof(TranslationsTabHierarchicalListView));

		public UIElement DetailsView
		{
			get { return (UIElement)GetValue(DetailsViewProperty); }
			set { SetValue(DetailsViewProperty, value); }
		}

		#endregion

		private Dictionary<UIElement, Thickness> marginStore = new Dictionary<UIElement, Thickness>();

		public TranslationsTabHierarchicalListView()
		{
			this.InitializeComponent();

			// Localization is skipped in the designer.
			if (WPFDesignHelper.IsDesigning())
			{
				return;
			}

			ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
		}

		private void tbShowDetails_Checked(object sender, RoutedEventArgs e)
		{
			setListViewColumnSpan(this.ListView, (tbShowDetails.IsChecked.HasValue && tbShowDetails.IsChecked.Value));
		}

		private void tbShowDetails_Unchecked(object sender, RoutedEventArgs e)
		{
			setListViewColumnSpan(this.ListView, (tbShowDetails.IsChecked.HasValue && tbShowDetails.IsChecked.Value));
		}

		private void SearchBox_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				// Escape in the search box moves focus back to the list.
				ListView.Focus();
			}
		}

		private void tbShowAssignmentColumns_Checked(object sender, RoutedEventArgs e)
		{
			if (this.ListView == null || changingAssignmentColumnVisibility)
			{
				// The list view is not set yet, or the visibility is being changed by code; ignore this event.
				return;
			}

			setAssignmentColumnVisibility(true);
		}

		private void tbShowAssignmentColumns_Unchecked(object sender, RoutedEventArgs e)
		{
			if (this.ListView == null || changingAssignmentColumnVisibility)
			{
				// The list view is not set yet, or the visibility is being changed by code; ignore this event.
				return;
			}

			// Opacity 0.5 is the only marker of the intermediate state; it is set in
			// onListViewColumnVisibilityOrSizeChanged and reset to 1 by
			// setAssignmentColumnVisibility.
			if (tbShowAssignmentColumns.Opacity == 0.5)
			{
				if ((DataContext as TranslationsTabHierarchicalListViewViewModel).ThereAreUserAssignments)
				{
					// Column visibility has been changed to intermediate because user assignments are defined in this document group,
					// but they are not used in the current view.
					//
					// In this case, we do not go back to intermediate state, but re-show them, since re-showing that is what the
					// user probably wants, anyways.
					tbShowAssignmentColumns.IsChecked = true;
					// Setting IsChecked above is skipped by the Checked handler because the flag
					// is still false only after this call; call order here keeps the columns shown
					// once.
					setAssignmentColumnVisibility(true);
				}
				else
				{
					// Column visibility has been changed to intermediate because user defined the columns as visible,
					// then the document group was saved; but since then, user handoffs were removed from all documents.
					//
					// In this case, we completely hide the columns, as this is probably what the user wants.
					setAssignmentColumnVisibility(false);
				}
			}
			else
			{
				setAssignmentColumnVisibility(false);
			}
		}

		private void setAssignmentColumnVisibility(bool isVisible)
		{
			// The flag suppresses the Checked/Unchecked handlers and the column-changed handler
			// while columns change here, so they do not re-enter and recompute the toggle.
			changingAssignmentColumnVisibility = true;
			ListView.SetColumnsVisibility(assignmentColumnIds, isVisible);
			tbShowAssignmentColumns.Opacity = 1;
			changingAssignmentColumnVisibility = false;
		}

		private static List<string> assignmentColumnIds = new List<string>()
		{
			"Translator",
			"TranslatorHandoffStatus",
			"Reviewer1",
			"Reviewer1HandoffStatus",
			"Reviewer2",
			"Reviewer2HandoffStatus"
		};

		private void onListViewColumnVisibilityOrSizeChanged(object sender, EventArgs e)
		{
			if (changingAssignmentColumnVisibility)
			{
				// Column visibility and click events are fired every time the visibility of a column is changed; even,
				// if the visibility is set by code (e.g., by clicking on the Show Assignment Columns button). Ignore
				// events caused by setting the visibility by code.
				return;
			}

			// Setting IsChecked below raises Checked/Unchecked; the flag keeps those handlers from
			// changing the columns again.
			changingAssignmentColumnVisibility = true;

			// If any of the columns are visible, then the toggle should be checked. If, in addition, any visible column
			// is not used in the current view, then the toggle is shown as intermediate.

			bool isAnyColumnVisible = false;
			bool areAllVisibleColumnsUsed = true;

			foreach (HierarchicalListViewColumn c in ListView.Columns)
			{
				// Columns outside assignmentColumnIds never affect the toggle.
				if (!assignmentColumnIds.Contains(c.ColumnId))
				{
					// Only user assignment columns are handled here.
					continue;
				}

				if (c.IsVisible)
				{
					isAnyColumnVisible = true;
					if (!c.IsUsedInCurrentView)
					{
						areAllVisibleColumnsUsed = false;
					}
				}
			}

			tbShowAssignmentColumns.IsChecked = isAnyColumnVisible;
			// Half opacity marks the intermediate state: some assignment columns are shown, but a
			// shown one holds no data in the current view.
			tbShowAssignmentColumns.Opacity = isAnyColumnVisible && !areAllVisibleColumnsUsed ? 0.5 : 1;

			changingAssignmentColumnVisibility = false;
		}

		private void tbSortBy_Click(object sender, RoutedEventArgs e)
		{
			if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked.Value)
			{
				// The margin is kept so onRestoreSorting can put it back; the popup shows the
				// panel with no margin.
				marginStore[spSortBy] = spSortBy.Margin;
				spSortBy.Margin = new Thickness(0.0);

				// spSortBy is moved out of the layout into a new window, so it has only one parent
				// at a time.
				windowSortBy = detachChild(spSortByLayout, spSortBy, tbSortBy);
				windowSortBy.Show();

				Point location = tbSortBy.PointToScreen(new Point(0, 0));
				if (location.X + windowSortBy.ActualWidth < this.PointToScreen(new Point(this.ActualWidth, 0)).X)
				{
					// Align the popup's left edge with the button when it fits inside this
					// control's width; otherwise right-align it to the button's right edge so it
					// grows leftwards.
					windowSortBy.Left = location.X;
				}
				else
				{
					windowSortBy.Left = location.X + tbSortBy.ActualWidth - windowSortBy.Width;
				}

				windowSortBy.Top = location.Y + tbSortBy.ActualHeight;

				spSortBy.Focus();
			}
			else
			{
				onRestoreSorting();
				windowSortBy.Close();
			}
		}

		private void attachChild(UIElement child, Panel panelTo, Window windowFrom)
		{
			// Collapsed in the docked layout, as declared in the XAML; only tbSortBy shows until
			// the popup opens.
			child.Visibility = Visibility.Collapsed;
			DockPanel windowContent = windowFrom.Content as DockPanel;
			if (windowContent != null)
			{
				windowContent.Children.Remove(child);
			}
			panelTo.Children.Add(child);
		}

		private void closeWindow(Window window)
		{
			// Handlers are removed before Close so the Deactivated event raised while closing does
			// not call closeWindow again.
			window.Deactivated -= onWindowDeactivated;
			window.MouseDown -= onWindowMouseDown;
			window.PreviewKeyDown -= onWindowPreviewKeyDown;
			window.PreviewMouseDown -= onWindowPreviewMouseDown;

			window.Close();

			// Returns spSortBy to its panel and unchecks the Sort by toggle, which keeps it in
			// step with a popup closed by Escape or focus loss.
			onRestoreSorting();
		}

		private Window detachChild(Panel parent, UIElement element, System.Windows.Controls.Primitives.ToggleButton button)
		{
			// Hidden during the move so it is not drawn while it has no parent.
			element.Visibility = Visibility.Hidden;
			parent.Children.Remove(element);

			DockPanel dockPanel = new DockPanel();
			dockPanel.Children.Add(element);
			dockPanel.HorizontalAlignment = HorizontalAlignment.Center;
			dockPanel.VerticalAlignment = VerticalAlignment.Center;

			Window window = new Window();
			window.AllowsTransparency = true;
			window.Background = new SolidColorBrush(Color.FromRgb(177, 214, 240));
			window.BorderBrush = new SolidColorBrush(Color.FromRgb(177, 214, 240));
			window.BorderThickness = new Thickness(2);
			window.Content = dockPanel;
			// The popup is not in this control's visual tree, so it does not inherit the
			// DataContext and needs it set here.
			window.DataContext = this.DataContext;
			window.Deactivated += this.onWindowDeactivated;
			window.Padding = new Thickness(3);
			window.MouseDown += this.onWindowMouseDown;
			window.PreviewKeyDown += this.onWindowPreviewKeyDown;
			window.PreviewMouseDown += this.onWindowPreviewMouseDown;
			window.ShowInTaskbar = false;
			window.SizeToContent = SizeToContent.WidthAndHeight;
			window.WindowStyle = WindowStyle.None;

			element.Visibility = Visibility.Visible;

			// Needed so a WPF window opened from a Windows Forms host receives keyboard input.
			System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(window);

			return window;
		}

		private void onRestoreSorting()
		{
			tbSortBy.IsChecked = false;
			attachChild(spSortBy, spSortByLayout, windowSortBy);
			Thickness margin;
			if (marginStore.TryGetValue(spSortBy, out margin))
			{
				spSortBy.Margin = margin;
			}
		}

		private void onWindowDeactivated(object sender, EventArgs e)
		{
			// A preview mouse-down inside the popup sets the flag, so a deactivation it causes
			// does not close the window while nothing in it has focus.
			if (doKeepWindowActive)
			{
				if (FocusManager.GetFocusedElement(sender as DependencyObject) == null)
				{
					// The flag is consumed after one deactivation; the next one closes the window.
					doKeepWindowActive = false;
					return;
				}
			}

			Window window = sender as Window;
			if (window != null)
			{
				closeWindow(window);
			}
		}

		private void onWindowMouseDown(object sender, MouseButtonEventArgs e)
		{
			doKeepWindowActive = false;
		}

		private void onWindowPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				Window window = sender as Window;
				if (window != null)
				{
					closeWindow(window);
				}
			}
		}

		private void onWindowPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			doKeepWindowActive = true;
		}

		private bool doKeepWindowActive;
		private Window windowSortBy;
		private bool changingAssignmentColumnVisibility;
	}
}
