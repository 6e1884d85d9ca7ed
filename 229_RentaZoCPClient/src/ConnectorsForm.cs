/*
 * Lists the installed connectors, one info control per table row, and sizes the window to fit
 * them. With none installed it shows a message and closes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RentaZo.CP.Client.Controls;
using RentaZo.CP.Common;

namespace RentaZo.CP.Client
{
	public partial class ConnectorsForm : Form
	{
		public ConnectorsForm()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			tableLayout.RowStyles.Clear();

			int totalHeight = 0;
			int minWidth = 0;
			var connectors = ConnectorManager.Instance.GetConnectorsWithIds();

			if (connectors.Count() == 0)
			{
				MessageBox.Show("No Connector plugins installed.");
				Close();
				return;
			}

			foreach (var connector in connectors)
			{
				var ci = new ConnectorInfoControl(connector.Value);
				tableLayout.Controls.Add(ci);
				// Each row gets a fixed height equal to the control's height plus its vertical
				// margin. For example, 60 + 6 = 66, so three connectors total 198.
				tableLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, ci.Height + ci.Margin.Vertical));

				totalHeight += ci.Height + ci.Margin.Vertical;
				minWidth = Math.Max(minWidth, ci.Width + ci.Margin.Horizontal);

				// Docking is set only after measuring, so the control's natural size is what gets
				// summed.
				ci.Dock = DockStyle.Fill;
			}

			// The height is capped at the form's initial client height, and any further rows are
			// left to the table's scrolling.
			ClientSize = new System.Drawing.Size(minWidth, Math.Min(totalHeight, ClientSize.Height));
		}
	}
}
