/*
 * Builds a composite settings page that places a translation memory global settings control beside
 * a user information control inside a group box, and registers both with the base page through
 * addPage.
 */
using System.Windows.Forms;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.TranslationMemory;
using RentaZo.Application;

namespace RentaZo.Project
{
    [RentaZoLocalized]
    public class TMSettingsUserInfoControl : RentaZo.Controls.CompositeConfigPage
    {
        private System.Windows.Forms.GroupBox groupUserInfo;
        private System.ComponentModel.Container components;
        public RentaZo.Application.UserInformationControl userInformationControl;
        public TMGlbSettingsControl tmGlbSettingsControl;

        public TMSettingsUserInfoControl()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Localization runs after InitializeComponent so it replaces the designer texts,
            // including the group box caption.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // Both controls exist only after InitializeComponent, so they are registered here,
            // with user information first.
            addPage(userInformationControl);
            addPage(tmGlbSettingsControl);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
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
            this.tmGlbSettingsControl = new RentaZo.TranslationMemory.TMGlbSettingsControl();
            this.groupUserInfo = new System.Windows.Forms.GroupBox();
            this.userInformationControl = new RentaZo.Application.UserInformationControl();
            this.groupUserInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // tmGlbSettingsControl
            // 
            this.tmGlbSettingsControl.AlwaysApplyMode = true;
            this.tmGlbSettingsControl.AlwaysInitMode = true;
            this.tmGlbSettingsControl.AskUserToConfirmLeavingPageIfChanged = false;
            this.tmGlbSettingsControl.Location = new System.Drawing.Point(4, 0);
            this.tmGlbSettingsControl.Name = "tmGlbSettingsControl";
            this.tmGlbSettingsControl.Size = new System.Drawing.Size(310, 400);
            this.tmGlbSettingsControl.TabIndex = 3;
            // 
            // groupUserInfo
            // 
            this.groupUserInfo.Controls.Add(this.userInformationControl);
            this.groupUserInfo.Location = new System.Drawing.Point(320, 4);
            this.groupUserInfo.Name = "groupUserInfo";
            this.groupUserInfo.Size = new System.Drawing.Size(340, 392);
            this.groupUserInfo.TabIndex = 0;
            this.groupUserInfo.TabStop = false;
            this.groupUserInfo.Text = "User information";
            // 
            // userInformationControl
            // 
            this.userInformationControl.AlwaysApplyMode = true;
            this.userInformationControl.AlwaysInitMode = true;
            this.userInformationControl.AskUserToConfirmLeavingPageIfChanged = false;
            this.userInformationControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.userInformationControl.Location = new System.Drawing.Point(4, 16);
            this.userInformationControl.Name = "userInformationControl";
            this.userInformationControl.Size = new System.Drawing.Size(332, 372);
            this.userInformationControl.TabIndex = 2;
            // 
            // TMSettingsUserInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tmGlbSettingsControl);
            this.Controls.Add(this.groupUserInfo);
            this.Name = "TMSettingsUserInfoControl";
            this.Size = new System.Drawing.Size(666, 400);
            this.groupUserInfo.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
