using System;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
	/// <summary>
	/// Written from its callers (no part holds it): shows the problems of a received delivery in a
	/// HandoffDeliveryProblemPage; OK goes on with the import, Cancel stops it.
	/// </summary>
	public class HandoffDeliveryProblemsForm : Form
	{
		private readonly HtmlPanel htmlPanel;
		private readonly Button btnOK;
		private readonly Button btnCancel;
		private readonly HandoffDeliveryProblemPage page;

		public HandoffDeliveryProblemsForm(HandoffDeliveryProblems problems)
		{
			this.htmlPanel = new HtmlPanel();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.htmlPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.htmlPanel.BorderStyle = BorderStyle.Fixed3D;
			this.htmlPanel.BrowserScrollbarsEnabled = true;
			this.htmlPanel.Location = new System.Drawing.Point(8, 8);
			this.htmlPanel.Name = "htmlPanel";
			this.htmlPanel.Size = new System.Drawing.Size(692, 480);
			this.htmlPanel.TabIndex = 0;
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(518, 496);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(612, 496);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(708, 529);
			this.MinimumSize = new System.Drawing.Size(402, 300);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.htmlPanel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HandoffDeliveryProblemsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Delivery problems";
			this.ResumeLayout(false);

			// Runs after the controls are built, so localized texts replace the defaults.
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			this.page = new HandoffDeliveryProblemPage(this, problems);
			this.htmlPanel.HtmlPage = this.page;
		}

		/// <summary>
		/// The user's choice on the page: import the documents that are not fully confirmed or
		/// proofread too.
		/// </summary>
		public bool ImportEvenIfNotAllConfirmedOrProofread
		{
			get { return this.page.ImportEvenIfNotAllConfirmedOrProofread; }
		}
	}
}
