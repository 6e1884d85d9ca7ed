/*
 * A wizard page that lets the user choose between two active-row behaviours, each shown beside an
 * image loaded from the assembly's embedded resources. The constructor builds the designer
 * controls and localizes their texts. Outside the designer it then calls init, which selects the
 * radio button that matches the stored MQLayoutSettings.ActiveRowBehavior. The horizontal button
 * maps to MiddleHorizontal and the vertical one to Anywhere. Undo re-reads the stored value, and
 * FinalSave writes the selection back only when it differs from what is stored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project.Logic;
using RentaZo.Controls;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project.Dialogs
{
    public class StWizLayoutControl : StWizBaseControl
    {
        private IContainer components;
        private RadioButton rbHorizontal;
        private RadioButton rbVertical;
        private PictureBox pctHorizontal;
        private PictureBox pctVertical;
        private TextBox txtDummy;

        public StWizLayoutControl()
        {
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // Returning here in the designer keeps init from loading resources and reading the
            // settings singleton at design time.
            if (DesignHelper.IsDesigning())
                return;

            init();
        }
        void init()
        {
            SetHtmlPage("x_st_wiz_layout");
            lblTopText.Text = RentaZoResourceManager.Instance.GetString("StartupWizard.Layout.Text");
            // The resource names must match the embedded names exactly, including the namespace
            // prefix, or no image stream is found.
            pctHorizontal.BackgroundImage = Image.FromStream(
                Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "RentaZo.Project.MiscResources.segment_horizontal2.png"));
            pctVertical.BackgroundImage = Image.FromStream(
                Assembly.GetExecutingAssembly().GetManifestResourceStream(
                "RentaZo.Project.MiscResources.segment_vertical2.png"));

            // ImageLayout.None draws each image at its own size from the top-left corner, without
            // stretching it to the picture box.
            pctHorizontal.BackgroundImageLayout = ImageLayout.None;
            pctVertical.BackgroundImageLayout = ImageLayout.None;

            // Any stored value other than MiddleHorizontal selects the vertical button, so every
            // other behaviour shows as vertical here.
            if (MQLayoutSettings.Instance.ActiveRowBehavior == ActiveRowBehaviors.MiddleHorizontal)
                rbHorizontal.Checked = true;
            else
                rbVertical.Checked = true;

            // The handlers are attached only after the initial Checked assignment, so setting up
            // the page does not fire them.
            rbHorizontal.CheckedChanged += new EventHandler(rbHorizontal_CheckedChanged);
            rbVertical.CheckedChanged += new EventHandler(rbVertical_CheckedChanged);
        }

        private void rbVertical_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void rbHorizontal_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Discards an unsaved choice by re-selecting the button that matches the value currently
        /// stored.
        /// </summary>
        public override void Undo()
        {
            if (MQLayoutSettings.Instance.ActiveRowBehavior == ActiveRowBehaviors.MiddleHorizontal)
                rbHorizontal.Checked = true;
            else
                rbVertical.Checked = true;
        }

        public override bool FinalSave()
        {
            // Saving only on a real difference avoids rewriting the settings file when the user
            // kept the current choice.
            if (rbHorizontal.Checked == true && MQLayoutSettings.Instance.ActiveRowBehavior != ActiveRowBehaviors.MiddleHorizontal)
            {
                MQLayoutSettings.Instance.ActiveRowBehavior = ActiveRowBehaviors.MiddleHorizontal;
                MQLayoutSettings.Instance.Save();
            }
            else if (rbVertical.Checked == true && MQLayoutSettings.Instance.ActiveRowBehavior != ActiveRowBehaviors.Anywhere)
            {
                MQLayoutSettings.Instance.ActiveRowBehavior = ActiveRowBehaviors.Anywhere;
                MQLayoutSettings.Instance.Save();
            }

            return true;
        }

        /// <summary>
        /// Focus that reaches the page itself is passed on to the vertical picture box before the
        /// base raises GotFocus.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            pctVertical.Focus();
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components is not assigned in InitializeComponent, so this check is what keeps
                // Dispose from failing.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbHorizontal = new System.Windows.Forms.RadioButton();
            this.rbVertical = new System.Windows.Forms.RadioButton();
            this.pctHorizontal = new System.Windows.Forms.PictureBox();
            this.pctVertical = new System.Windows.Forms.PictureBox();
            this.txtDummy = new System.Windows.Forms.TextBox();
            this.leftPanel.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctHorizontal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctVertical)).BeginInit();
            this.SuspendLayout();
            // 
            // leftPanel
            // 
            this.leftPanel.Controls.Add(this.txtDummy);
            this.leftPanel.Controls.Add(this.pctVertical);
            this.leftPanel.Controls.Add(this.pctHorizontal);
            this.leftPanel.Controls.Add(this.rbVertical);
            this.leftPanel.Controls.Add(this.rbHorizontal);
            this.leftPanel.Controls.SetChildIndex(this.rbHorizontal, 0);
            this.leftPanel.Controls.SetChildIndex(this.rbVertical, 0);
            this.leftPanel.Controls.SetChildIndex(this.pctHorizontal, 0);
            this.leftPanel.Controls.SetChildIndex(this.pctVertical, 0);
            this.leftPanel.Controls.SetChildIndex(this.txtDummy, 0);
            this.leftPanel.Controls.SetChildIndex(this.lblTopText, 0);
            // 
            // lblTopText
            // 
            this.lblTopText.Size = new System.Drawing.Size(424, 100);
            // 
            // rbHorizontal
            // 
            this.rbHorizontal.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.rbHorizontal.Location = new System.Drawing.Point(8, 185);
            this.rbHorizontal.Name = "rbHorizontal";
            this.rbHorizontal.Size = new System.Drawing.Size(16, 20);
            this.rbHorizontal.TabIndex = 2;
            this.rbHorizontal.TabStop = true;
            this.rbHorizontal.UseVisualStyleBackColor = true;
            // 
            // rbVertical
            // 
            this.rbVertical.Checked = true;
            this.rbVertical.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.rbVertical.Location = new System.Drawing.Point(8, 128);
            this.rbVertical.Name = "rbVertical";
            this.rbVertical.Size = new System.Drawing.Size(16, 20);
            this.rbVertical.TabIndex = 1;
            this.rbVertical.TabStop = true;
            this.rbVertical.UseVisualStyleBackColor = true;
            // 
            // pctHorizontal
            // 
            this.pctHorizontal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pctHorizontal.Location = new System.Drawing.Point(24, 168);
            this.pctHorizontal.Name = "pctHorizontal";
            this.pctHorizontal.Size = new System.Drawing.Size(408, 54);
            this.pctHorizontal.TabIndex = 17;
            this.pctHorizontal.TabStop = false;
            // 
            // pctVertical
            // 
            this.pctVertical.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pctVertical.Location = new System.Drawing.Point(24, 124);
            this.pctVertical.Name = "pctVertical";
            this.pctVertical.Size = new System.Drawing.Size(408, 28);
            this.pctVertical.TabIndex = 18;
            this.pctVertical.TabStop = false;
            // 
            // txtDummy
            // 
            this.txtDummy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDummy.Location = new System.Drawing.Point(596, 396);
            this.txtDummy.Name = "txtDummy";
            this.txtDummy.Size = new System.Drawing.Size(60, 20);
            this.txtDummy.TabIndex = 1;
            this.txtDummy.Text = "To swallow focus";
            this.txtDummy.Visible = false;
            // 
            // StWizLayoutControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "StWizLayoutControl";
            this.leftPanel.ResumeLayout(false);
            this.leftPanel.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pctHorizontal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pctVertical)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
