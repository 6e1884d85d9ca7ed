/*
 * Shows a date as a cheap text block inside a bordered grid, and swaps in a full Xceed
 * DateTimePicker while IsHighCostMode is set and Disabled is not. Mouse enter and leave drive
 * IsHighCostMode, whose change callback is shared with Disabled and rebuilds the panel's single
 * child. Both the fake display and the picker bind to SelectedDate on this panel, so the value
 * carries across each swap. DeadlineState paints the left edge and tooltip of whichever border
 * exists. ShowUpDown sets the picker's spinner and the text block's right margin so the two
 * displays line up.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
using RentaZo.Controls.WPF.Common.Validators;

namespace RentaZo.Controls.WPF
{
	using Grid = System.Windows.Controls.Grid; // RentaZo.Controls.Grid (the old rich text box grid) would hide it here
	/// <summary>
	/// Interaction logic for LowCostDatePickerPanelDerivative.xaml
	/// </summary>
	public partial class LowCostDatePickerPanelDerivative : Panel
	{
		/// <summary>
		/// Fake display, built once in the constructor: grid holds fakeDateTimePickerBorder, which
		/// holds textBlock; the grid is re-added whenever low-cost mode returns.
		/// </summary>
		private Grid grid;
		private TextBlock textBlock;
		private Border fakeDateTimePickerBorder;
		/// <summary>
		/// dateTimePicker and realDateTimePickerBorder exist only in high-cost mode; the low-cost
		/// branch sets both back to null, and the callbacks check for that before touching them.
		/// </summary>
		private DateTimePicker dateTimePicker;
		private Border realDateTimePickerBorder;

		/// <summary>
		/// Shares its change callback with Disabled, so the control shown depends on both values
		/// together.
		/// </summary>
		public static readonly DependencyProperty IsHighCostModeProperty = DependencyProperty.Register("IsHighCostMode", typeof(bool), typeof(LowCostDatePickerPanelDerivative),
			new PropertyMetadata(false, OnIsLowCostModePropertyChanged));

		/// <summary>
		/// Has no change callback; it is read only on mouse leave, where it keeps the real picker
		/// in place.
		/// </summary>
		public static readonly DependencyProperty IsDatePickerInActiveRowProperty = DependencyProperty.Register("IsDatePickerInActiveRow", typeof(bool), typeof(LowCostDatePickerPanelDerivative),
			new PropertyMetadata(false));

		public static readonly DependencyProperty DisabledProperty = DependencyProperty.Register("Disabled", typeof(bool), typeof(LowCostDatePickerPanelDerivative),
			new PropertyMetadata(false, OnIsLowCostModePropertyChanged));

		public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register("SelectedDate", typeof(DateTime?), typeof(LowCostDatePickerPanelDerivative),
			new PropertyMetadata(null));

		public static readonly DependencyProperty DeadlineStateProperty = DependencyProperty.Register("DeadlineState", typeof(DeadlineStatePack), typeof(LowCostDatePickerPanelDerivative),
			new PropertyMetadata(null, OnDeadlineStatePropertyChanged));

		/// <summary>
		/// Read only when a binding is built. The text block binding is made in the constructor,
		/// while this still holds its default false, whereas the picker binding is rebuilt on each
		/// switch to high-cost mode and sees the current value.
		/// </summary>
		public static readonly DependencyProperty HasValidationRuleProperty = DependencyProperty.Register("HasValidationRule", typeof(bool), typeof(LowCostDatePickerPanelDerivative));

		/// <summary>
		/// The default true matches the constructor's initial right margin of 3 + 34.
		/// </summary>
		public static readonly DependencyProperty ShowUpDownProperty = DependencyProperty.Register("ShowUpDown", typeof(bool), typeof(LowCostDatePickerPanelDerivative),
			new PropertyMetadata(true, OnShowUpDownChanged));

		public bool IsHighCostMode
		{
			get { return (bool)GetValue(IsHighCostModeProperty); }
			set { SetValue(IsHighCostModeProperty, value); }
		}

		public bool IsDatePickerInActiveRow
		{
			get { return (bool)GetValue(IsDatePickerInActiveRowProperty); }
			set { SetValue(IsDatePickerInActiveRowProperty, value); }
		}

		public bool Disabled
		{
			get { return (bool)GetValue(DisabledProperty); }
			set { SetValue(DisabledProperty, value); }
		}

		public DateTime? SelectedDate
		{
			get { return (DateTime?)GetValue(SelectedDateProperty); }
			set { SetValue(SelectedDateProperty, value); }
		}

		public DeadlineStatePack DeadlineState
		{
			get { return (DeadlineStatePack)GetValue(DeadlineStateProperty); }
			set { SetValue(DeadlineStateProperty, value); }
		}

		public bool HasValidationRule
		{
			get { return (bool)GetValue(HasValidationRuleProperty); }
			set { SetValue(HasValidationRuleProperty, value); }
		}

		private static void OnShowUpDownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LowCostDatePickerPanelDerivative thisLowCost = d as LowCostDatePickerPanelDerivative;

			if (thisLowCost == null)
				return;

			bool newVaue = (bool)e.NewValue;

			// In low-cost mode there is no picker; a picker created later takes ShowUpDown when it
			// is built.
			if (thisLowCost.dateTimePicker != null)
			{
				thisLowCost.dateTimePicker.ShowButtonSpinner = newVaue;
			}

			// With spinners the padding is 34; without them it is 34 - 18 = 16. The right margin
			// therefore becomes 37 or 19.
			int count = newVaue ? thisLowCost.allButtonsWidth : thisLowCost.allButtonsWidth - thisLowCost.upDownButtonWidth;

			// NOTE: fake texblock has the padding of the datepicker's "AllButtonsWidth" (34)
			if (thisLowCost.textBlock != null)
				thisLowCost.textBlock.Margin = new Thickness(3, 0, 3 + count, 0);
		}

		/// <summary>
		/// Whether the spinner buttons of the real date picker are shown.
		/// </summary>
		public bool ShowUpDown
		{
			get { return (bool)GetValue(ShowUpDownProperty); }
			set { SetValue(ShowUpDownProperty, value); }
		}

		private static void OnIsLowCostModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LowCostDatePickerPanelDerivative thisLowCost = (LowCostDatePickerPanelDerivative)d;
			thisLowCost.switchVisibleControls();
		}

		private static void OnDeadlineStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LowCostDatePickerPanelDerivative thisLowCost = (LowCostDatePickerPanelDerivative)d;
			// A null state is swapped for a transparent one; that SetCurrentValue re-enters this
			// callback, and the rest then reads a non-null pack.
			if (thisLowCost.DeadlineState == null)
			{
				thisLowCost.SetCurrentValue(DeadlineStateProperty, new DeadlineStatePack() { DeadlineStateBrush = Brushes.Transparent, DeadlineToolTip = null });
			}

			// fakeDateTimePickerBorder is created in the constructor, so it needs no null check;
			// the real border exists only in high-cost mode.
			thisLowCost.fakeDateTimePickerBorder.BorderBrush = thisLowCost.DeadlineState.DeadlineStateBrush;
			thisLowCost.fakeDateTimePickerBorder.ToolTip = thisLowCost.DeadlineState.DeadlineToolTip;

			if (thisLowCost.realDateTimePickerBorder != null)
			{
				thisLowCost.realDateTimePickerBorder.BorderBrush = thisLowCost.DeadlineState.DeadlineStateBrush;
				thisLowCost.realDateTimePickerBorder.ToolTip = thisLowCost.DeadlineState.DeadlineToolTip;
			}
		}

		/// <summary>
		/// Switch between the fake and the real (expensive) control
		/// </summary>
		private void switchVisibleControls()
		{
			// Disabled takes precedence: with it set, the low-cost branch runs whatever
			// IsHighCostMode holds.
			if (!IsHighCostMode || Disabled)
			{
				// low cost mode
				Children.Clear();

				// Detach the handler from the picker being dropped, since that handler reads the
				// dateTimePicker field, which is cleared next.
				if (dateTimePicker != null)
					dateTimePicker.ValueChanged -= dateTimePicker_ValueChanged;

				dateTimePicker = null;
				realDateTimePickerBorder = null;

				Children.Add(grid);
			}
			else
			{
				// high cost mode
				dateTimePicker = new DateTimePicker()
				{
					BorderThickness = new Thickness(0, 0, 0, 0),
					MouseWheelActiveTrigger = MouseWheelActiveTrigger.Disabled,
					Format = DateTimeFormat.Custom,
					FormatString = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern,
					AutoCloseCalendar = true,
					ShowButtonSpinner = ShowUpDown
				};

				// This branch runs only when the pair of flags has just moved into the high
				// combination, so the previous state was always low and no older picker is still
				// subscribed. The handler is attached before the binding, so a value delivered by
				// the binding can pass through the cutoff check.
				dateTimePicker.ValueChanged += dateTimePicker_ValueChanged;

				// The picker shows SelectedDate of this panel through the converter;
				// HasValidationRule is read at this point.
				setBindingForElement(dateTimePicker, DateTimePicker.ValueProperty, "SelectedDate", this, new UtcToLocalDateTimeConverter());

				Children.Clear();

				// This repeats the substitution done in the DeadlineState callback. The
				// SetCurrentValue raises that callback while realDateTimePickerBorder is still
				// null, so only the fake border is repainted, and the border built below reads a
				// non-null pack.
				if (DeadlineState == null)
				{
					SetCurrentValue(DeadlineStateProperty, new DeadlineStatePack() { DeadlineStateBrush = Brushes.Transparent, DeadlineToolTip = null });
				}

				realDateTimePickerBorder = new Border()
				{
					BorderThickness = new Thickness(5, 0, 0, 0),
					Margin = new Thickness(2, 1, 2, 1),
					BorderBrush = DeadlineState.DeadlineStateBrush,
					ToolTip = DeadlineState.DeadlineToolTip,
					Child = dateTimePicker
				};
				Children.Add(realDateTimePickerBorder);
			}
		}

		private void dateTimePicker_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// CompareTo returns zero or less for a value on or before the fixed cutoff, so "< 1"
			// catches those dates as well as an emptied picker; for example, clearing the picker
			// sets SelectedDate to the current time.
			if (!dateTimePicker.Value.HasValue || dateTimePicker.Value.Value.CompareTo(new DateTime(2008, 01, 01)) < 1)
			{
				this.SetCurrentValue(SelectedDateProperty, DateTime.Now);
				// SetCurrentValue keeps the picker's binding in place; the ValueChanged it raises
				// carries a later date, passes the check and ends there.
				dateTimePicker.SetCurrentValue(DateTimePicker.ValueProperty, SelectedDate);
			}
		}

		private void setBindingForElement(FrameworkElement element, DependencyProperty bindingTarget, string bindingPropertyName, object bindingSource = null,
			IValueConverter converter = null)
		{
			// The path is resolved against bindingSource when one is given, otherwise against the
			// element's DataContext.
			Binding b = new Binding(bindingPropertyName)
			{
				Converter = converter
			};

			if (HasValidationRule)
				b.ValidationRules.Add(new NotEmptyValidationRule());

			if (bindingSource != null)
				b.Source = bindingSource;

			element.SetBinding(bindingTarget, b);
		}

		// set this to the width of 2 up-downs
		private int allButtonsWidth = 34;
		private int upDownButtonWidth = 18;

		public LowCostDatePickerPanelDerivative()
		{
			// this control is passing the mouse up for better mouse management
			this.Background = Brushes.Transparent;

			// the fake control's parts
			grid = new Grid();
			// A star column then an auto column; the border spans both, so the empty auto column
			// adds no width.
			ColumnDefinition cd1 = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
			ColumnDefinition cd2 = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) };

			grid.ColumnDefinitions.Add(cd1);
			grid.ColumnDefinitions.Add(cd2);

			RowDefinition rd1 = new RowDefinition();
			grid.RowDefinitions.Add(rd1);

			textBlock = new TextBlock();
			textBlock.TextAlignment = TextAlignment.Right;
			textBlock.VerticalAlignment = VerticalAlignment.Center;
			textBlock.HorizontalAlignment = HorizontalAlignment.Stretch;

			// 3 by default, 34 width for the spinner
			textBlock.Margin = new Thickness(3, 0, 3 + allButtonsWidth, 0);

			// set binding to the text block
			setBindingForElement(textBlock, TextBlock.TextProperty, "SelectedDate", this, new UtcToLocalStringConverter());

			// the only purpose of this border is to look the same as the real datepicker
			fakeDateTimePickerBorder = new Border()
			{
				BorderThickness = new Thickness(4.5, 0, 0, 0),
				Margin = new Thickness(2, 1, 2, 1)
			};

			// The border fills the single cell across both columns, and its child textBlock is
			// placed by its own margin and right alignment.
			grid.Children.Add(fakeDateTimePickerBorder);
			fakeDateTimePickerBorder.Child = textBlock;
			Grid.SetColumnSpan(fakeDateTimePickerBorder, 2);
			Grid.SetColumn(fakeDateTimePickerBorder, 0);
			Grid.SetRow(fakeDateTimePickerBorder, 0);
			Panel.SetZIndex(textBlock, 1);

			// Low-cost mode is the starting state, matching IsHighCostMode's default of false.
			Children.Add(grid);

			// Passing true for handledEventsToo makes this run even after an inner element, such
			// as the picker, has marked a wheel event handled.
			this.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(myOnMouseWheelHandler), true);
		}

		private void myOnMouseWheelHandler(object sender, MouseWheelEventArgs e)
		{
			// Clearing Handled lets ordinary wheel handlers on ancestors receive the event again;
			// OnMouseWheel then runs this panel's own class handling.
			e.Handled = false;
			this.OnMouseWheel(e);
		}

		protected override void OnMouseEnter(MouseEventArgs e)
		{
			base.OnMouseEnter(e);
			// SetCurrentValue changes the value without replacing a binding set on IsHighCostMode.
			this.SetCurrentValue(IsHighCostModeProperty, true);
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			base.OnMouseLeave(e);

			// While the row is marked active, the picker stays after the pointer leaves; because
			// IsDatePickerInActiveRow has no callback, clearing it does not by itself switch back.
			if (!IsDatePickerInActiveRow)
				this.SetCurrentValue(IsHighCostModeProperty, false);
		}
		// Gets called on 2 occasions:
		// Once called on the entire Panel providing information 
		// SizeToContent As SizeToContent.WidthAndHeight allows us
		// To pass information on to the parent. When called by
		// This method. The availableSize is Positive Infinity

		// Once called by Child elements contained within this panel
		protected override Size MeasureOverride(Size availableSize)
		{
			// Each child is measured and the last one's desired size is kept; the panel always
			// holds exactly one child, so that is its size.
			Size desiredSize = new Size();

			foreach (UIElement child in this.Children)
			{
				child.Measure(availableSize);
				desiredSize = child.DesiredSize;
			}

			// If it's not called by SizeToContent
			if (!(double.IsPositiveInfinity(availableSize.Width)))
			{
				// A finite dimension replaces the child's value so the panel fills its slot: given
				// 120 by infinity and a child wanting 80 by 22, it returns 120 by 22.
				desiredSize.Width = availableSize.Width;
			}

			if (!(double.IsPositiveInfinity(availableSize.Height)))
			{
				desiredSize.Height = availableSize.Height;
			}
			return desiredSize;
		}

		// Arrange the child elements within our Panel.
		protected override Size ArrangeOverride(Size finalSize)
		{
			// Iterate through the collection of items within our 
			// internal panel and arrange them within our canvas
			foreach (UIElement child in this.InternalChildren)
			{
				// Each child sits at the origin and gets the whole final size when both dimensions
				// are finite, otherwise just its desired size; the panel reports finalSize either
				// way.
				double x = 0;
				double y = 0;

				// Only set the X,Y coordinates if we're not sizing to content
				if (!(double.IsPositiveInfinity(finalSize.Width)) &&
					!(double.IsPositiveInfinity(finalSize.Height)))
				{
					child.Arrange(new Rect(new Point(x, y), finalSize));
				}
				else
				{
					child.Arrange(new Rect(new Point(x, y), child.DesiredSize));
				}
			}
			return finalSize;
		}
	}

	/// <summary>
	/// Holds the deadline colour and tooltip, starting as a transparent brush and a null tooltip,
	/// the same values the panel substitutes for a missing pack.
	/// </summary>
	public class DeadlineStatePack
	{
		public ToolTip DeadlineToolTip;
		public Brush DeadlineStateBrush = Brushes.Transparent;
	}
}
