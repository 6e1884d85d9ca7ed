using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.TranslationEnvironment.VeldeViklation
{
	/// <summary>
	/// The auto-translation rules preview of the VeldeVik option pages (in no part; written from its callers,
	/// 183's and 210's VeldeViklationControl.PreviewRequested): the user types a text, and the form lists what the
	/// given handler's rules find in it and what each is turned into.
	/// </summary>
	public class VeldeViklationPreviewForm : Form
	{
		private readonly VeldeViklationHandler veldeViklationHandler;
		private TextBox tbInput;
		private TextBox tbHits;
		private Button btnLookup;
		private Button btnClose;

		public VeldeViklationPreviewForm(VeldeViklationHandler veldeViklationHandler)
		{
			this.veldeViklationHandler = veldeViklationHandler;
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.tbInput = new TextBox();
			this.tbHits = new TextBox();
			this.btnLookup = new Button();
			this.btnClose = new Button();
			this.SuspendLayout();
			this.tbInput.Multiline = true;
			this.tbInput.ScrollBars = ScrollBars.Vertical;
			this.tbInput.Location = new Point(8, 8);
			this.tbInput.Size = new Size(476, 100);
			this.tbInput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tbInput.Name = "tbInput";
			this.btnLookup.Location = new Point(8, 114);
			this.btnLookup.Size = new Size(100, 26);
			this.btnLookup.Name = "btnLookup";
			this.btnLookup.Text = "Preview";
			this.btnLookup.Click += this.btnLookup_Click;
			this.tbHits.Multiline = true;
			this.tbHits.ReadOnly = true;
			this.tbHits.ScrollBars = ScrollBars.Both;
			this.tbHits.WordWrap = false;
			this.tbHits.Location = new Point(8, 146);
			this.tbHits.Size = new Size(476, 180);
			this.tbHits.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tbHits.Name = "tbHits";
			this.btnClose.Location = new Point(384, 334);
			this.btnClose.Size = new Size(100, 26);
			this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnClose.Name = "btnClose";
			this.btnClose.Text = "Close";
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new Size(492, 368);
			this.Controls.Add(this.tbInput);
			this.Controls.Add(this.btnLookup);
			this.Controls.Add(this.tbHits);
			this.Controls.Add(this.btnClose);
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "VeldeViklationPreviewForm";
			this.Text = "Auto-translation rules preview";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void btnLookup_Click(object sender, EventArgs e)
		{
			SegmentBuilder sb = new SegmentBuilder();
			sb.AppendString(this.tbInput.Text);
			List<Highlight> highlights = new List<Highlight>();
			StringBuilder text = new StringBuilder();
			foreach (VeldeViklatableHit hit in this.veldeViklationHandler.Lookup(sb.ToSegment(), ref highlights, new NonVeldeVikLookUpOptions(false)))
			{
				text.Append(hit.S1).Append(" -> ").Append(hit.S2).Append(Environment.NewLine);
			}
			this.tbHits.Text = text.ToString();
		}
	}
}
