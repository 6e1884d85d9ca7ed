using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.CP.Common.MgtInterface;

namespace RentaZo.CP.Client.Controls.ConnectionProperties
{
	/// <summary>
	/// The content rules tab: the include and exclude masks, one a line.
	/// Written from its caller (ConnectionPropertiesForm); no part holds it.
	/// </summary>
	public class ContentRulesControl : UserControl, IConnectionPropertiesTab
	{
		private readonly ConnectionInfo connectionInfo;
		private readonly TextBox tbInclude = new TextBox { Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
		private readonly TextBox tbExclude = new TextBox { Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };

		public ContentRulesControl(ConnectionInfo connectionInfo, IGetConnectorParams connectorParams, Func<bool> validateData)
		{
			this.connectionInfo = connectionInfo;
			var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 4 };
			table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			table.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
			table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			table.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
			table.Controls.Add(new Label { Text = "Include files matching (one mask a line):", AutoSize = true });
			table.Controls.Add(tbInclude);
			table.Controls.Add(new Label { Text = "Exclude files matching (one mask a line):", AutoSize = true });
			table.Controls.Add(tbExclude);
			Controls.Add(table);

			ContentRules rules = connectionInfo.ContentRules ?? new ContentRules();
			tbInclude.Text = String.Join(Environment.NewLine, rules.IncludeMasks ?? new string[0]);
			tbExclude.Text = String.Join(Environment.NewLine, rules.ExcludeMasks ?? new string[0]);
		}

		private static string[] masks(TextBox box)
		{
			return box.Lines.Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
		}

		public bool Validate(List<string> errorMessages)
		{
			if (masks(tbInclude).Length > 0)
				return true;
			errorMessages.Add("The content rules include no files.");
			return false;
		}

		public void Finish()
		{
			connectionInfo.ContentRules = new ContentRules { IncludeMasks = masks(tbInclude), ExcludeMasks = masks(tbExclude) };
		}
	}
}
