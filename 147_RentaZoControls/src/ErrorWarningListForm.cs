// The older errors/warnings dialog of the old grid's status box (TranslationStatusCtrl.cs): in no part,
// written from its caller (Text, DataSource as a SegmentInfoCollection, ShowDialog). It lists the notices and lets the
// user set their Ignore flags. Internal: 022 builds the newer RentaZo.Controls.ErrorWarningListForm (SegmentCheckInfo lists).
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Controls
{
	internal class ErrorWarningListForm : Form
	{
		private DataGridView grid;
		private Button btnClose;
		private SegmentInfoCollection dataSource;

		public ErrorWarningListForm()
		{
			this.grid = new DataGridView();
			this.btnClose = new Button();
			this.SuspendLayout();
			this.grid.SetBounds(8, 8, 416, 200);
			this.grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.grid.AllowUserToAddRows = false;
			this.grid.AllowUserToDeleteRows = false;
			this.grid.RowHeadersVisible = false;
			this.grid.Columns.Add(new DataGridViewTextBoxColumn { ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
			this.grid.Columns.Add(new DataGridViewCheckBoxColumn { Width = 60 });
			this.btnClose.Text = "OK";
			this.btnClose.DialogResult = DialogResult.OK;
			this.btnClose.SetBounds(349, 216, 75, 23);
			this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.ClientSize = new System.Drawing.Size(432, 247);
			this.Controls.Add(this.grid);
			this.Controls.Add(this.btnClose);
			this.CancelButton = this.btnClose;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ShowInTaskbar = false;
			this.FormClosing += (s, e) => this.readIgnoreFlags();
			this.ResumeLayout(false);
		}

		/// <summary>The notices shown; their Ignore flags are set from the list when the dialog closes.</summary>
		public SegmentInfoCollection DataSource
		{
			get { return this.dataSource; }
			set
			{
				this.dataSource = value;
				this.grid.Rows.Clear();
				if (value == null) { return; }
				foreach (SegmentInfo si in value)
				{
					this.grid.Rows.Add(si.ProblemName, si.Ignore);
				}
			}
		}

		private void readIgnoreFlags()
		{
			this.grid.EndEdit();
			for (int i = 0; this.dataSource != null && i < this.dataSource.Count && i < this.grid.Rows.Count; i++)
			{
				this.dataSource[i].Ignore = true.Equals(this.grid.Rows[i].Cells[1].Value);
			}
		}
	}
}
