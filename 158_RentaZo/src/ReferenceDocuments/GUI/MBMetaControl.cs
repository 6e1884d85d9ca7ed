using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Common;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// The meta data panel above the bilingual reference document's grid (BiLingDocumentControl): the button that starts
	/// and ends editing, and the document's keywords and description with an Apply link. Written from its caller after
	/// 016's AlignmentMetaControl (the same panel for aligned documents); in no part of the first commit.
	/// </summary>
	[DesignerCategory("UserControl")]
	public class MBMetaControl : UserControl
	{
		private bool inEditMode;

		private readonly Button btnEdit;
		private readonly Label lblKeywords;
		private readonly TextBox txtKeywords;
		private readonly Label lblDescription;
		private readonly TextBox txtDescription;
		private readonly LinkLabel lnkApply;

		public event EventHandler EditClicked;
		public event EventHandler ApplyClicked;

		public MBMetaControl()
		{
			SuspendLayout();
			btnEdit = new Button { Name = "btnEdit", Location = new Point(4, 4), Size = new Size(144, 23) };
			lblKeywords = new Label { Name = "lblKeywords", AutoSize = true, Top = 8, Text = "Keywords:" };
			txtKeywords = new TextBox { Name = "txtKeywords", Top = 5 };
			lblDescription = new Label { Name = "lblDescription", AutoSize = true, Top = 8, Text = "Description:" };
			txtDescription = new TextBox { Name = "txtDescription", Top = 5 };
			lnkApply = new LinkLabel { Name = "lnkApply", AutoSize = true, Top = 8, Text = "Apply" };
			btnEdit.Click += btnEdit_Click;
			lnkApply.LinkClicked += lnkApply_LinkClicked;
			Controls.AddRange(new Control[] { btnEdit, lblKeywords, txtKeywords, lblDescription, txtDescription, lnkApply });
			Name = "MBMetaControl";
			Size = new Size(550, 32);
			ResumeLayout(false);
			PerformLayout();
			doLayout();
		}

		[Category("Appearance")]
		[Description("Show edit button or not")]
		public bool EditButtonVisible
		{
			get { return btnEdit.Visible; }
			set
			{
				btnEdit.Visible = value;
				doLayout();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DocumentInEditMode
		{
			get { return inEditMode; }
			set
			{
				inEditMode = value;
				doLayout();
			}
		}

		/// <summary>
		/// Comma separated in the box: {"a","b"} shows as "a, b"; entries are read back trimmed, without empty ones.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<string> Keywords
		{
			get
			{
				List<string> result = new List<string>();
				foreach (string s in txtKeywords.Text.Split(','))
				{
					if (s.Trim().Length != 0)
						result.Add(s.Trim());
				}
				return result;
			}
			set { txtKeywords.Text = value == null ? string.Empty : string.Join(", ", value); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Description
		{
			get { return txtDescription.Text; }
			set { txtDescription.Text = value ?? string.Empty; }
		}

		private void doLayout()
		{
			// The caption follows the mode, so the button switches between start and end editing.
			btnEdit.Text = RentaZoResourceManager.Instance.GetString(inEditMode ? "CorpusDocumentEditor.TopPanel.EndEditing" : "CorpusDocumentEditor.TopPanel.StartEditing");

			lnkApply.Left = Width - lnkApply.Width - 4;
			lblKeywords.Left = btnEdit.Visible ? btnEdit.Right + 8 : 8;
			// What is left between the label and the link is shared by the two boxes.
			int room = Math.Max(lnkApply.Left - lblKeywords.Right - 4 - lblDescription.Width - 16, 40);
			txtKeywords.Left = lblKeywords.Right + 4;
			txtKeywords.Width = room / 2;
			lblDescription.Left = txtKeywords.Right + 8;
			txtDescription.Left = lblDescription.Right + 4;
			txtDescription.Width = Math.Max(lnkApply.Left - txtDescription.Left - 4, 20);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			doLayout();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (Pen pDivider = new Pen(Color.FromArgb(175, 190, 205)))
			{
				// The divider sits on the bottom edge.
				e.Graphics.DrawLine(pDivider, 0, Height - 1, Width - 1, Height - 1);
			}
		}

		private void btnEdit_Click(object sender, EventArgs e)
		{
			// The sender is this panel, not the button.
			EditClicked?.Invoke(this, e);
		}

		private void lnkApply_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ApplyClicked?.Invoke(this, e);
		}
	}
}
