using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils.GUI;

namespace RentaZo.DocConverters.MuLiXML.UI
{
	/// <summary>
	/// Asks which prefix stands for each namespace of the sample schema (in no part of the first commit; written from
	/// MuLiXMLConfigControl's call): a row a namespace URI, its prefix chosen from the ones the schema uses or typed.
	/// AbbrevAssignments holds the URIs given a prefix.
	/// </summary>
	public class MuLiXMLNamespaceAbbrevAssignmentForm : Form
	{
		private DataGridView grid;
		private DataGridViewTextBoxColumn colNamespace;
		private DataGridViewComboBoxColumn colAbbrev;
		private Button btnOk;

		public MuLiXMLNamespaceAbbrevAssignmentForm(Dictionary<string, List<string>> namespaces)
		{
			InitializeComponent();
			ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			foreach (KeyValuePair<string, List<string>> ns in namespaces)
			{
				int row = grid.Rows.Add();
				grid.Rows[row].Cells[colNamespace.Index].Value = ns.Key;
				var cell = (DataGridViewComboBoxCell)grid.Rows[row].Cells[colAbbrev.Index];
				foreach (string abbrev in ns.Value)
					cell.Items.Add(abbrev);
				if (ns.Value.Count > 0)
					cell.Value = ns.Value[0];
			}
		}

		/// <summary>Namespace URI to the prefix chosen for it.</summary>
		public Dictionary<string, string> AbbrevAssignments
		{
			get
			{
				var assignments = new Dictionary<string, string>();
				foreach (DataGridViewRow row in grid.Rows)
				{
					string abbrev = row.Cells[colAbbrev.Index].Value as string;
					if (!string.IsNullOrEmpty(abbrev))
						assignments[(string)row.Cells[colNamespace.Index].Value] = abbrev;
				}
				return assignments;
			}
		}

		private void InitializeComponent()
		{
			grid = new DataGridView();
			colNamespace = new DataGridViewTextBoxColumn();
			colAbbrev = new DataGridViewComboBoxColumn();
			btnOk = new Button();
			((System.ComponentModel.ISupportInitialize)grid).BeginInit();
			SuspendLayout();
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			grid.Columns.AddRange(new DataGridViewColumn[] { colNamespace, colAbbrev });
			grid.Location = new Point(12, 12);
			grid.Name = "grid";
			grid.RowHeadersVisible = false;
			grid.Size = new Size(460, 200);
			grid.TabIndex = 0;
			colNamespace.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			colNamespace.HeaderText = "Namespace";
			colNamespace.Name = "colNamespace";
			colNamespace.ReadOnly = true;
			colAbbrev.HeaderText = "Prefix";
			colAbbrev.Name = "colAbbrev";
			btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOk.DialogResult = DialogResult.OK;
			btnOk.Location = new Point(397, 222);
			btnOk.Name = "btnOk";
			btnOk.Size = new Size(75, 23);
			btnOk.TabIndex = 1;
			btnOk.Text = "&OK";
			btnOk.UseVisualStyleBackColor = true;
			AcceptButton = btnOk;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(484, 257);
			Controls.Add(btnOk);
			Controls.Add(grid);
			MinimizeBox = false;
			Name = "MuLiXMLNamespaceAbbrevAssignmentForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Namespace prefixes";
			((System.ComponentModel.ISupportInitialize)grid).EndInit();
			ResumeLayout(false);
		}
	}
}
