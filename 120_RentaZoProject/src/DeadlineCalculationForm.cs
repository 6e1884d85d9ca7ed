using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ProjectOperations.Assignment;

namespace RentaZo.Project
{
	/// <summary>
	/// Written from its callers (AssignMultiUserForm, AutoAssignDocumentsForm); no part holds it.
	/// Dialog hosting a DeadlineCalculationControl; OK closes only when the control's values are valid.
	/// </summary>
	public class DeadlineCalculationForm : System.Windows.Forms.Form
	{
		private RentaZo.Project.DeadlineCalculationControl deadlineCalculationControl;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		public DeadlineCalculationForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.deadlineCalculationControl.SetToolTips(DeadlineCalculationControl.ToolTipSet.DeadlineCalculationForm);

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public IReadOnlyDictionary<AutoAssignRoleType, AutoAssignDeadline> Deadlines
		{
			get { return this.deadlineCalculationControl.Deadlines; }
			set { this.deadlineCalculationControl.Deadlines = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public ProjectDocumentAssignmentRememberedSettings RememberedSettings
		{
			get { return this.deadlineCalculationControl.RememberedSettings; }
			set { this.deadlineCalculationControl.RememberedSettings = value; }
		}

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

		/// <summary>
		/// Keeps the dialog open while a capacity box does not hold a whole number.
		/// </summary>
		private void bOK_Click(object sender, EventArgs e)
		{
			if (!this.deadlineCalculationControl.ValidateValues())
			{
				return;
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.deadlineCalculationControl = new RentaZo.Project.DeadlineCalculationControl();
			this.bOK = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// deadlineCalculationControl
			// 
			this.deadlineCalculationControl.Location = new System.Drawing.Point(8, 8);
			this.deadlineCalculationControl.Name = "deadlineCalculationControl";
			this.deadlineCalculationControl.Size = new System.Drawing.Size(691, 187);
			this.deadlineCalculationControl.TabIndex = 0;
			// 
			// bOK
			// 
			this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bOK.Location = new System.Drawing.Point(536, 204);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(75, 23);
			this.bOK.TabIndex = 1;
			this.bOK.Text = "OK";
			this.bOK.Click += new System.EventHandler(this.bOK_Click);
			// 
			// bCancel
			// 
			this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(620, 204);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(75, 23);
			this.bCancel.TabIndex = 2;
			this.bCancel.Text = "Cancel";
			// 
			// DeadlineCalculationForm
			// 
			this.AcceptButton = this.bOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(707, 237);
			this.Controls.Add(this.deadlineCalculationControl);
			this.Controls.Add(this.bOK);
			this.Controls.Add(this.bCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeadlineCalculationForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Deadline calculation";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
