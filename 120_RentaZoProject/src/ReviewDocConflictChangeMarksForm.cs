using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project
{
	/// <summary>
	/// Dialog: asks for the scope of the "review changes and conflicts" command. Written from its
	/// caller (ReviewDocumentConflictsChangesController.CollectItemsAndDisplayReviewTab); no part holds it.
	/// </summary>
	public class ReviewDocConflictChangeMarksForm : Form
	{
		private IContainer components;

		private GroupBox gbScope;

		private ScopeSelectionControl scopeSelectionControl;

		private Button btnCancel;

		private Button btnOk;

		public ReviewDocConflictChangeMarksForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// The selected scope.
		/// </summary>
		public Scope Scope
		{
			get { return scopeSelectionControl.Scope; }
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
			this.gbScope = new GroupBox();
			this.btnCancel = new Button();
			this.btnOk = new Button();
			this.scopeSelectionControl = new ScopeSelectionControl();
			this.gbScope.SuspendLayout();
			base.SuspendLayout();
			this.gbScope.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.gbScope.Controls.Add(this.scopeSelectionControl);
			this.gbScope.Location = new System.Drawing.Point(4, 4);
			this.gbScope.Name = "gbScope";
			this.gbScope.Size = new System.Drawing.Size(389, 108);
			this.gbScope.TabIndex = 0;
			this.gbScope.TabStop = false;
			this.gbScope.Text = "Scope";
			this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(305, 121);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			this.btnOk.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(213, 121);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(88, 23);
			this.btnOk.TabIndex = 1;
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
			base.AcceptButton = this.btnOk;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = this.btnCancel;
			base.ClientSize = new System.Drawing.Size(398, 152);
			base.Controls.Add(this.gbScope);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.btnOk);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ReviewDocConflictChangeMarksForm";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			this.Text = "Review changes and conflicts";
			this.gbScope.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
