/*
 * Startup-wizard controls that let the user switch plugin lookups on or off. The page class looks
 * for the translation-memory plugin whose PluginID is "MyMemory" and, if it exists, hosts one
 * StWizTMPluginInfoControl row for it in a table panel. Each row's checkbox writes the enabled
 * state to the plugin info, notifies the plugin manager, updates the disabled-plugin list in
 * LookupSettings and saves at once. Undo on the page is forwarded to the row, which restores the
 * state it recorded when it was built. StWizTermPluginInfoControl follows the same pattern for
 * term-base addins.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.TMPlugin;
using Bridarix.Utils;
using RentaZo.Addins.Common.Framework;
using DesignHelper = RentaZo.Common.DesignHelper;


namespace RentaZo.Project.Dialogs
{
    public class StWizTermPluginControl : StWizBaseControl
    {
        private TMPluginPluginInfo tmInfo1;
        private StWizTMPluginInfoControl tmInfoCtrl1;
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tlpPanel;

        public StWizTermPluginControl()
        {
            InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // At design time, init is skipped so that the designer never queries the plugin
            // manager or the settings.
            if (DesignHelper.IsDesigning())
                return;

            this.init();
        }

        private void init()
        {
            // The row styles from InitializeComponent (a percent row and a 180-pixel row) are
            // cleared, so the only row style is the one sized for the plugin row below.
            this.tlpPanel.Padding = new Padding(0, 0, 1, 0);
            this.tlpPanel.RowStyles.Clear();

            this.lblTopText.Text = RentaZoResourceManager.Instance.GetString("StartupWizard.TBTMPlugins.Text");
            this.SetHtmlPage("x_st_wiz_tbtmplugins");


            // FirstOrDefault gives null when no director has this PluginID; then no row is added,
            // and both Undo and FinalSave treat the page as empty.
            this.tmInfo1 = TMPluginManager.Instance.Directors.FirstOrDefault((inf) => inf.Director.PluginID == "MyMemory");

            if (this.tmInfo1 != null)
            {
                tmInfoCtrl1 = new StWizTMPluginInfoControl(tmInfo1);
                this.tlpPanel.Controls.Add(tmInfoCtrl1);
                // The row height covers the control plus its vertical margins. For example, 51 + 3
                // + 3 = 57 with the default margin of 3.
                this.tlpPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, tmInfoCtrl1.Height + tmInfoCtrl1.Margin.Top + tmInfoCtrl1.Margin.Bottom));
                tmInfoCtrl1.Dock = DockStyle.Fill;
            }
            
        }

        /// <summary>
        /// The row can be null when the plugin was not found, so the call is guarded.
        /// </summary>
        public override void Undo()
        {
            if (this.tmInfoCtrl1 != null)
                this.tmInfoCtrl1.Undo();
        }

        /// <summary>
        /// Commits the page. It only adds the grid-lookup switch-off, because the checkbox handler
        /// has already saved the enabled state and the disabled list.
        /// </summary>
        public override bool FinalSave()
        {
            bool needSave = false;

            // With no plugin, the method returns before stepsToNextPage is set.
            if (this.tmInfo1 == null)
                return true;

            // Only the disabled case is written here. An enabled plugin leaves TMPluginGridLookup
            // as the checkbox handler set it.
            if (!tmInfo1.Enabled)
            {
                LookupSettings.Instance.TMPluginGridLookup = false;
                needSave = true;
            }

            if (needSave)
                LookupSettings.Instance.Save();

            // This is set only when the plugin row exists.
            this.stepsToNextPage = 2;

            return true;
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
            this.tlpPanel = new TableLayoutPanel();
            this.leftPanel.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // leftPanel
            // 
            this.leftPanel.Controls.Add(this.tlpPanel);
            this.leftPanel.Size = new Size(440, 328);
            this.leftPanel.Controls.SetChildIndex(this.tlpPanel, 0);
            this.leftPanel.Controls.SetChildIndex(this.lblTopText, 0);
            // 
            // lblTopText
            // 
            this.lblTopText.Size = new Size(424, 124);
            // 
            // splitContainer
            // 
            this.splitContainer.Size = new Size(660, 328);
            // 
            // tlpPanel
            // 
            this.tlpPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tlpPanel.AutoScroll = true;
            this.tlpPanel.ColumnCount = 1;
            this.tlpPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpPanel.Location = new Point(2, 148);
            this.tlpPanel.Name = "tlpPanel";
            this.tlpPanel.RowCount = 1;
            this.tlpPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 180F));
            this.tlpPanel.Size = new Size(436, 180);
            this.tlpPanel.TabIndex = 1;
            this.tlpPanel.TabStop = true;
            // 
            // StWizTermPluginControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "StWizTermPluginControl";
            this.Size = new Size(660, 328);
            this.leftPanel.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }


    /// <summary>
    /// A row for one term-base addin: logo, name and enable checkbox. It writes changes to
    /// LookupSettings immediately.
    /// </summary>
    [NonLocalized]
    public class StWizTermPluginInfoControl : UserControl
    {
        private Termbase.TBAddin.TBAddinInfo tbInfo;
        /// <summary>
        /// The enabled state at construction. Undo compares the checkbox against it.
        /// </summary>
        private bool wasEnabled;
        private System.ComponentModel.IContainer components;
        private ImageList imgList;
        private PictureBox pctLogo;
        private Label lblName;
        private CheckBox chkTBAddinEnabled;

        public StWizTermPluginInfoControl(Termbase.TBAddin.TBAddinInfo tbInfo)
        {
            InitializeComponent();

            // The click handler is attached before the design-time check, so it is also wired in
            // the designer.
            pctLogo.Click += new EventHandler(pctLogo_Click);

            if (DesignHelper.IsDesigning())
                return;

            this.tbInfo = tbInfo;

            // The icon goes through the image list so it is shown at 32x32 with 8-bit colour
            // depth. Index 0 is this icon, because the list holds nothing else.
            imgList.Images.Add(tbInfo.Director.DisplayIcon);
            pctLogo.Image = imgList.Images[0];
            lblName.Text = tbInfo.Director.FriendlyName + " " + RentaZoResourceManager.Instance.GetString("StartupWizard.TBPluginInfo.Type");

            // Checked is set before CheckedChanged is attached, so loading the initial value does
            // not call saveData.
            chkTBAddinEnabled.Checked = this.wasEnabled = tbInfo.Enabled;
            chkTBAddinEnabled.CheckedChanged += new EventHandler(chkTBAddinEnabled_CheckedChanged);
        }

        /// <summary>
        /// Opens the addin's options and then marks the addin as enabled, whatever the form's
        /// outcome. If the box was unchecked, setting Checked raises CheckedChanged, so saveData
        /// also runs and the settings are saved twice.
        /// </summary>
        private void pctLogo_Click(object sender, EventArgs e)
        {
            tbInfo.Director.ShowOptionsForm(this.ParentForm);

            tbInfo.Enabled = true;
            chkTBAddinEnabled.Checked = true;

            Termbase.TBAddin.TBAddinManager.Instance.PluginAvailabilityChanged();
            LookupSettings.Instance.TBDisabledPlugins.Remove(tbInfo.Director.PluginID);
            LookupSettings.Instance.Save();
        }

        protected override void OnLoad(EventArgs e)
        {
            //fix position of the image
            if (pctLogo.Left - chkTBAddinEnabled.Right <= 0)
            {
                // Puts the logo 5 pixels right of the checkbox when they overlap. With the
                // designer values, the checkbox's right edge is 4 + 20 = 24 and the logo's left
                // edge is 24, so the difference is 0 and the logo moves to 29.
                pctLogo.Location = new Point(pctLogo.Location.X - pctLogo.Left + chkTBAddinEnabled.Right + 5, pctLogo.Location.Y);
            }

            base.OnLoad(e);
        }

        private void chkTBAddinEnabled_CheckedChanged(object sender, EventArgs e)
        {
            saveData();
        }

        /// <summary>
        /// The plugin info and manager are updated before the disabled list, and Save runs last so
        /// that both branches are persisted. Unchecking does not reset TBAddinGridLookup.
        /// </summary>
        private void saveData()
        {
            this.tbInfo.Enabled = chkTBAddinEnabled.Checked;

            Termbase.TBAddin.TBAddinManager.Instance.PluginAvailabilityChanged();

            if (chkTBAddinEnabled.Checked)
            {
                LookupSettings.Instance.TBAddinGridLookup = true;
                LookupSettings.Instance.TBDisabledPlugins.Remove(tbInfo.Director.PluginID);
                (tbInfo.Director as IModuleEx).PluginEnabled = true;
            }
            else
            {
                LookupSettings.Instance.TBDisabledPlugins.Add(tbInfo.Director.PluginID);
                (tbInfo.Director as IModuleEx).PluginEnabled = false;
            }

            LookupSettings.Instance.Save();
        }

        /// <summary>
        /// Restores the state recorded at construction and does nothing when the checkbox already
        /// matches it. Assigning Checked here raises CheckedChanged, so saveData writes the same
        /// values again.
        /// </summary>
        public void Undo()
        {
            if (this.wasEnabled && !chkTBAddinEnabled.Checked)
            {
                LookupSettings.Instance.TBAddinGridLookup = true;
                LookupSettings.Instance.TBDisabledPlugins.Remove(tbInfo.Director.PluginID);
                Termbase.TBAddin.TBAddinManager.Instance.PluginAvailabilityChanged();
                this.tbInfo.Enabled = chkTBAddinEnabled.Checked = true;
                (tbInfo.Director as IModuleEx).PluginEnabled = true;
                LookupSettings.Instance.Save();
            }
            else if ((!this.wasEnabled && chkTBAddinEnabled.Checked))
            {
                LookupSettings.Instance.TBDisabledPlugins.Add(tbInfo.Director.PluginID);
                Termbase.TBAddin.TBAddinManager.Instance.PluginAvailabilityChanged();
                this.tbInfo.Enabled = chkTBAddinEnabled.Checked = false;
                (tbInfo.Director as IModuleEx).PluginEnabled = false;
                LookupSettings.Instance.Save();
            }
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
            this.components = new System.ComponentModel.Container();
            this.imgList = new ImageList(this.components);
            this.pctLogo = new PictureBox();
            this.lblName = new Label();
            this.chkTBAddinEnabled = new CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pctLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // imgList
            // 
            this.imgList.ColorDepth = ColorDepth.Depth8Bit;
            this.imgList.ImageSize = new Size(32, 32);
            this.imgList.TransparentColor = Color.Transparent;
            // 
            // pctLogo
            // 
            this.pctLogo.BackgroundImageLayout = ImageLayout.Stretch;
            this.pctLogo.Location = new Point(24, 2);
            this.pctLogo.Name = "pctLogo";
            this.pctLogo.Size = new Size(32, 32);
            this.pctLogo.TabIndex = 10;
            this.pctLogo.TabStop = false;
            // 
            // lblName
            // 
            this.lblName.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblName.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.lblName.Location = new Point(65, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(411, 36);
            this.lblName.TabIndex = 9;
            this.lblName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // chkTBAddinEnabled
            // 
            this.chkTBAddinEnabled.Location = new Point(4, 6);
            this.chkTBAddinEnabled.Name = "chkTBAddinEnabled";
            this.chkTBAddinEnabled.Size = new Size(20, 24);
            this.chkTBAddinEnabled.TabIndex = 1;
            this.chkTBAddinEnabled.Text = "chkTBAddinEnabled";
            this.chkTBAddinEnabled.UseVisualStyleBackColor = true;
            // 
            // StWizTermPluginInfoControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(239, 243, 245);
            this.Controls.Add(this.pctLogo);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.chkTBAddinEnabled);
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Name = "StWizTermPluginInfoControl";
            this.Size = new Size(480, 36);
            ((System.ComponentModel.ISupportInitialize)(this.pctLogo)).EndInit();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// A row for one translation-memory plugin, with its logo, name, enable checkbox and login
    /// controls.
    /// </summary>
    public class StWizTMPluginInfoControl : UserControl
    {
        /// <summary>
        /// The enabled state at construction, which Undo restores.
        /// </summary>
        private bool wasEnabled;
        private TMPluginPluginInfo tmInfo;
        private System.ComponentModel.IContainer components;
        private PictureBox pctLogo;
        private Label lblName;
        private CheckBox chkAddinEnabled;
        private ImageList imgList;
        private Button btnCheckLogin;
        private LinkLabelEx lnkCheckLogin;

        public StWizTMPluginInfoControl(TMPluginPluginInfo tmInfo)
        {
            this.InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            if (DesignHelper.IsDesigning())
                return;

            this.tmInfo = tmInfo;

            // The icon is optional. Without it, the picture box stays empty. Magenta is treated as
            // transparent for this icon.
            if (tmInfo.Director.DisplayIcon != null)
            {
                this.imgList.Images.Add(tmInfo.Director.DisplayIcon);
                this.imgList.TransparentColor = Color.Magenta;
                this.pctLogo.Image = this.imgList.Images[0];
            }

            this.lblName.Text = tmInfo.Director.FriendlyName + " " + RentaZoResourceManager.Instance.GetString("StartupWizard.TMPluginInfo.Type");

            // The initial Checked value is set before the handler is attached, so it triggers no
            // save.
            chkAddinEnabled.Checked = tmInfo.Enabled;
            chkAddinEnabled.CheckedChanged += new EventHandler(chkAddinEnabled_CheckedChanged);
            btnCheckLogin.Click += new EventHandler(btnCheckLogin_Click);
            lnkCheckLogin.Click += new EventHandler(this.lnkCheckLogin_Click);
            // The link is hidden here, and the designer already hides and disables the button.
            lnkCheckLogin.Visible = false;

            // The label is resized to fit its text.
            this.lblName.Width = this.lblName.PreferredWidth;
            this.wasEnabled = tmInfo.Enabled;
        }

        /// <summary>
        /// Reverts the checkbox change against wasEnabled. Setting Checked raises
        /// chkAddinEnabled_CheckedChanged, which repeats the settings update and the save. That
        /// second pass also sets the director's PluginEnabled, which this method does not set
        /// itself.
        /// </summary>
        public void Undo()
        {
            if (this.wasEnabled && !chkAddinEnabled.Checked)
            {
                LookupSettings.Instance.TMPluginGridLookup = true;
                LookupSettings.Instance.TMPluginDisabledPlugins.Remove(tmInfo.Director.PluginID);
                TMPluginManager.Instance.PluginEnableStateChanged(tmInfo);
                this.tmInfo.Enabled = this.chkAddinEnabled.Checked = true;
                LookupSettings.Instance.Save();
            }
            else if ((!this.wasEnabled && chkAddinEnabled.Checked))
            {
                LookupSettings.Instance.TMPluginDisabledPlugins.Add(tmInfo.Director.PluginID);
                TMPluginManager.Instance.PluginEnableStateChanged(tmInfo);
                this.tmInfo.Enabled = this.chkAddinEnabled.Checked = false;
                LookupSettings.Instance.Save();
            }
        }

        #region Event handlers

        /// <summary>
        /// Applies the checkbox immediately: it sets the plugin info, notifies the manager, then
        /// updates the disabled list and the director, and saves. Unchecking leaves
        /// TMPluginGridLookup unchanged; FinalSave clears it.
        /// </summary>
        private void chkAddinEnabled_CheckedChanged(object sender, EventArgs e)
        {
            this.tmInfo.Enabled = chkAddinEnabled.Checked;
            TMPluginManager.Instance.PluginEnableStateChanged(this.tmInfo);

            if (chkAddinEnabled.Checked)
            {
                LookupSettings.Instance.TMPluginGridLookup = true;
                LookupSettings.Instance.TMPluginDisabledPlugins.Remove(tmInfo.Director.PluginID);
                ((IModuleEx)tmInfo.Director).PluginEnabled = true;
            }
            else
            {
                LookupSettings.Instance.TMPluginDisabledPlugins.Add(tmInfo.Director.PluginID);
                ((IModuleEx)tmInfo.Director).PluginEnabled = false;
            }

            LookupSettings.Instance.Save();
        }

        /// <summary>
        /// The button and the link both open the same options form.
        /// </summary>
        private void btnCheckLogin_Click(object sender, EventArgs e)
        {
            checkLogin();
        }

        private void lnkCheckLogin_Click(object sender, EventArgs e)
        {
            this.checkLogin();
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Performs the login check.
        /// </summary>
        private void checkLogin()
        {
            tmInfo.Director.ShowOptionsForm(this.ParentForm);
        }


        #endregion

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
            this.components = new System.ComponentModel.Container();
            this.pctLogo = new PictureBox();
            this.lblName = new Label();
            this.chkAddinEnabled = new CheckBox();
            this.imgList = new ImageList(this.components);
            this.btnCheckLogin = new Button();
            this.lnkCheckLogin = new LinkLabelEx();
            ((System.ComponentModel.ISupportInitialize)(this.pctLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pctLogo
            // 
            this.pctLogo.BackgroundImageLayout = ImageLayout.Stretch;
            this.pctLogo.Location = new Point(28, 8);
            this.pctLogo.Name = "pctLogo";
            this.pctLogo.Size = new Size(32, 32);
            this.pctLogo.TabIndex = 13;
            this.pctLogo.TabStop = false;
            // 
            // lblName
            // 
            this.lblName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblName.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.lblName.Location = new Point(65, -1);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(303, 52);
            this.lblName.TabIndex = 12;
            this.lblName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // chkAddinEnabled
            // 
            this.chkAddinEnabled.Location = new Point(2, 12);
            this.chkAddinEnabled.Name = "chkAddinEnabled";
            this.chkAddinEnabled.Size = new Size(20, 24);
            this.chkAddinEnabled.TabIndex = 1;
            this.chkAddinEnabled.Text = "chkTBAddinEnabled";
            this.chkAddinEnabled.UseVisualStyleBackColor = true;
            // 
            // imgList
            // 
            this.imgList.ColorDepth = ColorDepth.Depth8Bit;
            this.imgList.ImageSize = new Size(32, 32);
            this.imgList.TransparentColor = Color.Transparent;
            // 
            // btnCheckLogin
            // 
            this.btnCheckLogin.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCheckLogin.BackColor = SystemColors.Control;
            this.btnCheckLogin.Enabled = false;
            this.btnCheckLogin.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.btnCheckLogin.Location = new Point(314, 4);
            this.btnCheckLogin.Name = "btnCheckLogin";
            this.btnCheckLogin.Size = new Size(100, 23);
            this.btnCheckLogin.TabIndex = 2;
            this.btnCheckLogin.Text = "Check login...";
            this.btnCheckLogin.UseVisualStyleBackColor = false;
            this.btnCheckLogin.Visible = false;
            // 
            // lnkCheckLogin
            // 
            this.lnkCheckLogin.ActiveLinkColor = Color.FromArgb(69, 92, 109);
            this.lnkCheckLogin.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lnkCheckLogin.Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.lnkCheckLogin.ForeColor = Color.FromArgb(146, 168, 185);
            this.lnkCheckLogin.LinkBehavior = LinkBehavior.AlwaysUnderline;
            this.lnkCheckLogin.LinkColor = Color.FromArgb(146, 168, 185);
            this.lnkCheckLogin.Location = new Point(367, 0);
            this.lnkCheckLogin.Name = "lnkCheckLogin";
            this.lnkCheckLogin.Size = new Size(143, 52);
            this.lnkCheckLogin.TabIndex = 14;
            this.lnkCheckLogin.TabStop = true;
            this.lnkCheckLogin.Text = "Check login...\r\n";
            this.lnkCheckLogin.TextAlign = ContentAlignment.MiddleLeft;
            this.lnkCheckLogin.VisitedLinkColor = Color.FromArgb(69, 92, 109);
            // 
            // StWizTMPluginInfoControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(239, 243, 245);
            this.Controls.Add(this.lnkCheckLogin);
            this.Controls.Add(this.btnCheckLogin);
            this.Controls.Add(this.pctLogo);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.chkAddinEnabled);
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Name = "StWizTMPluginInfoControl";
            this.Size = new Size(510, 51);
            ((System.ComponentModel.ISupportInitialize)(this.pctLogo)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
