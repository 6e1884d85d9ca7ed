/*
 * Lets the user edit an InxConverterConfiguration through check boxes for importing stories on
 * master pages and invisible layers, checked lists of the configuration's invisible master pages
 * and layers, formatting check boxes, and a special-character tab. Each check box handler writes
 * its new value straight into config and raises OnChanged. cb_CheckedChanged recomputes which
 * dependent controls are enabled, and checkedList_EnabledChanged repaints the lists to match. A
 * configuration arrives through the constructor or the Configuration setter; both rebuild the
 * lists and then load the options, in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.DocConverters.INX.UI {
    [global::RentaZo.DocConverterFramework.Sdk.UI.ControlAttribute(typeof(InxConverterConfiguration))]
    internal class InxConfiguratorControl : ConverterConfiguratorControlBase {

        /// <summary>
        /// Both colours are captured in the constructors right after InitializeComponent, before
        /// anything can disable a list, because checkedList_EnabledChanged later overwrites the
        /// lists' BackColor with one of them.
        /// </summary>
        private Color activeBackColor;
        private Color inactiveBackColor;

        /// <summary>
        /// Null after the parameterless constructor until Configuration is assigned; every option
        /// handler dereferences it, so it must be set before the user can toggle anything.
        /// </summary>
        private InxConverterConfiguration config;

        /// <summary>
        /// Acts only when modification is allowed and the primary sample exists on disk; it sets
        /// SourceFileName, rebuilds both lists from the configuration's InvMasterPages and
        /// InvLayers, and refreshes enabled states. Any exception is discarded, so whatever steps
        /// already ran stay applied.
        /// </summary>
        public override void AddSampleFiles(string primarySample, string[] additionalSamples, bool configModificationAllowedIfNeeded) {
            if (!configModificationAllowedIfNeeded) {
                return;
            }
            if (primarySample == null || !File.Exists(primarySample)) {
                return;
            }
            try {
                config.SourceFileName = primarySample;
                InitializeCheckLists();
                cb_CheckedChanged();
            } catch (Exception) { }
        }

        /// <summary>
        /// With no configuration both lists stay empty, so cb_CheckedChanged leaves every
        /// invisible-item control disabled.
        /// </summary>
        public InxConfiguratorControl() {
            this.InitializeComponent();
            global::Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            this.activeBackColor = this.checkedListInvisibleMasters.BackColor;
            this.inactiveBackColor = this.cbImportInvisibleMasters.BackColor;
            this.cb_CheckedChanged();
            ResetChanged();
        }

        public InxConfiguratorControl(InxConverterConfiguration config) {
            this.InitializeComponent();
            global::Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            this.activeBackColor = this.checkedListInvisibleMasters.BackColor;
            this.inactiveBackColor = this.cbImportInvisibleMasters.BackColor;
            this.config = config;
            // Only master pages and layers that are not visible are listed, each checked
            // according to its stored Import flag.
            this.InitializeCheckLists();
            // The character list is initialised here because LoadOptionsFromConfiguration then
            // loads the configuration's actions into it.
            this.spcCharControl.InitializeCharList();
            this.LoadOptionsFromConfiguration();
            this.cb_CheckedChanged();
            ResetChanged();
        }

        /// <summary>
        /// The list items are the configuration's own InvisibleImportableUnit objects, a reference
        /// type since the handlers use "as" on them, so setting Import on an item changes the
        /// configuration directly.
        /// </summary>
        private void InitializeCheckLists() {
            this.checkedListInvisibleMasters.Items.Clear();
            this.checkedListInvisibleLayers.Items.Clear();
            foreach (InxConverterConfiguration.InvisibleImportableUnit item in this.config.InvMasterPages) {
                this.checkedListInvisibleMasters.Items.Add(item, item.Import);
            }
            foreach (InxConverterConfiguration.InvisibleImportableUnit item in this.config.InvLayers) {
                this.checkedListInvisibleLayers.Items.Add(item, item.Import);
            }
        }

        /// <summary>
        /// Setting Checked fires the matching CheckedChanged handlers, which write the same values
        /// back into config and raise OnChanged; ResetChanged runs last, after all of them.
        /// </summary>
        private void LoadOptionsFromConfiguration() {
            this.cbImportMasters.Checked = this.config.ImportMasters;
            this.cbImportInvisibleMasters.Checked = this.config.ImportInvisibleMasters;
            this.cbImportInvisibleLayers.Checked = this.config.ImportInvisibleLayers;
            this.cbBaselineShifting.Checked = this.config.MaintainBaselineShifting;
            this.cbHorizontalScale.Checked = this.config.MaintainHorizontalScale;
            this.cbKerning.Checked = this.config.ManitainKerning;
            this.cbScew.Checked = this.config.MaintainScew;
            this.cbSemiboldAsBold.Checked = this.config.TreatSemiboldAsBold;
            this.cbTracking.Checked = this.config.MaintainTracking;
            this.cbVerticalScale.Checked = this.config.MaintainVerticalScale;
            // The character control receives the result of CloneCharActions;
            // config.SpecialCharList is only reassigned from the control in the Leave and
            // MouseLeave handlers.
            this.spcCharControl.LoadCharList(this.config.SpecialCharList.CloneCharActions());
            this.cb_CheckedChanged();
            ResetChanged();
        }

        /// <summary>
        /// Changes only Enabled, never Checked, so it does not re-enter the CheckedChanged
        /// handlers. For example, with masters imported, three invisible masters and the
        /// invisible-masters box unchecked, the box is enabled and the list disabled; with masters
        /// not imported, both are disabled whatever the count. The layers box is enabled only when
        /// the layers list has items, and that list only when the box is also checked.
        /// </summary>
        private void cb_CheckedChanged() {
            this.cbImportInvisibleLayers.Enabled = this.checkedListInvisibleLayers.Items.Count != 0;
            if (!this.cbImportMasters.Checked) {
                this.cbImportInvisibleMasters.Enabled = false;
                this.checkedListInvisibleMasters.Enabled = false;
            } else {
                this.cbImportInvisibleMasters.Enabled = this.checkedListInvisibleMasters.Items.Count != 0;
                this.checkedListInvisibleMasters.Enabled = this.checkedListInvisibleMasters.Items.Count != 0;
                if (!this.cbImportInvisibleMasters.Checked) {
                    this.checkedListInvisibleMasters.Enabled = false;
                } else {
                    this.checkedListInvisibleMasters.Enabled = this.checkedListInvisibleMasters.Items.Count != 0;
                }
            }
            if (!this.cbImportInvisibleLayers.Checked) {
                this.checkedListInvisibleLayers.Enabled = false;
            } else {
                this.checkedListInvisibleLayers.Enabled = this.checkedListInvisibleLayers.Items.Count != 0;
            }
            this.OnChanged(this, null);
        }

        /// <summary>
        /// Wired to the EnabledChanged event of both checked lists, so sender is always one of
        /// them.
        /// </summary>
        private void checkedList_EnabledChanged(object sender, EventArgs e) {
            CheckedListBox sndr = sender as CheckedListBox;
            if (sndr.Enabled) {
                sndr.BackColor = this.activeBackColor;
            } else {
                sndr.BackColor = this.inactiveBackColor;
            }
            this.OnChanged(this, null);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other configuration type. Lists are rebuilt
        /// before options are loaded, so the enabling pass inside LoadOptionsFromConfiguration sees
        /// the new item counts.
        /// </summary>
        public override DocumentConverterConfigurationBase Configuration {
            get { return this.config; }
            set {
                this.config = (InxConverterConfiguration)value;
                this.InitializeCheckLists();
                this.LoadOptionsFromConfiguration();
            }
        }

        /// <summary>
        /// Copies the character actions into the configuration without raising OnChanged; the Leave
        /// handler does the same copy and also notifies.
        /// </summary>
        private void spcCharControl_MouseLeave(object sender, EventArgs e) {
            this.config.SpecialCharList = this.spcCharControl.SpecialCharActions;
        }

        private void spcCharControl_Leave(object sender, EventArgs e) {
            this.config.SpecialCharList = this.spcCharControl.SpecialCharActions;
            this.OnChanged(this, null);
        }

        private void cbSemiboldAsBold_CheckedChanged(object sender, EventArgs e) {
            this.config.TreatSemiboldAsBold = this.cbSemiboldAsBold.Checked;
            this.OnChanged(this, null);
        }

        private void cbTracking_CheckedChanged(object sender, EventArgs e) {
            this.config.MaintainTracking = this.cbTracking.Checked;
            this.OnChanged(this, null);
        }

        private void cbKerning_CheckedChanged(object sender, EventArgs e) {
            this.config.ManitainKerning = this.cbKerning.Checked;
            this.OnChanged(this, null);
        }

        private void cbBaselineShifting_CheckedChanged(object sender, EventArgs e) {
            this.config.MaintainBaselineShifting = this.cbBaselineShifting.Checked;
            this.OnChanged(this, null);
        }

        private void cbVerticalScale_CheckedChanged(object sender, EventArgs e) {
            this.config.MaintainVerticalScale = this.cbVerticalScale.Checked;
            this.OnChanged(this, null);
        }

        private void cbHorizontalScale_CheckedChanged(object sender, EventArgs e) {
            this.config.MaintainHorizontalScale = this.cbHorizontalScale.Checked;
            this.OnChanged(this, null);
        }

        private void cbScew_CheckedChanged(object sender, EventArgs e) {
            this.config.MaintainScew = this.cbScew.Checked;
            this.OnChanged(this, null);
        }

        /// <summary>
        /// cb_CheckedChanged already raises OnChanged, so each of the three import handlers raises
        /// it twice.
        /// </summary>
        private void cbImportMasters_CheckedChanged(object sender, EventArgs e) {
            this.config.ImportMasters = this.cbImportMasters.Checked;
            this.cb_CheckedChanged();
            this.OnChanged(this, null);
        }

        private void cbImportInvisibleMasters_CheckedChanged(object sender, EventArgs e) {
            this.config.ImportInvisibleMasters = this.cbImportInvisibleMasters.Checked;
            this.cb_CheckedChanged();
            this.OnChanged(this, null);
        }

        private void cbImportInvisibleLayers_CheckedChanged(object sender, EventArgs e) {
            this.config.ImportInvisibleLayers = this.cbImportInvisibleLayers.Checked;
            this.cb_CheckedChanged();
            this.OnChanged(this, null);
        }

        /// <summary>
        /// Syncs only the selected item's Import flag from whether that item is currently among
        /// CheckedItems; items that are not selected are resynced by
        /// checkedListInvisibleMasters_Leave.
        /// </summary>
        private void checkedListInvisibleMasters_SelectedValueChanged(object sender, EventArgs e) {
            CheckedListBox chkb = sender as CheckedListBox;
            if (null != chkb && null != chkb.SelectedItem) {
                (chkb.SelectedItem as InxConverterConfiguration.InvisibleImportableUnit).Import = chkb.CheckedItems.Contains(chkb.SelectedItem);
            }
            this.OnChanged(this, null);
        }

        private void checkedListInvisibleLayers_SelectedValueChanged(object sender, EventArgs e) {
            CheckedListBox chkb = sender as CheckedListBox;
            if (null != chkb && null != chkb.SelectedItem) {
                (chkb.SelectedItem as InxConverterConfiguration.InvisibleImportableUnit).Import = chkb.CheckedItems.Contains(chkb.SelectedItem);
            }
            this.OnChanged(this, null);
        }

        /// <summary>
        /// Attached to the Leave event of both lists, so leaving either one rewrites the Import
        /// flag of every item in both from their current check states.
        /// </summary>
        private void checkedListInvisibleMasters_Leave(object sender, EventArgs e) {
            foreach (var item in this.checkedListInvisibleLayers.Items) {
                (item as InxConverterConfiguration.InvisibleImportableUnit).Import = this.checkedListInvisibleLayers.CheckedItems.Contains(item);
            }
            foreach (var item in this.checkedListInvisibleMasters.Items) {
                (item as InxConverterConfiguration.InvisibleImportableUnit).Import = this.checkedListInvisibleMasters.CheckedItems.Contains(item);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components = null;
        private GroupBox gbMasterPages;
        private CheckBox cbImportMasters;
        private CheckBox cbImportInvisibleMasters;
        private CheckedListBox checkedListInvisibleMasters;
        private GroupBox gbLayers;
        private CheckBox cbImportInvisibleLayers;
        private CheckedListBox checkedListInvisibleLayers;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private INXSpecialCharHandlingControl spcCharControl;
        private CheckBox cbVerticalScale;
        private CheckBox cbBaselineShifting;
        private CheckBox cbScew;
        private CheckBox cbHorizontalScale;
        private CheckBox cbKerning;
        private CheckBox cbTracking;
        private CheckBox cbSemiboldAsBold;

        /// <summary>
        /// Layout and event wiring for all child controls. The import check boxes get their default
        /// Checked value before their CheckedChanged handlers are attached, so these defaults fire
        /// no handler while config may still be null. The layers list's Leave event shares
        /// checkedListInvisibleMasters_Leave, and the special-character control reports back only
        /// through its Leave and MouseLeave events.
        /// </summary>
        private void InitializeComponent() {
            this.gbMasterPages = new System.Windows.Forms.GroupBox();
            this.checkedListInvisibleMasters = new System.Windows.Forms.CheckedListBox();
            this.cbImportInvisibleMasters = new System.Windows.Forms.CheckBox();
            this.cbImportMasters = new System.Windows.Forms.CheckBox();
            this.gbLayers = new System.Windows.Forms.GroupBox();
            this.checkedListInvisibleLayers = new System.Windows.Forms.CheckedListBox();
            this.cbImportInvisibleLayers = new System.Windows.Forms.CheckBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.cbVerticalScale = new System.Windows.Forms.CheckBox();
            this.cbBaselineShifting = new System.Windows.Forms.CheckBox();
            this.cbScew = new System.Windows.Forms.CheckBox();
            this.cbHorizontalScale = new System.Windows.Forms.CheckBox();
            this.cbKerning = new System.Windows.Forms.CheckBox();
            this.cbTracking = new System.Windows.Forms.CheckBox();
            this.cbSemiboldAsBold = new System.Windows.Forms.CheckBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.spcCharControl = new INXSpecialCharHandlingControl();
            this.gbMasterPages.SuspendLayout();
            this.gbLayers.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbMasterPages
            // 
            this.gbMasterPages.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.gbMasterPages.Controls.Add(this.checkedListInvisibleMasters);
            this.gbMasterPages.Controls.Add(this.cbImportInvisibleMasters);
            this.gbMasterPages.Controls.Add(this.cbImportMasters);
            this.gbMasterPages.Location = new System.Drawing.Point(0, 3);
            this.gbMasterPages.Name = "gbMasterPages";
            this.gbMasterPages.Size = new System.Drawing.Size(504, 157);
            this.gbMasterPages.TabIndex = 0;
            this.gbMasterPages.TabStop = false;
            this.gbMasterPages.Text = "Master pages";
            // 
            // checkedListInvisibleMasters
            // 
            this.checkedListInvisibleMasters.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.checkedListInvisibleMasters.FormattingEnabled = true;
            this.checkedListInvisibleMasters.Location = new System.Drawing.Point(28, 72);
            this.checkedListInvisibleMasters.Name = "checkedListInvisibleMasters";
            this.checkedListInvisibleMasters.Size = new System.Drawing.Size(468, 64);
            this.checkedListInvisibleMasters.TabIndex = 2;
            this.checkedListInvisibleMasters.SelectedValueChanged += new System.EventHandler(this.checkedListInvisibleMasters_SelectedValueChanged);
            this.checkedListInvisibleMasters.Leave += new System.EventHandler(this.checkedListInvisibleMasters_Leave);
            this.checkedListInvisibleMasters.EnabledChanged += new System.EventHandler(this.checkedList_EnabledChanged);
            // 
            // cbImportInvisibleMasters
            // 
            this.cbImportInvisibleMasters.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.cbImportInvisibleMasters.Checked = true;
            this.cbImportInvisibleMasters.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbImportInvisibleMasters.Location = new System.Drawing.Point(28, 44);
            this.cbImportInvisibleMasters.Name = "cbImportInvisibleMasters";
            this.cbImportInvisibleMasters.Size = new System.Drawing.Size(468, 20);
            this.cbImportInvisibleMasters.TabIndex = 1;
            this.cbImportInvisibleMasters.Text = "Import stories on i&nvisible master pages";
            this.cbImportInvisibleMasters.UseVisualStyleBackColor = true;
            this.cbImportInvisibleMasters.CheckedChanged += new System.EventHandler(this.cbImportInvisibleMasters_CheckedChanged);
            // 
            // cbImportMasters
            // 
            this.cbImportMasters.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.cbImportMasters.Checked = true;
            this.cbImportMasters.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbImportMasters.Location = new System.Drawing.Point(8, 20);
            this.cbImportMasters.Name = "cbImportMasters";
            this.cbImportMasters.Size = new System.Drawing.Size(488, 20);
            this.cbImportMasters.TabIndex = 0;
            this.cbImportMasters.Text = "Import stories on &master pages";
            this.cbImportMasters.UseVisualStyleBackColor = true;
            this.cbImportMasters.CheckedChanged += new System.EventHandler(this.cbImportMasters_CheckedChanged);
            // 
            // gbLayers
            // 
            this.gbLayers.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.gbLayers.Controls.Add(this.checkedListInvisibleLayers);
            this.gbLayers.Controls.Add(this.cbImportInvisibleLayers);
            this.gbLayers.Location = new System.Drawing.Point(0, 163);
            this.gbLayers.Name = "gbLayers";
            this.gbLayers.Size = new System.Drawing.Size(504, 132);
            this.gbLayers.TabIndex = 1;
            this.gbLayers.TabStop = false;
            this.gbLayers.Text = "Layers";
            // 
            // checkedListInvisibleLayers
            // 
            this.checkedListInvisibleLayers.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.checkedListInvisibleLayers.FormattingEnabled = true;
            this.checkedListInvisibleLayers.Location = new System.Drawing.Point(8, 44);
            this.checkedListInvisibleLayers.Name = "checkedListInvisibleLayers";
            this.checkedListInvisibleLayers.Size = new System.Drawing.Size(488, 79);
            this.checkedListInvisibleLayers.TabIndex = 1;
            this.checkedListInvisibleLayers.SelectedValueChanged += new System.EventHandler(this.checkedListInvisibleLayers_SelectedValueChanged);
            this.checkedListInvisibleLayers.Leave += new System.EventHandler(this.checkedListInvisibleMasters_Leave);
            this.checkedListInvisibleLayers.EnabledChanged += new System.EventHandler(this.checkedList_EnabledChanged);
            // 
            // cbImportInvisibleLayers
            // 
            this.cbImportInvisibleLayers.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.cbImportInvisibleLayers.Location = new System.Drawing.Point(8, 20);
            this.cbImportInvisibleLayers.Name = "cbImportInvisibleLayers";
            this.cbImportInvisibleLayers.Size = new System.Drawing.Size(488, 20);
            this.cbImportInvisibleLayers.TabIndex = 0;
            this.cbImportInvisibleLayers.Text = "Import stories on invisible l&ayers";
            this.cbImportInvisibleLayers.UseVisualStyleBackColor = true;
            this.cbImportInvisibleLayers.CheckedChanged += new System.EventHandler(this.cbImportInvisibleLayers_CheckedChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(0, 301);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(500, 172);
            this.tabControl1.TabIndex = 2;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.cbVerticalScale);
            this.tabPage1.Controls.Add(this.cbBaselineShifting);
            this.tabPage1.Controls.Add(this.cbScew);
            this.tabPage1.Controls.Add(this.cbHorizontalScale);
            this.tabPage1.Controls.Add(this.cbKerning);
            this.tabPage1.Controls.Add(this.cbTracking);
            this.tabPage1.Controls.Add(this.cbSemiboldAsBold);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(492, 146);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Formatting";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // cbVerticalScale
            // 
            this.cbVerticalScale.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.cbVerticalScale.Location = new System.Drawing.Point(8, 80);
            this.cbVerticalScale.Name = "cbVerticalScale";
            this.cbVerticalScale.Size = new System.Drawing.Size(480, 20);
            this.cbVerticalScale.TabIndex = 4;
            this.cbVerticalScale.Text = "Maintain locally defined &vertical scale";
            this.cbVerticalScale.UseVisualStyleBackColor = true;
            this.cbVerticalScale.CheckedChanged += new System.EventHandler(this.cbVerticalScale_CheckedChanged);
            // 
            // cbBaselineShifting
            // 
            this.cbBaselineShifting.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.cbBaselineShifting.Location = new System.Drawing.Point(8, 62);
            this.cbBaselineShifting.Name = "cbBaselineShifting";
            this.cbBaselineShifting.Size = new System.Drawing.Size(480, 20);
            this.cbBaselineShifting.TabIndex = 3;
            this.cbBaselineShifting.Text = "Maintain locally defined &baseline shifting";
            this.cbBaselineShifting.UseVisualStyleBackColor = true;
            this.cbBaselineShifting.CheckedChanged += new System.EventHandler(this.cbBaselineShifting_CheckedChanged);
            // 
            // cbScew
            // 
            this.cbScew.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.cbScew.Location = new System.Drawing.Point(8, 116);
            this.cbScew.Name = "cbScew";
            this.cbScew.Size = new System.Drawing.Size(480, 20);
            this.cbScew.TabIndex = 6;
            this.cbScew.Text = "Maintain locally defined sk&ew";
            this.cbScew.UseVisualStyleBackColor = true;
            this.cbScew.CheckedChanged += new System.EventHandler(this.cbScew_CheckedChanged);
            // 
            // cbHorizontalScale
            // 
            this.cbHorizontalScale.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.cbHorizontalScale.Location = new System.Drawing.Point(8, 98);
            this.cbHorizontalScale.Name = "cbHorizontalScale";
            this.cbHorizontalScale.Size = new System.Drawing.Size(480, 20);
            this.cbHorizontalScale.TabIndex = 5;
            this.cbHorizontalScale.Text = "Maintain locally defined &horizontal scale";
            this.cbHorizontalScale.UseVisualStyleBackColor = true;
            this.cbHorizontalScale.CheckedChanged += new System.EventHandler(this.cbHorizontalScale_CheckedChanged);
            // 
            // cbKerning
            // 
            this.cbKerning.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.cbKerning.Location = new System.Drawing.Point(8, 44);
            this.cbKerning.Name = "cbKerning";
            this.cbKerning.Size = new System.Drawing.Size(480, 20);
            this.cbKerning.TabIndex = 2;
            this.cbKerning.Text = "Maintain locally defined &kerning";
            this.cbKerning.UseVisualStyleBackColor = true;
            this.cbKerning.CheckedChanged += new System.EventHandler(this.cbKerning_CheckedChanged);
            // 
            // cbTracking
            // 
            this.cbTracking.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.cbTracking.Location = new System.Drawing.Point(8, 26);
            this.cbTracking.Name = "cbTracking";
            this.cbTracking.Size = new System.Drawing.Size(480, 20);
            this.cbTracking.TabIndex = 1;
            this.cbTracking.Text = "Maintain locally defined &tracking";
            this.cbTracking.UseVisualStyleBackColor = true;
            this.cbTracking.CheckedChanged += new System.EventHandler(this.cbTracking_CheckedChanged);
            // 
            // cbSemiboldAsBold
            // 
            this.cbSemiboldAsBold.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.cbSemiboldAsBold.Location = new System.Drawing.Point(8, 8);
            this.cbSemiboldAsBold.Name = "cbSemiboldAsBold";
            this.cbSemiboldAsBold.Size = new System.Drawing.Size(480, 20);
            this.cbSemiboldAsBold.TabIndex = 0;
            this.cbSemiboldAsBold.Text = "Treat &semi-bold as bold";
            this.cbSemiboldAsBold.UseVisualStyleBackColor = true;
            this.cbSemiboldAsBold.CheckedChanged += new System.EventHandler(this.cbSemiboldAsBold_CheckedChanged);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.spcCharControl);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(492, 146);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Special characters";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // spcCharControl
            // 
            this.spcCharControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.spcCharControl.Location = new System.Drawing.Point(4, 4);
            this.spcCharControl.Name = "spcCharControl";
            this.spcCharControl.Size = new System.Drawing.Size(472, 136);
            this.spcCharControl.TabIndex = 0;
            this.spcCharControl.Leave += new System.EventHandler(this.spcCharControl_Leave);
            this.spcCharControl.MouseLeave += new System.EventHandler(this.spcCharControl_MouseLeave);
            // 
            // InxConfiguratorControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.gbLayers);
            this.Controls.Add(this.gbMasterPages);
            this.MinimumSize = new System.Drawing.Size(504, 512);
            this.Name = "InxConfiguratorControl";
            this.Size = new System.Drawing.Size(504, 512);
            this.gbMasterPages.ResumeLayout(false);
            this.gbLayers.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
