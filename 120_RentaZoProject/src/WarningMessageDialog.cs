using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Project
{
	/// <summary>
	/// What a warning dialog shows: its message and caption, and whether it offers "do not show again".
	/// </summary>
	public class WarningMessageDialogViewModel
	{
		public WarningMessageDialogViewModel(string message, string caption, bool isNotShowAgainVisible = false)
		{
			Message = message;
			Caption = caption;
			IsNotShowAgainVisible = isNotShowAgainVisible;
		}

		public string Message { get; }
		public string Caption { get; }
		public bool IsNotShowAgainVisible { get; }
		/// <summary>"Do not show again" is checked.</summary>
		public bool IsChecked { get; set; }
	}

	/// <summary>
	/// A warning with an OK button and, where the view model offers it, a "do not show again" box. ShowDialog gives
	/// true for OK, false when the window is closed otherwise.
	/// </summary>
	public class WarningMessageDialog : Window
	{
		public WarningMessageDialog(WarningMessageDialogViewModel viewModel)
		{
			DataContext = viewModel;
			Title = viewModel.Caption;
			SizeToContent = SizeToContent.WidthAndHeight;
			ResizeMode = ResizeMode.NoResize;
			var notShowAgain = new CheckBox { Content = "Do not show this again", Margin = new Thickness(0, 8, 0, 0), Visibility = viewModel.IsNotShowAgainVisible ? Visibility.Visible : Visibility.Collapsed };
			var ok = new Button { Content = "OK", IsDefault = true, Width = 75, Margin = new Thickness(0, 12, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
			ok.Click += (s, e) => { viewModel.IsChecked = notShowAgain.IsChecked == true; DialogResult = true; };
			var panel = new StackPanel { Margin = new Thickness(12), MaxWidth = 480 };
			panel.Children.Add(new TextBlock { Text = viewModel.Message, TextWrapping = TextWrapping.Wrap });
			panel.Children.Add(notShowAgain);
			panel.Children.Add(ok);
			Content = panel;
		}
	}
}
