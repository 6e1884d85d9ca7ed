using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project.TranslationDocImportExport
{
	/// <summary>
	/// Asks which encoding a plain-text export is written in; the caller fills and reads EncodingList.
	/// </summary>
	public class EncodingSelectionForm : Form
	{
		public EncodingSelectionForm()
		{
			Text = "Select encoding";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(320, 260);
			DialogButtons.Add(this, EncodingList);
		}

		public ListBox EncodingList { get; } = new ListBox();
	}
}
