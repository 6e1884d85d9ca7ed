/*
 * Hours and minutes entry made of two text boxes, HoursInput and MinutesInput. Each of its three
 * public events forwards a subscription to both boxes, so one handler hears key-up, preview
 * mouse-down or validation errors from either box. The Left and Right arrows cross between the
 * boxes at the text edges, then select the target's text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation.LTTimeLogging.Common.Controls
{
	[NonLocalized]
	public partial class TimeInput : BindableTimeControl
	{
		public event KeyEventHandler InputValueChanged
		{
			add
			{
				HoursInput.KeyUp += value;
				MinutesInput.KeyUp += value;
			}
			remove
			{
				HoursInput.KeyUp -= value;
				MinutesInput.KeyUp -= value;
			}
		}

		public event MouseButtonEventHandler TextBoxKeyDown
		{
			add
			{
				HoursInput.PreviewMouseDown += value;
				MinutesInput.PreviewMouseDown += value;
			}
			remove
			{
				HoursInput.PreviewMouseDown -= value;
				MinutesInput.PreviewMouseDown -= value;
			}
		}

		/// <summary>
		/// Validation.ErrorEvent is an attached routed event, so it is hooked with AddHandler
		/// rather than through a CLR event.
		/// </summary>
		public event RoutedEventHandler OnValidationError
		{
			add
			{
				HoursInput.AddHandler(Validation.ErrorEvent, value);
				MinutesInput.AddHandler(Validation.ErrorEvent, value);
			}
			remove
			{
				HoursInput.RemoveHandler(Validation.ErrorEvent, value);
				MinutesInput.RemoveHandler(Validation.ErrorEvent, value);
			}
		}

		public TextBox HoursInputTextBox { get { return HoursInput; }}
		public TextBox MinutesInputTextBox { get { return MinutesInput; }}
		
		public TimeInput()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Passing null for e, as the arrow handlers do, selects the text without marking any event
		/// handled.
		/// </summary>
		private void SelectAll(object sender, KeyboardFocusChangedEventArgs e)
		{
			var textBox = sender as TextBox;
			if (textBox == null) { return; }

			textBox.SelectAll();
			if (e != null) { e.Handled = true; }
		}

		private void NavigateRight(object sender, KeyEventArgs e)
		{
			// The hours caret is compared with the length of the sender's text. FinalCaretIndex
			// returns -1 for a sender that is not a TextBox, and no caret index equals -1, so
			// nothing happens then.
			if (e.Key == Key.Right && HoursInputTextBox.CaretIndex == FinalCaretIndex(sender))
			{
				MinutesInputTextBox.Focus();
				MinutesInputTextBox.CaretIndex = 0;
				SelectAll(MinutesInputTextBox, null);
				e.Handled = true;
			}
		}

		private void NavigateLeft(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Left && MinutesInputTextBox.CaretIndex == 0)
			{
				HoursInputTextBox.Focus();
				HoursInputTextBox.CaretIndex = FinalCaretIndex(HoursInputTextBox);
				SelectAll(HoursInputTextBox, null);
				e.Handled = true;
			}
		}

		private int FinalCaretIndex(object sender)
		{
			var textBox = sender as TextBox;
			if (textBox == null) { return -1; }
			
			return textBox.Text.Length;
		}
	}
}
