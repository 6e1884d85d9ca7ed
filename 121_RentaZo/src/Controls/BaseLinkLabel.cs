using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using RentaZo.Utils.Gui;

namespace RentaZo.Controls
{
	/// <summary>
	/// This is a base implementation for clickable links.
	/// The owner object can subscribe to the Click event to manage the click.
	/// There should be a default Style to this object in wpf.
	/// </summary>
	[ToDoLocalize]
	public abstract class BaseLinkLabel : UserControl
	{
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text", typeof(string), typeof(BaseLinkLabel), new PropertyMetadata(string.Empty));

		/// <summary>
		/// Defaults to null, so a link with no command only raises Click.
		/// </summary>
		public static readonly DependencyProperty CommandProperty =
			DependencyProperty.Register("Command", typeof(ICommand), typeof(BaseLinkLabel), new PropertyMetadata());

		public static readonly DependencyProperty TextBlockStyleProperty =
			DependencyProperty.Register("TextBlockStyle", typeof(Style), typeof(BaseLinkLabel), new PropertyMetadata());

		public static readonly DependencyProperty AutomationIdProperty =
			DependencyProperty.Register("AutomationId", typeof(string), typeof(BaseLinkLabel), new PropertyMetadata(string.Empty));

		/// <summary>
		/// Raised from Hyperlink_Click after any command has run.
		/// </summary>
		public event RoutedEventHandler Click;

		public string Text
		{
			get { return (string) GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public ICommand Command
		{
			get { return (ICommand) GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public Style TextBlockStyle
		{
			get { return (Style) GetValue(TextBlockStyleProperty); }
			set { SetValue(TextBlockStyleProperty, value); }
		}

		public string AutomationId
		{
			get { return (string) GetValue(AutomationIdProperty); }
			set { SetValue(AutomationIdProperty, value); }
		}

		/// <summary>
		/// We have to use the click event of the hyperlink, it's a bug of Hyperlink with commands and styles.
		/// More info: http://social.msdn.microsoft.com/forums/en-US/wpf/thread/d3ebed36-7fdc-4f5c-a4e3-d4822bde2856/
		/// </summary>
		public void Hyperlink_Click(object sender, RoutedEventArgs e)
		{
			// The command gets a null parameter and runs only when CanExecute(null) is true.
			if (Command != null && Command.CanExecute(null))
			{
				Command.Execute(null);
			}

			// Raised whether or not the command ran, with this control as sender and the
			// hyperlink's event args.
			if (Click != null)
			{
				Click(this, e);
			}
		}
	}
}
