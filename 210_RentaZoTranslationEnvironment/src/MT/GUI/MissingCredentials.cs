/*
 * A small warning control that shows a red, right-aligned "missing credentials" label beside an
 * icon. A click on the label or the icon is passed on as a click on the control itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Controls;

namespace RentaZo.TranslationEnvironment.MT.GUI
{
    public class ExtendedPluginSettings
    {
        public bool HasMissingSecureSettings { get; set; }
        public bool ShouldHaveSecureSettings { get; set; }
    }

    public class MissingCredentials : UserControl
    {
        private System.ComponentModel.IContainer components;
        private PictureBox pbIcon;

        private Label lbMissingCredentials;

        public MissingCredentials()
        {
            this.InitializeComponent();
            // At design time the constructor stops after layout, so localized text, the icon, the
            // red colour and click forwarding are set up only at run time.
            if (Bridarix.Utils.DesignHelper.IsDesigning())
            {
                return;
            }

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            this.pbIcon.Image = ImageProviderProxy.GetImage(ImageName.MainForm_TM_tab_icon_warning_book_small_image);
            this.lbMissingCredentials.ForeColor = Color.FromArgb(239, 63, 63);
            
            // Only the children present at this point are hooked, so a child added later would not
            // forward its clicks.
            foreach (Control child in this.Controls)
            {
                child.Click += RaiseClick;
            }
            // The same children are unhooked on disposal, so no handler on a child still points
            // back at this control.
            this.Disposed += (s, e) =>
            {
                foreach (Control child in this.Controls)
                {
                    child.Click -= RaiseClick;
                }
            };
        }

        private void RaiseClick(object sender, EventArgs e)
        {
            // The control raises its own Click with itself as sender, so subscribers see the
            // control rather than the label or icon that was clicked.
            this.InvokeOnClick(this, e);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.pbIcon = new System.Windows.Forms.PictureBox();
            this.lbMissingCredentials = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // pbIcon
            // 
            this.pbIcon.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
            this.pbIcon.Location = new System.Drawing.Point(171, 4);
            this.pbIcon.Margin = new System.Windows.Forms.Padding(0);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new System.Drawing.Size(20, 20);
            this.pbIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbIcon.TabIndex = 0;
            this.pbIcon.TabStop = false;
            // 
            // lbMissingCredentials
            // 
            this.lbMissingCredentials.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
            this.lbMissingCredentials.Location = new System.Drawing.Point(0, 4);
            this.lbMissingCredentials.Name = "lbMissingCredentials";
            this.lbMissingCredentials.Size = new System.Drawing.Size(167, 20);
            this.lbMissingCredentials.TabIndex = 1;
            this.lbMissingCredentials.Text = "Missing credentials";
            this.lbMissingCredentials.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // MissingCredentials
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbMissingCredentials);
            this.Controls.Add(this.pbIcon);
            this.Name = "MissingCredentials";
            this.Size = new System.Drawing.Size(195, 28);
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
