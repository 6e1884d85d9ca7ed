/*
 * Lays out a navigation bar whose search panel, sort box and common-filters menu adapt to the
 * control's width: below 760 pixels the search panel and sort box are collapsed and toggle buttons
 * appear instead. Checking a toggle moves the element out of its layout panel into a borderless
 * pop-up window placed under the button; unchecking it, pressing Escape, or the window losing
 * activation moves it back. Margins are saved in marginStore before the move and restored after
 * it. The view model is taken from DataContext and announced through ViewModelChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using RentaZo.Controls;
using RentaZo.Controls.CommonControls;
using RentaZo.Utils.Gui;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common.FreeTextSearchControl;
using System.Windows.Forms.Integration;

namespace RentaZo.Project {

    /// <summary>
    /// the main UI navigation bar with management function shortcuts and search box
    /// </summary>
    [NonLocalized]
    public partial class DashboardNavbarView : UserControl {

        /// <summary>
        /// Key under which gridRoot's resources are registered with WpfColorSchemeRepository in the
        /// constructor and removed again in CleanUp, so both calls must use this same value.
        /// </summary>
        private static readonly string controlId = "Dashboard functions";

        /// <summary>
        /// Set by a preview mouse-down inside a pop-up and cleared by the bubbling mouse-down;
        /// while it is still set, the next deactivation with nothing focused in the window is
        /// ignored once instead of closing the window.
        /// </summary>
        private bool doKeepWindowActive = false;

        // stores margin values when detaching child elements for restoring later
        private Dictionary<UIElement, Thickness> marginStore = new Dictionary<UIElement, Thickness>();

        /// <summary>
        /// Null until DataContext receives a value, and also null when that value is not a
        /// DashboardNavbarViewModel.
        /// </summary>
        private DashboardNavbarViewModel viewModel;

        /// <summary>
        /// Kept so closeWindow can tell by reference which element to reattach when a pop-up
        /// closes.
        /// </summary>
        private Window windowSearching;
        private Window windowSorting;

        public delegate void SearchCancelledDelegate();
        public delegate void ViewModelChangedDelegate(DashboardNavbarViewModel oldViewModel, DashboardNavbarViewModel newModel);

        public event SearchCancelledDelegate SearchCancelled;

        public event ViewModelChangedDelegate ViewModelChanged;

        public DashboardNavbarView() {
            InitializeComponent();

            Loaded += onLoaded;
            SizeChanged += onSizeChanged;
            DataContextChanged += onDataContextChanged;

            WpfColorSchemeRepository.AddSettings(controlId, gridRoot.Resources, null);
        }

        /// <summary>
        /// public access to sub controllers
        /// </summary>
        public DashboardNavbarViewModel ViewModel {
            get { return viewModel; }
        }

        /// <summary>
        /// Left click and right mouse-down both open the same menu.
        /// </summary>
        private void btnCommonFilters_Click(object sender, RoutedEventArgs e) {
            openCommonFilters();
        }

        private void btnCommonFilters_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            openCommonFilters();
        }

        private void btnShowWindowSearch_Click(object sender, RoutedEventArgs e) {
            // A ToggleButton updates IsChecked before raising Click, so true here means the user
            // is opening the pop-up.
            if ((sender as ToggleButton).IsChecked.Value) {
                // Set locally so spSearch keeps the navbar's context wherever it is parented.
                spSearch.DataContext = DataContext;

                // Saved before zeroing so onRestoreSearchBox can put the bar's margin back after
                // reattaching.
                marginStore[spSearch] = spSearch.Margin;
                spSearch.Margin = new Thickness(0);

                windowSearching = detachChild(spSearchLayouts, spSearch, btnShowWindowSearch);

                windowSearching.Show();
                searchBox.Focus();
            } else {
                // Moves spSearch back into spSearchLayouts first, then closes the now empty
                // window.
                onRestoreSearchBox();
                windowSearching.Close();
            }
        }

        private void btnShowWindowSort_Click(object sender, RoutedEventArgs e) {
            // Same sequence as the search toggle, without the local DataContext copy.
            if ((sender as ToggleButton).IsChecked.Value) {
                marginStore[sortBox] = sortBox.Margin;
                sortBox.Margin = new Thickness(0);

                windowSorting = detachChild(spSortingLayouts, sortBox, btnShowWindowSort);

                windowSorting.Show();
                sortBox.Focus();
            } else {
                onRestoreSortBox();
                windowSorting.Close();
            }
        }

        private void onDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // A null context is ignored, so viewModel keeps its last value and ViewModelChanged is
            // not raised.
            if (e.NewValue == null) {
                return;
            }

            viewModel = e.NewValue as DashboardNavbarViewModel;
            if (viewModel != null) {
                // Gives the view model the same ContextMenu instance that openCommonFilters opens.
                viewModel.CommonFiltersContextMenu = btnCommonFilters.ContextMenu;
            }
            // Raised with null as the new model when the context is not a
            // DashboardNavbarViewModel.
            ViewModelChanged?.Invoke(e.OldValue as DashboardNavbarViewModel, viewModel);
        }

        private void onLoaded(object sender, RoutedEventArgs e) {
            WPFDesignHelper.IsDesigning();
        }

        private void onRestoreSearchBox() {
            // Setting IsChecked in code does not raise Click, so this only resyncs the toggle,
            // which matters when the window was closed by Escape or deactivation.
            btnShowWindowSearch.IsChecked = false;

            // attachChild leaves spSearch Collapsed; onSizeChanged makes it Visible again once the
            // width is 760 or more.
            attachChild(spSearch, spSearchLayouts, windowSearching);

            // restore ui configuration of response to layout changes
            if (marginStore.TryGetValue(spSearch, out Thickness marginRestore)) {
                spSearch.Margin = marginRestore;
            }
        }

        private void onRestoreSortBox() {
            btnShowWindowSort.IsChecked = false;

            attachChild(sortBox, spSortingLayouts, windowSorting);

            // restore ui configuration of response to layout changes
            if (marginStore.TryGetValue(sortBox, out Thickness marginRestore)) {
                sortBox.Margin = marginRestore;
            }
        }

        /// <summary>
        /// Switches between the wide layout (search panel, sort box and labels inline, column 0
        /// sized 4* with minimum 100) and the narrow layout below 760 pixels (those collapsed, the
        /// toggle buttons and filter image shown); it runs on every size change, so it also settles
        /// the visibility of an element just reattached.
        /// </summary>
        private void onSizeChanged(object sender, SizeChangedEventArgs e) {

            // detach some less needed control when width is to low
            if (ActualWidth < 760) {

                gridRoot.ColumnDefinitions[0].MinWidth = 0;
                gridRoot.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Auto);

                // Gives the panel a fixed 300-pixel width for narrow mode and forces layout before
                // it is collapsed.
                spSearch.Width = 300;
                spSearch.UpdateLayout();
                spSearch.Visibility = Visibility.Collapsed;

                btnShowWindowSearch.Visibility = Visibility.Visible;

                tbCommonFilters.Visibility = Visibility.Collapsed;
                imgOpenFilterMenu.Visibility = Visibility.Visible;

                sortBox.Visibility = Visibility.Collapsed;

                btnShowWindowSort.Visibility = Visibility.Visible;

                lblChangeLayout.Visibility = Visibility.Collapsed;
                lblAlerts.Visibility = Visibility.Collapsed;
                lblDetails.Visibility = Visibility.Collapsed;
            } else {
                gridRoot.ColumnDefinitions[0].MinWidth = 100;
                gridRoot.ColumnDefinitions[0].Width = new GridLength(4, GridUnitType.Star);

                btnShowWindowSearch.Visibility = Visibility.Collapsed;

                spSearch.Visibility = Visibility.Visible;
                // NaN restores automatic width so the panel sizes with the grid again.
                spSearch.Width = double.NaN;
                spSearch.UpdateLayout();

                imgOpenFilterMenu.Visibility = Visibility.Collapsed;
                tbCommonFilters.Visibility = Visibility.Visible;

                btnShowWindowSort.Visibility = Visibility.Collapsed;
                sortBox.Visibility = Visibility.Visible;

                lblChangeLayout.Visibility = Visibility.Visible;
                lblAlerts.Visibility = Visibility.Visible;
                lblDetails.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Undoes the constructor's color-scheme registration and the Loaded and SizeChanged
        /// subscriptions; call it when the view is discarded.
        /// </summary>
        public void CleanUp() {
            WpfColorSchemeRepository.RemoveEntry(controlId);

            Loaded -= onLoaded;
            SizeChanged -= onSizeChanged;
        }

        private void onWindowDeactivated(object sender, EventArgs e) {
			// Skips closing once when a click began inside the window (preview set the flag, no
			// bubbling mouse-down cleared it) and nothing in the window's focus scope holds focus;
			// the flag is reset so the following deactivation closes the window.
			if (doKeepWindowActive && FocusManager.GetFocusedElement(sender as DependencyObject) == null) {
				doKeepWindowActive = false;
				return;
			}

			Window window = sender as Window;
			if(window != null) {
            	closeWindow(window);
			}
        }

        private void onWindowMouseDown(object sender, MouseButtonEventArgs e) {
            doKeepWindowActive = false;
        }

        private void onWindowPreviewKeyDown(object sender, KeyEventArgs e) {
			// PreviewKeyDown tunnels before the focused child sees the key, so Escape anywhere in
			// the pop-up closes it and reattaches its element.
			if (e.Key == Key.Escape) {
				Window window = sender as Window;
				if(window != null) {
            		closeWindow(window);
				}
			}
        }

        private void onWindowPreviewMouseDown(object sender, MouseButtonEventArgs e) {
            doKeepWindowActive = true;
        }

        private void searchBox_KeyUp(object sender, KeyEventArgs e) {
			if (e.Key == Key.Escape) {
				// Listeners are optional; with none attached Escape does nothing here.
				SearchCancelled?.Invoke();
			}
        }

        // moves UIElement to another Canvas or super Panel
        private void attachChild(UIElement child, Panel panelTo, Window windowFrom) {
            // following steps are neccessary or control will stay visible in memory
            child.Visibility = Visibility.Collapsed;

            // The pop-up's content is the DockPanel built in detachChild, and the element must
            // leave it before panelTo can add it, since a WPF element can have only one logical
            // parent.
            DockPanel dckWindow = windowFrom.Content as DockPanel;
            if (dckWindow != null) {
                dckWindow.Children.Remove(child);
            }

            panelTo.Children.Add(child);
        }

        // clean up and close window
        private void closeWindow(Window window) {
            // Handlers are removed before Close so events raised while the window closes no longer
            // reach these handlers.
            window.Deactivated -= onWindowDeactivated;
            window.MouseDown -= onWindowMouseDown;
            window.PreviewKeyDown -= onWindowPreviewKeyDown;
            window.PreviewMouseDown -= onWindowPreviewMouseDown;

            window.Close();

            // Any window other than the two stored ones is only closed, with nothing reattached.
            if(window == windowSearching) {
                // reattach control and restore margin
                onRestoreSearchBox();
            } else if(window == windowSorting) {
                onRestoreSortBox();
            }
        }

        // moves UIElement into a new borderless window
        private Window detachChild(Panel parent, UIElement element, ToggleButton button) {
            // The element must currently be a child of parent; it stays Hidden during the move and
            // is made Visible once the window is set up.
            element.Visibility = Visibility.Hidden;
            parent.Children.Remove(element);

            DockPanel dckChild = new DockPanel();
            dckChild.Children.Add(element);
            dckChild.HorizontalAlignment = HorizontalAlignment.Center;
            dckChild.VerticalAlignment = VerticalAlignment.Center;

            Window window = new Window();
            // WPF requires WindowStyle None by the time a transparent window is shown, which is
            // set further down before the window is returned.
            window.AllowsTransparency = true;
            // Both brushes come from gridRoot's resources; FindResource throws if the key is
            // missing.
            window.Background = (Brush)gridRoot.FindResource( "DetachedWindowBorderBrush");
            window.BorderBrush = (Brush)gridRoot.FindResource( "DetachedWindowBorderBrush");
            window.BorderThickness = new Thickness(2);
            window.Content = dckChild;
            window.DataContext = DataContext;
            window.Deactivated += onWindowDeactivated;
            window.Padding = new Thickness(3);
            window.MouseDown += onWindowMouseDown;
            window.PreviewKeyDown += onWindowPreviewKeyDown;
            window.PreviewMouseDown += onWindowPreviewMouseDown;
            window.ShowInTaskbar = false;

            // subscrict to all content and margin/padding sizes
            window.Height = ActualHeight
                + window.Padding.Bottom + window.Padding.Top
                + window.BorderThickness.Bottom + window.BorderThickness.Top;

            // subscrict to all content and margin/padding sizes
            window.Width = element.RenderSize.Width
                + window.Padding.Left + window.Padding.Right
                + window.BorderThickness.Left + window.BorderThickness.Right;

            // The sizes above add padding 3 + 3 and border 2 + 2, so a navbar 40 pixels high and
            // an element 300 pixels wide give a 50 by 310 window.
            window.WindowStyle = WindowStyle.None;

            // turn menu according to button and screen position
            Point buttonTopLeft = button.PointToScreen(new Point(0, 0));
            // The window is not shown yet, so its set Width is compared against the view's right
            // edge in screen coordinates.
            if (buttonTopLeft.X + window.Width < PointToScreen(new Point(ActualWidth, 0)).X) {
                window.Left = buttonTopLeft.X;
            } else {
                // Example: button at screen X 500 and 30 wide, window 310 wide, view's right edge
                // at 700; 810 is not below 700, so Left = 500 + 30 - 310 = 220, aligning the
                // window's right edge with the button's.
                window.Left = buttonTopLeft.X + button.ActualWidth - window.Width;
            }
            // Top is always just below the button, whichever horizontal alignment was chosen.
            window.Top = buttonTopLeft.Y + button.ActualHeight;

            // turn back visibility on successfull showing
            element.Visibility = Visibility.Visible;

            // let the modeless window receive keyboard input
            ElementHost.EnableModelessKeyboardInterop(window);

            // Returned unshown; callers store it and call Show.
            return window;
        }

        private void openCommonFilters() {
            // RelativePoint with a vertical offset of the button's height puts the menu's top-left
            // at the button's bottom-left corner.
            btnCommonFilters.ContextMenu.PlacementTarget = btnCommonFilters;
            btnCommonFilters.ContextMenu.Placement = PlacementMode.RelativePoint;
            btnCommonFilters.ContextMenu.HorizontalOffset = 0;
            btnCommonFilters.ContextMenu.VerticalOffset = btnCommonFilters.ActualHeight;
            btnCommonFilters.ContextMenu.IsOpen = true;
        }
    }
}
