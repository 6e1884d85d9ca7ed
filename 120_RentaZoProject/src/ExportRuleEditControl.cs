using System;
using System.Windows.Forms;
using RentaZo.Project.ExportPath;

namespace RentaZo.Project
{
	/// <summary>
	/// Edits an export path rule: the rule's text, and the list of the tokens it may hold (the Include*Tokens
	/// switches choose which, as ExportRuleToken.GetAllTokens does); double-clicking a token inserts it at the caret.
	/// </summary>
	public class ExportRuleEditControl : UserControl
	{
		private readonly TextBox tbRule = new TextBox { Dock = DockStyle.Top };
		private readonly ListBox lbTokens = new ListBox { Dock = DockStyle.Fill };
		private bool includeExportTokens, includeDriveTokens, includeExportDriveTokens, includeImportFolderTokens;

		/// <summary>Raised when the rule's text changes.</summary>
		public event EventHandler<EventArgs> RuleChanged;

		public ExportRuleEditControl()
		{
			Controls.Add(lbTokens);
			Controls.Add(tbRule);
			tbRule.TextChanged += (s, e) => RuleChanged?.Invoke(this, EventArgs.Empty);
			lbTokens.DoubleClick += (s, e) =>
			{
				if (lbTokens.SelectedItem == null)
					return;
				int at = tbRule.SelectionStart;
				tbRule.SelectedText = lbTokens.SelectedItem.ToString();
				tbRule.SelectionStart = at + lbTokens.SelectedItem.ToString().Length;
				tbRule.Focus();
			};
			fillTokens();
		}

		public string PathRule
		{
			get { return tbRule.Text; }
			set { tbRule.Text = value ?? string.Empty; }
		}

		public bool IncludeExportTokens { get { return includeExportTokens; } set { includeExportTokens = value; fillTokens(); } }

		public bool IncludeDriveTokens { get { return includeDriveTokens; } set { includeDriveTokens = value; fillTokens(); } }

		public bool IncludeExportDriveTokens { get { return includeExportDriveTokens; } set { includeExportDriveTokens = value; fillTokens(); } }

		public bool IncludeImportFolderTokens { get { return includeImportFolderTokens; } set { includeImportFolderTokens = value; fillTokens(); } }

		private void fillTokens()
		{
			lbTokens.Items.Clear();
			foreach (ExportRuleToken token in ExportRuleToken.GetAllTokens(includeExportTokens, includeDriveTokens, includeExportDriveTokens, includeImportFolderTokens))
				lbTokens.Items.Add(token);
		}
	}
}
