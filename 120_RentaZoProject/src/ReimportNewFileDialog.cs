/*
 * Asks what to do with a document whose file is missing: remove it from the project (checked by
 * default) or browse to a new location. The caller fills DocumentName, shows the dialog modally,
 * and then reads the Checked state of the two radio buttons exposed as properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Project
{
	/// <summary>
	/// There had been missing source/trans files. This is a dialog that ask the user 
	/// to either choose a new file or remove the document from the project.
	/// </summary>
	public class ReimportNewFileDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelDocName;
		private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.RadioButton rbRemove;
        private System.Windows.Forms.RadioButton rbAddNew;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblOrigPath;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Control texts are localized right after the controls are created.
		/// </summary>
		public ReimportNewFileDialog()
		{
			InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.labelDocName = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.rbRemove = new System.Windows.Forms.RadioButton();
			this.rbAddNew = new System.Windows.Forms.RadioButton();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblOrigPath = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.label1.Location = new System.Drawing.Point(68, 88);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(366, 48);
			this.label1.TabIndex = 0;
			this.label1.Text = "The file you are trying to reimport has been removed from its original location. " +
				"You can choose to browse to a new location, or remove it from the project.";
			// 
			// labelDocName
			// 
			this.labelDocName.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.labelDocName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelDocName.Location = new System.Drawing.Point(8, 28);
			this.labelDocName.Name = "labelDocName";
			this.labelDocName.Size = new System.Drawing.Size(426, 56);
			this.labelDocName.TabIndex = 0;
			// 
			// btnOk
			// 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.Location = new System.Drawing.Point(280, 195);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(76, 23);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "&OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// rbRemove
			// 
			this.rbRemove.Checked = true;
			this.rbRemove.Location = new System.Drawing.Point(68, 144);
			this.rbRemove.Name = "rbRemove";
			this.rbRemove.Size = new System.Drawing.Size(368, 20);
			this.rbRemove.TabIndex = 3;
			this.rbRemove.TabStop = true;
			this.rbRemove.Text = "&Remove document from project";
			// 
			// rbAddNew
			// 
			this.rbAddNew.Location = new System.Drawing.Point(68, 168);
			this.rbAddNew.Name = "rbAddNew";
			this.rbAddNew.Size = new System.Drawing.Size(368, 17);
			this.rbAddNew.TabIndex = 4;
			this.rbAddNew.Text = "&Browse to new location";
			// 
			// btnCancel
			// 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(360, 195);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(76, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblOrigPath
			// 
			this.lblOrigPath.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.lblOrigPath.Location = new System.Drawing.Point(8, 8);
			this.lblOrigPath.Name = "lblOrigPath";
			this.lblOrigPath.Size = new System.Drawing.Size(430, 20);
			this.lblOrigPath.TabIndex = 6;
			this.lblOrigPath.Text = "Original file path";
			// 
			// ReimportNewFileDialog
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(442, 225);
			this.Controls.Add(this.lblOrigPath);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.rbAddNew);
			this.Controls.Add(this.rbRemove);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.labelDocName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReimportNewFileDialog";
			this.ShowInTaskbar = false;
			this.Text = "Browse to new location";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// btnOk has no DialogResult set in the designer, so setting it here closes the modal
		/// dialog with OK.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// btnCancel already carries DialogResult Cancel, so Close only ends the dialog the same
		/// way.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();	
		}

        /// <summary>
        /// Exposes the control itself; callers check Checked after the dialog closes.
        /// </summary>
        public RadioButton RbRemove
        {
            get { return this.rbRemove; }
        }


        public RadioButton RbAddNew
        {
            get { return this.rbAddNew; }
        }

        public string DocumentName
        {
            set { labelDocName.Text = value; }
        }
    }
}
