using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Utils.Gui.Dialogs
{
	/// <summary>
	/// In no part: written from its caller (ImportOptionsDataGridViewWithLanguageSupport). Offers Actions in a drop-down
	/// list; on OK, SelectedAction holds the chosen one.
	/// </summary>
	public class ActionSelectorForm : Form
	{
		private readonly ComboBox actionList = new ComboBox();

		public ActionSelectorForm()
		{
			Text = RentaZoResourceManager.Instance.GetString("ImportOptionsDataGridView.RightClickMenu.ChangeAction");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(280, 72);

			actionList.DropDownStyle = ComboBoxStyle.DropDownList;
			actionList.SetBounds(8, 8, 264, 21);

			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			ok.SetBounds(116, 40, 75, 25);
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			cancel.SetBounds(197, 40, 75, 25);
			ok.Click += (s, e) => SelectedAction = (string)actionList.SelectedItem;

			Controls.Add(actionList);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public IList<string> Actions
		{
			get
			{
				List<string> actions = new List<string>();
				foreach (object item in actionList.Items)
					actions.Add((string)item);
				return actions;
			}
			set
			{
				actionList.Items.Clear();
				foreach (string action in value)
					actionList.Items.Add(action);
				if (actionList.Items.Count > 0)
					actionList.SelectedIndex = 0;
			}
		}

		public string SelectedAction { get; private set; }
	}
}
