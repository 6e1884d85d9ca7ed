using System.ComponentModel;
using System.Reflection;
using Bridarix.Utils.GUI;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.LanguageTerminal
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, LocalDeliveryController, after
    /// DeliverPackageToLTForm without its return package box.) Asks which files of a project without a
    /// return package to deliver to Language Terminal; callers read the Deliver* flags after an OK result.
    /// </summary>
    public class DeliverToLTForm : Form
    {
        private IContainer components;
        private Button btnCancel;
        private Button btnOK;
        private DeliverToLTControl deliverToLTControl1;
        private GroupBox gbLanguageTerminal;

        public DeliverToLTForm()
        {
            InitializeComponent();
            ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        public bool DeliverBilinguals
        {
            get { return deliverToLTControl1.DeliverBilinguals; }
            set { deliverToLTControl1.DeliverBilinguals = value; }
        }

        public bool DeliverExportedTranslations
        {
            get { return deliverToLTControl1.DeliverExportedTranslations; }
            set { deliverToLTControl1.DeliverExportedTranslations = value; }
        }

        public bool DeliverSourceDocuments
        {
            get { return deliverToLTControl1.DeliverSourceDocuments; }
            set { deliverToLTControl1.DeliverSourceDocuments = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.gbLanguageTerminal = new System.Windows.Forms.GroupBox();
            this.deliverToLTControl1 = new DeliverToLTControl();
            this.gbLanguageTerminal.SuspendLayout();
            this.SuspendLayout();
            // btnCancel
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(396, 199);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // btnOK
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(304, 199);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // gbLanguageTerminal
            this.gbLanguageTerminal.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbLanguageTerminal.Controls.Add(this.deliverToLTControl1);
            this.gbLanguageTerminal.Location = new System.Drawing.Point(12, 8);
            this.gbLanguageTerminal.Name = "gbLanguageTerminal";
            this.gbLanguageTerminal.Size = new System.Drawing.Size(472, 181);
            this.gbLanguageTerminal.TabIndex = 0;
            this.gbLanguageTerminal.TabStop = false;
            this.gbLanguageTerminal.Text = "Language Terminal";
            // deliverToLTControl1
            this.deliverToLTControl1.IsDeliverReturnPackageOptionVisible = false;
            this.deliverToLTControl1.Location = new System.Drawing.Point(6, 19);
            this.deliverToLTControl1.Name = "deliverToLTControl1";
            this.deliverToLTControl1.Size = new System.Drawing.Size(460, 152);
            this.deliverToLTControl1.TabIndex = 0;
            // DeliverToLTForm
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(494, 232);
            this.Controls.Add(this.gbLanguageTerminal);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeliverToLTForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Deliver to Language Terminal";
            this.gbLanguageTerminal.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
