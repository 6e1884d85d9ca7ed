using System;
using System.Windows;
using System.Runtime.Remoting;
using System.Windows.Forms;
using System.Windows.Controls;
using RentaZo.Controls.EditBox;

namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// Convenience class to handle bold-italic-underline button's attributes. It copies the original state by reading the textbox's data, and switches them back if necessary.
	/// </summary>
	public class BUICmdStatesChanger: System.IDisposable
	{
		/// <summary>
		/// Only the three states read in the constructor are restored, whatever changed in between.
		/// </summary>
		private IEditBox eb;
		private MainWindowCommandControl cc;
		private bool bold, italic, underline;

		/// <summary>
		/// Constructs a new instance, and reads the original state. NOTE: until the instance is disposed, all other mechanisms should switch buttons on/off through this instance and NOT through the control!
		/// </summary>
		public BUICmdStatesChanger(IEditBox eb, MainWindowCommandControl cc)
		{
			this.eb = eb;
			this.cc = cc;
			bold = eb.Options.Bold;
			italic = eb.Options.Italic;
			underline = eb.Options.Underline;
		}

		/// <summary>
		/// Disposes the instance, ie sets the states back to their original, what they were before the constructor.
		/// </summary>
		public void Dispose()
		{
			// Each button is updated only when a command control exists and has a binding for that
			// name; the edit box option is always restored.
			if (cc != null && cc.CommandBindingTable["Bold"] != null)
				cc.CommandBindingTable["Bold"].IsChecked = bold;
			eb.SetOption("Bold", bold);

			if (cc != null && cc.CommandBindingTable["Italic"] != null)
				cc.CommandBindingTable["Italic"].IsChecked = italic;
			eb.SetOption("Italic", italic);

			if (cc != null && cc.CommandBindingTable["Underline"] != null)
				cc.CommandBindingTable["Underline"].IsChecked = underline;
			eb.SetOption("Underline", underline);
		}
	}

	public class EditingHelper
	{
		public enum CharFormatType
		{
			Bold,
			Italics,
			Underline,
			Superscript,
			Subscript
		}

		/// <summary>
		/// The returned names match the option names used with SetOption; Italics maps to "Italic".
		/// An unknown value gives an empty string.
		/// </summary>
		public static string GetCharFormatTypeFromCommandId(CharFormatType style)
		{
			switch (style)
			{
				case CharFormatType.Bold:
					return "Bold";
				case CharFormatType.Italics:
					return "Italic";
				case CharFormatType.Underline:
					return "Underline";
				case CharFormatType.Superscript:
					return "Superscript";
				case CharFormatType.Subscript:
					return "Subscript";
				default:
					return string.Empty;
			}
		}
	}
}
