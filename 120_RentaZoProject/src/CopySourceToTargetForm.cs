/*
 * A fixed-size dialog that only collects a scope for copying source to target where the target is
 * empty; it does no copying itself. OK and Cancel close it through their DialogResult, and F1 or
 * the Help button opens the matching help page. The chosen range is read and set through Scope,
 * which forwards to the embedded ScopeSelectionControl.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.Project
{
	/// <summary>
	/// Summary description for CopySourceToTargetForm.
	/// </summary>
	public class CopySourceToTargetForm : System.Windows.Forms.Form
	{
		System.Windows.Forms.Button bOK;
		System.Windows.Forms.Button bCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private ScopeSelectionControl scopeSelectionControl;
		private Button btnHelp;
		GroupBox gbScope;

		public CopySourceToTargetForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
	
			// Skips the resize when the form is hosted in the designer.
			if (Bridarix.Utils.DesignHelper.IsDesigning()) return;
			// Stretches the scope control to the group box's display area while keeping its
			// current offset. For example, a display rectangle at x 3 and 454 wide, with the
			// control at left 8, gives 454 - (8 - 3) = 449.
			int width = this.gbScope.DisplayRectangle.Width - (this.scopeSelectionControl.Left - this.gbScope.DisplayRectangle.Left);
			int height = this.gbScope.DisplayRectangle.Height - (this.scopeSelectionControl.Top - this.gbScope.DisplayRectangle.Top);
			this.scopeSelectionControl.Size = new Size(width, height);
		}

		#region Properties
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Scope Scope
		{
			// The form keeps no scope state of its own; the value lives entirely in the scope
			// control.
			get { return scopeSelectionControl.Scope; }
			set { scopeSelectionControl.Scope = value; }
		}
		#endregion

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("Copy-source-to-target-where-empty.html");
		}

		/// <summary>
		/// KeyPreview is set, so F1 reaches the form even when a child control has focus. KeyData
		/// includes modifiers, so only a bare F1 matches.
		/// </summary>
		private void CopySourceToTargetForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
			{
				btnHelp_Click(null, null);
			}
		}
		
		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.gbScope = new System.Windows.Forms.GroupBox();
			this.scopeSelectionControl = new RentaZo.Project.ScopeSelectionControl();
			this.gbScope.SuspendLayout();
			this.SuspendLayout();
			// 
			// bOK
			// 
			this.bOK.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(196, 124);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(88, 23);
			this.bOK.TabIndex = 1;
			this.bOK.Text = "&OK";
			// 
			// bCancel
			// 
			this.bCancel.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(288, 124);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(88, 23);
			this.bCancel.TabIndex = 2;
			this.bCancel.Text = "&Cancel";
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btnHelp.Location = new System.Drawing.Point(380, 124);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(88, 23);
			this.btnHelp.TabIndex = 3;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// gbScope
			// 
			this.gbScope.Controls.Add(this.scopeSelectionControl);
			this.gbScope.Location = new System.Drawing.Point(8, 8);
			this.gbScope.Name = "gbScope";
			this.gbScope.Size = new System.Drawing.Size(460, 108);
			this.gbScope.TabIndex = 0;
			this.gbScope.TabStop = false;
			this.gbScope.Text = "Scope";
			// 
			// scopeSelectionControl
			// 
			this.scopeSelectionControl.ActiveDocumentIsAvailable = true;
			this.scopeSelectionControl.FromCursorIsAvailable = true;
			this.scopeSelectionControl.Location = new System.Drawing.Point(8, 20);
			this.scopeSelectionControl.Name = "scopeSelectionControl";
			this.scopeSelectionControl.OpennedDocsIsAvailable = true;
			this.scopeSelectionControl.ProjectIsAvailable = true;
			this.scopeSelectionControl.SelectedDocsIsAvailable = true;
			this.scopeSelectionControl.SelectionIsAvailable = true;
			this.scopeSelectionControl.Size = new System.Drawing.Size(446, 84);
			this.scopeSelectionControl.TabIndex = 0;
			this.scopeSelectionControl.TwoColumnsMode = true;
			// 
			// CopySourceToTargetForm
			// 
			this.AcceptButton = this.bOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(476, 153);
			this.Controls.Add(this.gbScope);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.bOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CopySourceToTargetForm";
			this.ShowInTaskbar = false;
			this.Text = "Copy source to target where empty";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CopySourceToTargetForm_KeyDown);
			this.gbScope.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
