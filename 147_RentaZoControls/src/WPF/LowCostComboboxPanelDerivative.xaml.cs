/*
 * A WPF panel that stands in for a combo box, showing one TextBlock with the selected item's text
 * until IsHighCostMode turns on, then swapping in a real ComboBox, or a text plus "..." command
 * button for multiple assignment. Mouse enter turns IsHighCostMode on, and mouse leave turns it
 * off unless IsComboInActiveRow is set. Any change of Mode or IsHighCostMode rebuilds the panel's
 * single child through switchVisibleControls. SelectedItem is the shared state: its callback
 * caches it, pushes it into a live combo and derives the display text. When the combo loses focus
 * or is torn down, its selection or typed text flows back into SelectedItem through the
 * selectedItemCache setter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using RentaZo.Common;

namespace RentaZo.Controls.WPF
{
    using Grid = System.Windows.Controls.Grid; // RentaZo.Controls.Grid (the old rich text box grid) would hide it here
    /// <summary>
    /// Interaction logic for LowCostComboboxPanelDerivative.xaml
    /// </summary>
    public partial class LowCostComboboxPanelDerivative : Panel
    {
        /// <summary>
        /// Called when [is high cost mode property changed].
        /// </summary>
        static private void OnIsHighCostModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LowCostComboboxPanelDerivative)d).switchVisibleControls();
        }
        /// <summary>
        /// A new path changes only how the current item is turned into text, so the selection is
        /// reapplied to recompute it.
        /// </summary>
        static private void OnDisplayMemberPathPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LowCostComboboxPanelDerivative sourceObject = ((LowCostComboboxPanelDerivative)d);

            setSelectedItemAndDisplayedText(sourceObject);
        }

        /// <summary>
        /// Runs for outside assignments and for the panel's own SetCurrentValue calls, so changes
        /// coming back from the combo also pass through here.
        /// </summary>
        static private void OnSelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LowCostComboboxPanelDerivative sourceObject = ((LowCostComboboxPanelDerivative)d);

            setSelectedItemAndDisplayedText(sourceObject);
        }

        /// <summary>
        /// Copies SelectedItem into the private cache and the live combo, then derives the text
        /// that the low-cost text block shows.
        /// </summary>
        static private void setSelectedItemAndDisplayedText(LowCostComboboxPanelDerivative sourceObject)
        {
            // Writing the field instead of the selectedItemCache property skips that setter, which
            // would compare the value with SelectedItem and write it back again.
            sourceObject._selectedItemCache = sourceObject.SelectedItem;

            // comboBox is null whenever the low-cost controls are shown, because resetRealCombo
            // clears it on every rebuild.
            if (sourceObject.comboBox != null)
            {
                sourceObject.comboBox.SelectedItem = sourceObject._selectedItemCache;
            }

            // The field can still point at a text block that switchVisibleControls already
            // removed; updating it still refreshes _lowCostComboTextCache, which createFakeCombo
            // and createRealCombo read later.
            if (sourceObject.textBlock != null)
            {
                if (sourceObject._selectedItemCache != null)
                {
                    // DisplayMemberPath is looked up as one public property name on the item's
                    // runtime type, so a dotted path finds nothing and falls through to the string
                    // or ToString branches.
                    if (sourceObject.DisplayMemberPath != null && sourceObject._selectedItemCache.GetType().GetProperty(sourceObject.DisplayMemberPath) != null)
                    {
                        // With DisplayMemberPath "Name" and an item whose Name is "Ann", the cache
                        // becomes "Ann"; a null property value gives null text through the
                        // null-conditional call.
                        sourceObject._lowCostComboTextCache = sourceObject._selectedItemCache.GetType().GetProperty(sourceObject.DisplayMemberPath).GetValue(sourceObject._selectedItemCache, null)?.ToString();
                        // In TextBlockMode the block's Text is bound to this panel's Text, and a
                        // local assignment would replace that binding.
                        if (!BindingOperations.IsDataBound(sourceObject.textBlock, TextBlock.TextProperty))
                            sourceObject.textBlock.Text = sourceObject._lowCostComboTextCache;
                    }
                    else if (sourceObject._selectedItemCache is string)
                    {
                        sourceObject.lowCostComboTextCache = (string)sourceObject._selectedItemCache;
                        if (!BindingOperations.IsDataBound(sourceObject.textBlock, TextBlock.TextProperty))
                            sourceObject.textBlock.Text = sourceObject._lowCostComboTextCache;
                    }
                    else
                    {
                        // Example: an int item 42 is shown as "42".
                        sourceObject.lowCostComboTextCache = sourceObject._selectedItemCache.ToString();
                        if (!BindingOperations.IsDataBound(sourceObject.textBlock, TextBlock.TextProperty))
                            sourceObject.textBlock.Text = sourceObject._lowCostComboTextCache;
                    }
                }
                else
                {
                    // With no selection but a live editable combo, the combo's text becomes the selection.
                    // A non-null text re-enters this method through the SelectedItem callback and
                    // is then shown as a string.
                    if (sourceObject.comboBox != null && sourceObject.Mode == LowCostComboboxModesEnum.EditableComboboxMode)
                        sourceObject.SetCurrentValue(SelectedItemProperty, sourceObject.comboBox.Text);
                    // A drop-down combo left without a selection shows no text.
                    else if (sourceObject.comboBox != null)
                    {
                        // With no live combo at all, a null selection leaves the text block and
                        // the text cache unchanged.
                        sourceObject.lowCostComboTextCache = string.Empty;
                        if (!BindingOperations.IsDataBound(sourceObject.textBlock, TextBlock.TextProperty))
                            sourceObject.textBlock.Text = sourceObject._lowCostComboTextCache;
                    }
                }
            }
        }
        /// <summary>
        /// The last known selection, kept while no combo exists so that a newly built combo can be
        /// seeded from it.
        /// </summary>
        private object _selectedItemCache = null;
        /// <summary>
        /// Setting this pushes the value into SelectedItem only when the two differ, which stops
        /// the SelectedItem callback and this setter from feeding each other forever.
        /// </summary>
        public object selectedItemCache
        {
            get { return _selectedItemCache; }
            set
            {
                _selectedItemCache = value;

                // The three clauses together mean "not equal", with the null cases tested
                // separately because calling Equals on a null SelectedItem would throw; for
                // example, a cache of "abc" with SelectedItem null counts as a change.
                if(SelectedItem == null && _selectedItemCache != null ||
                    (SelectedItem != null && _selectedItemCache == null) || 
                    (SelectedItem != null && _selectedItemCache != null && !(SelectedItem.Equals(_selectedItemCache))))
                {
                    CloseComboboxPopup();
                    // SetCurrentValue keeps any binding on SelectedItem in place and re-enters
                    // OnSelectedItemPropertyChanged, which stores the same value back into the
                    // field and the combo.
                    SetCurrentValue(SelectedItemProperty, _selectedItemCache);
                }
            }
        }
		/// <summary>
		/// Finds the template part named "Popup" and closes it; if the combo's template has no
		/// Popup under that name, nothing is closed.
		/// </summary>
		private void CloseComboboxPopup()
		{
            if (comboBox == null)
                return;

            var y = comboBox.Template.FindName("Popup", comboBox);
            var popupCombobox = y as Popup;
            if (popupCombobox != null)
                popupCombobox.IsOpen = false;
        }

		
        /// <summary>
        /// Text shown by the low-cost text block, and the fallback that createRealCombo uses to
        /// seed a new combo.
        /// </summary>
        string _lowCostComboTextCache = string.Empty;
        public string lowCostComboTextCache
        {
            get => _lowCostComboTextCache;
            set => _lowCostComboTextCache = value;
        }

        static SolidColorBrush windowBackgroundBrush = null;
		/// <summary>
		/// Created on first use and frozen, so one shared instance can serve every panel and every
		/// thread.
		/// </summary>
		public static SolidColorBrush WindowBackgroundBrush
		{
			get
			{
				if (windowBackgroundBrush == null)
				{
					windowBackgroundBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFF"));
					windowBackgroundBrush.Freeze();
				}
				return windowBackgroundBrush;
			}
		}

		// Border color
		static GradientStopCollection gradStopColl = new GradientStopCollection() {
			new GradientStop((Color)ColorConverter.ConvertFromString("#CCC"), 0),
			new GradientStop((Color)ColorConverter.ConvertFromString("#444"), 1) };
		/// <summary>
		/// Vertical gradient from the top edge to the bottom, using the two stops above.
		/// </summary>
		public static LinearGradientBrush NormalBorderBrush = new LinearGradientBrush(gradStopColl)
		{
			StartPoint = new Point(0, 0),
			EndPoint = new Point(0, 1)
		};

		public static SolidColorBrush glyphBrush = null;
		/// <summary>
		/// Created lazily and frozen, like WindowBackgroundBrush, but the backing field is public
		/// and can be replaced.
		/// </summary>
		public static SolidColorBrush GlyphBrush
		{
			get
			{
				if (glyphBrush == null)
				{
					glyphBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#444"));
					glyphBrush.Freeze();
				}
				return glyphBrush;
			}
		}




		/// <summary>
		/// Defaults to EditableComboboxMode and shares the rebuild callback with IsHighCostMode, so
		/// a mode change swaps the visible controls at once.
		/// </summary>
		public static readonly DependencyProperty ModeProperty = DependencyProperty.Register("Mode", typeof(LowCostComboboxModesEnum), typeof(LowCostComboboxPanelDerivative), new PropertyMetadata(LowCostComboboxModesEnum.EditableComboboxMode, new PropertyChangedCallback(OnIsHighCostModePropertyChanged)));
        public LowCostComboboxModesEnum Mode
        {
            get { return (LowCostComboboxModesEnum)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        /// <summary>
        /// True means the real, heavier controls are shown; it is set from the mouse handlers with
        /// SetCurrentValue, so a binding on it survives.
        /// </summary>
        public static readonly DependencyProperty IsHighCostModeProperty = DependencyProperty.Register("IsHighCostMode", typeof(bool), typeof(LowCostComboboxPanelDerivative), new PropertyMetadata(false, new PropertyChangedCallback(OnIsHighCostModePropertyChanged)));
        public bool IsHighCostMode
        {
            get { return (bool)GetValue(IsHighCostModeProperty); }
            set { SetValue(IsHighCostModeProperty, value); }
        }
        /// <summary>
        /// While true, leaving with the mouse keeps the real controls.
        /// </summary>
        public static readonly DependencyProperty IsComboInActiveRowProperty = DependencyProperty.Register("IsComboInActiveRow", typeof(bool), typeof(LowCostComboboxPanelDerivative), new PropertyMetadata(false));
        public bool IsComboInActiveRow
        {
            get { return (bool)GetValue(IsComboInActiveRowProperty); }
            set { SetValue(IsComboInActiveRowProperty, value); }
        }

        /// <summary>
        /// Consumed only through the binding that createRealCombo puts on the real combo.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable<object>), typeof(LowCostComboboxPanelDerivative), new PropertyMetadata(null));
        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register("DisplayMemberPath", typeof(string), typeof(LowCostComboboxPanelDerivative), new PropertyMetadata(null, new PropertyChangedCallback(OnDisplayMemberPathPropertyChanged)));
        public string DisplayMemberPath
        {
            get { return (string)GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }

        /// <summary>
        /// Shown only in TextBlockMode, through the binding made in createTextBlock.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(LowCostComboboxPanelDerivative), new PropertyMetadata(string.Empty));
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(LowCostComboboxPanelDerivative), new PropertyMetadata(null, new PropertyChangedCallback(OnSelectedItemPropertyChanged)));
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        /// <summary>
        /// Bound to the "..." button of the multiple-assignment controls.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(LowCostComboboxPanelDerivative), new PropertyMetadata(null));
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        /// <summary>
        /// The panel starts with the fake combo, which matches the defaults (EditableComboboxMode,
        /// low-cost); other Mode values reach the panel through the property callback.
        /// </summary>
        public LowCostComboboxPanelDerivative()
        {
            InitializeComponent();

            createFakeCombo();

            // A non-null background makes the whole panel hit-testable, so mouse enter and leave
            // fire over its empty areas too.
            Background = Brushes.Transparent;
            Background.Freeze();
        }

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            SetCurrentValue(IsHighCostModeProperty, true);
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // In the active row the real controls stay after the mouse leaves.
            if (!IsComboInActiveRow)
            {
                SetCurrentValue(IsHighCostModeProperty, false);
            }
        }

        /// <summary>
        /// Creates the fake combo.
        /// </summary>
        private void createFakeCombo()
        {
            // The text is copied from the cache once, not bound, and is refreshed only by
            // setSelectedItemAndDisplayedText.
            textBlock = new TextBlock();

            textBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.Margin = new Thickness(3, 3, 3, 3);
            textBlock.Focusable = true;
            textBlock.Text = _lowCostComboTextCache;
            Children.Add(textBlock);
        }

        /// <summary>
        /// Low-cost form of multiple assignment: a fixed localized caption and no button.
        /// </summary>
        private void createFakeMultipleAssignment()
        {
            textBlock = new TextBlock();

            textBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.Margin = new Thickness(3, 3, 3, 3);
            textBlock.Focusable = true;
            textBlock.Text = RentaZo.Common.RentaZoResourceManager.Instance.GetString("MultipleUserAssignment.UserName");
            Children.Add(textBlock);
        }

        private void createTextBlock()
        {
            textBlock = new TextBlock();

            textBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.Margin = new Thickness(3, 3, 3, 3);
            textBlock.Focusable = true;
            // With bindingSource set to this panel, the block follows the panel's Text property
            // instead of the DataContext.
            setBindingForElement(textBlock, TextBlock.TextProperty, "Text", bindingSource: this, updateSourceTrigger: UpdateSourceTrigger.Default);

            Children.Add(textBlock);
        }

        /// <summary>
        /// Rebuilds the panel's content; afterwards the panel holds exactly one child for the four
        /// known modes and none for any other value.
        /// </summary>
        void switchVisibleControls()
        {
            Children.Clear();

            // Runs after Children.Clear but while the field still points at the old combo, so its
            // last selection or typed text is saved into SelectedItem before the reference is
            // dropped.
            resetRealCombo();

            if (!IsHighCostMode)
            {
                switch (Mode)
                {
                    case LowCostComboboxModesEnum.EditableComboboxMode:
                    case LowCostComboboxModesEnum.DropDownComboboxMode:
                        createFakeCombo();
                        break;
                    case LowCostComboboxModesEnum.MultipleAssignmentMode:
                        createFakeMultipleAssignment();
                        break;
                    case LowCostComboboxModesEnum.TextBlockMode:
                        createTextBlock();
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (Mode)
                {
                    // Only the editable mode lets the user type free text into the combo;
                    // drop-down mode restricts the choice to listed items.
                    case LowCostComboboxModesEnum.EditableComboboxMode:
                        createRealCombo(true);
                        break;
                    case LowCostComboboxModesEnum.DropDownComboboxMode:
                        createRealCombo(false);
                        break;
                    case LowCostComboboxModesEnum.MultipleAssignmentMode:
                        createRealMultipleAssigmentControls();
                        break;
                    // TextBlockMode looks the same in both cost modes.
                    case LowCostComboboxModesEnum.TextBlockMode:
                        createTextBlock();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Binds element.bindingTarget to the named property; without an explicit source, the
        /// binding resolves against the element's DataContext.
        /// </summary>
        void setBindingForElement(FrameworkElement element, DependencyProperty bindingTarget, string bindingPropertyName, object bindingSource = null, UpdateSourceTrigger updateSourceTrigger = UpdateSourceTrigger.Default)
        {
            Binding binding = new Binding(bindingPropertyName);
            binding.UpdateSourceTrigger = updateSourceTrigger;
            if (bindingSource != null)
                binding.Source = bindingSource;

            element.SetBinding(bindingTarget, binding);
        }



        void resetRealCombo()
        {
            if (comboBox != null)
            {
                // Saving here goes through the selectedItemCache setter, which closes the popup
                // and updates SelectedItem if the combo's value differs.
                updateSelectedItemCache();

                // Clearing the field lets createRealCombo build a new combo and stops
                // setSelectedItemAndDisplayedText from writing into the detached one.
                comboBox = null;
            }
        }

        void createRealCombo(bool isEditable)
        {
            if (comboBox != null)
            {
                return;
            }

            comboBox = new ComboBox();
            comboBox.IsEditable = isEditable;

            // The explicit source makes the combo read the panel's ItemsSource and
            // DisplayMemberPath, not its own DataContext.
            setBindingForElement(comboBox, ComboBox.ItemsSourceProperty, "ItemsSource", bindingSource: this, updateSourceTrigger: UpdateSourceTrigger.Default);
            setBindingForElement(comboBox, ComboBox.DisplayMemberPathProperty, "DisplayMemberPath", bindingSource: this, updateSourceTrigger: UpdateSourceTrigger.Default);

            // Seeds the selection from the cached item, or from the display text if nothing is
            // cached.
            comboBox.SelectedItem = (selectedItemCache != null ? selectedItemCache : lowCostComboTextCache);

            // A seed that is not in the items leaves SelectedItem null; for example, typed text
            // "abc" that matches no item is restored into Text instead.
            if (comboBox.SelectedItem == null)
            {
                if(selectedItemCache is string)
                {
                    comboBox.Text = selectedItemCache as string;
                }
                else
                {
                    comboBox.Text = lowCostComboTextCache;
                }
            }

            // LostFocus is a bubbling routed event, so focus leaving a part inside the combo also
            // saves its current value.
            comboBox.LostFocus += ComboBox_LostFocus;
            
            Children.Add(comboBox);
		}

        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            updateSelectedItemCache();
        }

        /// <summary>
        /// Turns the live combo's state into the cached selection and, through the setter, into
        /// SelectedItem.
        /// </summary>
        void updateSelectedItemCache()
        {
            if (comboBox == null)
                return;

            if (Mode == LowCostComboboxModesEnum.EditableComboboxMode)
            {
                // In editable mode, text typed without choosing an item becomes the selection as a
                // plain string.
                if (comboBox.SelectedItem != null)
                    selectedItemCache = comboBox.SelectedItem;
                else
                    selectedItemCache = comboBox.Text;
            }
            else
            {
                // In drop-down mode, a missing selection writes null and clears SelectedItem.
                selectedItemCache = comboBox.SelectedItem;
            }
        }


        /// <summary>
        /// Child controls of whichever mode is showing; each field is replaced when its controls
        /// are rebuilt.
        /// </summary>
        Grid grid;
        TextBlock textBlock;
        ComboBox comboBox;
        Button buttonMultiAssign;

        void createRealMultipleAssigmentControls()
        {
            grid = new Grid();

            var columnDefinition = new ColumnDefinition();
            var columnDefinition2 = new ColumnDefinition();
            // The first column takes the remaining width and the second is a fixed 17 units wide
            // for the button.
            columnDefinition2.Width = new GridLength(17);

            grid.ColumnDefinitions.Add(columnDefinition);
            grid.ColumnDefinitions.Add(columnDefinition2);

            textBlock = new TextBlock();
            buttonMultiAssign = new Button { Content = new TextBlock() { FontSize = 16, Text = "..." } };

            grid.Children.Add(buttonMultiAssign);
            grid.Children.Add(textBlock);

            buttonMultiAssign.HorizontalAlignment = HorizontalAlignment.Left;
            buttonMultiAssign.VerticalAlignment = VerticalAlignment.Center;

            // The text block stays in column 0 by default, left of the button.
            Grid.SetColumn(buttonMultiAssign, 1);
            setBindingForElement(buttonMultiAssign, Button.CommandProperty, "Command", bindingSource: this, updateSourceTrigger: UpdateSourceTrigger.Default);

            textBlock.HorizontalAlignment = HorizontalAlignment.Left;
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.Margin = new Thickness(3, 3, 3, 3);
            textBlock.Focusable = true;
            // The caption is a fixed localized string, not the selected item's text.
            textBlock.Text = RentaZoResourceManager.Instance.GetString("MultipleUserAssignment.UserName");
            Children.Add(grid);
        }

        /// <summary>
        /// Returns the child's desired size, replaced by the available width or height in each
        /// dimension that is finite.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size maxSize = new Size();
            foreach (UIElement element in Children)
            {
                element.Measure(availableSize);
                // Each pass overwrites maxSize, so the result is the last child's size; the panel
                // holds at most one child.
                maxSize = element.DesiredSize;
            }

            // Example: with 120 by Infinity available and a child wanting 80 by 20, the panel asks
            // for 120 by 20.
            if (!double.IsPositiveInfinity(availableSize.Width))
            {
                maxSize.Width = availableSize.Width;
            }
            if (!double.IsPositiveInfinity(availableSize.Height))
            {
                maxSize.Height = availableSize.Height;
            }
            return maxSize;
        }

        /// <summary>
        /// Places every child at the origin of the panel.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in this.InternalChildren)
            {
                double x = 0;
                double y = 0;

                // A finite final size is given to the child in full, so it fills the panel.
                if (!double.IsPositiveInfinity(finalSize.Width) && !double.IsPositiveInfinity(finalSize.Height))
                {
                    child.Arrange(new Rect(new Point(x, y), finalSize));
                }
                else
                {
                    // In an infinite dimension the child keeps its measured size instead.
                    child.Arrange(new Rect(new Point(x, y), child.DesiredSize));
                }
            }

            return finalSize;
        }
    }
}
