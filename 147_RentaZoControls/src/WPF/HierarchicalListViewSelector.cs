using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// Class which helps in drag and drop selection of items in a HierarchicalListView.
    /// </summary>
    public sealed class HierarchicalListViewSelector
    {
        #region Private Members

        #region AttachedProperty Controlling Declaration

        /// <summary>
        /// Gets a private dictionary of attached ListBox's and the associated RubberbandSelectors
        /// </summary>
        private static readonly Dictionary<HierarchicalListView, HierarchicalListViewSelector> attachedControls
            = new Dictionary<HierarchicalListView, HierarchicalListViewSelector>();

        #endregion

        /// <summary>
        /// Reference to the ListBox
        /// </summary>
        private readonly HierarchicalListView hierarchicalListView;

        /// <summary>
        /// Reference to the ScrollContentPresenter of the list view we are attached to
        /// </summary>
        private ScrollContentPresenter scrollContent;

        /// <summary>
        /// Represents the UI object that will hold the actual Rubberband
        /// </summary>
        private SelectionAdorner selectionRect;

        /// <summary>
        /// Controls dragging the selection rectangle and scrolling with the mouse
        /// </summary>
        private AutoScroller autoScroller;

        /// <summary>
        /// Selects objects in the ItemsControl that intersect with the dragging rectangle
        /// </summary>
        private ItemsControlSelector selector;

        /// <summary>
        /// Identifies if the mouse is currently captured so we can stop painting the rectangle
        /// </summary>
        private bool mouseCaptured;

        /// <summary>
        /// Tracks where we first started the rectangle selection
        /// </summary>
        private Point start;

        /// <summary>
        /// Tracks where we currently are within the rectangle selection
        /// </summary>
        private Point end;

        private HierarchicalListViewItemViewModelBase lastSelectionFirstItemDataContext;

        private bool itemRangeSelectionWasCalled = false;

        private ComboBox lastClickedComboBox;

        private Xceed.Wpf.Toolkit.DateTimePicker lastClickedDateTimePicker;

        private ToggleButton lastClickedToggleButton;
        #endregion

        #region Drag And Drop

        /// <summary>
        /// Attached flag, default false. When true, pressing on an already selected item raises
        /// OnDragStarted instead of starting a selection rectangle.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(HierarchicalListView))]
        public static bool GetIsDrangAndDropEnabled(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(IsDrangAndDropEnabledProperty);
        }

        public static void SetIsDrangAndDropEnabled(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(IsDrangAndDropEnabledProperty, value);
        }

        public static readonly DependencyProperty IsDrangAndDropEnabledProperty =
                DependencyProperty.RegisterAttached(
                    "IsDrangAndDropEnabled",
                    typeof(bool),
                    typeof(HierarchicalListViewSelector),
                    new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Matches the signature of the preview mouse-down handler, so the original sender and
        /// event args can be passed on unchanged.
        /// </summary>
        public delegate void DragStartedDelegate(object sender, MouseButtonEventArgs e);

        /// <summary>
        /// Raised when the user presses the mouse on an already selected item and drag and drop is enabled
        /// </summary>
        public static event DragStartedDelegate OnDragStarted;

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handle watching for changes in the IsEnabled dependency property so we can hook
        /// or unhook our events
        /// </summary>
        /// <param name="d">The object that had the dependency property.</param>
        /// <param name="e">Information about the dependency property that changed.</param>
        private static void IsEnabledChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only HierarchicalListView targets are acted on. Setting the property on any other
            // element has no effect.
            var hierarchicalListView = d as HierarchicalListView;
            if (hierarchicalListView != null)
            {
                if ((bool)e.NewValue)
                {
                    // Rectangle selection picks many items, which Single mode would not allow.
                    // Multiple mode is left as it is.
                    if (hierarchicalListView.SelectionMode == SelectionMode.Single)
                    {
                        hierarchicalListView.SelectionMode = SelectionMode.Extended;
                    }
                    // Dictionary.Add throws if the view already has a selector. The callback runs
                    // only when the value actually changes, so true is always followed by a
                    // removal before the next add. The dictionary keeps the view alive until the
                    // flag is set back to false.
                    attachedControls.Add(hierarchicalListView, new HierarchicalListViewSelector(hierarchicalListView));
                }
                else
                {
                    HierarchicalListViewSelector hierarchicalListViewSelector;
                    if (attachedControls.TryGetValue(hierarchicalListView, out hierarchicalListViewSelector))
                    {
                        // Removed before unregistering, so the view is no longer listed even if
                        // UnRegister throws.
                        attachedControls.Remove(hierarchicalListView);
                        hierarchicalListViewSelector.UnRegister();
                    }
                }
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Finds the child of the reference object
        /// </summary>
        /// <typeparam name="T">Type of Item to find</typeparam>
        /// <param name="reference">Parent object</param>
        /// <returns>The Child if not found null</returns>
        private static T FindChild<T>(DependencyObject reference) where T : class
        {
            // Breadth-first search, so the match nearest to the reference wins. The reference
            // itself is tested first.
            var queue = new Queue<DependencyObject>();
            queue.Enqueue(reference);
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                if (current is T)
                {
                    return current as T;
                }

                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(current); i++)
                {
                    queue.Enqueue(VisualTreeHelper.GetChild(current, i));
                }
            }

            return null;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchicalListViewSelector"/> class.
        /// </summary>
        /// <param name="hierarchicalListView">The hierarchicalListView having its items dragged and selected</param>
        private HierarchicalListViewSelector(HierarchicalListView hierarchicalListView)
        {
            this.hierarchicalListView = hierarchicalListView;

            // Template parts such as the ScrollContentPresenter exist only after loading. Until
            // then, registration waits for Loaded.
            if (this.hierarchicalListView.IsLoaded)
            {
                Register();
            }
            else
            {
                this.hierarchicalListView.Loaded += this.OnHierarchicalListViewLoaded;
            }
        }
        #endregion

        #region IsDragging Property

        /// <summary>
        /// Add method to make XAML Binding possible
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        /// <summary>
        /// Add method to make XAML Binding possible
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        /// <summary>
        /// The individual marker for applying our rubberband selection;  just add Enabled="True"
        /// to the ListBox
        /// </summary>
        /// <remarks>
        /// Default value is false.
        /// </remarks>
        public static readonly DependencyProperty EnabledProperty =
                DependencyProperty.RegisterAttached(
                    "Enabled",
                    typeof(bool),
                    typeof(HierarchicalListViewSelector),
                    new UIPropertyMetadata(false, IsEnabledChangedCallback));
        #endregion

        #region Methods
        /// <summary>
        /// Register for the events we need to do our drag and selection rectangle painting
        /// </summary>
        private bool Register()
        {
            // Returns false when no presenter is found, so nothing is hooked.
            // OnHierarchicalListViewLoaded then keeps listening and tries again on the next
            // Loaded.
            scrollContent = getScrollContent();

            if (scrollContent != null)
            {
                // Create Automatic Scrolling Support
                autoScroller = new AutoScroller(hierarchicalListView);
                autoScroller.OffsetChanged += new EventHandler<OffsetChangedEventArgs>(OnOffsetChanged);

                // Create Rubberband Selection Support
                selectionRect = new SelectionAdorner(scrollContent);
                // The rectangle is drawn in the presenter's adorner layer, so it shares the
                // presenter's coordinates and is clipped to the content area.
                scrollContent.AdornerLayer.Add(selectionRect);

                // Create Helper to Select Items on the Control
                selector = new ItemsControlSelector(this.hierarchicalListView);

                // Watch for the events we need to manage our drag and selection painting
                this.hierarchicalListView.PreviewMouseLeftButtonDown += this.OnPreviewMouseButtonDown;
                // Left and right buttons share the same handlers, so a right-press can also start
                // or keep a selection before a context menu opens.
                this.hierarchicalListView.PreviewMouseRightButtonDown += this.OnPreviewMouseButtonDown;

                this.hierarchicalListView.MouseLeftButtonUp += this.OnMouseButtonUp;
                this.hierarchicalListView.MouseRightButtonUp += this.OnMouseButtonUp;

                this.hierarchicalListView.MouseMove += this.OnMouseMove;

                this.hierarchicalListView.PreviewKeyDown += this.OnPreviewKeyDown;
            }

            return this.scrollContent != null;
        }

        /// <summary>
        /// Find the ScrollContentPresenter.
        /// If type hierarchicalListView doesn't contain a scrollContentPresenter directly
        /// it searches and applies template recursive to obtain the scrollContentPresenter of the scrollViewer within the HierarchicalListViewSelector
        /// </summary>
        /// <returns></returns>
        private ScrollContentPresenter getScrollContent()
        {
            ScrollContentPresenter scrollContent = FindChild<ScrollContentPresenter>(this.hierarchicalListView);

            if (this.scrollContent == null)
            {
                // Forces the template to be applied so its visual children exist before searching
                // again.
                this.hierarchicalListView.ApplyTemplate();

                ScrollViewer scrollViewer = FindChild<ScrollViewer>(this.hierarchicalListView);

                if (scrollViewer == null)
                {
                    return null;
                }

                scrollViewer.ApplyTemplate();

                scrollContent = FindChild<ScrollContentPresenter>(scrollViewer);
            }

            return scrollContent;
        }

        /// <summary>
        /// Unregister from the mouse events of the hierarchicalListView and AutoScroller
        /// </summary>
        private void UnRegister()
        {
            // Hides the rectangle and stops the timer before the handlers are removed, so no drag
            // is left half-drawn.
            this.StopSelection();

            this.hierarchicalListView.PreviewMouseLeftButtonDown -= this.OnPreviewMouseButtonDown;
            this.hierarchicalListView.PreviewMouseRightButtonDown -= this.OnPreviewMouseButtonDown;

            this.hierarchicalListView.MouseLeftButtonUp -= this.OnMouseButtonUp;
            this.hierarchicalListView.MouseRightButtonUp -= this.OnMouseButtonUp;

            this.hierarchicalListView.MouseMove -= this.OnMouseMove;

            this.hierarchicalListView.PreviewKeyDown -= this.OnPreviewKeyDown;

            // Also unhooked here in case the view never loaded and registration never ran.
            this.hierarchicalListView.Loaded -= this.OnHierarchicalListViewLoaded;

            if (this.autoScroller != null)
            {
                this.scrollContent.AdornerLayer.Remove(this.selectionRect);
                this.autoScroller.UnRegister();
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.A && (Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                // Ctrl+A is always marked handled, so the default select-all never runs, even when
                // focus is elsewhere.
                e.Handled = true;

                var clickedItemContainer = this.hierarchicalListView.ItemContainerGenerator.ContainerFromItem(this.hierarchicalListView.SelectedItem) as HierarchicalListViewItem;
                if (clickedItemContainer != null && clickedItemContainer.IsFocused ||
                    this.hierarchicalListView.IsKeyboardFocusWithin)
                {
                    // Selects the containers first, then the view model. Change notifications are
                    // suspended so the view-model update does not feed back into the control.
                    this.hierarchicalListView.SelectAll();
                    var hierarchicalListViewViewModel = this.hierarchicalListView.DataContext as HierarchicalListViewViewModel;

                    if (hierarchicalListViewViewModel != null)
                    {
                        this.hierarchicalListView.SuspendSelectionChangedNotification = true;
                        hierarchicalListViewViewModel.SelectAllItems();
                        this.hierarchicalListView.SuspendSelectionChangedNotification = false;
                    }
                }
            }
        }

        /// <summary>
        /// Register for the events we need to do our drag and selection rectangle painting
        /// </summary>
        private void OnHierarchicalListViewLoaded(object sender, EventArgs e)
        {
            if (this.Register())
            {
                // Unhooked only after a successful registration. A Loaded event with no presenter
                // leaves the handler in place for a later retry.
                this.hierarchicalListView.Loaded -= this.OnHierarchicalListViewLoaded;
            }
        }

        /// <summary>
        /// Move the source rectangle along with the items.  This is required for automatic scrolling.
        /// </summary>
        private void OnOffsetChanged(object sender, OffsetChangedEventArgs e)
        {
            // Shifts the previous area by the scrolled amount so it keeps covering the same items,
            // then redraws against the moved content.
            this.selector.Scroll(e.HorizontalChange, e.VerticalChange);
            this.UpdateSelection();
        }

        private void OnMouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.mouseCaptured)
            {
                this.mouseCaptured = false;
                // Capture is taken on the presenter in TryCaptureMouse, so it is released there.
                this.scrollContent.ReleaseMouseCapture();

                this.StopSelection();
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (this.mouseCaptured)
            {
                this.end = e.GetPosition(this.scrollContent);

                // The autoscroller receives the unclamped position, because it scrolls only while
                // the pointer is outside the content.
                this.autoScroller.Update(this.end);

                // Adjust the selection rectangle if we are out of bounds
                this.end.Y = Math.Max(-1, this.end.Y);
                // Clamped to one pixel beyond each edge, so the rectangle's border falls just
                // outside the visible area instead of stretching far past it. Example: with a
                // height of 300, Y=450 becomes 301.
                this.end.X = Math.Max(-1, this.end.X);
                this.end.Y = Math.Min(this.scrollContent.ActualHeight + 1, this.end.Y);
                this.end.X = Math.Min(this.scrollContent.ActualWidth + 1, this.end.X);

                // Update the Selection
                this.UpdateSelection();
            }
        }

        bool tryGetClickedItemContainer(MouseButtonEventArgs e, out HierarchicalListViewItem clickedItemContainer)
        {
            clickedItemContainer = null;

            // walk up the visual tree until we find a list view item.  Either that, or we found nothing, in which case get out.
            var depObjClicked = (DependencyObject)e.OriginalSource;
            while (depObjClicked != null && !(depObjClicked is HierarchicalListViewItem))
            {
                // A Run is a content element, not a Visual. Its logical parent is taken first, and
                // the visual walk continues from there.
                if (depObjClicked is Run) // Run is not Visual
                    depObjClicked = System.Windows.LogicalTreeHelper.GetParent(depObjClicked);
                // A non-Visual parent ends the walk with null, meaning no item was clicked.
                depObjClicked = (depObjClicked is Visual ? VisualTreeHelper.GetParent(depObjClicked) : null);
            }

            clickedItemContainer = (depObjClicked as HierarchicalListViewItem);

            return clickedItemContainer != null;
        }

        /// <summary>
        /// checks conditions where click is supposed not to be handled by the selector, and thus be hanldes by normal
        /// event routing.
        /// </summary>
        /// <param name="e">event arguments of the mousebutton</param>
        /// <param name="lastClickedComboBox">last clicked combo box</param>
        /// <param name="lastClickedDateTimePicker">last clicked date picker</param>
        /// <param name="lastClickedToggleButton">last clicked toggle button</param>
        /// <returns></returns>
        public bool dontHandleClick(MouseButtonEventArgs e, ComboBox lastClickedComboBox, Xceed.Wpf.Toolkit.DateTimePicker lastClickedDateTimePicker, ToggleButton lastClickedToggleButton)
        {
            // double click should be normal
            if (e.ClickCount > 1)
            {
                // Double clicks go to normal routing, so item activation still works.
                return true;
            }

            // if dropdown was open at last click, let normal event routing handle the spent click
            if (lastClickedComboBox != null && lastClickedComboBox.IsDropDownOpen)
            {
                // The combo box, picker and toggle button are the ones recorded by the previous
                // hit test in selectHitHierarchicalListViewItem, not by this click.
                return true;
            }

            if (lastClickedDateTimePicker != null && lastClickedDateTimePicker.IsOpen)
            {
                return true;
            }

            // a checked toggle button (other than the tree node expander) handles the click itself
            if (lastClickedToggleButton != null && lastClickedToggleButton.Name != "TreeNodeExpander")
            {
                // A null (indeterminate) IsChecked counts as unchecked here.
                if (lastClickedToggleButton.IsChecked.HasValue && lastClickedToggleButton.IsChecked.Value)
                {
                    return true;
                }
            }

            // gather hierarchical view, determine whether user clicked on an item belonging to a view
            HierarchicalListViewItem clickedItemContainer = null;
            bool wasClickTargetInHierarchicalListView = false;

            wasClickTargetInHierarchicalListView = this.tryGetClickedItemContainer(e, out clickedItemContainer);

            // if we clicked on an item and the item is selected, and we are toggling selection or right-clicking: allow everything to handle the click.
            if (wasClickTargetInHierarchicalListView && clickedItemContainer.IsSelected)
            {
                // Allow the right click to be handled in this situation (keeps the item from being deselected and opens a context menu)
                if (e.ChangedButton == System.Windows.Input.MouseButton.Right
                    // Allow us to make changes to multiple selections using the ctrl key
                    || (Keyboard.Modifiers & ModifierKeys.Control) != 0)
                {
                    // Returning true leaves the click to the list view itself, so a right-click
                    // keeps the multi-selection for its context menu and Ctrl toggles the item.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Handles the MouseButtonDown event of the ListView control.
        /// </summary>
        /// <param name="sender">Screen object that fired the event</param>
        /// <param name="e">Arguments associated with the event</param>
        private void OnPreviewMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Leave it up to the normal event routing
            if (dontHandleClick(e, lastClickedComboBox, lastClickedDateTimePicker, lastClickedToggleButton))
            {
                return;
            }

            // Set the Focus
            this.hierarchicalListView.Focus();

            // Check for Dragging
            HierarchicalListViewItem clickedItemContainer = null;

            if (tryGetClickedItemContainer(e, out clickedItemContainer)
                && clickedItemContainer.IsSelected
                && GetIsDrangAndDropEnabled(hierarchicalListView))
            {
                // A press on a selected item starts a drag instead of a new rectangle, so the
                // current selection is kept for the drag-and-drop.
                var dragStarted = OnDragStarted;
                if (dragStarted != null)
                {
                    dragStarted(hierarchicalListView, e);
                }
                return;
            }

            // Make sure the rectangle painting won't overlap the scrollbars; 
            // presumably there is a better way to do this, but I couldn't find any property on 
            // scrollbars to test for this
            Point pt = e.GetPosition(this.scrollContent);

            // Presses outside the presenter's bounds, such as on scrollbars, never start a
            // rectangle.
            if (pt.X >= 0 && pt.X < this.scrollContent.ActualWidth
                && pt.Y >= 0 && pt.Y < this.scrollContent.ActualHeight)
            {

                // If we can't select, just return
                this.mouseCaptured = this.TryCaptureMouse(e);

                if (this.mouseCaptured == true)
                {
                    // Initial Selection Rectangle Point
                    this.StartSelection(pt);
                }

            }
        }

        /// <summary>
        /// Attempts to capture the mouse.
        /// </summary>
        /// <param name="e">Mouse button event args</param>
        /// <returns>
        /// true if mouse was captured; otherwise false
        /// </returns>
        private bool TryCaptureMouse(MouseButtonEventArgs e)
        {
            // Initial placement
            Point pt = e.GetPosition(this.scrollContent);

            // Test for the element under the mouse
            UIElement element = this.scrollContent.InputHitTest(pt) as UIElement;

            if (element != null)
            {
                // Check to see if this element hit has a hierarchicalListViewItem as an ancestor.  If so, bail
                if (this.selectHitHierarchicalListViewItem(e, this.hierarchicalListView))
                {
                    // Returns false only when the hit contains both an item and a combo box, date
                    // picker or toggle button. That click is left to the control.
                    return false;
                }

                // We are in the ScrollViewer but not on an item
                // We replay the event, so we can dismask the drag selecting being triggert and ensure single selection
                MouseButtonEventArgs args = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left, e.StylusDevice);
                // The replay is always a left-button MouseDown on the element under the pointer,
                // even for a right press, so the list view runs its own click handling first.
                args.RoutedEvent = Mouse.MouseDownEvent;
                args.Source = e.Source;
                element.RaiseEvent(args);

                // ensure single selection happened by checking if we have got an item selected
                // We must do this, or items won't get unselected
                if (Mouse.Captured != this.hierarchicalListView)
                {
                    // A rectangle starts only if the replayed press left the list view holding the
                    // mouse capture.
                    return false;
                }
            }

            // Now capture the mouse and start the drag
            return this.scrollContent.CaptureMouse();
        }

        /// <summary>
        /// Stops the rubberband selection process
        /// </summary>
        private void StopSelection()
        {
            // Hide the selection rectangle and stop the autoScroll (the 2 visual things)
            if (this.selectionRect == null || this.autoScroller == null)
            {
                return;
            }

            this.selectionRect.IsEnabled = false;
            this.autoScroller.IsEnabled = false;
        }

        /// <summary>
        /// This method initializes the rubberband starting position and prepares us for doing the actual selection
        /// process
        /// </summary>
        /// <param name="location">Location where the mouse was clicked</param>
        private void StartSelection(Point location)
        {
            // Cleared at each new drag, so a Shift range selection is sent at most once per drag.
            itemRangeSelectionWasCalled = false;
            this.start = location;
            this.end = location;

            if ((Keyboard.Modifiers & ModifierKeys.Control) == 0 && (Keyboard.Modifiers & ModifierKeys.Shift) == 0)
            {
                // Without Ctrl or Shift the new rectangle replaces the selection. With either key
                // the existing selection is kept and added to.
                this.hierarchicalListView.ClearSelectedItems();
            }

            // Clears the previous area, so items from an earlier drag are not deselected by this
            // one.
            this.selector.Reset();

            this.UpdateSelection(true /* newSelectionStarted */);

            this.selectionRect.IsEnabled = true;
            this.autoScroller.IsEnabled = true;
        }

        /// <summary>
        /// Make it so, apply the current rectangle and select all the items we highlight
        /// </summary>
        private void UpdateSelection(bool newSelectionStarted = false)
        {
            // Adjust the rectangle selection
            Point offset = this.autoScroller.TranslatePoint(start);

            // The start point is moved by the amount scrolled since the drag began. Example: start
            // Y=100 with 30 px scrolled down gives 70, so the anchor stays on the same item.
            double x = Math.Min(offset.X, end.X);
            double y = Math.Min(offset.Y, end.Y);
            double w = Math.Abs(end.X - offset.X);
            double h = Math.Abs(end.Y - offset.Y);

            Rect rect = new Rect(x, y, w, h);
            this.selectionRect.SelectionArea = rect;

            // Converted into list view coordinates because ItemsControlSelector measures item
            // bounds relative to the list view.
            Point translatedContent = this.scrollContent.TranslatePoint(rect.TopLeft, this.hierarchicalListView);
            Point translatedContentBottomRight = this.scrollContent.TranslatePoint(rect.BottomRight, this.hierarchicalListView);

            // Sweeping upwards visits the items in reverse, so the returned container is always
            // the intersecting item nearest the moving edge.
            HierarchicalListViewItem lastSelectedItemContainer = this.selector.UpdateSelection(new Rect(translatedContent, translatedContentBottomRight), this.start.Y > this.end.Y) as HierarchicalListViewItem;

            // remember the direction the rectangle is sweeping out in for the context-menu-ing
            // also remember the first item in a still rectangle selection
            if (((Keyboard.Modifiers & ModifierKeys.Shift) == 0) && (newSelectionStarted == true) && lastSelectedItemContainer != null)
            {
                // The anchor is set only on the first update of a drag without Shift. A later
                // Shift drag extends from this anchor.
                this.lastSelectionFirstItemDataContext = lastSelectedItemContainer.DataContext as HierarchicalListViewItemViewModelBase;
            }

            HierarchicalListViewItemViewModelBase lastSelectedItem = null;

            if (lastSelectedItemContainer != null)
            {
                lastSelectedItem = lastSelectedItemContainer.DataContext as HierarchicalListViewItemViewModelBase;
            }

            if (lastSelectedItem != null)
            {
                // when we are using rectangle selection
                // throw a frame selection like selection to the root view model
                if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0 && this.lastSelectionFirstItemDataContext != null)
                {
                    if (!this.itemRangeSelectionWasCalled)
                    {
                        // CurrentItem is still the previous current item here, because
                        // UpdateCurrentItem runs after this call.
                        this.hierarchicalListView.SelectItemRange(this.lastSelectionFirstItemDataContext, this.hierarchicalListView.CurrentItem);
                        this.itemRangeSelectionWasCalled = true;
                    }
                }
                this.hierarchicalListView.UpdateCurrentItem(lastSelectedItem);
            }
        }

        private bool selectHitHierarchicalListViewItem(MouseEventArgs e, HierarchicalListView hierarchicalListView)
        {
            List<DependencyObject> hitResultsList = new List<DependencyObject>();
            var itemToBeSelected = new HierarchicalListViewItem();
            var isInteractivControlClicked = false;
            var isHierarchicalListViewItemClicked = false;

            // Retrieve the coordinate of the mouse position.
            Point pt = e.GetPosition(hierarchicalListView);

            // pt - pt2 is the vector (-1, -1), so the rectangle spans from (pt.X-1, pt.Y-1) to pt.
            Point pt2 = new Point(pt.X + 1, pt.Y + 1);

            // Create rect around the point (minimalistic size 1x1)
            Rect rect = new Rect(pt, pt - pt2);

            // Set up a callback to receive the hit test result enumeration.
            RectangleGeometry rectangleGeometry = new RectangleGeometry(rect);

            // Results are ignored. Every visual is collected in the filter callback instead, so
            // non-hit-testable containers are recorded too.
            HitTestResultCallback hitTestResultCallback = new HitTestResultCallback(result =>
            {
                return HitTestResultBehavior.Continue;
            });

            HitTestFilterCallback hitTestFilterCallback = new HitTestFilterCallback(element =>
            {
                hitResultsList.Add(element);
                return HitTestFilterBehavior.Continue;
            });

            VisualTreeHelper.HitTest(hierarchicalListView, hitTestFilterCallback,
                hitTestResultCallback, new GeometryHitTestParameters(rectangleGeometry));


            foreach (var item in hitResultsList)
            {
                if (item is ComboBox)
                {
                    // Recorded so the next press can tell whether this control's popup is open or
                    // it is checked, and let that click through.
                    this.lastClickedComboBox = item as ComboBox;
                    isInteractivControlClicked = true;
                }

                if (item is Xceed.Wpf.Toolkit.DateTimePicker)
                {
                    this.lastClickedDateTimePicker = item as Xceed.Wpf.Toolkit.DateTimePicker;
                    isInteractivControlClicked = true;
                }

                if (item is ToggleButton)
                {
                    this.lastClickedToggleButton = item as ToggleButton;
                    isInteractivControlClicked = true;
                }

                if (item is HierarchicalListViewItem)
                {
                    itemToBeSelected = item as HierarchicalListViewItem;

                    if (itemToBeSelected.DataContext is HierarchicalListViewItemViewModelBase)
                    {
                        // Only allow single selevtion if ctrl key is not pressed
                        if ((Keyboard.Modifiers & ModifierKeys.Control) == 0)
                        {
                            // Without Ctrl, all other items are deselected, keeping only the
                            // clicked one.
                            hierarchicalListView.ClearSelectedItems((HierarchicalListViewItemViewModelBase)itemToBeSelected.DataContext);
                        }
                        hierarchicalListView.UpdateCurrentItem((HierarchicalListViewItemViewModelBase)itemToBeSelected.DataContext);
                        isHierarchicalListViewItemClicked = true;
                    }
                }
            }

            // Non-short-circuit AND of both flags: true only when both an item and an interactive
            // control were hit.
            return isHierarchicalListViewItemClicked & isInteractivControlClicked;
        }
        #endregion

        #region Nested Types

        /// <summary>
        /// Scrolls the items control while the mouse is outside of its content during a selection
        /// </summary>
        private sealed class AutoScroller
        {
            private readonly ItemsControl itemsControl;

            private readonly ScrollViewer scrollViewer;

            private readonly ScrollContentPresenter scrollContent;

            private bool isEnabled;

            private Point offset;

            private Point mouse;

            private readonly DispatcherTimer autoScroll = new DispatcherTimer();

            public AutoScroller(ItemsControl itemsControl)
            {
                if (itemsControl == null)
                {
                    throw new ArgumentNullException("itemsControl");
                }

                this.itemsControl = itemsControl;
                // Throws if the view has no ScrollViewer. The constructor is only called after
                // Register has found the presenter.
                this.scrollViewer = FindChild<ScrollViewer>(itemsControl);
                this.scrollViewer.ScrollChanged += this.OnScrollChanged;
                this.scrollContent = FindChild<ScrollContentPresenter>(this.scrollViewer);

                this.autoScroll.Tick += (sender, e) => this.PreformScroll();
                // Repeat speed follows the keyboard repeat rate.
                this.autoScroll.Interval = TimeSpan.FromMilliseconds(GetRepeatRate());
            }

            public event EventHandler<OffsetChangedEventArgs> OffsetChanged;

            public bool IsEnabled
            {
                get
                {
                    return this.isEnabled;
                }
                set
                {
                    if (this.isEnabled != value)
                    {
                        this.isEnabled = value;

                        // Reset the auto scrolling state
                        this.autoScroll.IsEnabled = false;
                        // The offset is zeroed on each enable or disable, so every drag measures
                        // scrolling from its own start.
                        this.offset = new Point();
                    }
                }
            }

            /// <summary>
            /// Translates a point by the amount scrolled since the selection started
            /// </summary>
            public Point TranslatePoint(Point point)
            {
                return new Point(point.X - this.offset.X, point.Y - this.offset.Y);
            }

            public void UnRegister()
            {
                this.scrollViewer.ScrollChanged -= this.OnScrollChanged;
            }

            public void Update(Point mouse)
            {
                this.mouse = mouse;

                if (!this.autoScroll.IsEnabled)
                {
                    // Scrolls once at once. While the timer runs, ticks continue scrolling on
                    // their own.
                    this.PreformScroll();
                }
            }

            /// <summary>
            /// Maps the keyboard repeat speed (0..31) to a delay between 400 and 33 milliseconds
            /// </summary>
            private static int GetRepeatRate()
            {
                // Example: KeyboardSpeed 0 gives 400 ms, 31 gives 400 - 367 = 33 ms, and 15 gives
                // 400 - 177 = 223 ms.
                return 400 - (int)(SystemParameters.KeyboardSpeed * ((400d - 33d) / 31d));
            }

            private double CalculateOffset(int startIndex, int endIndex)
            {
                // Assumes every item is FixedHeight tall. Example: moving from index 3 to 5 gives
                // 2 × FixedHeight pixels.
                return (endIndex - startIndex) * HierarchicalListViewItem.FixedHeight;
            }

            private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
            {
                // Scrolling outside a drag is ignored, so the offset only covers the current
                // selection.
                if (this.IsEnabled)
                {
                    double horizontal = e.HorizontalChange;
                    double vertical = e.VerticalChange;

                    // With item based scrolling the offsets are item indexes, convert them to pixels
                    if (this.scrollViewer.CanContentScroll)
                    {
                        if (e.VerticalChange < 0)
                        {
                            // Offsets are truncated to whole indexes. Example: offset 2 after a
                            // change of -3 gives start 2, end 5, so vertical is -3 × FixedHeight.
                            int startIndex = (int)e.VerticalOffset;
                            int endIndex = (int)(e.VerticalOffset - e.VerticalChange);
                            vertical = -this.CalculateOffset(startIndex, endIndex);
                        }
                        else
                        {
                            int startIndex = (int)(e.VerticalOffset - e.VerticalChange);
                            int endIndex = (int)e.VerticalOffset;
                            vertical = this.CalculateOffset(startIndex, endIndex);
                        }
                    }

                    this.offset.X += horizontal;
                    this.offset.Y += vertical;

                    // Copied to a local so the null check and the call use the same delegate.
                    var handler = this.OffsetChanged;
                    if (handler != null)
                    {
                        handler(this, new OffsetChangedEventArgs(horizontal, vertical));
                    }
                }
            }

            private void PreformScroll()
            {
                bool scrolled = false;

                if (this.mouse.X > this.scrollContent.ActualWidth)
                {
                    this.scrollViewer.LineRight();
                    scrolled = true;
                }
                else if (this.mouse.X < 0)
                {
                    this.scrollViewer.LineLeft();
                    scrolled = true;
                }

                if (this.mouse.Y > this.scrollContent.ActualHeight)
                {
                    this.scrollViewer.LineDown();
                    scrolled = true;
                }
                else if (this.mouse.Y < 0)
                {
                    this.scrollViewer.LineUp();
                    scrolled = true;
                }

                // Keep scrolling while the mouse stays outside of the content
                this.autoScroll.IsEnabled = scrolled;
            }
        }

        /// <summary>
        /// Selects the item containers which intersect with the selection area
        /// </summary>
        private sealed class ItemsControlSelector
        {
            private readonly ItemsControl itemsControl;

            private Rect previousArea;

            public ItemsControlSelector(ItemsControl itemsControl)
            {
                if (itemsControl == null)
                {
                    throw new ArgumentNullException("itemsControl");
                }

                this.itemsControl = itemsControl;
            }

            public void Reset()
            {
                // Reset to a zero-sized rectangle at the origin.
                this.previousArea = new Rect();
            }

            public void Scroll(double x, double y)
            {
                // Negated because scrolling forward moves content towards negative coordinates.
                this.previousArea.Offset(-x, -y);
            }

            /// <summary>
            /// Selects the items inside the area and unselects the ones which left it
            /// </summary>
            /// <returns>The last item container that was selected</returns>
            public FrameworkElement UpdateSelection(Rect area, bool isSelectionDirectionBottomUp)
            {
                FrameworkElement lastSelectedItemControl = null;

                if (isSelectionDirectionBottomUp)
                {
                    for (int i = this.itemsControl.Items.Count - 1; i >= 0; i--)
                    {
                        this.selectOrUnselectItem(area, i, ref lastSelectedItemControl);
                    }
                }
                else
                {
                    for (int i = 0; i < this.itemsControl.Items.Count; i++)
                    {
                        this.selectOrUnselectItem(area, i, ref lastSelectedItemControl);
                    }
                }

                this.previousArea = area;
                return lastSelectedItemControl;
            }

            private void selectOrUnselectItem(Rect area, int containerIndex, ref FrameworkElement lastSelectedItemControl)
            {
                // Items with no generated container, such as virtualized ones, return null and are
                // skipped. Only top-level Items are scanned.
                var item = this.itemsControl.ItemContainerGenerator.ContainerFromIndex(containerIndex) as FrameworkElement;
                if (item != null)
                {
                    Point topLeft = item.TranslatePoint(new Point(0, 0), this.itemsControl);
                    Rect itemBounds = new Rect(topLeft.X, topLeft.Y, item.ActualWidth, item.ActualHeight);

                    if (itemBounds.IntersectsWith(area))
                    {
                        Selector.SetIsSelected(item, true);
                        lastSelectedItemControl = item;
                    }
                    else if (itemBounds.IntersectsWith(this.previousArea))
                    {
                        // Only unselect items we selected before
                        Selector.SetIsSelected(item, false);
                    }
                }
            }
        }

        /// <summary>
        /// Holds the amount the content was scrolled
        /// </summary>
        private sealed class OffsetChangedEventArgs : EventArgs
        {
            private readonly double horizontal;

            private readonly double vertical;

            internal OffsetChangedEventArgs(double horizontal, double vertical)
            {
                this.horizontal = horizontal;
                this.vertical = vertical;
            }

            public double HorizontalChange
            {
                get { return this.horizontal; }
            }

            public double VerticalChange
            {
                get { return this.vertical; }
            }
        }

        /// <summary>
        /// Draws the selection rectangle
        /// </summary>
        private sealed class SelectionAdorner : Adorner
        {
            private Rect selectionRect;

            public SelectionAdorner(UIElement parent)
                : base(parent)
            {
                // Not hit-testable, so clicks and hit tests pass through the rectangle to the
                // items beneath it.
                this.IsHitTestVisible = false;
                this.IsEnabledChanged += (sender, e) => this.InvalidateVisual();
            }

            public Rect SelectionArea
            {
                get
                {
                    return this.selectionRect;
                }
                set
                {
                    this.selectionRect = value;
                    this.InvalidateVisual();
                }
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                // Nothing is drawn while disabled, so disabling hides the rectangle once the
                // re-render triggered by IsEnabledChanged runs.
                base.OnRender(drawingContext);

                if (this.IsEnabled)
                {
                    // Snap the edges to device pixels
                    double[] x = { this.SelectionArea.Left + 0.5, this.SelectionArea.Right + 0.5 };
                    // Guidelines half a pixel off the edges keep the 1 px border crisp.
                    double[] y = { this.SelectionArea.Top + 0.5, this.SelectionArea.Bottom + 0.5 };
                    drawingContext.PushGuidelineSet(new GuidelineSet(x, y));

                    // System brushes are frozen, so setting Opacity needs a modifiable clone.
                    Brush fill = SystemColors.HighlightBrush.Clone();
                    fill.Opacity = 0.4;
                    drawingContext.DrawRectangle(fill, new Pen(SystemColors.HighlightBrush, 1), this.SelectionArea);
                }
            }
        }

        #endregion
    }
}
