/*
 * Lets the user edit a DOCX converter configuration through check boxes, radio buttons and combo
 * boxes spread over three tabs. The constructor fills the combo boxes, keeps the configuration
 * object and copies its values into the controls with LoadOptionsFromConfiguration. From then on,
 * each control's event handler writes its new state straight back into that same object and calls
 * OnChanged. Loading sets Checked and SelectedIndex, which fires those handlers too, so loading
 * ends with ResetChanged to clear the changed state it caused. The excluded-style list view is
 * kept in step with the configuration by working out which rows to remove and which to add.
 */
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.OpenXML.Framework;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.DocConverters.DOCX.UI
{
    /// <summary>
    /// Control for editing options of DOCX importer.
    /// </summary>
    [RentaZo.DocConverterFramework.Sdk.UI.Control(typeof(DOCXConverterConfiguration))]
    public class DOCXConfiguratorControl : ConverterConfiguratorControlBase
    {
        /// <summary>
        /// The single configuration instance every handler writes into; the Configuration setter
        /// copies new data into it rather than replacing the reference.
        /// </summary>
        private DOCXConverterConfiguration configuration;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox gbTags;
        private System.Windows.Forms.RadioButton rbRentaZo;
        private System.Windows.Forms.RadioButton rbInline;
        private System.Windows.Forms.GroupBox gbImportContent;
        private System.Windows.Forms.CheckBox cbImportIndex;
        private System.Windows.Forms.CheckBox cbImportTOC;
        private System.Windows.Forms.CheckBox cbImportHidden;
        protected System.Windows.Forms.GroupBox gbExcludedStyles;
        /// <summary>
        /// Each row's Tag holds an ExcludedStyle; the first column shows the style name and the
        /// second shows "Int" or "Ext" from its External flag.
        /// </summary>
        protected System.Windows.Forms.ListView lvStyles;
        protected System.Windows.Forms.ColumnHeader Style;
        protected System.Windows.Forms.ColumnHeader IntExt;
        protected System.Windows.Forms.CheckBox cbExternal;
        protected System.Windows.Forms.Button btnRemoveStyle;
        protected System.Windows.Forms.Button btnAddStyle;
        protected System.Windows.Forms.TextBox tbStyleName;
        private System.Windows.Forms.GroupBox gbSpecialChars;
        private System.Windows.Forms.GroupBox gbBreakHandling;
        /// <summary>
        /// Item positions 0, 1 and 2 stand for SegBreak, InlineTagSegBreakAfter and InlineTag, both
        /// when loading and in the change handler; cmbTab uses the same order.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbSoftBreak;
        private System.Windows.Forms.Label lblSoftBreak;
        private System.Windows.Forms.ComboBox cmbTab;
        private System.Windows.Forms.Label lblTab;
        private System.Windows.Forms.GroupBox gbFidelity;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbLowFidelity;
        private System.Windows.Forms.CheckBox cbDropFontHints;
        private System.Windows.Forms.CheckBox cbImportIndexEntries;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tpGeneralOptions;
        private System.Windows.Forms.TabPage tpAdvancedOptions;
        private System.Windows.Forms.GroupBox gbCommentOptions;
        private System.Windows.Forms.RadioButton rbImportCommentsAsRenraTorments;
        private System.Windows.Forms.RadioButton rbImportCommentsAsText;
        private System.Windows.Forms.RadioButton rbDoNotImportComments;
        /// <summary>
        /// A selected index is cast directly to CommentCategory and back, so item i stands for the
        /// category whose numeric value is i.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbCommentLevel;
        private System.Windows.Forms.Label lblCommentLevel;
        private System.Windows.Forms.GroupBox gbCompatibility;
        private System.Windows.Forms.RadioButton rbImportFallbackBranch;
        private System.Windows.Forms.RadioButton rbImportMostRecentAltCont;
        private System.Windows.Forms.RadioButton rbImportAllAltCont;
        private System.Windows.Forms.GroupBox gbTrackChangesImport;
        private System.Windows.Forms.RadioButton rbImportChanges;
        private System.Windows.Forms.RadioButton rbRejectChanges;
        private System.Windows.Forms.RadioButton rbAcceptChanges;
        private System.Windows.Forms.GroupBox gbTrackChangesExport;
        private System.Windows.Forms.RadioButton rbExportFinal;
        private System.Windows.Forms.RadioButton rbExportGlobalOptions;
        private System.Windows.Forms.TabPage tpTrackChanges;
        private System.Windows.Forms.RadioButton rbExportChangeTracking;
        private System.Windows.Forms.GroupBox gbAutoFields;
        private System.Windows.Forms.CheckBox cbUpdateFields;
        private System.Windows.Forms.GroupBox gbNumberingFormats;
        private System.Windows.Forms.CheckBox cbIgnoreLocalFormatting;
        private System.Windows.Forms.RadioButton rbImportAllNumberingFormat;
        private System.Windows.Forms.RadioButton rbImportUsedNumberingFormatsInline;
        private System.Windows.Forms.RadioButton rbImportUsedNumberingFormats;
        /// <summary>
        /// The designer sets this box to checked before its handler is attached, so that default
        /// never reaches the configuration; LoadOptionsFromConfiguration later sets the box from
        /// the stored value.
        /// </summary>
        private CheckBox cbImportAltTexts;

        /// <summary>
        /// Creates a DOCXConfiguratorControl instance.
        /// </summary>
        /// <param name="configuration">Configuration to edit.</param>
        public DOCXConfiguratorControl(DOCXConverterConfiguration configuration)
        {
            // Must run first, because every control used below is created here.
            this.InitializeComponent();
            ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            // The order of these three Add calls fixes the index-to-value mapping used in
            // LoadOptionsFromConfiguration and cmbSoftBreak_SelectedIndexChanged; reordering them
            // would store the wrong handling mode.
            this.cmbSoftBreak.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocConverters.DOCX.OptSegBreak"));
            this.cmbSoftBreak.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocConverters.DOCX.OptTagSegBreak"));
            this.cmbSoftBreak.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocConverters.DOCX.OptTag"));
            // Same three entries in the same order as cmbSoftBreak, because the tab handling uses
            // the same index mapping.
            this.cmbTab.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocConverters.DOCX.OptSegBreak"));
            this.cmbTab.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocConverters.DOCX.OptTagSegBreak"));
            this.cmbTab.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("DocConverters.DOCX.OptTag"));
            // These four entries must follow the numeric order of CommentCategory, since
            // SelectedIndex is cast to and from that enum.
            this.cmbCommentLevel.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Information"));
            this.cmbCommentLevel.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Warning"));
            this.cmbCommentLevel.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Error"));
            this.cmbCommentLevel.Items.Add(RentaZo.Common.RentaZoResourceManager.Instance.GetString("RentaZo.Translation.MiscTools.CommentSeverity.Other"));

            // Assigned before loading, because the handlers fired while loading dereference this
            // field.
            this.configuration = configuration;

            // Shows or hides the cascading-only option whenever the base class reports a change in
            // cascading mode.
            this.CascadingChanged += new System.EventHandler(cascadeChanged);

            this.LoadOptionsFromConfiguration();

            // Leaves the freshly built control in the unchanged state, even though loading ran
            // handlers that called OnChanged.
            ResetChanged();
        }

        private void cascadeChanged(object sender, System.EventArgs e)
        {
            // The option to ignore inline formatting in a chain is only visible for a cascading
            // configuration; its stored value is kept either way.
            if (this.IsCascadingConfig)
            {
                cbIgnoreLocalFormatting.Visible = true;
            }
            else
            {
                cbIgnoreLocalFormatting.Visible = false;
            }
        }

        /// <summary>
        /// Gets or sets the configuration object of the control.
        /// </summary>
        public override DocumentConverterConfigurationBase Configuration
        {
            get
            {
                // Returns the live instance, so edits made by the handlers can be seen through
                // this property at once.
                return this.configuration;
            }

            set
            {
                // The cast throws InvalidCastException for any other configuration type. The data
                // is copied into the held object so the handlers keep writing to the same
                // instance.
                this.configuration.CopyData((DOCXConverterConfiguration)value);
                this.LoadOptionsFromConfiguration();

                // Loading already resets the changed state; this leaves the control unchanged
                // after a replacement as well.
                ResetChanged();
            }
        }

        /// <summary>
        /// Fills control elements with values from <see cref="Configuration"/> object.
        /// </summary>
        public void LoadOptionsFromConfiguration()
        {
            // This switch has no default case, so an unlisted ImportType leaves the radio buttons
            // as they are. Checking rbRentaZo while rbInline is checked unchecks rbInline, and its
            // handler then stores RentaZo.
            switch (this.configuration.ImportType)
            {
                case DOCXImportType.Inline:
                    this.rbInline.Checked = true;
                    break;

                case DOCXImportType.RentaZo:
                    this.rbRentaZo.Checked = true;
                    break;
            }

            if (!configuration.ImportComments)
            {
                this.rbDoNotImportComments.Checked = true;
                cmbCommentLevel.Enabled = false;
                // While comments are not imported as rentaZo comments the category box is
                // disabled and shown at index 0. The stored CommentCategory is left untouched.
                cmbCommentLevel.SelectedIndex = 0;
            }
            else if (configuration.CommentImportType == DOCXCommentImportType.Text)
            {
                this.rbImportCommentsAsText.Checked = true;
                cmbCommentLevel.Enabled = false;
                cmbCommentLevel.SelectedIndex = 0;
            }
            else
            {
                this.rbImportCommentsAsRenraTorments.Checked = true;
                cmbCommentLevel.Enabled = true;
                // Selects the combo item whose index equals the stored category's numeric value; a
                // value of 4 or more is outside the four items and makes ComboBox throw
                // ArgumentOutOfRangeException.
                cmbCommentLevel.SelectedIndex = (int)configuration.CommentCategory;
            }

            // Setting Checked raises CheckedChanged only when the value really changes, and the
            // handler then writes the same value back.
            this.cbImportHidden.Checked = this.configuration.ImportHiddenText;
            this.cbImportIndex.Checked = this.configuration.ImportIndex;
            this.cbImportIndexEntries.Checked = this.configuration.ImportIndexEntries;
            this.cbImportTOC.Checked = this.configuration.ImportTOC;
            this.cbImportAltTexts.Checked = this.configuration.ImportAltTexts;

            // Inverted mapping: MaintainLocalFormatting true shows the box unchecked, and
            // cbLowFidelity_CheckedChanged inverts it again when saving.
            this.cbLowFidelity.Checked = !this.configuration.MaintainLocalFormatting;
            this.cbDropFontHints.Checked = this.configuration.IgnoreFontHints;
            this.cbIgnoreLocalFormatting.Checked = this.configuration.IgnoreLocalFormattingInChain;

            this.cbUpdateFields.Checked = this.configuration.UpdateFields;

            // Unlike the ImportType and break-handling switches, this one and the next three throw
            // for any value they do not list, so a configuration with an unknown value cannot be
            // loaded.
            switch (this.configuration.CompatibilityHandling)
            {
                case OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportBothBranches:
                    this.rbImportAllAltCont.Checked = true;
                    break;

                case OpenXMLFramework.CompatibilityHandlingDuringImport.ImportMostRecentAlternateContent:
                    this.rbImportMostRecentAltCont.Checked = true;
                    break;

                case OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch:
                    this.rbImportFallbackBranch.Checked = true;
                    break;

                default:
                    throw new Exception("Unhandled CompatibilityHandling value.");
            }

            switch (this.configuration.TrackChangesImportType)
            {
                case OpenXMLTrackChangesImportType.Accept:
                    this.rbAcceptChanges.Checked = true;
                    break;

                case OpenXMLTrackChangesImportType.Reject:
                    this.rbRejectChanges.Checked = true;
                    break;

                case OpenXMLTrackChangesImportType.Import:
                    this.rbImportChanges.Checked = true;
                    break;

                default:
                    throw new Exception("Unhandled TrackChangesImportType value.");
            }

            switch (this.configuration.TrackChangesExportType)
            {
                case OpenXMLTrackChangesExportType.GlobalOptions:
                    this.rbExportGlobalOptions.Checked = true;
                    break;

                case OpenXMLTrackChangesExportType.Final:
                    this.rbExportFinal.Checked = true;
                    break;

                case OpenXMLTrackChangesExportType.ChangeTracked:
                    this.rbExportChangeTracking.Checked = true;
                    break;

                default:
                    throw new Exception("Unhandled TrackChangesExportType value.");
            }

            switch(this.configuration.NumberingFormatImportType)
            {
                case DOCXNumberingFormatImportType.ImportAllNumberingFormat:
                    this.rbImportAllNumberingFormat.Checked = true;
                    break;

                case DOCXNumberingFormatImportType.ImportUsedNumberingFormats:
                    this.rbImportUsedNumberingFormats.Checked = true;
                    break;

                case DOCXNumberingFormatImportType.ImportUsedNumberingFormatsInline:
                    this.rbImportUsedNumberingFormatsInline.Checked = true;
                    break;

                default:
                    throw new Exception("Unhandled NumberingFormatImportType value.");

            }

            // Uses the index order set up in the constructor; a value not listed here leaves the
            // current selection unchanged.
            switch (this.configuration.LineBreakHandling)
            {
                case DOCXTagImportType.SegBreak:
                    this.cmbSoftBreak.SelectedIndex = 0;
                    break;

                case DOCXTagImportType.InlineTagSegBreakAfter:
                    this.cmbSoftBreak.SelectedIndex = 1;
                    break;

                case DOCXTagImportType.InlineTag:
                    this.cmbSoftBreak.SelectedIndex = 2;
                    break;
            }

            switch (this.configuration.TabHandling)
            {
                case DOCXTagImportType.SegBreak:
                    this.cmbTab.SelectedIndex = 0;
                    break;

                case DOCXTagImportType.InlineTagSegBreakAfter:
                    this.cmbTab.SelectedIndex = 1;
                    break;

                case DOCXTagImportType.InlineTag:
                    this.cmbTab.SelectedIndex = 2;
                    break;
            }

            // Works on copies: the configuration's list is copied into a new list, and each
            // list-view Tag is passed to the ExcludedStyle constructor, so the comparison below
            // runs on separate objects.
            List<ExcludedStyle> cfgExcludedStyles = new List<ExcludedStyle>(this.configuration.ExcludedStyles);
            List<ExcludedStyle> lvExcludedStyles = new List<ExcludedStyle>();
            foreach (ListViewItem item in this.lvStyles.Items)
            {
                lvExcludedStyles.Add(new ExcludedStyle(item.Tag as ExcludedStyle));
            }

            // The two calls take the lists in opposite order: toRemove is worked out from the list
            // view against the configuration, and toAdd from the configuration against the list
            // view. Rows in toRemove are deleted and entries in toAdd are appended.
            List<ExcludedStyle> toRemove = ExcludedStyle.GetRemovedElements(lvExcludedStyles, cfgExcludedStyles);
            List<ExcludedStyle> toAdd = ExcludedStyle.GetRemovedElements(cfgExcludedStyles, lvExcludedStyles);

            // Iterates backwards so that RemoveAt(i) only shifts rows that have already been
            // visited.
            for (int i = this.lvStyles.Items.Count - 1; i >= 0; i--)
            {
                foreach (ExcludedStyle remove in toRemove)
                {
                    // CompareTo returns a bool here and is used as an equality test; the inner
                    // break stops the search because row i no longer exists once it is removed.
                    if (remove.CompareTo(this.lvStyles.Items[i].Tag as ExcludedStyle))
                    {
                        this.lvStyles.Items.RemoveAt(i);
                        break;
                    }
                }
            }

            foreach (ExcludedStyle add in toAdd)
            {
                // New rows go at the end of the list, so row order reflects the order of additions
                // rather than the order in the configuration.
                ListViewItem item = new ListViewItem(new String[] { add.StyleName, add.External ? "Ext" : "Int" });
                item.Tag = add;
                this.lvStyles.Items.Add(item);
            }

            // Clears the changed state raised by the handlers that fired while the controls were
            // being set.
            this.ResetChanged();
        }

        /// <summary>
        /// Only rbInline has this handler attached. Unchecking it when rbRentaZo is picked raises
        /// CheckedChanged too, which is how Segmentation gets stored.
        /// </summary>
        private void rbInline_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.rbInline.Checked)
            {
                this.configuration.ImportType = DOCXImportType.Inline;
            }
            else
            {
                this.configuration.ImportType = DOCXImportType.RentaZo;
            }

            // Runs for both the checking and the unchecking event, so switching between the two
            // buttons reports a change once.
            this.OnChanged(sender, e);
        }

        private void cbImportHidden_CheckedChanged(object sender, System.EventArgs e)
        {
            this.configuration.ImportHiddenText = this.cbImportHidden.Checked;
            this.OnChanged(sender, e);
        }

        private void cbImportTOC_CheckedChanged(object sender, System.EventArgs e)
        {
            this.configuration.ImportTOC = this.cbImportTOC.Checked;
            this.OnChanged(sender, e);
        }

        private void cbImportIndex_CheckedChanged(object sender, System.EventArgs e)
        {
            this.configuration.ImportIndex = this.cbImportIndex.Checked;
            this.OnChanged(sender, e);
        }

        private void cbImportIndexEntries_CheckedChanged(object sender, System.EventArgs e)
        {
            this.configuration.ImportIndexEntries = cbImportIndexEntries.Checked;
            OnChanged(sender, e);
        }

        private void cbImportAltTexts_CheckedChanged(object sender, System.EventArgs e)
        {
            this.configuration.ImportAltTexts = cbImportAltTexts.Checked;
            OnChanged(sender, e);
        }

        /// <summary>
        /// Handles text changed event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event parameters.</param>
        private void tbStyleName_TextChanged(object sender, EventArgs e)
        {
            this.EnableStyleListModificationControlls();
        }

        /// <summary>
        /// Enables or disables the add and remove style buttons.
        /// </summary>
        private void EnableStyleListModificationControlls()
        {
            // Only the configuration's list is checked for duplicates, not the list view, using an
            // exact, case-sensitive string comparison. For example, with "Heading 1" stored,
            // typing "Heading 1" disables Add, while "heading 1" enables it.
            String name = this.tbStyleName.Text;

            bool already = false;
            foreach (ExcludedStyle style in this.configuration.ExcludedStyles)
            {
                if (style.StyleName == name)
                {
                    already = true;
                    break;
                }
            }

            // Add needs a non-empty name that is not yet stored; Remove needs a selected row.
            this.btnAddStyle.Enabled = this.tbStyleName.Text.Length > 0 && !already;
            this.btnRemoveStyle.Enabled = this.lvStyles.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Handles click event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event parameters.</param>
        private void btnAddStyle_Click(object sender, EventArgs e)
        {
            // The External check box decides whether the new style is marked as external.
            this.configuration.AddExcludedStyle(this.tbStyleName.Text, this.cbExternal.Checked);
            // Reloading brings the list view in step with the configuration. Afterwards,
            // re-evaluating the buttons disables Add if the typed name is now stored.
            this.LoadOptionsFromConfiguration();
            this.EnableStyleListModificationControlls();
            // Called after LoadOptionsFromConfiguration, because that method ends with
            // ResetChanged and would otherwise clear this change.
            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Handles click event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event parameters.</param>
        private void btnRemoveStyle_Click(object sender, EventArgs e)
        {
            // The list allows only one selected row, so index 0 below is that row.
            if (this.lvStyles.SelectedItems.Count == 0)
                return;

            // Passes the row's Tag object, which comes from the configuration's own list when the
            // row was added by loading.
            this.configuration.RemoveExcludedStyle(this.lvStyles.SelectedItems[0].Tag as ExcludedStyle);
            this.LoadOptionsFromConfiguration();
            this.EnableStyleListModificationControlls();
            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Handles index changed event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event parameters.</param>
        private void lvStyles_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnRemoveStyle.Enabled = this.lvStyles.SelectedItems.Count > 0;
            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Handles index changed event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event parameters.</param>
        private void cmbSoftBreak_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index outside 0 to 2, such as -1 when nothing is selected, leaves
            // LineBreakHandling unchanged, but OnChanged is still raised.
            if (this.cmbSoftBreak.SelectedIndex == 0)
                this.configuration.LineBreakHandling = DOCXTagImportType.SegBreak;
            else if (this.cmbSoftBreak.SelectedIndex == 1)
                this.configuration.LineBreakHandling = DOCXTagImportType.InlineTagSegBreakAfter;
            else if (this.cmbSoftBreak.SelectedIndex == 2)
                this.configuration.LineBreakHandling = DOCXTagImportType.InlineTag;

            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Handles index changed event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event parameters.</param>
        private void cmbTab_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same mapping as the soft-break combo; an unlisted index leaves TabHandling
            // unchanged.
            if (this.cmbTab.SelectedIndex == 0)
                this.configuration.TabHandling = DOCXTagImportType.SegBreak;
            else if (this.cmbTab.SelectedIndex == 1)
                this.configuration.TabHandling = DOCXTagImportType.InlineTagSegBreakAfter;
            else if (this.cmbTab.SelectedIndex == 2)
                this.configuration.TabHandling = DOCXTagImportType.InlineTag;
            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Handles check changed event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event parameters.</param>
        private void cbLowFidelity_CheckedChanged(object sender, System.EventArgs e)
        {
            // Stores the inverse of the box, matching the inverted load in
            // LoadOptionsFromConfiguration.
            this.configuration.MaintainLocalFormatting = !this.cbLowFidelity.Checked;
            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Handles check changed event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event parameters.</param>
        private void cbDropFontHints_CheckedChanged(object sender, EventArgs e)
        {
            this.configuration.IgnoreFontHints = this.cbDropFontHints.Checked;
            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Handles check changed event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event parameters.</param>
        private void cbUpdateFields_CheckedChanged(object sender, EventArgs e)
        {
            this.configuration.UpdateFields = this.cbUpdateFields.Checked;
            this.OnChanged(sender, e);
        }

        /// <summary>
        /// Handles check changed event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event parameters.</param>
        private void rbImportComments_CheckedChanged(object sender, EventArgs e)
        {
            // Shared by all three comment radio buttons. One click raises this handler for the
            // button that unchecks and again for the one that checks; each run reads the current
            // state of all buttons, so the values stored last are the same either way.
            if (rbDoNotImportComments.Checked)
            {
                configuration.ImportComments = false;
                cmbCommentLevel.Enabled = false;
            }
            else if (rbImportCommentsAsText.Checked)
            {
                // CommentImportType is written only when comments are imported, so choosing not to
                // import keeps the previous import type for later.
                configuration.ImportComments = true;
                configuration.CommentImportType = DOCXCommentImportType.Text;
                cmbCommentLevel.Enabled = false;
            }
            else
            {
                configuration.ImportComments = true;
                configuration.CommentImportType = DOCXCommentImportType.RenraTorment;
                // When switching to rentaZo comments, the stored category is shown in the combo,
                // whose handler writes the same value back.
                cmbCommentLevel.SelectedIndex = (int)configuration.CommentCategory;
                cmbCommentLevel.Enabled = true;
            }

            OnChanged(sender, e);
        }

        private void cmbCommentLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected position is stored as the category's numeric value, following the item
            // order set up in the constructor.
            configuration.CommentCategory = (RentaZo.CoreStructures.CommentCategory)cmbCommentLevel.SelectedIndex;
            OnChanged(sender, e);
        }

        private void rbImportAllAltCont_CheckedChanged(object sender, EventArgs e)
        {
            // Only the button that becomes checked writes a value; the handler of the button that
            // unchecks still calls OnChanged, so one switch reports a change twice.
            if (rbImportAllAltCont.Checked)
            {
                configuration.CompatibilityHandling = OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportBothBranches;
            }
            OnChanged(sender, e);
        }

        private void rbImportMostRecentAltCont_CheckedChanged(object sender, EventArgs e)
        {
            if (rbImportMostRecentAltCont.Checked)
            {
                configuration.CompatibilityHandling = OpenXMLFramework.CompatibilityHandlingDuringImport.ImportMostRecentAlternateContent;
            }

            OnChanged(sender, e);
        }

        private void rbImportFallbackBranch_CheckedChanged(object sender, EventArgs e)
        {
            if (rbImportFallbackBranch.Checked)
            {
                configuration.CompatibilityHandling = OpenXMLFramework.CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch;
            }

            OnChanged(sender, e);
        }

        private void rbAcceptChanges_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern as the compatibility buttons: each of the three track-change import
            // buttons writes only its own value, and only when it is checked.
            if (rbAcceptChanges.Checked)
            {
                configuration.TrackChangesImportType = OpenXMLTrackChangesImportType.Accept;
            }

            OnChanged(sender, e);
        }

        private void rbRejectChanges_CheckedChanged(object sender, EventArgs e)
        {
            if (rbRejectChanges.Checked)
            {
                configuration.TrackChangesImportType = OpenXMLTrackChangesImportType.Reject;
            }

            OnChanged(sender, e);
        }

        private void rbImportChanges_CheckedChanged(object sender, EventArgs e)
        {
            if (rbImportChanges.Checked)
            {
                configuration.TrackChangesImportType = OpenXMLTrackChangesImportType.Import;
            }

            OnChanged(sender, e);
        }

        private void rbExportGlobalOptions_CheckedChanged(object sender, EventArgs e)
        {
            // Export buttons follow the same pattern, each storing its own export type when it is
            // checked.
            if (rbExportGlobalOptions.Checked)
            {
                configuration.TrackChangesExportType = OpenXMLTrackChangesExportType.GlobalOptions;
            }

            OnChanged(sender, e);
        }

        private void rbExportFinal_CheckedChanged(object sender, EventArgs e)
        {
            if (rbExportFinal.Checked)
            {
                configuration.TrackChangesExportType = OpenXMLTrackChangesExportType.Final;
            }

            OnChanged(sender, e);
        }

        private void rbExportChangeTracking_CheckedChanged(object sender, EventArgs e)
        {
            if (rbExportChangeTracking.Checked)
            {
                configuration.TrackChangesExportType = OpenXMLTrackChangesExportType.ChangeTracked;
            }

            OnChanged(sender, e);
        }

        private void cbIgnoreLocalFormatting_CheckedChanged(object sender, EventArgs e)
        {
            // Written whenever the box changes, even while it is hidden for a non-cascading
            // configuration.
            configuration.IgnoreLocalFormattingInChain = cbIgnoreLocalFormatting.Checked;
            OnChanged(sender, e);
        }

        private void rbImportAllNumberingFormat_CheckedChanged(object sender, EventArgs e)
        {
            // The numbering-format buttons also write only when checked; loading checks one of
            // them, and that one stores the value already held.
            if(rbImportAllNumberingFormat.Checked)
            {
                configuration.NumberingFormatImportType = DOCXNumberingFormatImportType.ImportAllNumberingFormat;
            }

            OnChanged(sender, e);
        }

        private void rbImportUsedNumberingFormats_CheckedChanged(object sender, EventArgs e)
        {
            if(rbImportUsedNumberingFormats.Checked)
            {
                configuration.NumberingFormatImportType = DOCXNumberingFormatImportType.ImportUsedNumberingFormats;
            }

            OnChanged(sender, e);
        }

        private void rbImportUsedNumberingFormatsInline_CheckedChanged(object sender, EventArgs e)
        {
            if(rbImportUsedNumberingFormatsInline.Checked)
            {
                configuration.NumberingFormatImportType = DOCXNumberingFormatImportType.ImportUsedNumberingFormatsInline;
            }

            OnChanged(sender, e);
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose, when disposing is true;
            // the base class is always called so that it can release its own resources.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbTags = new System.Windows.Forms.GroupBox();
            this.rbRentaZo = new System.Windows.Forms.RadioButton();
            this.rbInline = new System.Windows.Forms.RadioButton();
            this.gbImportContent = new System.Windows.Forms.GroupBox();
            this.cbImportIndexEntries = new System.Windows.Forms.CheckBox();
            this.cbImportIndex = new System.Windows.Forms.CheckBox();
            this.cbImportTOC = new System.Windows.Forms.CheckBox();
            this.cbImportHidden = new System.Windows.Forms.CheckBox();
            this.gbExcludedStyles = new System.Windows.Forms.GroupBox();
            this.lvStyles = new System.Windows.Forms.ListView();
            this.Style = new System.Windows.Forms.ColumnHeader();
            this.IntExt = new System.Windows.Forms.ColumnHeader();
            this.cbExternal = new System.Windows.Forms.CheckBox();
            this.btnRemoveStyle = new System.Windows.Forms.Button();
            this.btnAddStyle = new System.Windows.Forms.Button();
            this.tbStyleName = new System.Windows.Forms.TextBox();
            this.gbSpecialChars = new System.Windows.Forms.GroupBox();
            this.cmbTab = new System.Windows.Forms.ComboBox();
            this.lblTab = new System.Windows.Forms.Label();
            this.cmbSoftBreak = new System.Windows.Forms.ComboBox();
            this.lblSoftBreak = new System.Windows.Forms.Label();
            this.gbBreakHandling = new System.Windows.Forms.GroupBox();
            this.gbFidelity = new System.Windows.Forms.GroupBox();
            this.cbIgnoreLocalFormatting = new System.Windows.Forms.CheckBox();
            this.cbDropFontHints = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbLowFidelity = new System.Windows.Forms.CheckBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tpGeneralOptions = new System.Windows.Forms.TabPage();
            this.tpAdvancedOptions = new System.Windows.Forms.TabPage();
            this.gbNumberingFormats = new System.Windows.Forms.GroupBox();
            this.rbImportUsedNumberingFormatsInline = new System.Windows.Forms.RadioButton();
            this.rbImportUsedNumberingFormats = new System.Windows.Forms.RadioButton();
            this.rbImportAllNumberingFormat = new System.Windows.Forms.RadioButton();
            this.gbAutoFields = new System.Windows.Forms.GroupBox();
            this.cbUpdateFields = new System.Windows.Forms.CheckBox();
            this.gbCompatibility = new System.Windows.Forms.GroupBox();
            this.rbImportFallbackBranch = new System.Windows.Forms.RadioButton();
            this.rbImportMostRecentAltCont = new System.Windows.Forms.RadioButton();
            this.rbImportAllAltCont = new System.Windows.Forms.RadioButton();
            this.gbCommentOptions = new System.Windows.Forms.GroupBox();
            this.cmbCommentLevel = new System.Windows.Forms.ComboBox();
            this.lblCommentLevel = new System.Windows.Forms.Label();
            this.rbImportCommentsAsRenraTorments = new System.Windows.Forms.RadioButton();
            this.rbImportCommentsAsText = new System.Windows.Forms.RadioButton();
            this.rbDoNotImportComments = new System.Windows.Forms.RadioButton();
            this.tpTrackChanges = new System.Windows.Forms.TabPage();
            this.gbTrackChangesImport = new System.Windows.Forms.GroupBox();
            this.rbImportChanges = new System.Windows.Forms.RadioButton();
            this.rbRejectChanges = new System.Windows.Forms.RadioButton();
            this.rbAcceptChanges = new System.Windows.Forms.RadioButton();
            this.gbTrackChangesExport = new System.Windows.Forms.GroupBox();
            this.rbExportChangeTracking = new System.Windows.Forms.RadioButton();
            this.rbExportFinal = new System.Windows.Forms.RadioButton();
            this.rbExportGlobalOptions = new System.Windows.Forms.RadioButton();
            this.cbImportAltTexts = new System.Windows.Forms.CheckBox();
            this.gbTags.SuspendLayout();
            this.gbImportContent.SuspendLayout();
            this.gbExcludedStyles.SuspendLayout();
            this.gbSpecialChars.SuspendLayout();
            this.gbFidelity.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tpGeneralOptions.SuspendLayout();
            this.tpAdvancedOptions.SuspendLayout();
            this.gbNumberingFormats.SuspendLayout();
            this.gbAutoFields.SuspendLayout();
            this.gbCompatibility.SuspendLayout();
            this.gbCommentOptions.SuspendLayout();
            this.tpTrackChanges.SuspendLayout();
            this.gbTrackChangesImport.SuspendLayout();
            this.gbTrackChangesExport.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbTags
            // 
            this.gbTags.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbTags.Controls.Add(this.rbRentaZo);
            this.gbTags.Controls.Add(this.rbInline);
            this.gbTags.Location = new System.Drawing.Point(5, 5);
            this.gbTags.Margin = new System.Windows.Forms.Padding(4);
            this.gbTags.Name = "gbTags";
            this.gbTags.Padding = new System.Windows.Forms.Padding(4);
            this.gbTags.Size = new System.Drawing.Size(651, 79);
            this.gbTags.TabIndex = 0;
            this.gbTags.TabStop = false;
            this.gbTags.Text = "Markup";
            // 
            // rbRentaZo
            // 
            this.rbRentaZo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbRentaZo.Location = new System.Drawing.Point(11, 44);
            this.rbRentaZo.Margin = new System.Windows.Forms.Padding(4);
            this.rbRentaZo.Name = "rbRentaZo";
            this.rbRentaZo.Size = new System.Drawing.Size(635, 25);
            this.rbRentaZo.TabIndex = 1;
            this.rbRentaZo.TabStop = true;
            this.rbRentaZo.Text = "Import markup as memo&Q {tags} ";
            this.rbRentaZo.UseVisualStyleBackColor = true;
            // 
            // rbInline
            // 
            this.rbInline.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbInline.Location = new System.Drawing.Point(11, 20);
            this.rbInline.Margin = new System.Windows.Forms.Padding(4);
            this.rbInline.Name = "rbInline";
            this.rbInline.Size = new System.Drawing.Size(635, 25);
            this.rbInline.TabIndex = 0;
            this.rbInline.TabStop = true;
            this.rbInline.Text = "Import markup as &inline tags";
            this.rbInline.UseVisualStyleBackColor = true;
            this.rbInline.CheckedChanged += new System.EventHandler(this.rbInline_CheckedChanged);
            // 
            // gbImportContent
            // 
            this.gbImportContent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbImportContent.Controls.Add(this.cbImportAltTexts);
            this.gbImportContent.Controls.Add(this.cbImportIndexEntries);
            this.gbImportContent.Controls.Add(this.cbImportIndex);
            this.gbImportContent.Controls.Add(this.cbImportTOC);
            this.gbImportContent.Controls.Add(this.cbImportHidden);
            this.gbImportContent.Location = new System.Drawing.Point(5, 89);
            this.gbImportContent.Margin = new System.Windows.Forms.Padding(4);
            this.gbImportContent.Name = "gbImportContent";
            this.gbImportContent.Padding = new System.Windows.Forms.Padding(4);
            this.gbImportContent.Size = new System.Drawing.Size(651, 118);
            this.gbImportContent.TabIndex = 1;
            this.gbImportContent.TabStop = false;
            this.gbImportContent.Text = "Content to import";
            // 
            // cbImportIndexEntries
            // 
            this.cbImportIndexEntries.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbImportIndexEntries.Location = new System.Drawing.Point(341, 54);
            this.cbImportIndexEntries.Margin = new System.Windows.Forms.Padding(4);
            this.cbImportIndexEntries.Name = "cbImportIndexEntries";
            this.cbImportIndexEntries.Size = new System.Drawing.Size(299, 25);
            this.cbImportIndexEntries.TabIndex = 3;
            this.cbImportIndexEntries.Text = "Import index &entries";
            this.cbImportIndexEntries.UseVisualStyleBackColor = true;
            this.cbImportIndexEntries.CheckedChanged += new System.EventHandler(this.cbImportIndexEntries_CheckedChanged);
            // 
            // cbImportIndex
            // 
            this.cbImportIndex.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbImportIndex.Location = new System.Drawing.Point(341, 25);
            this.cbImportIndex.Margin = new System.Windows.Forms.Padding(4);
            this.cbImportIndex.Name = "cbImportIndex";
            this.cbImportIndex.Size = new System.Drawing.Size(299, 25);
            this.cbImportIndex.TabIndex = 1;
            this.cbImportIndex.Text = "Import i&ndex";
            this.cbImportIndex.UseVisualStyleBackColor = true;
            this.cbImportIndex.CheckedChanged += new System.EventHandler(this.cbImportIndex_CheckedChanged);
            // 
            // cbImportTOC
            // 
            this.cbImportTOC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbImportTOC.Location = new System.Drawing.Point(11, 54);
            this.cbImportTOC.Margin = new System.Windows.Forms.Padding(4);
            this.cbImportTOC.Name = "cbImportTOC";
            this.cbImportTOC.Size = new System.Drawing.Size(299, 25);
            this.cbImportTOC.TabIndex = 2;
            this.cbImportTOC.Text = "Import &TOC";
            this.cbImportTOC.UseVisualStyleBackColor = true;
            this.cbImportTOC.CheckedChanged += new System.EventHandler(this.cbImportTOC_CheckedChanged);
            // 
            // cbImportHidden
            // 
            this.cbImportHidden.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbImportHidden.Location = new System.Drawing.Point(11, 25);
            this.cbImportHidden.Margin = new System.Windows.Forms.Padding(4);
            this.cbImportHidden.Name = "cbImportHidden";
            this.cbImportHidden.Size = new System.Drawing.Size(299, 25);
            this.cbImportHidden.TabIndex = 0;
            this.cbImportHidden.Text = "Import &hidden text";
            this.cbImportHidden.UseVisualStyleBackColor = true;
            this.cbImportHidden.CheckedChanged += new System.EventHandler(this.cbImportHidden_CheckedChanged);
            // 
            // gbExcludedStyles
            // 
            this.gbExcludedStyles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbExcludedStyles.Controls.Add(this.lvStyles);
            this.gbExcludedStyles.Controls.Add(this.cbExternal);
            this.gbExcludedStyles.Controls.Add(this.btnRemoveStyle);
            this.gbExcludedStyles.Controls.Add(this.btnAddStyle);
            this.gbExcludedStyles.Controls.Add(this.tbStyleName);
            this.gbExcludedStyles.Location = new System.Drawing.Point(5, 211);
            this.gbExcludedStyles.Margin = new System.Windows.Forms.Padding(4);
            this.gbExcludedStyles.Name = "gbExcludedStyles";
            this.gbExcludedStyles.Padding = new System.Windows.Forms.Padding(4);
            this.gbExcludedStyles.Size = new System.Drawing.Size(651, 158);
            this.gbExcludedStyles.TabIndex = 2;
            this.gbExcludedStyles.TabStop = false;
            this.gbExcludedStyles.Text = "Excluded styles";
            // 
            // lvStyles
            // 
            this.lvStyles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvStyles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Style,
            this.IntExt});
            this.lvStyles.FullRowSelect = true;
            this.lvStyles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvStyles.HideSelection = false;
            this.lvStyles.Location = new System.Drawing.Point(11, 49);
            this.lvStyles.Margin = new System.Windows.Forms.Padding(4);
            this.lvStyles.MultiSelect = false;
            this.lvStyles.Name = "lvStyles";
            this.lvStyles.Size = new System.Drawing.Size(409, 100);
            this.lvStyles.TabIndex = 2;
            this.lvStyles.UseCompatibleStateImageBehavior = false;
            this.lvStyles.View = System.Windows.Forms.View.Details;
            this.lvStyles.SelectedIndexChanged += new System.EventHandler(this.lvStyles_SelectedIndexChanged);
            // 
            // Style
            // 
            this.Style.Text = "Style";
            this.Style.Width = 200;
            // 
            // IntExt
            // 
            this.IntExt.Text = "Int/Ext";
            this.IntExt.Width = 57;
            // 
            // cbExternal
            // 
            this.cbExternal.Location = new System.Drawing.Point(277, 20);
            this.cbExternal.Margin = new System.Windows.Forms.Padding(4);
            this.cbExternal.Name = "cbExternal";
            this.cbExternal.Size = new System.Drawing.Size(144, 27);
            this.cbExternal.TabIndex = 1;
            this.cbExternal.Text = "Externa&l";
            // 
            // btnRemoveStyle
            // 
            this.btnRemoveStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveStyle.Enabled = false;
            this.btnRemoveStyle.Location = new System.Drawing.Point(427, 54);
            this.btnRemoveStyle.Margin = new System.Windows.Forms.Padding(4);
            this.btnRemoveStyle.Name = "btnRemoveStyle";
            this.btnRemoveStyle.Size = new System.Drawing.Size(219, 27);
            this.btnRemoveStyle.TabIndex = 4;
            this.btnRemoveStyle.Text = "Remo&ve style";
            this.btnRemoveStyle.Click += new System.EventHandler(this.btnRemoveStyle_Click);
            // 
            // btnAddStyle
            // 
            this.btnAddStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddStyle.Enabled = false;
            this.btnAddStyle.Location = new System.Drawing.Point(427, 20);
            this.btnAddStyle.Margin = new System.Windows.Forms.Padding(4);
            this.btnAddStyle.Name = "btnAddStyle";
            this.btnAddStyle.Size = new System.Drawing.Size(219, 27);
            this.btnAddStyle.TabIndex = 3;
            this.btnAddStyle.Text = "A&dd style";
            this.btnAddStyle.Click += new System.EventHandler(this.btnAddStyle_Click);
            // 
            // tbStyleName
            // 
            this.tbStyleName.Location = new System.Drawing.Point(11, 20);
            this.tbStyleName.Margin = new System.Windows.Forms.Padding(4);
            this.tbStyleName.Name = "tbStyleName";
            this.tbStyleName.Size = new System.Drawing.Size(255, 22);
            this.tbStyleName.TabIndex = 0;
            this.tbStyleName.TextChanged += new System.EventHandler(this.tbStyleName_TextChanged);
            // 
            // gbSpecialChars
            // 
            this.gbSpecialChars.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSpecialChars.Controls.Add(this.cmbTab);
            this.gbSpecialChars.Controls.Add(this.lblTab);
            this.gbSpecialChars.Controls.Add(this.cmbSoftBreak);
            this.gbSpecialChars.Controls.Add(this.lblSoftBreak);
            this.gbSpecialChars.Location = new System.Drawing.Point(5, 375);
            this.gbSpecialChars.Margin = new System.Windows.Forms.Padding(4);
            this.gbSpecialChars.Name = "gbSpecialChars";
            this.gbSpecialChars.Padding = new System.Windows.Forms.Padding(4);
            this.gbSpecialChars.Size = new System.Drawing.Size(651, 89);
            this.gbSpecialChars.TabIndex = 3;
            this.gbSpecialChars.TabStop = false;
            this.gbSpecialChars.Text = "Special characters";
            // 
            // cmbTab
            // 
            this.cmbTab.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbTab.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTab.FormattingEnabled = true;
            this.cmbTab.Location = new System.Drawing.Point(272, 49);
            this.cmbTab.Margin = new System.Windows.Forms.Padding(4);
            this.cmbTab.Name = "cmbTab";
            this.cmbTab.Size = new System.Drawing.Size(367, 24);
            this.cmbTab.TabIndex = 3;
            this.cmbTab.SelectedIndexChanged += new System.EventHandler(this.cmbTab_SelectedIndexChanged);
            // 
            // lblTab
            // 
            this.lblTab.Location = new System.Drawing.Point(11, 49);
            this.lblTab.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTab.Name = "lblTab";
            this.lblTab.Size = new System.Drawing.Size(261, 26);
            this.lblTab.TabIndex = 2;
            this.lblTab.Text = "Ta&b";
            // 
            // cmbSoftBreak
            // 
            this.cmbSoftBreak.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSoftBreak.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSoftBreak.FormattingEnabled = true;
            this.cmbSoftBreak.Location = new System.Drawing.Point(272, 20);
            this.cmbSoftBreak.Margin = new System.Windows.Forms.Padding(4);
            this.cmbSoftBreak.Name = "cmbSoftBreak";
            this.cmbSoftBreak.Size = new System.Drawing.Size(367, 24);
            this.cmbSoftBreak.TabIndex = 1;
            this.cmbSoftBreak.SelectedIndexChanged += new System.EventHandler(this.cmbSoftBreak_SelectedIndexChanged);
            // 
            // lblSoftBreak
            // 
            this.lblSoftBreak.Location = new System.Drawing.Point(11, 25);
            this.lblSoftBreak.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSoftBreak.Name = "lblSoftBreak";
            this.lblSoftBreak.Size = new System.Drawing.Size(261, 25);
            this.lblSoftBreak.TabIndex = 0;
            this.lblSoftBreak.Text = "Soft bre&ak";
            // 
            // gbBreakHandling
            // 
            this.gbBreakHandling.Location = new System.Drawing.Point(0, 316);
            this.gbBreakHandling.Name = "gbBreakHandling";
            this.gbBreakHandling.Size = new System.Drawing.Size(504, 149);
            this.gbBreakHandling.TabIndex = 5;
            this.gbBreakHandling.TabStop = false;
            this.gbBreakHandling.Text = "Line break handling";
            // 
            // gbFidelity
            // 
            this.gbFidelity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbFidelity.Controls.Add(this.cbIgnoreLocalFormatting);
            this.gbFidelity.Controls.Add(this.cbDropFontHints);
            this.gbFidelity.Controls.Add(this.label1);
            this.gbFidelity.Controls.Add(this.cbLowFidelity);
            this.gbFidelity.Location = new System.Drawing.Point(5, 472);
            this.gbFidelity.Margin = new System.Windows.Forms.Padding(4);
            this.gbFidelity.Name = "gbFidelity";
            this.gbFidelity.Padding = new System.Windows.Forms.Padding(4);
            this.gbFidelity.Size = new System.Drawing.Size(651, 118);
            this.gbFidelity.TabIndex = 4;
            this.gbFidelity.TabStop = false;
            this.gbFidelity.Text = "Fidelity";
            // 
            // cbIgnoreLocalFormatting
            // 
            this.cbIgnoreLocalFormatting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbIgnoreLocalFormatting.Location = new System.Drawing.Point(8, 91);
            this.cbIgnoreLocalFormatting.Margin = new System.Windows.Forms.Padding(4);
            this.cbIgnoreLocalFormatting.Name = "cbIgnoreLocalFormatting";
            this.cbIgnoreLocalFormatting.Size = new System.Drawing.Size(637, 25);
            this.cbIgnoreLocalFormatting.TabIndex = 3;
            this.cbIgnoreLocalFormatting.Text = "Ignore inline formatting tags in &cascading import";
            this.cbIgnoreLocalFormatting.UseVisualStyleBackColor = true;
            this.cbIgnoreLocalFormatting.Visible = false;
            this.cbIgnoreLocalFormatting.CheckedChanged += new System.EventHandler(this.cbIgnoreLocalFormatting_CheckedChanged);
            // 
            // cbDropFontHints
            // 
            this.cbDropFontHints.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDropFontHints.Location = new System.Drawing.Point(8, 20);
            this.cbDropFontHints.Margin = new System.Windows.Forms.Padding(4);
            this.cbDropFontHints.Name = "cbDropFontHints";
            this.cbDropFontHints.Size = new System.Drawing.Size(637, 30);
            this.cbDropFontHints.TabIndex = 0;
            this.cbDropFontHints.Text = "Ignore &font \"hints\" for cleaner import";
            this.cbDropFontHints.UseVisualStyleBackColor = true;
            this.cbDropFontHints.CheckedChanged += new System.EventHandler(this.cbDropFontHints_CheckedChanged);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(32, 70);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(613, 34);
            this.label1.TabIndex = 2;
            this.label1.Text = "This option is useful when importing documents converted from PDF";
            // 
            // cbLowFidelity
            // 
            this.cbLowFidelity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbLowFidelity.Location = new System.Drawing.Point(8, 46);
            this.cbLowFidelity.Margin = new System.Windows.Forms.Padding(4);
            this.cbLowFidelity.Name = "cbLowFidelity";
            this.cbLowFidelity.Size = new System.Drawing.Size(637, 25);
            this.cbLowFidelity.TabIndex = 1;
            this.cbLowFidelity.Text = "Ignore &minor formatting changes for fewer tags";
            this.cbLowFidelity.UseVisualStyleBackColor = true;
            this.cbLowFidelity.CheckedChanged += new System.EventHandler(this.cbLowFidelity_CheckedChanged);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tpGeneralOptions);
            this.tabControl.Controls.Add(this.tpAdvancedOptions);
            this.tabControl.Controls.Add(this.tpTrackChanges);
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Margin = new System.Windows.Forms.Padding(4);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(672, 624);
            this.tabControl.TabIndex = 0;
            // 
            // tpGeneralOptions
            // 
            this.tpGeneralOptions.Controls.Add(this.gbTags);
            this.tpGeneralOptions.Controls.Add(this.gbFidelity);
            this.tpGeneralOptions.Controls.Add(this.gbImportContent);
            this.tpGeneralOptions.Controls.Add(this.gbSpecialChars);
            this.tpGeneralOptions.Controls.Add(this.gbExcludedStyles);
            this.tpGeneralOptions.Location = new System.Drawing.Point(4, 25);
            this.tpGeneralOptions.Margin = new System.Windows.Forms.Padding(4);
            this.tpGeneralOptions.Name = "tpGeneralOptions";
            this.tpGeneralOptions.Padding = new System.Windows.Forms.Padding(4);
            this.tpGeneralOptions.Size = new System.Drawing.Size(664, 595);
            this.tpGeneralOptions.TabIndex = 0;
            this.tpGeneralOptions.Text = "General";
            this.tpGeneralOptions.UseVisualStyleBackColor = true;
            // 
            // tpAdvancedOptions
            // 
            this.tpAdvancedOptions.Controls.Add(this.gbNumberingFormats);
            this.tpAdvancedOptions.Controls.Add(this.gbAutoFields);
            this.tpAdvancedOptions.Controls.Add(this.gbCompatibility);
            this.tpAdvancedOptions.Controls.Add(this.gbCommentOptions);
            this.tpAdvancedOptions.Location = new System.Drawing.Point(4, 25);
            this.tpAdvancedOptions.Margin = new System.Windows.Forms.Padding(4);
            this.tpAdvancedOptions.Name = "tpAdvancedOptions";
            this.tpAdvancedOptions.Padding = new System.Windows.Forms.Padding(4);
            this.tpAdvancedOptions.Size = new System.Drawing.Size(664, 595);
            this.tpAdvancedOptions.TabIndex = 1;
            this.tpAdvancedOptions.Text = "Advanced";
            this.tpAdvancedOptions.UseVisualStyleBackColor = true;
            // 
            // gbNumberingFormats
            // 
            this.gbNumberingFormats.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbNumberingFormats.Controls.Add(this.rbImportUsedNumberingFormatsInline);
            this.gbNumberingFormats.Controls.Add(this.rbImportUsedNumberingFormats);
            this.gbNumberingFormats.Controls.Add(this.rbImportAllNumberingFormat);
            this.gbNumberingFormats.Location = new System.Drawing.Point(5, 146);
            this.gbNumberingFormats.Margin = new System.Windows.Forms.Padding(4);
            this.gbNumberingFormats.Name = "gbNumberingFormats";
            this.gbNumberingFormats.Padding = new System.Windows.Forms.Padding(4);
            this.gbNumberingFormats.Size = new System.Drawing.Size(651, 116);
            this.gbNumberingFormats.TabIndex = 1;
            this.gbNumberingFormats.TabStop = false;
            this.gbNumberingFormats.Text = "Numbering formats";
            // 
            // rbImportUsedNumberingFormatsInline
            // 
            this.rbImportUsedNumberingFormatsInline.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbImportUsedNumberingFormatsInline.Location = new System.Drawing.Point(11, 76);
            this.rbImportUsedNumberingFormatsInline.Margin = new System.Windows.Forms.Padding(4);
            this.rbImportUsedNumberingFormatsInline.Name = "rbImportUsedNumberingFormatsInline";
            this.rbImportUsedNumberingFormatsInline.Size = new System.Drawing.Size(627, 44);
            this.rbImportUsedNumberingFormatsInline.TabIndex = 2;
            this.rbImportUsedNumberingFormatsInline.TabStop = true;
            this.rbImportUsedNumberingFormatsInline.Text = "Import used number formats only; they appear in the &document when they are first" +
    " used";
            this.rbImportUsedNumberingFormatsInline.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rbImportUsedNumberingFormatsInline.UseVisualStyleBackColor = true;
            this.rbImportUsedNumberingFormatsInline.CheckedChanged += new System.EventHandler(this.rbImportUsedNumberingFormatsInline_CheckedChanged);
            // 
            // rbImportUsedNumberingFormats
            // 
            this.rbImportUsedNumberingFormats.Location = new System.Drawing.Point(11, 47);
            this.rbImportUsedNumberingFormats.Margin = new System.Windows.Forms.Padding(4);
            this.rbImportUsedNumberingFormats.Name = "rbImportUsedNumberingFormats";
            this.rbImportUsedNumberingFormats.Size = new System.Drawing.Size(627, 25);
            this.rbImportUsedNumberingFormats.TabIndex = 1;
            this.rbImportUsedNumberingFormats.TabStop = true;
            this.rbImportUsedNumberingFormats.Text = "Import &used number formats only; they will be collected at the end of the documen" +
    "t";
            this.rbImportUsedNumberingFormats.UseVisualStyleBackColor = true;
            this.rbImportUsedNumberingFormats.CheckedChanged += new System.EventHandler(this.rbImportUsedNumberingFormats_CheckedChanged);
            // 
            // rbImportAllNumberingFormat
            // 
            this.rbImportAllNumberingFormat.Location = new System.Drawing.Point(11, 20);
            this.rbImportAllNumberingFormat.Margin = new System.Windows.Forms.Padding(4);
            this.rbImportAllNumberingFormat.Name = "rbImportAllNumberingFormat";
            this.rbImportAllNumberingFormat.Size = new System.Drawing.Size(627, 25);
            this.rbImportAllNumberingFormat.TabIndex = 0;
            this.rbImportAllNumberingFormat.TabStop = true;
            this.rbImportAllNumberingFormat.Text = "Import &all number formats (even unused ones)";
            this.rbImportAllNumberingFormat.UseVisualStyleBackColor = true;
            this.rbImportAllNumberingFormat.CheckedChanged += new System.EventHandler(this.rbImportAllNumberingFormat_CheckedChanged);
            // 
            // gbAutoFields
            // 
            this.gbAutoFields.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbAutoFields.Controls.Add(this.cbUpdateFields);
            this.gbAutoFields.Location = new System.Drawing.Point(5, 404);
            this.gbAutoFields.Margin = new System.Windows.Forms.Padding(4);
            this.gbAutoFields.Name = "gbAutoFields";
            this.gbAutoFields.Padding = new System.Windows.Forms.Padding(4);
            this.gbAutoFields.Size = new System.Drawing.Size(651, 59);
            this.gbAutoFields.TabIndex = 3;
            this.gbAutoFields.TabStop = false;
            this.gbAutoFields.Text = "Automatic fields and references";
            // 
            // cbUpdateFields
            // 
            this.cbUpdateFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbUpdateFields.Location = new System.Drawing.Point(11, 25);
            this.cbUpdateFields.Margin = new System.Windows.Forms.Padding(4);
            this.cbUpdateFields.Name = "cbUpdateFields";
            this.cbUpdateFields.Size = new System.Drawing.Size(603, 25);
            this.cbUpdateFields.TabIndex = 0;
            this.cbUpdateFields.Text = "Update &fields and references on export";
            this.cbUpdateFields.UseVisualStyleBackColor = true;
            this.cbUpdateFields.CheckedChanged += new System.EventHandler(this.cbUpdateFields_CheckedChanged);
            // 
            // gbCompatibility
            // 
            this.gbCompatibility.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbCompatibility.Controls.Add(this.rbImportFallbackBranch);
            this.gbCompatibility.Controls.Add(this.rbImportMostRecentAltCont);
            this.gbCompatibility.Controls.Add(this.rbImportAllAltCont);
            this.gbCompatibility.Location = new System.Drawing.Point(5, 271);
            this.gbCompatibility.Margin = new System.Windows.Forms.Padding(4);
            this.gbCompatibility.Name = "gbCompatibility";
            this.gbCompatibility.Padding = new System.Windows.Forms.Padding(4);
            this.gbCompatibility.Size = new System.Drawing.Size(651, 126);
            this.gbCompatibility.TabIndex = 2;
            this.gbCompatibility.TabStop = false;
            this.gbCompatibility.Text = "Compatibility";
            // 
            // rbImportFallbackBranch
            // 
            this.rbImportFallbackBranch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbImportFallbackBranch.Location = new System.Drawing.Point(11, 76);
            this.rbImportFallbackBranch.Margin = new System.Windows.Forms.Padding(4);
            this.rbImportFallbackBranch.Name = "rbImportFallbackBranch";
            this.rbImportFallbackBranch.Size = new System.Drawing.Size(635, 25);
            this.rbImportFallbackBranch.TabIndex = 4;
            this.rbImportFallbackBranch.TabStop = true;
            this.rbImportFallbackBranch.Text = "Do&wngrade document to Office 2007";
            this.rbImportFallbackBranch.UseVisualStyleBackColor = true;
            this.rbImportFallbackBranch.CheckedChanged += new System.EventHandler(this.rbImportFallbackBranch_CheckedChanged);
            // 
            // rbImportMostRecentAltCont
            // 
            this.rbImportMostRecentAltCont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbImportMostRecentAltCont.Location = new System.Drawing.Point(11, 48);
            this.rbImportMostRecentAltCont.Margin = new System.Windows.Forms.Padding(4);
            this.rbImportMostRecentAltCont.Name = "rbImportMostRecentAltCont";
            this.rbImportMostRecentAltCont.Size = new System.Drawing.Size(635, 25);
            this.rbImportMostRecentAltCont.TabIndex = 2;
            this.rbImportMostRecentAltCont.TabStop = true;
            this.rbImportMostRecentAltCont.Text = "Keep compatible with o&riginal Office version and newer";
            this.rbImportMostRecentAltCont.UseVisualStyleBackColor = true;
            this.rbImportMostRecentAltCont.CheckedChanged += new System.EventHandler(this.rbImportMostRecentAltCont_CheckedChanged);
            // 
            // rbImportAllAltCont
            // 
            this.rbImportAllAltCont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbImportAllAltCont.Location = new System.Drawing.Point(11, 20);
            this.rbImportAllAltCont.Margin = new System.Windows.Forms.Padding(4);
            this.rbImportAllAltCont.Name = "rbImportAllAltCont";
            this.rbImportAllAltCont.Size = new System.Drawing.Size(635, 25);
            this.rbImportAllAltCont.TabIndex = 0;
            this.rbImportAllAltCont.TabStop = true;
            this.rbImportAllAltCont.Text = "Keep compatible with a&ll Office versions (some content may be multiplied)";
            this.rbImportAllAltCont.UseVisualStyleBackColor = true;
            this.rbImportAllAltCont.CheckedChanged += new System.EventHandler(this.rbImportAllAltCont_CheckedChanged);
            // 
            // gbCommentOptions
            // 
            this.gbCommentOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbCommentOptions.Controls.Add(this.cmbCommentLevel);
            this.gbCommentOptions.Controls.Add(this.lblCommentLevel);
            this.gbCommentOptions.Controls.Add(this.rbImportCommentsAsRenraTorments);
            this.gbCommentOptions.Controls.Add(this.rbImportCommentsAsText);
            this.gbCommentOptions.Controls.Add(this.rbDoNotImportComments);
            this.gbCommentOptions.Location = new System.Drawing.Point(5, 5);
            this.gbCommentOptions.Margin = new System.Windows.Forms.Padding(4);
            this.gbCommentOptions.Name = "gbCommentOptions";
            this.gbCommentOptions.Padding = new System.Windows.Forms.Padding(4);
            this.gbCommentOptions.Size = new System.Drawing.Size(651, 133);
            this.gbCommentOptions.TabIndex = 0;
            this.gbCommentOptions.TabStop = false;
            this.gbCommentOptions.Text = "Comments";
            // 
            // cmbCommentLevel
            // 
            this.cmbCommentLevel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbCommentLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCommentLevel.FormattingEnabled = true;
            this.cmbCommentLevel.Location = new System.Drawing.Point(237, 94);
            this.cmbCommentLevel.Margin = new System.Windows.Forms.Padding(4);
            this.cmbCommentLevel.Name = "cmbCommentLevel";
            this.cmbCommentLevel.Size = new System.Drawing.Size(404, 24);
            this.cmbCommentLevel.TabIndex = 4;
            this.cmbCommentLevel.SelectedIndexChanged += new System.EventHandler(this.cmbCommentLevel_SelectedIndexChanged);
            // 
            // lblCommentLevel
            // 
            this.lblCommentLevel.Location = new System.Drawing.Point(43, 98);
            this.lblCommentLevel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblCommentLevel.Name = "lblCommentLevel";
            this.lblCommentLevel.Size = new System.Drawing.Size(165, 25);
            this.lblCommentLevel.TabIndex = 3;
            this.lblCommentLevel.Text = "Categor&y";
            // 
            // rbImportCommentsAsRenraTorments
            // 
            this.rbImportCommentsAsRenraTorments.Location = new System.Drawing.Point(11, 69);
            this.rbImportCommentsAsRenraTorments.Margin = new System.Windows.Forms.Padding(4);
            this.rbImportCommentsAsRenraTorments.Name = "rbImportCommentsAsRenraTorments";
            this.rbImportCommentsAsRenraTorments.Size = new System.Drawing.Size(309, 25);
            this.rbImportCommentsAsRenraTorments.TabIndex = 2;
            this.rbImportCommentsAsRenraTorments.TabStop = true;
            this.rbImportCommentsAsRenraTorments.Text = "Import as rentaZo &comments";
            this.rbImportCommentsAsRenraTorments.UseVisualStyleBackColor = true;
            this.rbImportCommentsAsRenraTorments.CheckedChanged += new System.EventHandler(this.rbImportComments_CheckedChanged);
            // 
            // rbImportCommentsAsText
            // 
            this.rbImportCommentsAsText.Location = new System.Drawing.Point(11, 44);
            this.rbImportCommentsAsText.Margin = new System.Windows.Forms.Padding(4);
            this.rbImportCommentsAsText.Name = "rbImportCommentsAsText";
            this.rbImportCommentsAsText.Size = new System.Drawing.Size(309, 25);
            this.rbImportCommentsAsText.TabIndex = 1;
            this.rbImportCommentsAsText.TabStop = true;
            this.rbImportCommentsAsText.Text = "Import as &text to translate";
            this.rbImportCommentsAsText.UseVisualStyleBackColor = true;
            this.rbImportCommentsAsText.CheckedChanged += new System.EventHandler(this.rbImportComments_CheckedChanged);
            // 
            // rbDoNotImportComments
            // 
            this.rbDoNotImportComments.Location = new System.Drawing.Point(11, 20);
            this.rbDoNotImportComments.Margin = new System.Windows.Forms.Padding(4);
            this.rbDoNotImportComments.Name = "rbDoNotImportComments";
            this.rbDoNotImportComments.Size = new System.Drawing.Size(309, 25);
            this.rbDoNotImportComments.TabIndex = 0;
            this.rbDoNotImportComments.TabStop = true;
            this.rbDoNotImportComments.Text = "Do &not import comments";
            this.rbDoNotImportComments.UseVisualStyleBackColor = true;
            this.rbDoNotImportComments.CheckedChanged += new System.EventHandler(this.rbImportComments_CheckedChanged);
            // 
            // tpTrackChanges
            // 
            this.tpTrackChanges.Controls.Add(this.gbTrackChangesImport);
            this.tpTrackChanges.Controls.Add(this.gbTrackChangesExport);
            this.tpTrackChanges.Location = new System.Drawing.Point(4, 25);
            this.tpTrackChanges.Margin = new System.Windows.Forms.Padding(4);
            this.tpTrackChanges.Name = "tpTrackChanges";
            this.tpTrackChanges.Padding = new System.Windows.Forms.Padding(4);
            this.tpTrackChanges.Size = new System.Drawing.Size(664, 595);
            this.tpTrackChanges.TabIndex = 2;
            this.tpTrackChanges.Text = "Track changes";
            this.tpTrackChanges.UseVisualStyleBackColor = true;
            // 
            // gbTrackChangesImport
            // 
            this.gbTrackChangesImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbTrackChangesImport.Controls.Add(this.rbImportChanges);
            this.gbTrackChangesImport.Controls.Add(this.rbRejectChanges);
            this.gbTrackChangesImport.Controls.Add(this.rbAcceptChanges);
            this.gbTrackChangesImport.Location = new System.Drawing.Point(5, 5);
            this.gbTrackChangesImport.Margin = new System.Windows.Forms.Padding(4);
            this.gbTrackChangesImport.Name = "gbTrackChangesImport";
            this.gbTrackChangesImport.Padding = new System.Windows.Forms.Padding(4);
            this.gbTrackChangesImport.Size = new System.Drawing.Size(651, 103);
            this.gbTrackChangesImport.TabIndex = 0;
            this.gbTrackChangesImport.TabStop = false;
            this.gbTrackChangesImport.Text = "Import";
            // 
            // rbImportChanges
            // 
            this.rbImportChanges.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbImportChanges.Location = new System.Drawing.Point(11, 69);
            this.rbImportChanges.Margin = new System.Windows.Forms.Padding(4);
            this.rbImportChanges.Name = "rbImportChanges";
            this.rbImportChanges.Size = new System.Drawing.Size(635, 25);
            this.rbImportChanges.TabIndex = 2;
            this.rbImportChanges.TabStop = true;
            this.rbImportChanges.Text = "&Import changes as such (source segments will have change tracking)";
            this.rbImportChanges.UseVisualStyleBackColor = true;
            this.rbImportChanges.CheckedChanged += new System.EventHandler(this.rbImportChanges_CheckedChanged);
            // 
            // rbRejectChanges
            // 
            this.rbRejectChanges.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbRejectChanges.Location = new System.Drawing.Point(11, 44);
            this.rbRejectChanges.Margin = new System.Windows.Forms.Padding(4);
            this.rbRejectChanges.Name = "rbRejectChanges";
            this.rbRejectChanges.Size = new System.Drawing.Size(635, 25);
            this.rbRejectChanges.TabIndex = 1;
            this.rbRejectChanges.TabStop = true;
            this.rbRejectChanges.Text = "&Reject changes before import";
            this.rbRejectChanges.UseVisualStyleBackColor = true;
            this.rbRejectChanges.CheckedChanged += new System.EventHandler(this.rbRejectChanges_CheckedChanged);
            // 
            // rbAcceptChanges
            // 
            this.rbAcceptChanges.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbAcceptChanges.Location = new System.Drawing.Point(11, 20);
            this.rbAcceptChanges.Margin = new System.Windows.Forms.Padding(4);
            this.rbAcceptChanges.Name = "rbAcceptChanges";
            this.rbAcceptChanges.Size = new System.Drawing.Size(635, 25);
            this.rbAcceptChanges.TabIndex = 0;
            this.rbAcceptChanges.TabStop = true;
            this.rbAcceptChanges.Text = "&Accept changes before import";
            this.rbAcceptChanges.UseVisualStyleBackColor = true;
            this.rbAcceptChanges.CheckedChanged += new System.EventHandler(this.rbAcceptChanges_CheckedChanged);
            // 
            // gbTrackChangesExport
            // 
            this.gbTrackChangesExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.gbTrackChangesExport.Controls.Add(this.rbExportChangeTracking);
            this.gbTrackChangesExport.Controls.Add(this.rbExportFinal);
            this.gbTrackChangesExport.Controls.Add(this.rbExportGlobalOptions);
            this.gbTrackChangesExport.Location = new System.Drawing.Point(5, 116);
            this.gbTrackChangesExport.Margin = new System.Windows.Forms.Padding(4);
            this.gbTrackChangesExport.Name = "gbTrackChangesExport";
            this.gbTrackChangesExport.Padding = new System.Windows.Forms.Padding(4);
            this.gbTrackChangesExport.Size = new System.Drawing.Size(651, 105);
            this.gbTrackChangesExport.TabIndex = 1;
            this.gbTrackChangesExport.TabStop = false;
            this.gbTrackChangesExport.Text = "Export";
            // 
            // rbExportChangeTracking
            // 
            this.rbExportChangeTracking.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbExportChangeTracking.Location = new System.Drawing.Point(11, 70);
            this.rbExportChangeTracking.Margin = new System.Windows.Forms.Padding(4);
            this.rbExportChangeTracking.Name = "rbExportChangeTracking";
            this.rbExportChangeTracking.Size = new System.Drawing.Size(635, 25);
            this.rbExportChangeTracking.TabIndex = 2;
            this.rbExportChangeTracking.TabStop = true;
            this.rbExportChangeTracking.Text = "Export &change tracking markup";
            this.rbExportChangeTracking.UseVisualStyleBackColor = true;
            this.rbExportChangeTracking.CheckedChanged += new System.EventHandler(this.rbExportChangeTracking_CheckedChanged);
            // 
            // rbExportFinal
            // 
            this.rbExportFinal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbExportFinal.Location = new System.Drawing.Point(11, 44);
            this.rbExportFinal.Margin = new System.Windows.Forms.Padding(4);
            this.rbExportFinal.Name = "rbExportFinal";
            this.rbExportFinal.Size = new System.Drawing.Size(635, 25);
            this.rbExportFinal.TabIndex = 1;
            this.rbExportFinal.TabStop = true;
            this.rbExportFinal.Text = "Export &final version";
            this.rbExportFinal.UseVisualStyleBackColor = true;
            this.rbExportFinal.CheckedChanged += new System.EventHandler(this.rbExportFinal_CheckedChanged);
            // 
            // rbExportGlobalOptions
            // 
            this.rbExportGlobalOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbExportGlobalOptions.Location = new System.Drawing.Point(11, 20);
            this.rbExportGlobalOptions.Margin = new System.Windows.Forms.Padding(4);
            this.rbExportGlobalOptions.Name = "rbExportGlobalOptions";
            this.rbExportGlobalOptions.Size = new System.Drawing.Size(635, 25);
            this.rbExportGlobalOptions.TabIndex = 0;
            this.rbExportGlobalOptions.TabStop = true;
            this.rbExportGlobalOptions.Text = "Use the &global options";
            this.rbExportGlobalOptions.UseVisualStyleBackColor = true;
            this.rbExportGlobalOptions.CheckedChanged += new System.EventHandler(this.rbExportGlobalOptions_CheckedChanged);
            // 
            // cbImportAltTexts
            // 
            this.cbImportAltTexts.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.cbImportAltTexts.Checked = true;
            this.cbImportAltTexts.CheckState = CheckState.Checked;
            this.cbImportAltTexts.Location = new System.Drawing.Point(11, 83);
            this.cbImportAltTexts.Margin = new System.Windows.Forms.Padding(4);
            this.cbImportAltTexts.Name = "cbImportAltTexts";
            this.cbImportAltTexts.Size = new System.Drawing.Size(299, 25);
            this.cbImportAltTexts.TabIndex = 5;
            this.cbImportAltTexts.Text = "Import alternative text of images";
            this.cbImportAltTexts.UseVisualStyleBackColor = true;
            this.cbImportAltTexts.CheckedChanged += new System.EventHandler(this.cbImportAltTexts_CheckedChanged);
            // 
            // DOCXConfiguratorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(672, 624);
            this.Name = "DOCXConfiguratorControl";
            this.Size = new System.Drawing.Size(672, 624);
            this.gbTags.ResumeLayout(false);
            this.gbImportContent.ResumeLayout(false);
            this.gbExcludedStyles.ResumeLayout(false);
            this.gbExcludedStyles.PerformLayout();
            this.gbSpecialChars.ResumeLayout(false);
            this.gbFidelity.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tpGeneralOptions.ResumeLayout(false);
            this.tpAdvancedOptions.ResumeLayout(false);
            this.gbNumberingFormats.ResumeLayout(false);
            this.gbAutoFields.ResumeLayout(false);
            this.gbCompatibility.ResumeLayout(false);
            this.gbCommentOptions.ResumeLayout(false);
            this.tpTrackChanges.ResumeLayout(false);
            this.gbTrackChangesImport.ResumeLayout(false);
            this.gbTrackChangesExport.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
