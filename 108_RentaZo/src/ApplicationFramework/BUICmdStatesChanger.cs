/*
 * Saves an edit box's bold, italic and underline options when created and restores them on
 * Dispose, so a using block can change formatting temporarily. Dispose writes each saved value
 * back to the edit box and, when a command control with a matching binding exists, to that
 * command's checked state.
 */
using System;
using System.Windows.Forms;
using Bridarix.EditBox;
using Bridarix.Utils.GUI;
using RentaZo.Controls;
using Bridarix.Utils;

namespace RentaZo.ApplicationFramework
{
	public class BUICmdStatesChanger : IDisposable
	{
		IEditBox eb;
		CommandControl cc;
		bool bold, italic, underline;
	
		public BUICmdStatesChanger(IEditBox eb, CommandControl cc)
		{
			this.eb = eb;
			this.cc = cc;
			this.bold = eb.Options.Bold;
			this.italic = eb.Options.Italic;
			this.underline = eb.Options.Underline;
		}

		public void Dispose()
		{
			if (this.cc != null && this.cc.CommandBindingTable["Bold"] != null)
			{
				this.cc.CommandBindingTable["Bold"].IsChecked = this.bold;
			}
			this.eb.SetOption("Bold", this.bold);

			if (this.cc != null && this.cc.CommandBindingTable["Italic"] != null)
			{
				this.cc.CommandBindingTable["Italic"].IsChecked = this.italic;
			}
			this.eb.SetOption("Italic", this.italic);

			if (this.cc != null && this.cc.CommandBindingTable["Underline"] != null)
			{
				this.cc.CommandBindingTable["Underline"].IsChecked = this.underline;
			}
			this.eb.SetOption("Underline", this.underline);
		}
	}
}
