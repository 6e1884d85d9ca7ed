/*
 * Collects two choices for clearing comments: which comment categories to clear, read from four
 * checkboxes, and which scope, read from the embedded scope selection control. OK and Cancel close
 * the dialog only through their DialogResult values and have no click handlers, so
 * GetCategoriesToClear and Scope are meant to be read once the dialog has returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.CoreStructures;

namespace RentaZo.Project.Dialogs
{
	/// <summary>
	/// Dialog: Brings in the possible options for the "clear comments" commands.
	/// </summary>
	public class ClearCommentsForm : Form
	{
		private IContainer components;

		private GroupBox gbClearWhat;

		private GroupBox gbScope;

		private ScopeSelectionControl scopeSelectionControl;

		private Button btnHelp;

		private Button btnCancel;

		private Button btnOk;

		private FlowLayoutPanel flpClearWhat;

		private CheckBox cbInformation;

		private CheckBox cbWarning;

		private CheckBox cbError;

		private CheckBox cbOther;

		/// <summary>
		/// Initializes a new instance of the <see cref="ClearCommentsForm"/> class.
		/// </summary>
		public ClearCommentsForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Returns the categories to clear, based on the checkboxes.
		/// </summary>
		public List<CommentCategory> GetCategoriesToClear()
		{
			// Categories are added in the fixed order Information, Warning, Error, Other. All four
			// boxes start checked, and the list is empty if the user unchecks every one.
			List<CommentCategory> ret = new List<CommentCategory>();
			if (this.cbInformation.Checked)
			{
				ret.Add(CommentCategory.Information);
			}
			if (this.cbWarning.Checked)
			{
				ret.Add(CommentCategory.Warning);
			}
			if (this.cbError.Checked)
			{
				ret.Add(CommentCategory.Error);
			}
			if (this.cbOther.Checked)
			{
				ret.Add(CommentCategory.Other);
			}
			return ret;
		}

		/// <summary>
		/// The selected scope.
		/// </summary>
		public Scope Scope
		{
			get { return scopeSelectionControl.Scope; }
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("Clear-comments.html");
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// KeyPreview is set in InitializeComponent, so F1 reaches the form even when a child
			// control has focus. The help handler ignores the null sender and args passed to it.
			if (e.KeyData == Keys.F1)
			{
				btnHelp_Click(null, null);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.gbClearWhat = new GroupBox();
			this.flpClearWhat = new FlowLayoutPanel();
			this.cbInformation = new CheckBox();
			this.cbWarning = new CheckBox();
			this.cbError = new CheckBox();
			this.cbOther = new CheckBox();
			this.gbScope = new GroupBox();
			this.btnHelp = new Button();
			this.btnCancel = new Button();
			this.btnOk = new Button();
			this.scopeSelectionControl = new ScopeSelectionControl();
			this.gbClearWhat.SuspendLayout();
			this.flpClearWhat.SuspendLayout();
			this.gbScope.SuspendLayout();
			base.SuspendLayout();
			this.gbClearWhat.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.gbClearWhat.Controls.Add(this.flpClearWhat);
			this.gbClearWhat.Location = new System.Drawing.Point(4, 120);
			this.gbClearWhat.Name = "gbClearWhat";
			this.gbClearWhat.Size = new System.Drawing.Size(389, 44);
			this.gbClearWhat.TabIndex = 6;
			this.gbClearWhat.TabStop = false;
			this.gbClearWhat.Text = "Clear what";
			this.flpClearWhat.Controls.Add(this.cbInformation);
			this.flpClearWhat.Controls.Add(this.cbWarning);
			this.flpClearWhat.Controls.Add(this.cbError);
			this.flpClearWhat.Controls.Add(this.cbOther);
			this.flpClearWhat.Dock = DockStyle.Fill;
			this.flpClearWhat.Location = new System.Drawing.Point(3, 16);
			this.flpClearWhat.Name = "flpClearWhat";
			this.flpClearWhat.Size = new System.Drawing.Size(383, 25);
			this.flpClearWhat.TabIndex = 4;
			this.cbInformation.AutoSize = true;
			this.cbInformation.Checked = true;
			this.cbInformation.CheckState = CheckState.Checked;
			this.cbInformation.Location = new System.Drawing.Point(3, 3);
			this.cbInformation.Margin = new Padding(3, 3, 6, 3);
			this.cbInformation.Name = "cbInformation";
			this.cbInformation.Size = new System.Drawing.Size(78, 17);
			this.cbInformation.TabIndex = 0;
			this.cbInformation.Text = "Information";
			this.cbInformation.UseVisualStyleBackColor = true;
			this.cbWarning.AutoSize = true;
			this.cbWarning.Checked = true;
			this.cbWarning.CheckState = CheckState.Checked;
			this.cbWarning.Location = new System.Drawing.Point(90, 3);
			this.cbWarning.Margin = new Padding(3, 3, 6, 3);
			this.cbWarning.Name = "cbWarning";
			this.cbWarning.Size = new System.Drawing.Size(66, 17);
			this.cbWarning.TabIndex = 1;
			this.cbWarning.Text = "Warning";
			this.cbWarning.UseVisualStyleBackColor = true;
			this.cbError.AutoSize = true;
			this.cbError.Checked = true;
			this.cbError.CheckState = CheckState.Checked;
			this.cbError.Location = new System.Drawing.Point(165, 3);
			this.cbError.Margin = new Padding(3, 3, 6, 3);
			this.cbError.Name = "cbError";
			this.cbError.Size = new System.Drawing.Size(48, 17);
			this.cbError.TabIndex = 2;
			this.cbError.Text = "Error";
			this.cbError.UseVisualStyleBackColor = true;
			this.cbOther.AutoSize = true;
			this.cbOther.Checked = true;
			this.cbOther.CheckState = CheckState.Checked;
			this.cbOther.Location = new System.Drawing.Point(222, 3);
			this.cbOther.Margin = new Padding(3, 3, 6, 3);
			this.cbOther.Name = "cbOther";
			this.cbOther.Size = new System.Drawing.Size(52, 17);
			this.cbOther.TabIndex = 3;
			this.cbOther.Text = "Other";
			this.cbOther.UseVisualStyleBackColor = true;
			this.gbScope.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.gbScope.Controls.Add(this.scopeSelectionControl);
			this.gbScope.Location = new System.Drawing.Point(4, 4);
			this.gbScope.Name = "gbScope";
			this.gbScope.Size = new System.Drawing.Size(389, 108);
			this.gbScope.TabIndex = 5;
			this.gbScope.TabStop = false;
			this.gbScope.Text = "Scope";
			this.btnHelp.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnHelp.Location = new System.Drawing.Point(305, 169);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(88, 23);
			this.btnHelp.TabIndex = 9;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
			this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(213, 169);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "&Cancel";
			this.btnOk.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(121, 169);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(88, 23);
			this.btnOk.TabIndex = 7;
			this.btnOk.Text = "&OK";
			this.scopeSelectionControl.ActiveDocumentIsAvailable = true;
			this.scopeSelectionControl.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.scopeSelectionControl.FromCursorIsAvailable = true;
			this.scopeSelectionControl.IncludeViewsIsAvailable = true;
			this.scopeSelectionControl.Location = new System.Drawing.Point(8, 20);
			this.scopeSelectionControl.Name = "scopeSelectionControl";
			this.scopeSelectionControl.OpennedDocsIsAvailable = true;
			this.scopeSelectionControl.ProjectIsAvailable = true;
			this.scopeSelectionControl.SelectedDocsIsAvailable = true;
			this.scopeSelectionControl.SelectionIsAvailable = true;
			this.scopeSelectionControl.Size = new System.Drawing.Size(378, 84);
			this.scopeSelectionControl.TabIndex = 0;
			this.scopeSelectionControl.TwoColumnsMode = true;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = this.btnCancel;
			base.ClientSize = new System.Drawing.Size(398, 200);
			base.Controls.Add(this.gbClearWhat);
			base.Controls.Add(this.gbScope);
			base.Controls.Add(this.btnHelp);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.btnOk);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.KeyPreview = true;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ClearCommentsForm";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			this.Text = "Clear comments";
			this.gbClearWhat.ResumeLayout(false);
			this.flpClearWhat.ResumeLayout(false);
			this.flpClearWhat.PerformLayout();
			this.gbScope.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
