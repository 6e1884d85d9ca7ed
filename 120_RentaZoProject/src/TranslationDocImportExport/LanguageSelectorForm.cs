using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Utils.Gui.Dialogs
{
	/// <summary>
	/// In no part: written from its caller (ImportOptionsDataGridViewWithLanguageSupport). Lists the offered languages
	/// with a check box each, the preselected ones checked; on OK, ChosenLanguages holds the checked ones in list order.
	/// </summary>
	public class LanguageSelectorForm : Form
	{
		private readonly CheckedListBox languageList = new CheckedListBox();

		public LanguageSelectorForm(List<string> availableLanguages, List<string> selectedLanguages)
		{
			ChosenLanguages = new List<string>();
			Text = RentaZoResourceManager.Instance.GetString("ImportOptionsDataGridView.RightClickMenu.Languages");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(280, 300);

			languageList.CheckOnClick = true;
			languageList.SetBounds(8, 8, 264, 248);
			foreach (string lang in availableLanguages)
				languageList.Items.Add(lang, selectedLanguages != null && selectedLanguages.Contains(lang));

			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			ok.SetBounds(116, 264, 75, 25);
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			cancel.SetBounds(197, 264, 75, 25);
			ok.Click += (s, e) =>
			{
				ChosenLanguages.Clear();
				foreach (object item in languageList.CheckedItems)
					ChosenLanguages.Add((string)item);
			};

			Controls.Add(languageList);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public List<string> ChosenLanguages { get; private set; }
	}
}
