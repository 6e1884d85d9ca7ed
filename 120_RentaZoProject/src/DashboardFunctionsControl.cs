/*
 * Lays out a dashboard toolbar in a normal or a compact form, chosen by the control's width on
 * every resize. In compact form the search panel and sort box are hidden behind toggle buttons.
 * Checking a toggle moves the element out of its panel into a borderless popup window placed under
 * the button. Unchecking the toggle, pressing Escape or deactivating the popup moves the element
 * back into its panel with its saved margin. Colour scheme resources and the resize handler are
 * dropped on unload and restored on the next load, and a dependency property shows or hides an
 * extra grid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using RentaZo.Controls;
using RentaZo.Controls.CommonControls;


namespace RentaZo.Project
{
	/// <summary>
	/// Interaction logic for DashboardFunctionsControl.xaml
	/// </summary>
	public partial class DashboardFunctionsControl : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DashboardFunctionsControl"/> class.
		/// </summary>
		public DashboardFunctionsControl()
		{
			this.InitializeComponent();

			// Unload removes the colour scheme entry and the resize handler, and onLoaded restores
			// both, so these three subscriptions must stay paired.
			this.Loaded += this.onLoaded;
			this.SizeChanged += this.onSizeChanged;
			this.Unloaded += this.onUnloaded;

			// Registered under controlId, the same key onUnloaded uses to remove the entry.
			WpfColorSchemeRepository.AddSettings( controlId, this.gridRoot.Resources, null );
		}

		static readonly String controlId = "Dashboard functions";


		private void btnCommonFilters_Click( Object sender, RoutedEventArgs e )
		{
			this.openCommonFilters();
		}

		/// <summary>
		/// A right click opens the same menu as a left click.
		/// </summary>
		private void btnCommonFilters_MouseRightButtonDown( Object sender, MouseButtonEventArgs e )
		{
			this.openCommonFilters();
		}

		private void btnShowWindowSearch_Click( Object sender, RoutedEventArgs e )
		{
			// IsChecked already holds the new state when Click fires, so true means the popup
			// should open.
			if ( ( sender as ToggleButton ).IsChecked.Value )
			{
				// The panel is about to leave this control's tree, so its DataContext is set
				// directly to keep its bindings resolving inside the popup.
				this.spSearch.DataContext = this.DataContext;

				// The margin is saved so onRestoreSearchBox can put it back; inside the popup the
				// element sits with no margin.
				this.marginStore[ this.spSearch ] = this.spSearch.Margin;
				this.spSearch.Margin = new Thickness() { Left = 0, Right = 0, Bottom = 0, Top = 0 };

				this.windowSearching = this.detachChild( this.spSearchLayouts, this.spSearch, this.btnShowWindowSearch );

				this.windowSearching.Show();
				this.searchBox.Focus();
			}
			else
			{
				// The panel is moved back into its layout first, and only then is the popup
				// closed.
				this.onRestoreSearchBox();

				this.windowSearching.Close();
			}
		}

		private void btnShowWindowSort_Click( Object sender, RoutedEventArgs e )
		{
			if ( ( sender as ToggleButton ).IsChecked.Value )
			{
				this.marginStore[ this.sortBox ] = this.sortBox.Margin;
				this.sortBox.Margin = new Thickness() { Left = 0, Right = 0, Bottom = 0, Top = 0 };

				this.windowSorting = this.detachChild( this.spSortingLayouts, this.sortBox, this.btnShowWindowSort );

				this.windowSorting.Show();
				this.sortBox.Focus();
			}
			else
			{
				this.onRestoreSortBox();

				this.windowSorting.Close();
			}
		}

		/// <summary>
		/// Set by the popup's tunnelling PreviewMouseDown and cleared by its bubbling MouseDown. It
		/// stays true only when a child handled the click, and it lets one deactivation pass
		/// without closing the popup.
		/// </summary>
		private Boolean doKeepWindowActive = false;

		private Boolean isColorSchemeRemoved = false;

		private Window windowSearching;

		private Window windowSorting;

		/// <summary>
		/// Keyed by the detached element; each detach overwrites that element's entry.
		/// </summary>
		private Dictionary<UIElement, Thickness> marginStore = new Dictionary<UIElement, Thickness>();

		private void onLoaded( Object sender, RoutedEventArgs e )
		{
			WPFDesignHelper.IsDesigning();

			// True only after onUnloaded has run, so the first load does not register the scheme a
			// second time.
			if ( this.isColorSchemeRemoved )
			{
				WpfColorSchemeRepository.AddSettings( controlId, this.gridRoot.Resources, null );
				this.isColorSchemeRemoved = false;
				this.SizeChanged += this.onSizeChanged;
			}
		}

		/// <summary>
		/// Setting IsChecked in code does not raise Click, so this does not call back into
		/// btnShowWindowSearch_Click.
		/// </summary>
		private void onRestoreSearchBox()
		{
			this.btnShowWindowSearch.IsChecked = false;
			this.attachChild( this.spSearch, this.spSearchLayouts, this.windowSearching );

			Thickness margin;
			// If no margin was ever saved, the current margin is kept.
			if ( this.marginStore.TryGetValue( this.spSearch, out margin ) )
			{
				this.spSearch.Margin = margin;
			}
		}

		private void onRestoreSortBox()
		{
			this.btnShowWindowSort.IsChecked = false;
			this.attachChild( this.sortBox, this.spSortingLayouts, this.windowSorting );

			Thickness margin;
			if ( this.marginStore.TryGetValue( this.sortBox, out margin ) )
			{
				this.sortBox.Margin = margin;
			}
		}

		private void onSizeChanged( Object sender, SizeChangedEventArgs e )
		{
			System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

			// A width of 700, for example, gives the compact form, and 760 or more gives the
			// normal form.
			if ( this.ActualWidth < 760 ) // compact
			{
				this.gridRoot.ColumnDefinitions[ 0 ].MinWidth = 0;
				// An Auto column takes only the width of its content once the search panel is
				// collapsed.
				this.gridRoot.ColumnDefinitions[ 0 ].Width = new GridLength( 0, GridUnitType.Auto );

				// A fixed width gives the search panel a definite size when detachChild later
				// takes the popup width from its RenderSize.
				this.spSearch.Width = 300;
				this.spSearch.UpdateLayout();

				this.spSearch.Visibility = System.Windows.Visibility.Collapsed;
				this.btnShowWindowSearch.Visibility = System.Windows.Visibility.Visible;

				this.tbCommonFilters.Visibility = System.Windows.Visibility.Collapsed;
				this.imgOpenFilterMenu.Visibility = System.Windows.Visibility.Visible;

				this.sortBox.Visibility = Visibility.Collapsed;
				this.btnShowWindowSort.Visibility = System.Windows.Visibility.Visible;

				this.tbTwoRowsView.Visibility = Visibility.Collapsed;

				this.lblAlerts.Visibility = System.Windows.Visibility.Collapsed;
				this.lblDetails.Visibility = System.Windows.Visibility.Collapsed;
			}
			else // normal
			{
				this.gridRoot.ColumnDefinitions[ 0 ].MinWidth = 100;
				// In the normal form the first column takes a 4* share of the space, with a
				// minimum of 100.
				this.gridRoot.ColumnDefinitions[ 0 ].Width = new GridLength( 4, GridUnitType.Star );

				this.btnShowWindowSearch.Visibility = System.Windows.Visibility.Collapsed;

				this.spSearch.Visibility = System.Windows.Visibility.Visible;
				// NaN means Auto, so the panel goes back to sizing to its content.
				this.spSearch.Width = Double.NaN;
				this.spSearch.UpdateLayout();

				this.imgOpenFilterMenu.Visibility = System.Windows.Visibility.Collapsed;
				this.tbCommonFilters.Visibility = System.Windows.Visibility.Visible;

				this.btnShowWindowSort.Visibility = Visibility.Collapsed;
				this.sortBox.Visibility = Visibility.Visible;

				this.tbTwoRowsView.Visibility = System.Windows.Visibility.Visible;

				this.lblAlerts.Visibility = System.Windows.Visibility.Visible;
				this.lblDetails.Visibility = System.Windows.Visibility.Visible;
			}
		}

		/// <summary>
		/// Reverses the work of the constructor and onLoaded, and marks the scheme as removed so
		/// the next load adds it again.
		/// </summary>
		private void onUnloaded( Object sender, RoutedEventArgs e )
		{
			WpfColorSchemeRepository.RemoveEntry( controlId );
			this.isColorSchemeRemoved = true;
			this.SizeChanged -= this.onSizeChanged;
		}

		private void onWindowDeactivated( Object sender, EventArgs e )
		{
			// When a click inside the popup was handled by a child and no element in the popup has
			// focus, this deactivation is ignored once and the flag is reset. Otherwise the popup
			// closes.
			if ( this.doKeepWindowActive && System.Windows.Input.FocusManager.GetFocusedElement( sender as DependencyObject ) == null )
			{
				this.doKeepWindowActive = false;
				return;
			}

			Window window = sender as Window;

			if ( window != null )
			{
				this.closeWindow( window );
			}
		}

		private void onWindowMouseDown( Object sender, MouseButtonEventArgs e )
		{
			this.doKeepWindowActive = false;
		}

		/// <summary>
		/// Escape anywhere in the popup closes it, and the element goes back to its panel.
		/// </summary>
		private void onWindowPreviewKeyDown( Object sender, System.Windows.Input.KeyEventArgs e )
		{
			if ( e.Key == Key.Escape )
			{
				Window window = sender as Window;

				if ( window != null )
				{
					this.closeWindow( window );
				}
			}
		}

		private void onWindowPreviewMouseDown( Object sender, MouseButtonEventArgs e )
		{
			this.doKeepWindowActive = true;
		}

		/// <summary>
		/// Escape in the search box sends keyboard focus back to the view model's project list, if
		/// there is one.
		/// </summary>
		private void searchBox_KeyUp( Object sender, KeyEventArgs e )
		{
			if ( e.Key == Key.Escape )
			{
				DashboardFunctionsViewModel viewModel = this.DataContext as DashboardFunctionsViewModel;

				if ( viewModel != null
				  && viewModel.ProjectListView != null )
				{
					viewModel.ProjectListView.Focus();
				}
			}
		}

		/// <summary>
		/// An element can have only one logical parent, so it must leave the popup's DockPanel
		/// before it is added back to panelTo. It returns Collapsed, and onSizeChanged sets its
		/// visibility again on the next resize.
		/// </summary>
		private void attachChild( UIElement child, Panel panelTo, Window windowFrom )
		{
			child.Visibility = System.Windows.Visibility.Collapsed;

			DockPanel dp = windowFrom.Content as DockPanel;

			if ( dp != null )
			{
				dp.Children.Remove( child );
			}

			panelTo.Children.Add( child );
		}

		/// <summary>
		/// Handlers are removed first, so events the closing window raises no longer reach this
		/// control.
		/// </summary>
		private void closeWindow( Window window )
		{
			window.Deactivated -= this.onWindowDeactivated;
			window.MouseDown -= this.onWindowMouseDown;
			window.PreviewKeyDown -= this.onWindowPreviewKeyDown;
			window.PreviewMouseDown -= this.onWindowPreviewMouseDown;

			window.Close();

			if ( window == this.windowSearching )
			{
				this.onRestoreSearchBox();
				return;
			}

			if ( window == this.windowSorting )
			{
				this.onRestoreSortBox();
			}
		}

		/// <summary>
		/// The element is hidden while it is moved, then wrapped in a centred DockPanel that
		/// becomes the content of a new popup window.
		/// </summary>
		private Window detachChild( Panel parent, UIElement element, ToggleButton button )
		{
			element.Visibility = System.Windows.Visibility.Hidden;
			parent.Children.Remove( element );

			DockPanel dp = new DockPanel();
			dp.Children.Add( element );
			dp.HorizontalAlignment = HorizontalAlignment.Center;
			dp.VerticalAlignment = VerticalAlignment.Center;

			Window detachedWindow = new Window();
			detachedWindow.AllowsTransparency = true;
			// The same resource brush fills both the background and the border.
			detachedWindow.Background = this.gridRoot.FindResource( "DetachedWindowBorderBrush" ) as Brush;
			detachedWindow.BorderBrush = this.gridRoot.FindResource( "DetachedWindowBorderBrush" ) as Brush;
			detachedWindow.BorderThickness = new Thickness( 2 );
			detachedWindow.Content = dp;
			detachedWindow.DataContext = this.DataContext;
			detachedWindow.Deactivated += this.onWindowDeactivated;
			detachedWindow.Padding = new Thickness( 3 );
			detachedWindow.MouseDown += this.onWindowMouseDown;
			detachedWindow.PreviewKeyDown += this.onWindowPreviewKeyDown;
			detachedWindow.PreviewMouseDown += this.onWindowPreviewMouseDown;
			detachedWindow.ShowInTaskbar = false;
			// The popup height is the control's height plus padding and border. For example, 40 +
			// 3 + 3 + 2 + 2 gives 50.
			detachedWindow.Height = this.ActualHeight
								  + detachedWindow.Padding.Bottom
								  + detachedWindow.Padding.Top
								  + detachedWindow.BorderThickness.Bottom
								  + detachedWindow.BorderThickness.Top;
			// The popup width is the element's rendered width plus padding and border. A panel 300
			// wide gives 310.
			detachedWindow.Width = element.RenderSize.Width
								 + detachedWindow.Padding.Left
								 + detachedWindow.Padding.Right
								 + detachedWindow.BorderThickness.Left
								 + detachedWindow.BorderThickness.Right;
			detachedWindow.WindowStyle = WindowStyle.None;

			Point buttonLocation = button.PointToScreen( new Point( 0, 0 ) );

			// The popup is left-aligned with the button when it fits inside the control's right
			// edge on screen, and right-aligned with the button otherwise. Example: button at X
			// 900 and 30 wide, popup 310, control edge at 1100. Since 1210 is not less than 1100,
			// Left is 900 + 30 − 310 = 620.
			if ( buttonLocation.X + detachedWindow.Width < this.PointToScreen( new Point( this.ActualWidth, 0 ) ).X )
			{
				detachedWindow.Left = buttonLocation.X;
			}
			else
			{
				detachedWindow.Left = buttonLocation.X
									+ button.ActualWidth
									- detachedWindow.Width;
			}

			detachedWindow.Top = buttonLocation.Y + button.ActualHeight;

			element.Visibility = System.Windows.Visibility.Visible;

			// Lets the modeless WPF window receive keyboard input when it runs under a Windows
			// Forms message loop.
			ElementHost.EnableModelessKeyboardInterop( detachedWindow );

			return detachedWindow;
		}

		private void openCommonFilters()
		{
			// The menu opens at the button's bottom-left corner: a RelativePoint placement offset
			// down by the button's height.
			this.btnCommonFilters.ContextMenu.PlacementTarget = this.btnCommonFilters;
			this.btnCommonFilters.ContextMenu.Placement = PlacementMode.RelativePoint;
			this.btnCommonFilters.ContextMenu.HorizontalOffset = 0;
			this.btnCommonFilters.ContextMenu.VerticalOffset = this.btnCommonFilters.ActualHeight;
			this.btnCommonFilters.ContextMenu.IsOpen = true;
		}


		#region Public dependency properties
		/// <summary>
		/// Identifies the <see cref="IsTProLayoutSelected"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty IsTProLayoutSelectedProperty
			= DependencyProperty.Register(
				  "IsTProLayoutSelected"
				, typeof( Boolean )
				, typeof( DashboardFunctionsControl )
				, new FrameworkPropertyMetadata( false, onIsTProLayoutChanged ) );

		/// <summary>
		/// Gets or sets the value of the <see cref="IsTProLayoutSelectedProperty"/> dependency property.
		/// </summary>
		public Boolean IsTProLayoutSelected
		{
			get
			{
				return (Boolean)this.GetValue( IsTProLayoutSelectedProperty );
			}
			set
			{
				this.SetValue( IsTProLayoutSelectedProperty, value );
			}
		}

		/// <summary>
		/// Shows the extra grid when the property becomes true and collapses it when it becomes
		/// false.
		/// </summary>
		private static void onIsTProLayoutChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			var control = d as DashboardFunctionsControl;
			if ( control == null )
			{
				return;
			}

			if ( (Boolean)e.NewValue )
			{
				control.gridTProEditionParts.Visibility = System.Windows.Visibility.Visible;
			}
			else
			{
				control.gridTProEditionParts.Visibility = System.Windows.Visibility.Collapsed;
			}
		}
		#endregion
	}
}
