/*
 * Edits an IdmlConverterConfiguration through two tabs of check boxes, two checked lists of
 * invisible master pages and layers, and a special-character sub-control. Each check box handler
 * copies its state into one property of the config field and raises OnChanged; the master and
 * layer toggles also call cb_CheckedChanged, which works out which dependent controls are enabled.
 * The checked lists hold the InvisibleImportableUnit objects read from InvMasterPages and
 * InvLayers, and the list handlers set Import on those units. Set-up runs in a fixed order: config
 * assigned, lists filled, options loaded, enablement recomputed, and ResetChanged last.
 */
using System;
using Bridarix.Utils.GUI;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.Utils.Gui;
using IDML = RentaZo.DocConverters.IDML;

namespace RentaZo.DocConverters.IDML.UI
{
    [DesignerCategory("UserControl")]
    [Control(typeof(IdmlConverterConfiguration))]
    internal partial class IdmlConfiguratorControl : ConverterConfiguratorControlBase
    {
        #region IConfiguratorControl Members

        /// <summary>
        /// Both colours are captured once in the constructor from the designer defaults, before any
        /// Enabled change, and checkedList_EnabledChanged uses them to repaint a list when it is
        /// enabled or disabled.
        /// </summary>
        readonly Color activeBackColor;
        readonly Color inactiveBackColor;

