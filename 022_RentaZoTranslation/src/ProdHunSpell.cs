using System.Reflection;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Translation
{
	/// <summary>
	/// Asked by the spelling dialog when the language's Hunspell checker cannot start: Yes opens the dictionary
	/// options to get Hunspell dictionaries, No makes Microsoft Word the language's checker. Written from its
	/// callers (022's and 177's SpellingForm).
	/// </summary>
	public class ProdHunSpell : Form
	{
		public ProdHunSpell()
		{
			Label lblMessage = new Label
			{
				Name = "lblMessage",
				Text = "No Hunspell dictionary can be used for this language. Set up Hunspell dictionaries now? (No: check the spelling with Microsoft Word.)",
				Dock = DockStyle.Fill,
				Padding = new Padding(10)
			};
			DialogButtons.Add(this, lblMessage, DialogResult.Yes, DialogResult.No);
			Name = "ProdHunSpell";
			Text = AppDefines.AppName;
			ClientSize = new System.Drawing.Size(420, 130);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ShowInTaskbar = false;
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}
	}
}
