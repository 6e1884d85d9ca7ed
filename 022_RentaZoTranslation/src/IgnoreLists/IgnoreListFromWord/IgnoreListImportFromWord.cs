using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Controls;

namespace RentaZo.Translation.IgnoreLists.IgnoreListFromWord
{
	/// <summary>
	/// Lists Word's custom dictionaries with check boxes; on OK, SelectedDictionaries holds the checked ones, each
	/// to become an ignore list. Written from its caller (IgnoreListResourceControl's import from Word).
	/// </summary>
	public class IgnoreListImportFromWord : Form
	{
		private readonly CheckedListBox lbDictionaries;

		public IgnoreListImportFromWord(List<CustomDictionary> dictionaries)
		{
			lbDictionaries = new CheckedListBox { Name = "lbDictionaries", Dock = DockStyle.Fill, CheckOnClick = true };
			foreach (CustomDictionary dictionary in dictionaries)
				lbDictionaries.Items.Add(dictionary, true);
			DialogButtons.Add(this, lbDictionaries);
			Name = "IgnoreListImportFromWord";
			ClientSize = new System.Drawing.Size(380, 300);
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = MaximizeBox = false;
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		public List<CustomDictionary> SelectedDictionaries
		{
			get
			{
				var selected = new List<CustomDictionary>();
				foreach (object item in lbDictionaries.CheckedItems)
					selected.Add((CustomDictionary)item);
				return selected;
			}
		}
	}
}