        /// <summary>
        /// Acts only when configModificationAllowedIfNeeded is true and primarySample names an
        /// existing file; additionalSamples is never read.
        /// </summary>
        public override void AddSampleFiles(string primarySample, string[] additionalSamples, bool configModificationAllowedIfNeeded)
        {
            // If we are allowed to modify the configuration, see if we can parse the sample file and then check for the layers/masters in the file
            if (configModificationAllowedIfNeeded == true)
            {
                if (primarySample != null && File.Exists(primarySample))
                {
                    try
                    {
                        // Must come before InitializeCheckLists so that the lists are rebuilt from
                        // the config after it has the new source file. Any exception from here on
                        // is swallowed, so the control keeps whatever state it had reached, which
                        // may be lists cleared but not refilled.
                        this.config.SourceFileName = primarySample;
                        InitializeCheckLists();
                        cb_CheckedChanged();
                    }
                    catch (Exception)
                    {
                        //do nothing
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Leaves config unassigned and both lists empty, so cb_CheckedChanged sees zero items:
        /// with cbImportMasters checked by its designer default, cbImportInvisibleMasters and both
        /// lists end up disabled, and cbImportInvisibleLayers too.
        /// </summary>
        public IdmlConfiguratorControl()
        {
            InitializeComponent();
            ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            this.activeBackColor = this.checkedListInvisibleMasters.BackColor;
            this.inactiveBackColor = this.cbImportInvisibleMasters.BackColor;

            cb_CheckedChanged();
            // Called after every OnChanged raised during set-up, so construction itself is not
            // left counted as an edit.
            ResetChanged();
        }

        public IdmlConfiguratorControl(IdmlConverterConfiguration config)
        {
            InitializeComponent();
            ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            this.activeBackColor = this.checkedListInvisibleMasters.BackColor;
            this.inactiveBackColor = this.cbImportInvisibleMasters.BackColor;

            // Must be assigned before InitializeCheckLists and LoadOptionsFromConfiguration, since
            // both dereference config.
            this.config = config;

            InitializeCheckLists();
            // Runs before LoadOptionsFromConfiguration, which loads the configured actions into
            // the sub-control through LoadCharList.
            this.spcCharControl.InitializeCharList();

            LoadOptionsFromConfiguration();
            cb_CheckedChanged();
            ResetChanged();
        }

        /// <summary>
        /// Clears both lists, then adds one entry per unit, checked when unit.Import is true; with
        /// no DisplayMember set, each entry shows the unit's ToString text.
        /// </summary>
        private void InitializeCheckLists()
        {
            // Invisible page items
            this.checkedListInvisibleMasters.Items.Clear();
            this.checkedListInvisibleLayers.Items.Clear();


            foreach (IdmlConverterConfiguration.InvisibleImportableUnit unit in this.config.InvMasterPages)
            {
                this.checkedListInvisibleMasters.Items.Add(unit, unit.Import);
            }

            foreach (IdmlConverterConfiguration.InvisibleImportableUnit unit in this.config.InvLayers)
            {
                this.checkedListInvisibleLayers.Items.Add(unit, unit.Import);
            }

        }

        /// <summary>
        /// Setting Checked fires a box's CheckedChanged handler only when the value actually
        /// changes, and that handler writes the same value back into config and raises OnChanged;
        /// the master and layer boxes also re-run cb_CheckedChanged.
        /// </summary>
        private void LoadOptionsFromConfiguration()
        {
            this.cbImportMasters.Checked = this.config.ImportMasters;
            this.cbImportInvisibleMasters.Checked = this.config.ImportInvisibleMasters;
            this.cbImportInvisibleLayers.Checked = this.config.ImportInvisibleLayers;
            this.cbInvisiblePageItems.Checked = this.config.ImportInvisibleObjectsOnImportedPages;
            this.cbImportHiddenConditionalText.Checked = this.config.ImportHiddenConditionalText;

            // Formatting
            this.cbBaselineShifting.Checked = this.config.MaintainBaselineShifting;
            this.cbHorizontalScale.Checked = this.config.MaintainHorizontalScale;
            this.cbKerning.Checked = this.config.ManitainKerning;
            this.cbScew.Checked = this.config.MaintainScew;
            this.cLeading.Checked = this.config.MaintainLeading;
            this.cbSemiboldAsBold.Checked =  this.config.TreatSemiboldAsBold;
            this.cbTracking.Checked = this.config.MaintainTracking;
            this.cbVerticalScale.Checked = this.config.MaintainVerticalScale;

            this.cbOrderPageItems.Checked = this.config.OrderPageItems;
            this.cbImportCrossReferences.Checked = this.config.ImportXRefFormats;
            this.cbImportTextVariables.Checked = this.config.ImportTextVariables;
            this.altTextCbx.Checked = this.config.ImportAltText;

            // Edits made in the sub-control reach the config only when spcCharControl_Leave or
            // spcCharControl_MouseLeave assign SpecialCharActions back.
            this.spcCharControl.LoadCharList(this.config.SpecialCharList.CloneCharActions());

            cb_CheckedChanged();
            ResetChanged();
        }

        /// <summary>
        /// Net rules: the invisible-layer box is enabled only if the layer list has items; the
        /// invisible-master box only if masters are imported and its list has items; the master
        /// list only if masters are imported, invisible masters is checked and items exist; the
        /// layer list only if invisible layers is checked and items exist. Example: masters
        /// checked, invisible masters unchecked, three master items gives the box enabled and the
        /// list disabled.
        /// </summary>
        private void cb_CheckedChanged()
        {
            this.cbImportInvisibleLayers.Enabled = this.checkedListInvisibleLayers.Items.Count > 0;

            if (cbImportMasters.Checked == true)
            {
                cbImportInvisibleMasters.Enabled = this.checkedListInvisibleMasters.Items.Count > 0;
                this.checkedListInvisibleMasters.Enabled = this.checkedListInvisibleMasters.Items.Count > 0;

                if (this.cbImportInvisibleMasters.Checked == true)
                {
                    this.checkedListInvisibleMasters.Enabled = this.checkedListInvisibleMasters.Items.Count > 0;
                }
                else
                {
                    this.checkedListInvisibleMasters.Enabled = false;
                }
            }
            else
            {
                this.cbImportInvisibleMasters.Enabled = false;
                this.checkedListInvisibleMasters.Enabled = false;
            }

            if (this.cbImportInvisibleLayers.Checked == true)
            {
                this.checkedListInvisibleLayers.Enabled = this.checkedListInvisibleLayers.Items.Count > 0;
            }
            else
            {
                this.checkedListInvisibleLayers.Enabled = false;
            }

            // Raised on every call, so the toggle handlers that call this method and then
            // OnChanged raise it twice.
            OnChanged(this, null);
        }

        /// <summary>
        /// Shared by both lists. Any Enabled change, including those made by cb_CheckedChanged,
        /// repaints the list and raises OnChanged, so a single toggle can raise OnChanged several
        /// times.
        /// </summary>
        private void checkedList_EnabledChanged(object sender, EventArgs e)
        {
            if (((CheckedListBox)sender).Enabled == true)
            {
                ((CheckedListBox)sender).BackColor = this.activeBackColor;
            }
            else
            {
                try
                {
                    ((CheckedListBox)sender).BackColor = this.inactiveBackColor;
                }
                catch (System.ArgumentException)
                {
                    // Something not very sensible happens with the back colors of the checked list on some machines/themes e.g. red which is not valid in the
                    // customize theme system - we don't really give a toss anyway so ignore that we can't set it if it happens
                }
            }

            OnChanged(this, null);
        }

        /// <summary>
        /// The setter casts, so a configuration of any other type throws InvalidCastException. It
        /// rebuilds the lists before loading options, so the final cb_CheckedChanged sees the new
        /// item counts.
        /// </summary>
        public override  DocumentConverterConfigurationBase Configuration
        {
            get { return this.config; }
            set { this.config = (IdmlConverterConfiguration)value;
                  InitializeCheckLists();
                  LoadOptionsFromConfiguration();
            }
        }

        #region Event Handlers

        /// <summary>
        /// Copies the actions without raising OnChanged; the Leave handler below copies them and
        /// also raises it.
        /// </summary>
        private void spcCharControl_MouseLeave(object sender, EventArgs e)
        {
            this.config.SpecialCharList = this.spcCharControl.SpecialCharActions;
        }

        private void spcCharControl_Leave(object sender, EventArgs e)
        {
            this.config.SpecialCharList = this.spcCharControl.SpecialCharActions;
            OnChanged(this, null);
        }

        /// <summary>
        /// Like each formatting handler down to cbScew_CheckedChanged, copies one check box into
        /// one config property and raises OnChanged, without touching enablement.
        /// </summary>
        private void cbSemiboldAsBold_CheckedChanged(object sender, EventArgs e)
        {
            this.config.TreatSemiboldAsBold = this.cbSemiboldAsBold.Checked;
            OnChanged(this, null);
        }

        private void cbTracking_CheckedChanged(object sender, EventArgs e)
        {
            this.config.MaintainTracking = this.cbTracking.Checked;
            OnChanged(this, null);
        }

        private void cbKerning_CheckedChanged(object sender, EventArgs e)
        {
            this.config.ManitainKerning = this.cbKerning.Checked;
            OnChanged(this, null);
        }

        private void cbBaselineShifting_CheckedChanged(object sender, EventArgs e)
        {
            this.config.MaintainBaselineShifting = this.cbBaselineShifting.Checked;
            OnChanged(this, null);
        }

        private void cbVerticalScale_CheckedChanged(object sender, EventArgs e)
        {
            this.config.MaintainVerticalScale = this.cbVerticalScale.Checked;
            OnChanged(this, null);
        }

        private void cbHorizontalScale_CheckedChanged(object sender, EventArgs e)
        {
            this.config.MaintainHorizontalScale = this.cbHorizontalScale.Checked;
            OnChanged(this, null);
        }

        private void cbScew_CheckedChanged(object sender, EventArgs e)
        {
            this.config.MaintainScew = this.cbScew.Checked;
            OnChanged(this, null);
        }

        /// <summary>
        /// This toggle and the two below write config first, then call cb_CheckedChanged so that
        /// the dependent box and list follow the new state.
        /// </summary>
        private void cbImportMasters_CheckedChanged(object sender, EventArgs e)
        {
            this.config.ImportMasters = this.cbImportMasters.Checked;
            cb_CheckedChanged();
            OnChanged(this, null);
        }

        private void cbImportInvisibleMasters_CheckedChanged(object sender, EventArgs e)
        {
            this.config.ImportInvisibleMasters = this.cbImportInvisibleMasters.Checked;
            cb_CheckedChanged();
            OnChanged(this, null);
        }

        private void cbImportInvisibleLayers_CheckedChanged(object sender, EventArgs e)
        {
            this.config.ImportInvisibleLayers = this.cbImportInvisibleLayers.Checked;
            cb_CheckedChanged();
            OnChanged(this, null);
        }

        private void cbImportHiddenConditionalText_CheckedChanged(object sender, EventArgs e)
        {
            this.config.ImportHiddenConditionalText = this.cbImportHiddenConditionalText.Checked;
            OnChanged(this, null);
        }



        /// <summary>
        /// Syncs only the selected item, reading its state from CheckedItems. An item checked
        /// without the selection changing is picked up later by checkedListInvisibleMasters_Leave,
        /// which resyncs every item.
        /// </summary>
        private void checkedListInvisibleMasters_SelectedValueChanged(object sender, EventArgs e)
        {
            CheckedListBox cb = sender as CheckedListBox;
            if (cb != null)
            {
                if (cb.SelectedItem != null)
                {
                    (cb.SelectedItem as IdmlConverterConfiguration.InvisibleImportableUnit).Import = cb.CheckedItems.Contains(cb.SelectedItem);
                }
            }

            OnChanged(this, null);
        }

        /// <summary>
        /// Same per-item sync as the master list handler, for the layer list.
        /// </summary>
        private void checkedListInvisibleLayers_SelectedValueChanged(object sender, EventArgs e)
        {
            CheckedListBox cb = sender as CheckedListBox;
            if (cb != null)
            {
                if (cb.SelectedItem != null)
                {
                    (cb.SelectedItem as IdmlConverterConfiguration.InvisibleImportableUnit).Import = cb.CheckedItems.Contains(cb.SelectedItem);
                }
            }

            OnChanged(this, null);
        }


        private void cbOrderPageItems_CheckedChanged(object sender, EventArgs e)
        {
            this.config.OrderPageItems = this.cbOrderPageItems.Checked;
            OnChanged(this, null);
        }


        private void cLeading_CheckedChanged(object sender, EventArgs e)
        {
            this.config.MaintainLeading = this.cLeading.Checked;
            OnChanged(this, null);
        }

        private void cbImportTextVariables_CheckedChanged(object sender, EventArgs e)
        {
            this.config.ImportTextVariables = this.cbImportTextVariables.Checked;

            OnChanged(this, null);
        }

        private void cbImportCrossReferences_CheckedChanged(object sender, EventArgs e)
        {
            this.config.ImportXRefFormats = this.cbImportCrossReferences.Checked;
            OnChanged(this, null);
        }

        #endregion

        #region Check List Editing
        /// <summary>
        /// The designer wires both lists' Leave events here, so leaving either list resyncs Import
        /// on every unit in both lists from CheckedItems; it raises no OnChanged.
        /// </summary>
        private void checkedListInvisibleMasters_Leave(object sender, EventArgs e)
        {
            foreach (object item in this.checkedListInvisibleLayers.Items)
            {
                (item as IdmlConverterConfiguration.InvisibleImportableUnit).Import = this.checkedListInvisibleLayers.CheckedItems.Contains(item);
            }

            foreach (object item in this.checkedListInvisibleMasters.Items)
            {
                (item as IdmlConverterConfiguration.InvisibleImportableUnit).Import = this.checkedListInvisibleMasters.CheckedItems.Contains(item);
            }
        }
        #endregion

        private void cbInvisiblePageItems_CheckedChanged(object sender, EventArgs e)
        {
            this.config.ImportInvisibleObjectsOnImportedPages = this.cbInvisiblePageItems.Checked;
            OnChanged(this, null);
        }

        /// <summary>
        /// No enablement depends on alt text, so cb_CheckedChanged is not called here.
        /// </summary>
        private void altTextCbx_CheckedChanged(object sender, EventArgs e)
        {
            this.config.ImportAltText = this.altTextCbx.Checked;
            OnChanged(this, null);
        }
    }
}
