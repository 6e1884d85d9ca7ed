using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RentaZo.Controls.WPF.Common
{
    // This class displays a simple Numeric Up/Down control
    [RentaZo.Utils.Gui.NonLocalized]
    public partial class NumericUpDownControl : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(decimal), typeof(NumericUpDownControl), new PropertyMetadata(decimal.Zero, OnValueChanged));

        public decimal Value
        {
            get { return (decimal) GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        // This static method/delegate ensures that the TextBox value is updated when the
        // value of the ValueProperty is changed through binding
        private static void OnValueChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            NumericUpDownControl control = (NumericUpDownControl)element;
            // numberTextBox is assigned only after InitializeComponent, so Value changes made
            // before that do not reach the text.
            if (control.numberTextBox == null) return;

            try
            {
                control.numberTextBox.Dispatcher.Invoke(new Action(() =>
                {
                    // Writing Text raises TextChanged, which parses the text back through
                    // UpdateValue. Both ToString and TryParse use the current culture, so the
                    // round trip yields the same value.
                    control.numberTextBox.Text = e.NewValue.ToString();
                }));
            }
            catch (TaskCanceledException)
            {
                // A canceled dispatcher operation, for example during shutdown, leaves the text
                // unchanged instead of throwing.
                return;
            }
        }

        /// <summary>
        /// MinValue and MaxValue both default to 0. Until MaxValue is raised, every typed or
        /// stepped value is clamped to 0.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(decimal), typeof(NumericUpDownControl), new PropertyMetadata(decimal.Zero, OnMaxValueChanged, CoerceMaxValue));

        public decimal MaxValue
        {
            get { return (decimal)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        // This static method/delgate is the property changed call back that ensures the MaxValue property
        // is always greater than or equal to the MinValue property; it also updates the MinValue
        // and Value properties if the new MaxValue requires it
        private static void OnMaxValueChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            
            NumericUpDownControl control = (NumericUpDownControl)element;

            // NOTE: This must be done because this block of code is triggered before OnInitialized because it fires
            // when the MaxValueProperty is loaded from the XAML
            control.Dispatcher.Invoke(new Action(() =>
            {
                decimal newValue = (decimal)e.NewValue;

                // Lowering MaxValue below MinValue pulls MinValue down to match. For example, with
                // MinValue 5, setting MaxValue to 3 gives MinValue 3.
                if (newValue < control.MinValue)
                {
                    control.MinValue = newValue;
                }

                // With Value 10, setting MaxValue to 8 gives Value 8. When the two are equal,
                // Value is set to itself and no change is raised.
                if (newValue <= control.Value)
                {
                    control.Value = newValue;
                }
            }));

        }

        // This static method/delgate is the coerce call back that ensures the new
        // MaxValue will be valid
        private static object CoerceMaxValue(DependencyObject element, object baseValue)
        {
            decimal newValue = (decimal)baseValue;

            if (newValue == decimal.MaxValue)
            {
                // Returning UnsetValue rejects the assignment, so MaxValue keeps its previous
                // value when it is set to decimal.MaxValue.
                return DependencyProperty.UnsetValue;
            }
            else
            {
                return newValue;
            }
        }

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(decimal), typeof(NumericUpDownControl), new PropertyMetadata(decimal.Zero, OnMinValueChanged, CoerceMinValue));

        public decimal MinValue
        {
            get { return (decimal)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        // This static method/delgate is the property changed call back that ensures the new
        // MinValue property is always less than or equal to the MaxValue property; it also updates
        // the MaxValue and Value properties if the new MinValue requires it
        private static void OnMinValueChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            NumericUpDownControl control = (NumericUpDownControl)element;

            // NOTE: This must be done because this block of code is triggered before OnInitialized because it fires
            // when the MinValueProperty is loaded from the XAML
            control.Dispatcher.Invoke(new Action(() =>
            {
                decimal newValue = (decimal)e.NewValue;

                // Raising MinValue above MaxValue pushes MaxValue up to match.
                if (newValue > control.MaxValue)
                {
                    control.MaxValue = newValue;
                }

                // With Value 2, setting MinValue to 4 gives Value 4.
                if (newValue >= control.Value)
                {
                    control.Value = newValue;
                }
            }));

        }

        // This static method/delgate is the coerce call back that ensures the new
        // MinValue will be valid
        private static object CoerceMinValue(DependencyObject element, object baseValue)
        {
            decimal newValue = (decimal)baseValue;

            if (newValue == decimal.MinValue)
            {
                // Returning UnsetValue rejects the assignment, so MinValue keeps its previous
                // value when it is set to decimal.MinValue.
                return DependencyProperty.UnsetValue;
            }
            else
            {
                return newValue;
            }
        }

        private readonly RoutedUICommand decreaseValueCommand = new RoutedUICommand("DecreaseValue", "DecreaseValue", typeof(NumericUpDownControl));
        private readonly RoutedUICommand increaseValueCommand = new RoutedUICommand("IncreaseValue", "IncreaseValue", typeof(NumericUpDownControl));
        private readonly RoutedUICommand updateValueStringCommand = new RoutedUICommand("UpdateValueString", "UpdateValueString", typeof(NumericUpDownControl));
        private readonly RoutedUICommand cancelChangesCommand = new RoutedUICommand("CancelChanges", "CancelChanges", typeof(NumericUpDownControl));

        private TextBox numberTextBox;
        private RepeatButton decreaseButton;
        private RepeatButton increaseButton;

        public NumericUpDownControl()
        {
            InitializeComponent();

            // Store the TextBox in a field so that other parts of the control implementation
            // can use it
            numberTextBox = tbNumber;

            // Store the RepeatButtons in fields so that other parts of the control implementation
            // can use them
            decreaseButton = btnDecreaseButton;
            increaseButton = btnIncreaseButton;

            // Attach (internal) delegates for event handling
            numberTextBox.TextChanged += new TextChangedEventHandler(numberTextBox_TextChanged);
            // A RepeatButton keeps executing its command while it is held down.
            decreaseButton.Command = decreaseValueCommand;
            increaseButton.Command = increaseValueCommand;

            this.CommandBindings.Add(new CommandBinding(increaseValueCommand, (a,b) => { IncreaseValue(); }));
            this.CommandBindings.Add(new CommandBinding(decreaseValueCommand, (a, b) => { DecreaseValue(); }));
            this.CommandBindings.Add(new CommandBinding(updateValueStringCommand, (a, b) => { UpdateValue(); }));
            this.CommandBindings.Add(new CommandBinding(cancelChangesCommand, (a, b) => { CancelChanges(); }));

            // Input bindings are added to this instance's TextBox only. Each key maps to this
            // instance's command, which executes through the CommandBinding on this control.
            numberTextBox.InputBindings.Add(new KeyBinding(increaseValueCommand, new KeyGesture(Key.Up)));
            numberTextBox.InputBindings.Add(new KeyBinding(decreaseValueCommand, new KeyGesture(Key.Down)));
            numberTextBox.InputBindings.Add(new KeyBinding(updateValueStringCommand, new KeyGesture(Key.Return)));
            numberTextBox.InputBindings.Add(new KeyBinding(cancelChangesCommand, new KeyGesture(Key.Escape)));
        }

        private void numberTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This runs on every keystroke, so partial input is parsed and clamped immediately.
            UpdateValue();
        }


        private decimal ParseStringToDecimal(string source)
        {
            decimal result;

            // On failure TryParse sets the result to 0, so empty or non-numeric text counts as 0.
            decimal.TryParse(source, out result);

            return result;
        }

        private void CoerceValueToBounds(ref decimal value)
        {
            if (value < MinValue)
            {
                value = MinValue;
            }
            else if (value > MaxValue)
            {
                value = MaxValue;
            }
        }

        // This function updates the value according to the TextBox value
        private void UpdateValue()
        {
            decimal newValue = this.ParseStringToDecimal(numberTextBox.Text);
            // Setting the unclamped value first and then the clamped one forces a change that
            // rewrites the text. For example, with range 0..10, typing 15 sets Value to 15, then
            // to 10, and the text becomes "10". If neither assignment changes Value, the text
            // stays as typed, for example "abc" while Value is 0.
            this.Value = newValue; // Note that we need to set the value over the change event handler cuase there is no such thing right now like ValidationRules. And we don't want to limit any data types.

            this.Value = Math.Max(this.MinValue, Math.Min(newValue, this.MaxValue));
        }

        // Escape undoes the last change made in the TextBox
        private void CancelChanges()
        {
            // NOTE: If not using this.numberTextBox then do not forget instantiate the reference variable in the constructor
            numberTextBox.Undo();
        }

        // This function simulates a numeric up button going up one up,
        // starting from the TextBox value coerced into the MinValue..MaxValue range
        private void IncreaseValue()
        {
            decimal newValue = this.ParseStringToDecimal(numberTextBox.Text);

            this.CoerceValueToBounds(ref newValue);

            // After coercion this holds whenever MinValue <= MaxValue, so the step always runs. A
            // result above MaxValue is written to the text and clamped back by UpdateValue. For
            // example, with MaxValue 10 and text "10", the value becomes 11 and then 10.
            if (newValue >= this.MinValue)
            {
                // The step is exactly 1 and keeps any fraction, so 2.5 becomes 3.5.
                newValue++;
            }

            this.Value = newValue;            
        }

        // This function simulates a numeric down button going down one down,
        // starting from the TextBox value coerced into the MinValue..MaxValue range
        private void DecreaseValue()
        {
            decimal newValue = this.ParseStringToDecimal(numberTextBox.Text);

            this.CoerceValueToBounds(ref newValue);

            // This mirrors IncreaseValue. With MinValue 0 and text "0", the value becomes -1 and
            // the text round trip clamps it back to 0.
            if (newValue <= this.MaxValue)
            {
                newValue--;
            }

            this.Value = newValue;
        }
    }
}
