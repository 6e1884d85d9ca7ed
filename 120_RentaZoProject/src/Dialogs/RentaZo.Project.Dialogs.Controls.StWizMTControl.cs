/*
 * A startup-wizard page that shows each machine translation plug-in found among the loaded modules
 * as one row in a table panel. Outside the designer, construction localizes the texts, then builds
 * the plug-in list and one row per plug-in. A change in any row makes every row refresh its
 * preferred state. Undo is passed on to each row, and the final save turns off MT grid lookup when
 * no plug-in is enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Common;
using RentaZo.Common.Framework.Modules;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.TranslationEnvironment.MT.Managers.Local;
using IModuleEx = RentaZo.Addins.Common.Framework.IModuleEx;
using RentaZoLocalized = RentaZo.Common.RentaZoLocalizedAttribute;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project.Dialogs
{
    [RentaZoLocalized]
    public class StWizMTControl : StWizBaseControl
    {
        private IContainer components;
        private CheckBox chkNoMT;
        private TableLayoutPanel tlpPanel;
        /// <summary>
        /// The MT plug-ins the module manager loaded (210's global MTManager, which listed them, is built nowhere): one
        /// on the user's disabled list, or switched off in its module, starts disabled.
        /// </summary>
        private readonly List<MTPluginInfo> plugins = new List<MTPluginInfo>();

        public StWizMTControl()
        {
            InitializeComponent();

            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // In the designer the constructor returns here, so no modules are queried and the
            // table stays empty.
            if (DesignHelper.IsDesigning()) return;

            init();
        }

        private void init()
        {
            tlpPanel.Padding = new Padding(0, 0, 1, 0);
            // Clearing drops the designer's single 100-percent row, so each plug-in row added
            // below gets its own fixed-height style instead.
            tlpPanel.RowStyles.Clear();
            SetHtmlPage("x_st_wiz_mtplugins");
            tlpPanel.Enabled = !chkNoMT.Checked;
            lblTopText.Text = RentaZoResourceManager.Instance.GetString("StartupWizard.MTPlugins.Text1");

            foreach (IPluginDirector director in ModuleManager.Instance.GetModules(null).OfType<IPluginDirector>())
            {
                // The director gets the MT environment before it is wrapped in MTPluginInfo.
                director.Environment = ClientMTRegistry.Instance.GetMTEnvironment();
                // Both conditions must hold: a plug-in whose ID is on the disabled list starts off
                // even when its module reports PluginEnabled as true.
                this.plugins.Add(new MTPluginInfo(director) { Enabled = !LookupSettings.Instance.MTDisabledPlugins.Contains(director.PluginID) && ((IModuleEx)director).PluginEnabled });
            }

            StWizMTInfoControl infoCtrl;
            foreach (MTPluginInfo info in this.plugins)
            {
                infoCtrl = new StWizMTInfoControl(info);
                infoCtrl.PluginChanged += infoCtrl_PluginChanged;
                tlpPanel.Controls.Add(infoCtrl);
                // The row height is absolute and taken from the control, so rows keep their size,
                // and the auto-scrolling panel scrolls when they overflow.
                tlpPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, infoCtrl.Height));
            }
        }

        private void infoCtrl_PluginChanged(StWizMTInfoControl mtInfoControl)
        {
            // A change in one row refreshes all rows, the sender included.
            foreach (StWizMTInfoControl infoControl in tlpPanel.Controls)
            {
                infoControl.SetPreferred();
            }
        }

        private void lnkHelp1_Click(object sender, EventArgs e)
        {
        }

        public override void Undo()
        {
            // The cast holds because init adds only StWizMTInfoControl rows to the panel.
            foreach (Control infoControl in tlpPanel.Controls)
            {
                ((StWizMTInfoControl)infoControl).Undo();
            }
        }

        public override bool FinalSave()
        {
            // An empty plug-in list counts as none enabled, so grid lookup is switched off.
            bool atLeastOne = false;

            foreach (MTPluginInfo plugin in this.plugins)
            {
                if (plugin.Enabled) atLeastOne = true;
            }

            // The setting is changed and saved only in this case; otherwise lookup settings are
            // left as they are, and the page always reports success.
            if (!atLeastOne)
            {
                LookupSettings.Instance.MTGridLookup = false;
                LookupSettings.Instance.Save();
            }

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.chkNoMT = new CheckBox();
            this.tlpPanel = new TableLayoutPanel();
            this.leftPanel.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // leftPanel
            // 
            this.leftPanel.Controls.Add(this.chkNoMT);
            this.leftPanel.Controls.Add(this.tlpPanel);
            this.leftPanel.Controls.SetChildIndex(this.tlpPanel, 0);
            this.leftPanel.Controls.SetChildIndex(this.chkNoMT, 0);
            this.leftPanel.Controls.SetChildIndex(this.lblTopText, 0);
            // 
            // lblTopText
            // 
            this.lblTopText.Size = new Size(424, 68);
            // 
            // chkNoMT
            // 
            this.chkNoMT.AutoSize = true;
            this.chkNoMT.Enabled = false;
            this.chkNoMT.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.chkNoMT.Location = new Point(16, 96);
            this.chkNoMT.Name = "chkNoMT";
            this.chkNoMT.Size = new Size(162, 21);
            this.chkNoMT.TabIndex = 1;
            this.chkNoMT.Text = "&No machine translation";
            this.chkNoMT.UseVisualStyleBackColor = true;
            this.chkNoMT.Visible = false;
            // 
            // tlpPanel
            // 
            this.tlpPanel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tlpPanel.AutoScroll = true;
            this.tlpPanel.ColumnCount = 1;
            this.tlpPanel.ColumnStyles.Add(new ColumnStyle());
            this.tlpPanel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.tlpPanel.Location = new Point(4, 88);
            this.tlpPanel.Name = "tlpPanel";
            this.tlpPanel.RowCount = 1;
            this.tlpPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpPanel.Size = new Size(432, 328);
            this.tlpPanel.TabIndex = 2;
            this.tlpPanel.TabStop = true;
            // 
            // StWizMTControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Name = "StWizMTControl";
            this.leftPanel.ResumeLayout(false);
            this.leftPanel.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
