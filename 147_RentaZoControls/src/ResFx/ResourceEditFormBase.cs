/*
 * Base dialog for editing a resource. Derived forms override the change, validation and data
 * hooks. The OK button runs validateContent first. When HasChanges is true, it then runs the
 * optional customValidationOK and saveData, which passes the form to the commit delegate given to
 * the constructor. Closing without OK while HasChanges is true asks the user to confirm
 * discarding. On every layout the bottom-right button panel is repositioned, and the last button's
 * right margin is set so the buttons end where the form's content ends.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using Bridarix.Utils;
using RentaZo.Security;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Controls.ResFx
{
	[NonLocalized]
	public class ResourceEditFormBase : Form, IResourceEditForm
	{
		protected readonly ResourceInfo resourceInfo;
		private readonly ResourceEditSaveDelegate handleCommit;
		private readonly string helpId;
		private Control rightMostContolForReference;
		public bool enableExtraValidationOnEdit;
		private IContainer components;
		protected Button btnOK;
		protected Button btnCancel;
		protected Button btnHelp;
		protected TableLayoutPanel tableLayoutPanel;

		/// <summary>
		/// Calls the main constructor with nulls, so InitializeComponent still runs, then throws
		/// unless running in the designer.
		/// </summary>
		public ResourceEditFormBase()
			: this(null, null)
		{
			if (!DesignHelper.IsDesigning())
				throw new Exception("Use the other ctor, this is for designer support only.");
		}

		protected ResourceEditFormBase(ResourceInfo resourceInfo, ResourceEditSaveDelegate handleCommit, string helpId = null)
		{
			this.InitializeComponent();
			this.resourceInfo = resourceInfo;
			this.handleCommit = handleCommit;
			this.helpId = helpId;
			if (helpId == null)
				this.btnHelp.Visible = false;

			this.FormClosed += (sender, e) => this.OnFormClosed();
		}

		protected virtual void OnFormClosed()
		{
		}

		/// <summary>
		/// Skips the commit and reports success when HasChanges is false; otherwise the delegate's
		/// result decides whether the OK click closes the dialog.
		/// </summary>
		protected bool saveData()
		{
			if (!HasChanges())
				return true;

			return handleCommit(this);
		}

		/// <summary>
		/// Defaults to true, so without an override every OK commits and every non-OK close asks to
		/// discard.
		/// </summary>
		protected virtual bool HasChanges()
		{
			return true;
		}

		protected virtual bool validateContent()
		{
			return true;
		}

		protected void SetRightMostContolForReference(Control control)
		{
			this.rightMostContolForReference = control;
		}

		/// <summary>
		/// The session manager singleton must be a ClientSessionManagerLogic, or the cast throws.
		/// </summary>
		protected bool IsServerVersionMinimum(int major, int minor, int build, string url)
		{
			return ((ClientSessionManagerLogic)ClientSessionManager.Instance).IsServerVersionMinimum(major, minor, build, url);
		}

		protected bool IsServerVersionMinimum(MinRequiredVersion minVersion, string url)
		{
			var versionInfo = ((ClientSessionManagerLogic)ClientSessionManager.Instance).GetServerVersion(url);
			return minVersion.IsMinimumRequirementMetBy(versionInfo);
		}

		public ResourceInfo ResourceInfo
		{
			get { return resourceInfo; }
		}

		public virtual IDataWithTimestamp ResourceData
		{
			get { throw new NotImplementedException("Derived class mut override."); }
		}

		public virtual bool ResourceInfoChanged
		{
			get { return false; }
		}

		/// <summary>
		/// KeyPreview is set, so F1 pressed in any child control reaches here and is marked
		/// handled.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
			{
				this.ShowHelp();
				e.Handled = true;
			}
			else
				base.OnKeyDown(e);
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			ShowHelp();
		}

		protected virtual void ShowHelp()
		{
			if (helpId != null)
				HelpHelper.ShowHelp(helpId);
		}

		DialogResult IResourceEditForm.ShowDialog()
		{
			return ShowDialog();
		}

		/// <summary>
		/// Order matters: content validation first, then the extra validation only when there are
		/// changes and it was enabled, then save. If the commit returns false the dialog stays
		/// open.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			if (!this.validateContent())
				return;

			if (this.HasChanges())
			{
				if (this.enableExtraValidationOnEdit && !this.customValidationOK())
					return;

				if (!this.saveData())
					return;
			}

			// DialogResult is OK before Close, so OnClosing skips the discard prompt.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		public void EnableExtraValidationOnEdit()
		{
			this.enableExtraValidationOnEdit = true;
		}

		/// <summary>
		/// Returns true if the specific other validation #2 is OK and editing can proceed. 
		/// The validation #2 is done before saving after edit.
		/// </summary>
		protected virtual bool customValidationOK()
		{
			return true;
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// Pins the button panel to the bottom-right corner of the client area before content
			// is measured.
			this.tableLayoutPanel.Location = new System.Drawing.Point(this.ClientSize.Width - tableLayoutPanel.Width, this.ClientSize.Height - tableLayoutPanel.Height);

			if (DesignHelper.IsDesigning())
				return;

			int rightMostPosition = 0;
			Control rightMostContol = null;

			if (this.rightMostContolForReference != null)
			{
				// Maps the reference control's location from its parent's coordinates, via the
				// screen, into form client coordinates, so a nested control is measured against
				// the form.
				rightMostPosition = rightMostContolForReference.FindForm().PointToClient(rightMostContolForReference.Parent.PointToScreen(rightMostContolForReference.Location)).X + rightMostContolForReference.Width;
			}
			else
			{
				foreach (Control control in this.Controls)
				{
					if (control != this.tableLayoutPanel && control != this.btnCancel && control.GetType() != typeof(HorizontalLine) && control.Right > rightMostPosition)
					{
						rightMostPosition = control.Right;
						rightMostContol = control;
					}
				}

				var control2 = rightMostContol;
				if (rightMostContol != null && control2 is UserControl)
				{
					// A UserControl spanning the whole client width gives no useful right edge, so
					// its children's right edges are scanned instead and shifted by its Left.
					if (rightMostContol.Width == ClientSize.Width)
					{
						rightMostPosition = 0;
						foreach (Control c in rightMostContol.Controls)
						{
							if (c.GetType() != typeof(HorizontalLine) && c.Right > rightMostPosition)
								rightMostPosition = c.Right;
						}

						rightMostPosition += control2.Left;
					}
				}
			}

			Button button = string.IsNullOrEmpty(this.helpId) ? this.btnCancel : this.btnHelp;
			// The right margin fills the gap between content and client edge: with width 344 and
			// content ending at 320 it becomes 24.
			button.Margin = new Padding(button.Margin.Left, button.Margin.Top, this.ClientSize.Width - rightMostPosition, button.Margin.Bottom);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Reached by Cancel, Escape or the window close box; choosing Cancel in the prompt
			// keeps the form open.
			if (DialogResult != DialogResult.OK && HasChanges())
			{
				string str = RentaZoResourceManager.Instance.GetString("ResourceEditFormBase.DiscardChanges.Caption");
				string str2 = RentaZoResourceManager.Instance.GetString("ResourceEditFormBase.DiscardChanges.Text");
				if (MessageBox.Show(this, str2, str, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel)
				{
					e.Cancel = true;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.btnHelp = new Button();
			this.tableLayoutPanel = new TableLayoutPanel();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.Location = new System.Drawing.Point(6, 3);
			this.btnOK.Margin = new Padding(0, 0, 4, 6);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(98, 3);
			this.btnCancel.Margin = new Padding(0, 0, 4, 6);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnHelp.Location = new System.Drawing.Point(190, 3);
			this.btnHelp.Margin = new Padding(0, 0, 6, 6);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(88, 23);
			this.btnHelp.TabIndex = 2;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseCompatibleTextRendering = true;
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.tableLayoutPanel.ColumnCount = 4;
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel.Controls.Add(this.btnHelp, 3, 0);
			this.tableLayoutPanel.Controls.Add(this.btnCancel, 2, 0);
			this.tableLayoutPanel.Controls.Add(this.btnOK, 1, 0);
			this.tableLayoutPanel.Location = new System.Drawing.Point(60, 239);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 1;
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(284, 32);
			this.tableLayoutPanel.TabIndex = 6;
			// 
			// ResourceEditFormBase
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(344, 271);
			this.Controls.Add(this.tableLayoutPanel);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ResourceEditFormBase";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "ResourceEditFormBase";
			this.tableLayoutPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
