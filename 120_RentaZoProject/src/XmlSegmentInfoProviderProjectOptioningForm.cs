/*
 * Dialog that edits a set of XML segment check options for one project file. The two-argument
 * constructor copies the option flags into the embedded checkboxes. OK writes the checkbox states
 * back into that same options object, serialises it to the file path given at construction and
 * disposes the form. Cancel only returns DialogResult.Cancel, leaving the options object and the
 * file untouched.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Reflection;
using RentaZo.Common.Localizer;
using RentaZo.Common;
using RentaZo.Security;

using RentaZo.TMEngineWrapper;
using GenuineChannels.Context;

namespace RentaZo.Project
{
	public class XmlSegmentInfoProviderProjectOptioningForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// The caller's options object; btnOk_Click writes the checkbox states into it and then
        /// serialises it.
        /// </summary>
        private XmlSegmentInfoProviderOptions origOptions = null;
        private string filename = null;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Ok
        /// </summary>
        private System.Windows.Forms.Button btnOk;

        /// <summary>
        /// Cancel
        /// </summary>
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Options
        /// </summary>
        private XmlSegmentInfoProviderGlobalOptioningControl optionCtrl;
        /// <summary>
        /// Help
        /// </summary>
    	private System.Windows.Forms.Button btnHelp;

		public XmlSegmentInfoProviderProjectOptioningForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

        public XmlSegmentInfoProviderProjectOptioningForm(string filename, XmlSegmentInfoProviderOptions origeOptions)
        {
            //Required for Windows Form Designer support.
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // Keeps the caller's object so btnOk_Click can update it before saving.
            this.origOptions = origeOptions;

            // Each checkbox starts from its matching flag; the segment-change box maps to
            // CheckDuringTrans.
            optionCtrl.cb02002.Checked = origOptions.O02002;
            optionCtrl.cb02003.Checked = origOptions.O02003;
			optionCtrl.cb02005.Checked = origOptions.O02005;
			optionCtrl.cb02006.Checked = origOptions.O02006;
            optionCtrl.cb02011.Checked = origOptions.O02011;
            optionCtrl.cbSegmentChangeCheck.Checked = origOptions.CheckDuringTrans;

            this.filename = filename;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
        }

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            // update
            origOptions.O02002 = optionCtrl.cb02002.Checked;
            origOptions.O02003 = optionCtrl.cb02003.Checked;
			origOptions.O02005 = optionCtrl.cb02005.Checked;
			origOptions.O02006 = optionCtrl.cb02006.Checked;
            origOptions.O02011 = optionCtrl.cb02011.Checked;
            origOptions.CheckDuringTrans = optionCtrl.cbSegmentChangeCheck.Checked;

            // Runs after all six flags are copied, so the file holds the dialog's final state; the
            // form is then disposed directly, as btnOk sets no DialogResult.
            origOptions.serializeBinary(filename);
            this.Dispose();
        }

        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            // Opens the help topic for project XML error settings, passing this form to ShowHelp.
            RentaZo.Controls.HelpHelper.ShowHelp(this, "en_0153_pXMLerrors.html");
        }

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
		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.optionCtrl = new RentaZo.Project.XmlSegmentInfoProviderGlobalOptioningControl();
            this.btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(204, 204);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(80, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(288, 204);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // optionCtrl
            // 
            this.optionCtrl.AlwaysApplyMode = true;
            this.optionCtrl.AlwaysInitMode = true;
            this.optionCtrl.AskUserToConfirmLeavingPageIfChanged = false;
            this.optionCtrl.Location = new System.Drawing.Point(8, 8);
            this.optionCtrl.MinimumSize = new System.Drawing.Size(425, 162);
            this.optionCtrl.Name = "optionCtrl";
            this.optionCtrl.Size = new System.Drawing.Size(448, 193);
            this.optionCtrl.TabIndex = 0;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(372, 204);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(80, 23);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // XmlSegmentInfoProviderProjectOptioningForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(464, 232);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.optionCtrl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "XmlSegmentInfoProviderProjectOptioningForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Project XML error and warning settings";
            this.TopMost = true;
            this.ResumeLayout(false);

		}
		#endregion

	}
}
