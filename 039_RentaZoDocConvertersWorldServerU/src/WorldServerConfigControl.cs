/*
 * A WinForms editor for WorldServer converter settings, kept in step with a
 * WorldServerConverterConfiguration whose commonConfig holds every option shown. The constructor
 * and the Configuration setter load the model into the controls through UpdateUIAccordingToConfig.
 * After that, each control's change handler writes its value straight back into commonConfig and
 * calls OnChanged to mark the control dirty. Two grids are bound through BindingSources to the
 * state-mapping lists, and a hosted SDLXLIFF configuration control edits
 * commonConfig.SdlxliffConfig on its own tab. Loading controls from the model fires those same
 * handlers, so each load ends with ResetChanged to clear the dirty flag that loading just set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using RentaZo.DocConverters.WorldServer;
using RentaZo.DocConverters.XLIFF;
using RentaZo.DocConverters.SDLXLIFF.UI;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.DocConverters.WorldServer.Common;
using RentaZo.Common;

namespace RentaZo.DocConverters.WorldServer.UI
{
	/// <summary>
	/// The attribute names WorldServerConverterConfiguration as the configuration type that goes
	/// with this control; the class exposes that configuration through its Configuration override.
	/// </summary>
	[RentaZo.DocConverterFramework.Sdk.UI.Control(typeof(WorldServerConverterConfiguration))]
	public class WorldServerConfigControl : ConverterConfiguratorControlBase
	{		
		/// <summary>
		/// The model being edited. Handlers change its commonConfig in place rather than building a
		/// copy, so every click is already applied when the host reads Configuration.
		/// </summary>
		private WorldServerConverterConfiguration configuration;
		
		/// <summary>
		/// Child editor for the SDLXLIFF options, created in the constructor and docked inside
		/// pSdlxliffConfig. Its ViewState is reassigned whenever Configuration is set, and its
		/// HasChanges is folded into this control's HasChanges.
		/// </summary>
		protected RentaZo.DocConverters.SDLXLIFF.UI.SDLXLIFFConfigControl sdlxliffConfigControl;

		/// <summary>
		/// Owns the designer components, such as the two BindingSources; it is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl tcOptions;
		private System.Windows.Forms.TabPage tpGeneral;
		private System.Windows.Forms.GroupBox gbLanguages;
		private System.Windows.Forms.RadioButton rbLanguagesExactMatch;
        private System.Windows.Forms.RadioButton rbLanguagesMainMatch;
        private System.Windows.Forms.RadioButton rbLanguagesAll;
        private RentaZo.Utils.Gui.CommonControls.HorizontalLine hlLanguage;
        private System.Windows.Forms.CheckBox cbCompleteLanguageSpecification;
		private System.Windows.Forms.TabPage tpXliffConfig;
		private System.Windows.Forms.GroupBox gpContext;
		private System.Windows.Forms.GroupBox gbComments;
		private System.Windows.Forms.CheckBox cbImportTransUnitIdAsContextId;
		private System.Windows.Forms.RadioButton rbDontChangeOrigNote;
		private System.Windows.Forms.RadioButton rbExportAllCommentsAsNote;
		private System.Windows.Forms.CheckBox cbImportNotesAsComment;
		private System.Windows.Forms.TabControl tcImportExport;
		private System.Windows.Forms.TabPage tpImport;
		private System.Windows.Forms.TabPage tpExport;
		/// <summary>
		/// Edits commonConfig.xliffRentaZoStateMapping. Column 0 is the XLIFF state text, checked
		/// for duplicates in dgvImportMapping_CellValidating, and column 1 is a combo of
		/// WorldServer statuses.
		/// </summary>
		private System.Windows.Forms.DataGridView dgvImportMapping;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lbRemoveWorldServerXliffRentaZoMapping;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lbAddWorldServerXliffRentaZoMapping;
		private System.Windows.Forms.Label labImportNote;
		private System.Windows.Forms.Label labProcentMatches;
		private System.Windows.Forms.Label labIceMatches;
		private System.Windows.Forms.CheckBox cbProcentMatchesLocked;
		private System.Windows.Forms.CheckBox cbIceMatchesLocked;
		private System.Windows.Forms.ComboBox cboxProcentMatches;
		private System.Windows.Forms.ComboBox cboxIceMatches;
		private System.Windows.Forms.CheckBox cbExportMapStates;
		/// <summary>
		/// Edits commonConfig.rentaZoXliffStateMapping; it is enabled only while cbExportMapStates
		/// is checked.
		/// </summary>
		private System.Windows.Forms.DataGridView dgvExportMapping;
		private System.Windows.Forms.CheckBox cbExportMatchRateOfInsertedMatches;
		private System.Windows.Forms.CheckBox cbExportLockedUnlockedStatus;
		private System.Windows.Forms.DataGridViewTextBoxColumn xliffStateDataGridViewTextBoxColumn2;
		/// <summary>
		/// Designer binding source that sits between dgvImportMapping and the import mapping list;
		/// UpdateDataSources swaps its DataSource from the design-time type to the live list.
		/// </summary>
		private System.Windows.Forms.BindingSource bsXliffRentaZoMapping;
		private System.Windows.Forms.BindingSource bsRentaZoXliffMapping;
		private System.Windows.Forms.TabPage tpSdlxliffConfig;
		private System.Windows.Forms.Panel pSdlxliffConfig;
		private System.Windows.Forms.DataGridViewTextBoxColumn rentaZoStateDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn xliffStateDataGridViewTextBoxColumn1;
        private System.Windows.Forms.CheckBox cbConsiderMetadataChanges;
		private System.Windows.Forms.TabPage tpAdvanced;
		private System.Windows.Forms.GroupBox gbTranslateNo;
		private System.Windows.Forms.RadioButton rbTranslateNoDontImport;
		private System.Windows.Forms.RadioButton rbTranslateNoAsLocked;
        private System.Windows.Forms.GroupBox gbImportMode;
        /// <summary>
        /// Checked means SplitDocuments is DoNotSplit and unchecked means Split; both directions
        /// are applied in UpdateUIAccordingToConfig and cbImportAllIntoOneDocument_CheckedChanged.
        /// </summary>
        private System.Windows.Forms.CheckBox cbImportAllIntoOneDocument;
        private System.Windows.Forms.DataGridViewTextBoxColumn xliffStateDataGridViewTextBoxColumn;
        /// <summary>
        /// Its Items are filled in code in the constructor rather than in the designer, so only the
        /// ten statuses added there can be chosen in the import grid.
        /// </summary>
        private System.Windows.Forms.DataGridViewComboBoxColumn columnRentaZoState;
        private GroupBox gbFormatting;
        private Label lbInterpretedFormatingExplanation;
        private CheckBox cbFormattingAsNoTags;
        private GroupBox gbSegmentation;
        private CheckBox cbKeepSegmentation;
        private GroupBox gbWhiteSpace;
        private CheckBox cbImportOnlyWsSource;
        private CheckBox cbImportEmptySource;
		
		#region Init
        /// <summary>
        /// The order of steps matters: designer controls must exist before texts are localized, the
        /// link area must be sized after localization, and the child control and combo items must
        /// exist before UpdateUIAccordingToConfig selects values in them.
        /// </summary>
        public WorldServerConfigControl(WorldServerConverterConfiguration configuration)
			: base()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

            // Replaces the designer texts, looked up from the executing assembly. This has to
            // happen before the Remove link's LinkArea is computed from its text below.
            Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // The designer sets a fixed link length of 10. Localized text can be shorter or
            // longer, so the link area is reset to cover the whole current text.
            lbRemoveWorldServerXliffRentaZoMapping.LinkArea = new LinkArea(0, lbRemoveWorldServerXliffRentaZoMapping.Text.Length);
            
			this.configuration = configuration;
            
			this.lbAddWorldServerXliffRentaZoMapping.LinkClicked += new LinkLabelLinkClickedEventHandler(lbAddWorldServerXliffRentaZoMapping_LinkClicked);
			this.lbRemoveWorldServerXliffRentaZoMapping.LinkClicked += new LinkLabelLinkClickedEventHandler(lbRemoveWorldServerXliffRentaZoMapping_LinkClicked);

			sdlxliffConfigControl = new SDLXLIFFConfigControl();
			// The child edits the same SdlxliffConfig object the model holds, and its changes come
			// back through sdlxliffConfigControl_ConfigChanged.
			sdlxliffConfigControl.ViewState = this.configuration.commonConfig.SdlxliffConfig;
			// The child's General tab is hidden because this control shows general options on its
			// own General tab.
			sdlxliffConfigControl.HideGeneralTab();
			sdlxliffConfigControl.ConfigChanged += new Action(sdlxliffConfigControl_ConfigChanged);
			// The child takes the panel's current size, and the four-sided anchor then makes it
			// resize with the panel.
			sdlxliffConfigControl.Size = pSdlxliffConfig.Size;
			sdlxliffConfigControl.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
			pSdlxliffConfig.Controls.Add(sdlxliffConfigControl);
			this.columnRentaZoState.Items.Add(WorldServerTranslationStatusWrapper.NotStarted);
			this.columnRentaZoState.Items.Add(WorldServerTranslationStatusWrapper.ManuallyConfirmed);
			this.columnRentaZoState.Items.Add(WorldServerTranslationStatusWrapper.Reviewer1Confirmed);
			this.columnRentaZoState.Items.Add(WorldServerTranslationStatusWrapper.Proofread);
			this.columnRentaZoState.Items.Add(WorldServerTranslationStatusWrapper.Rejected);
			this.columnRentaZoState.Items.Add(WorldServerTranslationStatusWrapper.AssembledFromFragments);
			this.columnRentaZoState.Items.Add(WorldServerTranslationStatusWrapper.PartiallyEdited);
			this.columnRentaZoState.Items.Add(WorldServerTranslationStatusWrapper.PreTranslated);
			this.columnRentaZoState.Items.Add(WorldServerTranslationStatusWrapper.MachineTranslated);
			this.columnRentaZoState.Items.Add(WorldServerTranslationStatusWrapper.NotSpecified);

			// Both match combos get the same four entries, in the index order that
			// UpdateMatchOptionComboBox and GetMatchOptionValue rely on.
			AddItemToMatchOptionComboBox(this.cboxIceMatches);
			AddItemToMatchOptionComboBox(this.cboxProcentMatches);

            UpdateDataSources();
			UpdateUIAccordingToConfig();			
            // Filling the controls above fired CheckedChanged and SelectedIndexChanged handlers
            // that called OnChanged; this clears that flag so a freshly opened editor reports no
            // changes.
            base.ResetChanged();
		}

		/// <summary>
		/// Called when the hosted SDLXLIFF control reports an edit. It passes the child's ViewState
		/// to CopyData on the model's SdlxliffConfig and then raises OnChanged with null sender and
		/// args, since no WinForms event is involved.
		/// </summary>
		private void sdlxliffConfigControl_ConfigChanged()
		{
			this.configuration.commonConfig.SdlxliffConfig.CopyData(this.sdlxliffConfigControl.ViewState);
			this.OnChanged(null, null);
		}

		/// <summary>
		/// Adds four localized labels at indices 0 to 3, in this order: DontChange,
		/// TranslatorConfirmed, Reviewer1Confirmed, Reviewer2Confirmed. If you reorder or add
		/// entries, you must also change the two index switches below.
		/// </summary>
		private void AddItemToMatchOptionComboBox(ComboBox comboBox)
		{
			comboBox.Items.Add(RentaZoResourceManager.Instance.GetString("WorldServerConverter.DontChange"));
			comboBox.Items.Add(RentaZoResourceManager.Instance.GetString("WorldServerConverter.TranslatorConfirmed"));
			comboBox.Items.Add(RentaZoResourceManager.Instance.GetString("WorldServerConverter.Reviewer1Confirmed"));
			comboBox.Items.Add(RentaZoResourceManager.Instance.GetString("WorldServerConverter.Reviewer2Confirmed"));
		}

        /// <summary>
        /// Points both grids' BindingSources at the live mapping lists of the current commonConfig.
        /// It must be called again whenever the configuration object is replaced, or the grids
        /// would keep editing the old lists.
        /// </summary>
        private void UpdateDataSources()
        {
            (dgvImportMapping.DataSource as BindingSource).DataSource = configuration.commonConfig.xliffRentaZoStateMapping;
            // Makes the XLIFF state column editable after binding, so existing import rows can be
            // renamed; dgvImportMapping_CellValidating guards those edits against duplicates.
            dgvImportMapping.Columns[0].ReadOnly = false;
            (dgvExportMapping.DataSource as BindingSource).DataSource = configuration.commonConfig.rentaZoXliffStateMapping;
        }

		#endregion

		#region UI/Model Communication
		
		/// <summary>
		/// Copies every commonConfig value into its control. Each assignment can fire the matching
		/// handler, which writes the same value back and calls OnChanged, so this method ends with
		/// ResetChanged. A value not covered by a switch leaves that control's previous state as it
		/// was.
		/// </summary>
		protected void UpdateUIAccordingToConfig()
		{
			LanguageImportOptions languageImportOptions = configuration.commonConfig.LanguageImportOption;
			switch(languageImportOptions)
			{
				case LanguageImportOptions.ExactLanguageMatch: rbLanguagesExactMatch.Checked = true; break;
				case LanguageImportOptions.MainLanguageMatch:  rbLanguagesMainMatch.Checked = true; break;
				case LanguageImportOptions.AnyLanguage:        rbLanguagesAll.Checked = true; break;
			}
            this.cbCompleteLanguageSpecification.Checked = configuration.commonConfig.CompleteLanguageSpecification;
		
			// The check box shows only whether the mode is IdAsContext. Any other ContextOptions
			// value matches neither case and leaves the box unchanged.
			ContextOptions contextOptions = configuration.commonConfig.ImportTransUnitIdAsContextId;
			switch(contextOptions)
			{
				case ContextOptions.NoContext:              cbImportTransUnitIdAsContextId.Checked = false; break;
				case ContextOptions.IdAsContext: cbImportTransUnitIdAsContextId.Checked = true; break;
			}

			cbImportNotesAsComment.Checked = configuration.commonConfig.ImportNotesAsComment;
			// The two note-export radio buttons are usable only while notes are imported as
			// comments, the same rule that cbImportNotesAsComment_CheckedChanged applies.
			this.rbExportAllCommentsAsNote.Enabled = cbImportNotesAsComment.Checked;
			this.rbDontChangeOrigNote.Enabled = cbImportNotesAsComment.Checked;

			cbIceMatchesLocked.Checked = configuration.commonConfig.IceMatchLocked;
			cbProcentMatchesLocked.Checked = configuration.commonConfig.HundredProcMatchLocked;

			cbExportMapStates.Checked = configuration.commonConfig.ExportMapStates;
			// Enabled is set from the map-states flag before the metadata box's own Checked value
			// is loaded, so the metadata option appears but stays disabled when mapping is off.
			this.dgvExportMapping.Enabled = cbExportMapStates.Checked;
			this.cbConsiderMetadataChanges.Enabled = cbExportMapStates.Checked;
			cbConsiderMetadataChanges.Checked = configuration.commonConfig.ConsiderMetadataChanges;
			cbExportLockedUnlockedStatus.Checked = configuration.commonConfig.ExportLockedUnlockedStatus;
			cbExportMatchRateOfInsertedMatches.Checked = configuration.commonConfig.ExportMatchRateOfInsertedMatches;

            this.cbImportAllIntoOneDocument.Checked = configuration.commonConfig.SplitDocuments == DocumentSplitMode.DoNotSplit;

			// Exactly one radio button in each group is checked, so the group's CheckedChanged
			// handlers end up writing the same boolean back to the model.
			if (configuration.commonConfig.ExportCommentsAsNote)
			{
				this.rbExportAllCommentsAsNote.Checked = true;
			}
			else
			{
				this.rbDontChangeOrigNote.Checked = true;
			}

			// Checking rbTranslateNoDontImport unchecks rbTranslateNoAsLocked, and that handler is
			// what stores false; the Do not import button has no handler of its own.
			if (configuration.commonConfig.ImportNoTranslateTransunits)
			{
				this.rbTranslateNoAsLocked.Checked = true;
			}
			else
			{
				this.rbTranslateNoDontImport.Checked = true;
			}

            cbKeepSegmentation.Checked = this.configuration.commonConfig.KeepSegmentation;
            cbFormattingAsNoTags.Checked = this.configuration.commonConfig.FormattingAsNoTags;

            cbImportEmptySource.Checked = this.configuration.commonConfig.ImportEmptySource;
            cbImportOnlyWsSource.Checked = this.configuration.commonConfig.ImportOnlyWsSource;

            // ExactMatchOptions values are turned into combo indices 0 to 3. Setting SelectedIndex
            // fires the SelectedIndexChanged handlers, which read the same value back through
            // GetMatchOptionValue.
            this.UpdateMatchOptionComboBox(configuration.commonConfig.IceMatchOption, cboxIceMatches);
            this.UpdateMatchOptionComboBox(configuration.commonConfig.HundredProcMatchOption, cboxProcentMatches);

			// The child refreshes its own controls from the ViewState it was given.
			sdlxliffConfigControl.UpdateUIAccordingToConfig();

            base.ResetChanged();
		}

        /// <summary>
        /// Maps an option to the combo index used when the items were added, for example
        /// Reviewer1Confirmed to index 2. An unlisted value leaves the current selection alone.
        /// </summary>
        private void UpdateMatchOptionComboBox(ExactMatchOptions option, ComboBox comboBox)
		{
			switch(option)
			{
				case ExactMatchOptions.DontChange: comboBox.SelectedIndex = 0; break;
				case ExactMatchOptions.TranslatorConfirmed:  comboBox.SelectedIndex = 1; break;
				case ExactMatchOptions.Reviewer1Confirmed:        comboBox.SelectedIndex = 2; break;
				case ExactMatchOptions.Reviewer2Confirmed:        comboBox.SelectedIndex = 3; break;
			}
		}

		/// <summary>
		/// The inverse of UpdateMatchOptionComboBox: index 1 gives TranslatorConfirmed. An index
		/// outside 0 to 3, including -1 for no selection, throws an Exception.
		/// </summary>
		private ExactMatchOptions GetMatchOptionValue(ComboBox comboBox)
		{
			switch(comboBox.SelectedIndex)
			{
				case 0: return ExactMatchOptions.DontChange;
				case 1: return ExactMatchOptions.TranslatorConfirmed;
				case 2: return ExactMatchOptions.Reviewer1Confirmed;
				case 3: return ExactMatchOptions.Reviewer2Confirmed;
			} 
			throw new Exception("Invalid value for match dropbox");
		}

		/// <summary>
		/// Reading returns the live model that the handlers have already updated.
		/// </summary>
		public override RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase Configuration
		{
			get 
			{ 
				return configuration;
			}
			set 
			{
                // For a WorldServerPB configuration, only its commonConfig is taken over. It goes
                // into the existing WorldServerConverterConfiguration, or into a new one if none
                // exists yet, so this control always holds a WorldServerConverterConfiguration.
                if (value is RentaZo.DocConverters.WorldServerPB.WorldServerPBConverterConfiguration)
                {
                    RentaZo.DocConverters.WorldServerPB.WorldServerPBConverterConfiguration configValue = (RentaZo.DocConverters.WorldServerPB.WorldServerPBConverterConfiguration)value;
                    if (this.configuration == null)
                    {
                        this.configuration = new WorldServerConverterConfiguration();
                    }
                    this.configuration.commonConfig = configValue.commonConfig;
                }
                else
                {
                    // Any other value is cast directly, so a configuration of an unrelated type
                    // throws InvalidCastException.
                    this.configuration = (WorldServerConverterConfiguration)value;
                }
                // The grids are rebound, the child control is repointed and the UI is reloaded, in
                // that order, so every view reflects the new commonConfig before the dirty flag is
                // cleared.
                UpdateDataSources();

                this.sdlxliffConfigControl.ViewState = this.configuration.commonConfig.SdlxliffConfig;
                UpdateUIAccordingToConfig();
                base.ResetChanged();
			}
		}
		#endregion

		#region UI event handlers
		/// <summary>
		/// CheckedChanged fires on the button being unchecked as well as the one being checked.
		/// Only the newly checked button writes its option, but both raise OnChanged.
		/// </summary>
		private void rbLanguagesExactMatch_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbLanguagesExactMatch.Checked)
			{
				this.configuration.commonConfig.LanguageImportOption = LanguageImportOptions.ExactLanguageMatch;
			}
			this.OnChanged(sender, e);
		}
		
		private void rbLanguagesMainMatch_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbLanguagesMainMatch.Checked)
			{
				this.configuration.commonConfig.LanguageImportOption = LanguageImportOptions.MainLanguageMatch;
			}
			this.OnChanged(sender, e);
		}

		private void rbLanguagesAll_CheckedChanged(object sender, System.EventArgs e)
		{
			if (rbLanguagesAll.Checked)
			{
				this.configuration.commonConfig.LanguageImportOption = LanguageImportOptions.AnyLanguage;
			}
			this.OnChanged(sender, e);
		}
		
		private void cbCompleteLanguageSpecification_CheckedChanged(object sender, System.EventArgs e)
		{
			this.configuration.commonConfig.CompleteLanguageSpecification = cbCompleteLanguageSpecification.Checked;
			this.OnChanged(sender, e);
		}

		private void cbImportTransUnitIdAsContextId_CheckedChanged(object sender, System.EventArgs e)
		{
			// The check box maps to the two-value ContextOptions: checked gives IdAsContext and
			// unchecked gives NoContext.
			this.configuration.commonConfig.ImportTransUnitIdAsContextId = cbImportTransUnitIdAsContextId.Checked ? ContextOptions.IdAsContext : ContextOptions.NoContext;
			this.OnChanged(sender, e);
		}
		
		/// <summary>
		/// Stores the flag, then enables or disables the two export-note radio buttons to match, as
		/// UpdateUIAccordingToConfig does on load.
		/// </summary>
		private void cbImportNotesAsComment_CheckedChanged(object sender, System.EventArgs e)
		{
			this.configuration.commonConfig.ImportNotesAsComment = cbImportNotesAsComment.Checked;
			if (!this.configuration.commonConfig.ImportNotesAsComment)
			{
				this.rbExportAllCommentsAsNote.Enabled = false;
				this.rbDontChangeOrigNote.Enabled = false;
			}
			else
			{
				this.rbExportAllCommentsAsNote.Enabled = true;
				this.rbDontChangeOrigNote.Enabled = true;
			}
			this.OnChanged(sender, e);
		}

		/// <summary>
		/// Together with rbDontChangeOrigNote_CheckedChanged, this keeps ExportCommentsAsNote equal
		/// to whichever button of the pair is checked.
		/// </summary>
		private void rbExportAllCommentsAsNote_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.rbExportAllCommentsAsNote.Checked)
			{
				this.configuration.commonConfig.ExportCommentsAsNote = true;
			}
			this.OnChanged(sender, e);
		}

		private void rbDontChangeOrigNote_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.rbDontChangeOrigNote.Checked)
			{
				this.configuration.commonConfig.ExportCommentsAsNote = false;
			}
			this.OnChanged(sender, e);
		}

		/// <summary>
		/// Reads the option back through GetMatchOptionValue, so the combo must hold a selection in
		/// the range 0 to 3 whenever this fires.
		/// </summary>
		private void cboxIceMatches_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.configuration.commonConfig.IceMatchOption = this.GetMatchOptionValue(this.cboxIceMatches);
			this.OnChanged(sender, e);
		}
		
		private void cboxProcentMatches_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.configuration.commonConfig.HundredProcMatchOption = this.GetMatchOptionValue(this.cboxProcentMatches);
			this.OnChanged(sender, e);
		}

		private void cbIceMatchesLocked_CheckedChanged(object sender, System.EventArgs e)
		{
			this.configuration.commonConfig.IceMatchLocked = cbIceMatchesLocked.Checked;
			this.OnChanged(sender, e);
		}
		
		private void cbProcentMatchesLocked_CheckedChanged(object sender, System.EventArgs e)
		{
			this.configuration.commonConfig.HundredProcMatchLocked = cbProcentMatchesLocked.Checked;
			this.OnChanged(sender, e);
		}

		/// <summary>
		/// Besides storing the flag, it switches the export grid and the metadata check box on or
		/// off, because both only matter when states are mapped.
		/// </summary>
		private void cbExportMapStates_CheckedChanged(object sender, System.EventArgs e)
		{
			this.configuration.commonConfig.ExportMapStates = cbExportMapStates.Checked;
			this.dgvExportMapping.Enabled = cbExportMapStates.Checked;
			this.cbConsiderMetadataChanges.Enabled = cbExportMapStates.Checked;
			this.OnChanged(sender, e);
		}

		private void cbExportConsiderMetadataChanges_CheckedChanged(object sender, System.EventArgs e)
		{
			this.configuration.commonConfig.ConsiderMetadataChanges = cbConsiderMetadataChanges.Checked;
			this.OnChanged(sender, e);
		}

		private void cbExportLockedUnlockedStatus_CheckedChanged(object sender, System.EventArgs e)
		{
			this.configuration.commonConfig.ExportLockedUnlockedStatus = cbExportLockedUnlockedStatus.Checked;
			this.OnChanged(sender, e);
		}
		
		private void cbExportMatchRateOfInsertedMatches_CheckedChanged(object sender, System.EventArgs e)
		{
			this.configuration.commonConfig.ExportMatchRateOfInsertedMatches = cbExportMatchRateOfInsertedMatches.Checked;
			this.OnChanged(sender, e);
		}

		/// <summary>
		/// Shared by both grids. The control is marked changed as soon as a cell becomes dirty,
		/// before the edit is committed to the bound list.
		/// </summary>
		private void dgvMapping_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
            OnChanged(sender, e);
        }

		/// <summary>
		/// Only column 0, the XLIFF state text, is checked. If the typed value equals the
		/// XliffState of any other row, the edit is cancelled, the cell is reset to the row's
		/// stored value and selected. For example, with rows "new" and "translated", typing "new"
		/// into row 1 is rejected and row 1 shows "translated" again.
		/// </summary>
		private void dgvImportMapping_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			if (e.ColumnIndex == 0)
			{
				for (int i = 0; i < configuration.commonConfig.xliffRentaZoStateMapping.Count; i++)
				{					
					// string.Compare with two arguments is culture-sensitive and case-sensitive,
					// so "New" and "new" count as different states.
					if (i != e.RowIndex && string.Compare((string) e.FormattedValue, configuration.commonConfig.xliffRentaZoStateMapping[i].XliffState) == 0)
					{
						e.Cancel = true;
						dgvImportMapping.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = configuration.commonConfig.xliffRentaZoStateMapping[e.RowIndex].XliffState;
						dgvImportMapping.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected = true;
					}
				}
			}
		}
		
		/// <summary>
		/// The dialog receives the current mapping list. On OK, the new pair is inserted just
		/// before the last entry, so the last entry always stays at the end: for example, [a, b,
		/// last] becomes [a, b, c, last]. The list is expected to hold at least one entry.
		/// </summary>
		private void lbAddWorldServerXliffRentaZoMapping_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			using (WorldServerAddXliffStateMappingForm da = new WorldServerAddXliffStateMappingForm(configuration.commonConfig.xliffRentaZoStateMapping))
			{
				if (da.ShowDialog(this) == DialogResult.OK)
				{
					WorldServerStateRentaZoStateMapping sm = new WorldServerStateRentaZoStateMapping();
					sm.XliffState = da.XliffState;
					sm.RentaZoState = da.RentaZoState;
					configuration.commonConfig.xliffRentaZoStateMapping.Insert(configuration.commonConfig.xliffRentaZoStateMapping.Count - 1, sm);
                    this.OnChanged(sender, e);
                }
			}
		}

		/// <summary>
		/// Removes each selected row except the grid's last one, matching the add rule that keeps
		/// the final mapping in place. Removing a row from the bound grid removes it from the
		/// mapping list, and OnChanged fires only if at least one row was actually removed.
		/// </summary>
		private void lbRemoveWorldServerXliffRentaZoMapping_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			DataGridViewSelectedRowCollection selectedRows = dgvImportMapping.SelectedRows;
			bool change = false;
			foreach (DataGridViewRow row in selectedRows)
			{
				if (row.Index != dgvImportMapping.Rows.Count - 1)
				{
					dgvImportMapping.Rows.Remove(row);
                    change = true;
				}
			}
            if (change) OnChanged(sender, e);
		}

		/// <summary>
		/// This one handler covers both radio buttons of the group, storing true when Import as
		/// locked is checked and false when it is cleared.
		/// </summary>
		private void rbTranslateNoAsLocked_CheckedChanged(object sender, EventArgs e)
		{
			this.configuration.commonConfig.ImportNoTranslateTransunits = this.rbTranslateNoAsLocked.Checked;
			this.OnChanged(sender, e);
		}
        
		#endregion

		/// <summary>
		/// Edits made inside the hosted SDLXLIFF control count as changes of this control too.
		/// </summary>
		public override bool HasChanges
		{
			get
			{
				return base.HasChanges || this.sdlxliffConfigControl.HasChanges;
			}
		}

        /// <summary>
        /// Checked maps to DoNotSplit and unchecked maps to Split, the inverse of the mapping used
        /// when the UI is loaded.
        /// </summary>
        private void cbImportAllIntoOneDocument_CheckedChanged(object sender, EventArgs e)
        {
            this.configuration.commonConfig.SplitDocuments = this.cbImportAllIntoOneDocument.Checked ? DocumentSplitMode.DoNotSplit : DocumentSplitMode.Split;
            this.OnChanged(sender, e);
        }

        private void cbKeepSegmentation_CheckedChanged(object sender, EventArgs e)
        {
            this.configuration.commonConfig.KeepSegmentation = this.cbKeepSegmentation.Checked;
            this.OnChanged(sender, e);
        }

        private void cbFormattingAsNoTags_CheckedChanged(object sender, EventArgs e)
        {
            this.configuration.commonConfig.FormattingAsNoTags = this.cbFormattingAsNoTags.Checked;
            this.OnChanged(sender, e);
        }

        private void cbImportEmptySource_CheckedChanged(object sender, EventArgs e)
        { this.configuration.commonConfig.ImportEmptySource = this.cbImportEmptySource.Checked;
            this.OnChanged(sender, e);
        }

        private void cbImportOnlyWsSource_CheckedChanged(object sender, EventArgs e)
        { this.configuration.commonConfig.ImportOnlyWsSource = this.cbImportOnlyWsSource.Checked;
            this.OnChanged(sender, e);
        }

        #region Component Designer generated code
        /// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose call, not during
			// finalization; base.Dispose still runs in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            components = new Container();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
            tcOptions = new TabControl();
            tpGeneral = new TabPage();
            gbFormatting = new GroupBox();
            lbInterpretedFormatingExplanation = new Label();
            cbFormattingAsNoTags = new CheckBox();
            gbSegmentation = new GroupBox();
            cbKeepSegmentation = new CheckBox();
            gbImportMode = new GroupBox();
            cbImportAllIntoOneDocument = new CheckBox();
            gbComments = new GroupBox();
            rbDontChangeOrigNote = new RadioButton();
            rbExportAllCommentsAsNote = new RadioButton();
            cbImportNotesAsComment = new CheckBox();
            gpContext = new GroupBox();
            cbImportTransUnitIdAsContextId = new CheckBox();
            gbLanguages = new GroupBox();
            cbCompleteLanguageSpecification = new CheckBox();
            rbLanguagesAll = new RadioButton();
            hlLanguage = new Utils.Gui.CommonControls.HorizontalLine();
            rbLanguagesMainMatch = new RadioButton();
            rbLanguagesExactMatch = new RadioButton();
            tpXliffConfig = new TabPage();
            tcImportExport = new TabControl();
            tpImport = new TabPage();
            cbProcentMatchesLocked = new CheckBox();
            cbIceMatchesLocked = new CheckBox();
            cboxProcentMatches = new ComboBox();
            cboxIceMatches = new ComboBox();
            labImportNote = new Label();
            labProcentMatches = new Label();
            labIceMatches = new Label();
            dgvImportMapping = new DataGridView();
            xliffStateDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            columnRentaZoState = new DataGridViewComboBoxColumn();
            bsXliffRentaZoMapping = new BindingSource(components);
            lbAddWorldServerXliffRentaZoMapping = new Utils.Gui.CommonControls.LinkLabelEx();
            lbRemoveWorldServerXliffRentaZoMapping = new Utils.Gui.CommonControls.LinkLabelEx();
            tpExport = new TabPage();
            cbConsiderMetadataChanges = new CheckBox();
            cbExportMatchRateOfInsertedMatches = new CheckBox();
            cbExportLockedUnlockedStatus = new CheckBox();
            dgvExportMapping = new DataGridView();
            rentaZoStateDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            xliffStateDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            bsRentaZoXliffMapping = new BindingSource(components);
            cbExportMapStates = new CheckBox();
            tpAdvanced = new TabPage();
            gbWhiteSpace = new GroupBox();
            cbImportOnlyWsSource = new CheckBox();
            cbImportEmptySource = new CheckBox();
            gbTranslateNo = new GroupBox();
            rbTranslateNoDontImport = new RadioButton();
            rbTranslateNoAsLocked = new RadioButton();
            tpSdlxliffConfig = new TabPage();
            pSdlxliffConfig = new Panel();
            xliffStateDataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            tcOptions.SuspendLayout();
            tpGeneral.SuspendLayout();
            gbFormatting.SuspendLayout();
            gbSegmentation.SuspendLayout();
            gbImportMode.SuspendLayout();
            gbComments.SuspendLayout();
            gpContext.SuspendLayout();
            gbLanguages.SuspendLayout();
            tpXliffConfig.SuspendLayout();
            tcImportExport.SuspendLayout();
            tpImport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvImportMapping).BeginInit();
            ((System.ComponentModel.ISupportInitialize)bsXliffRentaZoMapping).BeginInit();
            tpExport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvExportMapping).BeginInit();
            ((System.ComponentModel.ISupportInitialize)bsRentaZoXliffMapping).BeginInit();
            tpAdvanced.SuspendLayout();
            gbWhiteSpace.SuspendLayout();
            gbTranslateNo.SuspendLayout();
            tpSdlxliffConfig.SuspendLayout();
            SuspendLayout();
            // 
            // tcOptions
            // 
            tcOptions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            tcOptions.Controls.Add(tpGeneral);
            tcOptions.Controls.Add(tpXliffConfig);
            tcOptions.Controls.Add(tpSdlxliffConfig);
            tcOptions.Location = new System.Drawing.Point(3, 3);
            tcOptions.Name = "tcOptions";
            tcOptions.SelectedIndex = 0;
            tcOptions.Size = new System.Drawing.Size(498, 542);
            tcOptions.TabIndex = 0;
            // 
            // tpGeneral
            // 
            tpGeneral.Controls.Add(gbFormatting);
            tpGeneral.Controls.Add(gbSegmentation);
            tpGeneral.Controls.Add(gbImportMode);
            tpGeneral.Controls.Add(gbComments);
            tpGeneral.Controls.Add(gpContext);
            tpGeneral.Controls.Add(gbLanguages);
            tpGeneral.Location = new System.Drawing.Point(4, 22);
            tpGeneral.Name = "tpGeneral";
            tpGeneral.Padding = new Padding(3);
            tpGeneral.Size = new System.Drawing.Size(490, 516);
            tpGeneral.TabIndex = 0;
            tpGeneral.Text = "General";
            tpGeneral.UseVisualStyleBackColor = true;
            // 
            // gbFormatting
            // 
            gbFormatting.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbFormatting.Controls.Add(lbInterpretedFormatingExplanation);
            gbFormatting.Controls.Add(cbFormattingAsNoTags);
            gbFormatting.Location = new System.Drawing.Point(6, 380);
            gbFormatting.Margin = new Padding(2);
            gbFormatting.Name = "gbFormatting";
            gbFormatting.Padding = new Padding(2);
            gbFormatting.Size = new System.Drawing.Size(478, 64);
            gbFormatting.TabIndex = 5;
            gbFormatting.TabStop = false;
            gbFormatting.Text = "Formatting";
            // 
            // lbInterpretedFormatingExplanation
            // 
            lbInterpretedFormatingExplanation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lbInterpretedFormatingExplanation.AutoSize = true;
            lbInterpretedFormatingExplanation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            lbInterpretedFormatingExplanation.Location = new System.Drawing.Point(42, 39);
            lbInterpretedFormatingExplanation.Margin = new Padding(2, 0, 2, 0);
            lbInterpretedFormatingExplanation.Name = "lbInterpretedFormatingExplanation";
            lbInterpretedFormatingExplanation.Size = new System.Drawing.Size(378, 13);
            lbInterpretedFormatingExplanation.TabIndex = 1;
            lbInterpretedFormatingExplanation.Text = "If you select this option, rentaZo may add extra tags to your SDLXLIFF file";
            lbInterpretedFormatingExplanation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbFormattingAsNoTags
            // 
            cbFormattingAsNoTags.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbFormattingAsNoTags.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            cbFormattingAsNoTags.Checked = true;
            cbFormattingAsNoTags.CheckState = CheckState.Checked;
            cbFormattingAsNoTags.Location = new System.Drawing.Point(6, 17);
            cbFormattingAsNoTags.Name = "cbFormattingAsNoTags";
            cbFormattingAsNoTags.Size = new System.Drawing.Size(464, 19);
            cbFormattingAsNoTags.TabIndex = 0;
            cbFormattingAsNoTags.Text = "Display &bold, italic, underline, and super/subscript as formatting, not tags";
            cbFormattingAsNoTags.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            cbFormattingAsNoTags.UseVisualStyleBackColor = true;
            cbFormattingAsNoTags.CheckedChanged += cbFormattingAsNoTags_CheckedChanged;
            // 
            // gbSegmentation
            // 
            gbSegmentation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbSegmentation.Controls.Add(cbKeepSegmentation);
            gbSegmentation.Location = new System.Drawing.Point(6, 327);
            gbSegmentation.Name = "gbSegmentation";
            gbSegmentation.Size = new System.Drawing.Size(478, 48);
            gbSegmentation.TabIndex = 4;
            gbSegmentation.TabStop = false;
            gbSegmentation.Text = "Segmentation";
            // 
            // cbKeepSegmentation
            // 
            cbKeepSegmentation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbKeepSegmentation.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            cbKeepSegmentation.Location = new System.Drawing.Point(8, 20);
            cbKeepSegmentation.Name = "cbKeepSegmentation";
            cbKeepSegmentation.Size = new System.Drawing.Size(466, 19);
            cbKeepSegmentation.TabIndex = 0;
            cbKeepSegmentation.Text = "&Keep segmentation consistent with the source file";
            cbKeepSegmentation.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            cbKeepSegmentation.UseVisualStyleBackColor = true;
            cbKeepSegmentation.CheckedChanged += cbKeepSegmentation_CheckedChanged;
            // 
            // gbImportMode
            // 
            gbImportMode.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbImportMode.Controls.Add(cbImportAllIntoOneDocument);
            gbImportMode.Location = new System.Drawing.Point(6, 281);
            gbImportMode.Name = "gbImportMode";
            gbImportMode.Size = new System.Drawing.Size(478, 40);
            gbImportMode.TabIndex = 3;
            gbImportMode.TabStop = false;
            gbImportMode.Text = "Import mode";
            // 
            // cbImportAllIntoOneDocument
            // 
            cbImportAllIntoOneDocument.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbImportAllIntoOneDocument.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            cbImportAllIntoOneDocument.Location = new System.Drawing.Point(6, 16);
            cbImportAllIntoOneDocument.Name = "cbImportAllIntoOneDocument";
            cbImportAllIntoOneDocument.Size = new System.Drawing.Size(466, 19);
            cbImportAllIntoOneDocument.TabIndex = 0;
            cbImportAllIntoOneDocument.Text = "&Split documents along xliff file elements";
            cbImportAllIntoOneDocument.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            cbImportAllIntoOneDocument.UseVisualStyleBackColor = true;
            cbImportAllIntoOneDocument.CheckedChanged += cbImportAllIntoOneDocument_CheckedChanged;
            // 
            // gbComments
            // 
            gbComments.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbComments.Controls.Add(rbDontChangeOrigNote);
            gbComments.Controls.Add(rbExportAllCommentsAsNote);
            gbComments.Controls.Add(cbImportNotesAsComment);
            gbComments.Location = new System.Drawing.Point(6, 190);
            gbComments.Name = "gbComments";
            gbComments.Size = new System.Drawing.Size(478, 85);
            gbComments.TabIndex = 2;
            gbComments.TabStop = false;
            gbComments.Text = "Comments";
            // 
            // rbDontChangeOrigNote
            // 
            rbDontChangeOrigNote.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            rbDontChangeOrigNote.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            rbDontChangeOrigNote.Location = new System.Drawing.Point(28, 61);
            rbDontChangeOrigNote.Name = "rbDontChangeOrigNote";
            rbDontChangeOrigNote.Size = new System.Drawing.Size(444, 19);
            rbDontChangeOrigNote.TabIndex = 2;
            rbDontChangeOrigNote.Text = "&Don't change the original note";
            rbDontChangeOrigNote.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            rbDontChangeOrigNote.UseVisualStyleBackColor = true;
            rbDontChangeOrigNote.CheckedChanged += rbDontChangeOrigNote_CheckedChanged;
            // 
            // rbExportAllCommentsAsNote
            // 
            rbExportAllCommentsAsNote.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            rbExportAllCommentsAsNote.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            rbExportAllCommentsAsNote.Location = new System.Drawing.Point(28, 36);
            rbExportAllCommentsAsNote.Name = "rbExportAllCommentsAsNote";
            rbExportAllCommentsAsNote.Size = new System.Drawing.Size(444, 19);
            rbExportAllCommentsAsNote.TabIndex = 1;
            rbExportAllCommentsAsNote.Text = "&Export all comments as note";
            rbExportAllCommentsAsNote.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            rbExportAllCommentsAsNote.UseVisualStyleBackColor = true;
            rbExportAllCommentsAsNote.CheckedChanged += rbExportAllCommentsAsNote_CheckedChanged;
            // 
            // cbImportNotesAsComment
            // 
            cbImportNotesAsComment.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbImportNotesAsComment.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            cbImportNotesAsComment.Location = new System.Drawing.Point(6, 16);
            cbImportNotesAsComment.Name = "cbImportNotesAsComment";
            cbImportNotesAsComment.Size = new System.Drawing.Size(466, 19);
            cbImportNotesAsComment.TabIndex = 0;
            cbImportNotesAsComment.Text = "Import &notes as comment";
            cbImportNotesAsComment.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            cbImportNotesAsComment.UseVisualStyleBackColor = true;
            cbImportNotesAsComment.CheckedChanged += cbImportNotesAsComment_CheckedChanged;
            // 
            // gpContext
            // 
            gpContext.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gpContext.Controls.Add(cbImportTransUnitIdAsContextId);
            gpContext.Location = new System.Drawing.Point(6, 144);
            gpContext.Name = "gpContext";
            gpContext.Size = new System.Drawing.Size(478, 40);
            gpContext.TabIndex = 1;
            gpContext.TabStop = false;
            gpContext.Text = "Context";
            // 
            // cbImportTransUnitIdAsContextId
            // 
            cbImportTransUnitIdAsContextId.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbImportTransUnitIdAsContextId.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            cbImportTransUnitIdAsContextId.Location = new System.Drawing.Point(6, 16);
            cbImportTransUnitIdAsContextId.Name = "cbImportTransUnitIdAsContextId";
            cbImportTransUnitIdAsContextId.Size = new System.Drawing.Size(466, 19);
            cbImportTransUnitIdAsContextId.TabIndex = 0;
            cbImportTransUnitIdAsContextId.Text = "&Import trans-unit's \"id\" value as context";
            cbImportTransUnitIdAsContextId.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            cbImportTransUnitIdAsContextId.UseVisualStyleBackColor = true;
            cbImportTransUnitIdAsContextId.CheckedChanged += cbImportTransUnitIdAsContextId_CheckedChanged;
            // 
            // gbLanguages
            // 
            gbLanguages.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbLanguages.Controls.Add(cbCompleteLanguageSpecification);
            gbLanguages.Controls.Add(rbLanguagesAll);
            gbLanguages.Controls.Add(hlLanguage);
            gbLanguages.Controls.Add(rbLanguagesMainMatch);
            gbLanguages.Controls.Add(rbLanguagesExactMatch);
            gbLanguages.Location = new System.Drawing.Point(6, 6);
            gbLanguages.Name = "gbLanguages";
            gbLanguages.Size = new System.Drawing.Size(478, 132);
            gbLanguages.TabIndex = 0;
            gbLanguages.TabStop = false;
            gbLanguages.Text = "Languages";
            // 
            // cbCompleteLanguageSpecification
            // 
            cbCompleteLanguageSpecification.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbCompleteLanguageSpecification.BackgroundImageLayout = ImageLayout.None;
            cbCompleteLanguageSpecification.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            cbCompleteLanguageSpecification.Location = new System.Drawing.Point(6, 107);
            cbCompleteLanguageSpecification.Name = "cbCompleteLanguageSpecification";
            cbCompleteLanguageSpecification.Size = new System.Drawing.Size(466, 19);
            cbCompleteLanguageSpecification.TabIndex = 4;
            cbCompleteLanguageSpecification.Text = "&Use project's target language in export if it is not specified";
            cbCompleteLanguageSpecification.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            cbCompleteLanguageSpecification.UseVisualStyleBackColor = true;
            cbCompleteLanguageSpecification.CheckedChanged += cbCompleteLanguageSpecification_CheckedChanged;
            // 
            // rbLanguagesAll
            // 
            rbLanguagesAll.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            rbLanguagesAll.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            rbLanguagesAll.Location = new System.Drawing.Point(6, 69);
            rbLanguagesAll.Name = "rbLanguagesAll";
            rbLanguagesAll.Size = new System.Drawing.Size(466, 19);
            rbLanguagesAll.TabIndex = 2;
            rbLanguagesAll.Text = "Import &all content regardless of language";
            rbLanguagesAll.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            rbLanguagesAll.UseVisualStyleBackColor = true;
            rbLanguagesAll.CheckedChanged += rbLanguagesAll_CheckedChanged;
            // 
            // hlLanguage
            // 
            hlLanguage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            hlLanguage.Location = new System.Drawing.Point(6, 94);
            hlLanguage.Name = "hlLanguage";
            hlLanguage.Size = new System.Drawing.Size(466, 10);
            hlLanguage.TabIndex = 3;
            hlLanguage.TabStop = false;
            // 
            // rbLanguagesMainMatch
            // 
            rbLanguagesMainMatch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            rbLanguagesMainMatch.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            rbLanguagesMainMatch.Location = new System.Drawing.Point(6, 44);
            rbLanguagesMainMatch.Name = "rbLanguagesMainMatch";
            rbLanguagesMainMatch.Size = new System.Drawing.Size(466, 19);
            rbLanguagesMainMatch.TabIndex = 1;
            rbLanguagesMainMatch.Text = "Import &content where the main languages match project languages";
            rbLanguagesMainMatch.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            rbLanguagesMainMatch.UseVisualStyleBackColor = true;
            rbLanguagesMainMatch.CheckedChanged += rbLanguagesMainMatch_CheckedChanged;
            // 
            // rbLanguagesExactMatch
            // 
            rbLanguagesExactMatch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            rbLanguagesExactMatch.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            rbLanguagesExactMatch.Location = new System.Drawing.Point(6, 19);
            rbLanguagesExactMatch.Name = "rbLanguagesExactMatch";
            rbLanguagesExactMatch.Size = new System.Drawing.Size(466, 19);
            rbLanguagesExactMatch.TabIndex = 0;
            rbLanguagesExactMatch.Text = "Import &only content where languages match project languages exactly";
            rbLanguagesExactMatch.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            rbLanguagesExactMatch.UseVisualStyleBackColor = true;
            rbLanguagesExactMatch.CheckedChanged += rbLanguagesExactMatch_CheckedChanged;
            // 
            // tpXliffConfig
            // 
            tpXliffConfig.Controls.Add(tcImportExport);
            tpXliffConfig.Location = new System.Drawing.Point(4, 22);
            tpXliffConfig.Name = "tpXliffConfig";
            tpXliffConfig.Padding = new Padding(3);
            tpXliffConfig.Size = new System.Drawing.Size(490, 516);
            tpXliffConfig.TabIndex = 1;
            tpXliffConfig.Text = "XLF config";
            tpXliffConfig.UseVisualStyleBackColor = true;
            // 
            // tcImportExport
            // 
            tcImportExport.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            tcImportExport.Controls.Add(tpAdvanced);
            tcImportExport.Controls.Add(tpImport);
            tcImportExport.Controls.Add(tpExport);
            tcImportExport.Location = new System.Drawing.Point(6, 6);
            tcImportExport.Name = "tcImportExport";
            tcImportExport.SelectedIndex = 0;
            tcImportExport.Size = new System.Drawing.Size(478, 505);
            tcImportExport.TabIndex = 0;
            // 
            // tpImport
            // 
            tpImport.Controls.Add(cbProcentMatchesLocked);
            tpImport.Controls.Add(cbIceMatchesLocked);
            tpImport.Controls.Add(cboxProcentMatches);
            tpImport.Controls.Add(cboxIceMatches);
            tpImport.Controls.Add(labImportNote);
            tpImport.Controls.Add(labProcentMatches);
            tpImport.Controls.Add(labIceMatches);
            tpImport.Controls.Add(dgvImportMapping);
            tpImport.Controls.Add(lbAddWorldServerXliffRentaZoMapping);
            tpImport.Controls.Add(lbRemoveWorldServerXliffRentaZoMapping);
            tpImport.Location = new System.Drawing.Point(4, 22);
            tpImport.Name = "tpImport";
            tpImport.Padding = new Padding(3);
            tpImport.Size = new System.Drawing.Size(470, 479);
            tpImport.TabIndex = 0;
            tpImport.Text = "Import";
            tpImport.UseVisualStyleBackColor = true;
            // 
            // cbProcentMatchesLocked
            // 
            cbProcentMatchesLocked.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cbProcentMatchesLocked.Location = new System.Drawing.Point(380, 370);
            cbProcentMatchesLocked.Name = "cbProcentMatchesLocked";
            cbProcentMatchesLocked.Size = new System.Drawing.Size(80, 24);
            cbProcentMatchesLocked.TabIndex = 8;
            cbProcentMatchesLocked.Text = "L&ocked";
            cbProcentMatchesLocked.UseVisualStyleBackColor = true;
            cbProcentMatchesLocked.CheckedChanged += cbProcentMatchesLocked_CheckedChanged;
            // 
            // cbIceMatchesLocked
            // 
            cbIceMatchesLocked.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cbIceMatchesLocked.Location = new System.Drawing.Point(380, 340);
            cbIceMatchesLocked.Name = "cbIceMatchesLocked";
            cbIceMatchesLocked.Size = new System.Drawing.Size(80, 24);
            cbIceMatchesLocked.TabIndex = 5;
            cbIceMatchesLocked.Text = "&Locked";
            cbIceMatchesLocked.UseVisualStyleBackColor = true;
            cbIceMatchesLocked.CheckedChanged += cbIceMatchesLocked_CheckedChanged;
            // 
            // cboxProcentMatches
            // 
            cboxProcentMatches.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cboxProcentMatches.DropDownStyle = ComboBoxStyle.DropDownList;
            cboxProcentMatches.FormattingEnabled = true;
            cboxProcentMatches.Location = new System.Drawing.Point(170, 370);
            cboxProcentMatches.Name = "cboxProcentMatches";
            cboxProcentMatches.Size = new System.Drawing.Size(180, 21);
            cboxProcentMatches.TabIndex = 7;
            cboxProcentMatches.SelectedIndexChanged += cboxProcentMatches_SelectedIndexChanged;
            // 
            // cboxIceMatches
            // 
            cboxIceMatches.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cboxIceMatches.DropDownStyle = ComboBoxStyle.DropDownList;
            cboxIceMatches.FormattingEnabled = true;
            cboxIceMatches.Location = new System.Drawing.Point(170, 340);
            cboxIceMatches.Name = "cboxIceMatches";
            cboxIceMatches.Size = new System.Drawing.Size(180, 21);
            cboxIceMatches.TabIndex = 4;
            cboxIceMatches.SelectedIndexChanged += cboxIceMatches_SelectedIndexChanged;
            // 
            // labImportNote
            // 
            labImportNote.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labImportNote.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labImportNote.Location = new System.Drawing.Point(8, 405);
            labImportNote.Name = "labImportNote";
            labImportNote.Size = new System.Drawing.Size(454, 40);
            labImportNote.TabIndex = 9;
            labImportNote.Text = "Note: these settings may modify the exported file";
            // 
            // labProcentMatches
            // 
            labProcentMatches.Location = new System.Drawing.Point(8, 375);
            labProcentMatches.Name = "labProcentMatches";
            labProcentMatches.Size = new System.Drawing.Size(150, 24);
            labProcentMatches.TabIndex = 6;
            labProcentMatches.Text = "100% &matches";
            // 
            // labIceMatches
            // 
            labIceMatches.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labIceMatches.Location = new System.Drawing.Point(8, 345);
            labIceMatches.Name = "labIceMatches";
            labIceMatches.Size = new System.Drawing.Size(150, 24);
            labIceMatches.TabIndex = 3;
            labIceMatches.Text = "I&CE matches";
            // 
            // dgvImportMapping
            // 
            dgvImportMapping.AllowUserToAddRows = false;
            dgvImportMapping.AllowUserToDeleteRows = false;
            dgvImportMapping.AllowUserToResizeColumns = false;
            dgvImportMapping.AllowUserToResizeRows = false;
            dgvImportMapping.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            dgvImportMapping.AutoGenerateColumns = false;
            dgvImportMapping.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dgvImportMapping.BackgroundColor = SystemColors.Window;
            dgvImportMapping.BorderStyle = BorderStyle.Fixed3D;
            dgvImportMapping.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvImportMapping.Columns.AddRange(new DataGridViewColumn[] {
            xliffStateDataGridViewTextBoxColumn,
            columnRentaZoState});
            dgvImportMapping.DataSource = bsXliffRentaZoMapping;
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = SystemColors.Window;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle7.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle7.NullValue = "\"\"";
            dataGridViewCellStyle7.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = DataGridViewTriState.False;
            dgvImportMapping.DefaultCellStyle = dataGridViewCellStyle7;
            dgvImportMapping.GridColor = System.Drawing.Color.Lavender;
            dgvImportMapping.Location = new System.Drawing.Point(8, 8);
            dgvImportMapping.Name = "dgvImportMapping";
            dgvImportMapping.RowHeadersVisible = false;
            dgvImportMapping.RowTemplate.Height = 20;
            dgvImportMapping.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvImportMapping.Size = new System.Drawing.Size(454, 300);
            dgvImportMapping.TabIndex = 0;
            dgvImportMapping.CellValidating += dgvImportMapping_CellValidating;
            dgvImportMapping.CurrentCellDirtyStateChanged += dgvMapping_CurrentCellDirtyStateChanged;
            // 
            // xliffStateDataGridViewTextBoxColumn
            // 
            xliffStateDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            xliffStateDataGridViewTextBoxColumn.DataPropertyName = "XliffState";
            xliffStateDataGridViewTextBoxColumn.FillWeight = 60F;
            xliffStateDataGridViewTextBoxColumn.HeaderText = "XLIFF state";
            xliffStateDataGridViewTextBoxColumn.Name = "xliffStateDataGridViewTextBoxColumn";
            // 
            // columnRentaZoState
            // 
            columnRentaZoState.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            columnRentaZoState.DataPropertyName = "RentaZoState";
            columnRentaZoState.FillWeight = 40F;
            columnRentaZoState.HeaderText = "rentaZo segment status";
            columnRentaZoState.Name = "columnRentaZoState";
            columnRentaZoState.Resizable = DataGridViewTriState.True;
            columnRentaZoState.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // bsXliffRentaZoMapping
            // 
            bsXliffRentaZoMapping.DataSource = typeof(XliffStateRentaZoStateMapping);
            // 
            // lbAddWorldServerXliffRentaZoMapping
            // 
            lbAddWorldServerXliffRentaZoMapping.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lbAddWorldServerXliffRentaZoMapping.Font = new System.Drawing.Font("Verdana", 8.25F);
            lbAddWorldServerXliffRentaZoMapping.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lbAddWorldServerXliffRentaZoMapping.LinkArea = new LinkArea(0, 7);
            lbAddWorldServerXliffRentaZoMapping.LinkBehavior = LinkBehavior.NeverUnderline;
            lbAddWorldServerXliffRentaZoMapping.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lbAddWorldServerXliffRentaZoMapping.Location = new System.Drawing.Point(8, 311);
            lbAddWorldServerXliffRentaZoMapping.Name = "lbAddWorldServerXliffRentaZoMapping";
            lbAddWorldServerXliffRentaZoMapping.Size = new System.Drawing.Size(224, 20);
            lbAddWorldServerXliffRentaZoMapping.TabIndex = 1;
            lbAddWorldServerXliffRentaZoMapping.TabStop = true;
            lbAddWorldServerXliffRentaZoMapping.Text = "• &Add";
            lbAddWorldServerXliffRentaZoMapping.UseCompatibleTextRendering = true;
            lbAddWorldServerXliffRentaZoMapping.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            // 
            // lbRemoveWorldServerXliffRentaZoMapping
            // 
            lbRemoveWorldServerXliffRentaZoMapping.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lbRemoveWorldServerXliffRentaZoMapping.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lbRemoveWorldServerXliffRentaZoMapping.Font = new System.Drawing.Font("Verdana", 8.25F);
            lbRemoveWorldServerXliffRentaZoMapping.ForeColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lbRemoveWorldServerXliffRentaZoMapping.LinkArea = new LinkArea(0, 10);
            lbRemoveWorldServerXliffRentaZoMapping.LinkBehavior = LinkBehavior.NeverUnderline;
            lbRemoveWorldServerXliffRentaZoMapping.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            lbRemoveWorldServerXliffRentaZoMapping.Location = new System.Drawing.Point(240, 311);
            lbRemoveWorldServerXliffRentaZoMapping.Name = "lbRemoveWorldServerXliffRentaZoMapping";
            lbRemoveWorldServerXliffRentaZoMapping.Size = new System.Drawing.Size(224, 20);
            lbRemoveWorldServerXliffRentaZoMapping.TabIndex = 2;
            lbRemoveWorldServerXliffRentaZoMapping.TabStop = true;
            lbRemoveWorldServerXliffRentaZoMapping.Text = "&Remove •";
            lbRemoveWorldServerXliffRentaZoMapping.TextAlign = System.Drawing.ContentAlignment.TopRight;
            lbRemoveWorldServerXliffRentaZoMapping.UseCompatibleTextRendering = true;
            lbRemoveWorldServerXliffRentaZoMapping.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            // 
            // tpExport
            // 
            tpExport.Controls.Add(cbConsiderMetadataChanges);
            tpExport.Controls.Add(cbExportMatchRateOfInsertedMatches);
            tpExport.Controls.Add(cbExportLockedUnlockedStatus);
            tpExport.Controls.Add(dgvExportMapping);
            tpExport.Controls.Add(cbExportMapStates);
            tpExport.Location = new System.Drawing.Point(4, 22);
            tpExport.Name = "tpExport";
            tpExport.Padding = new Padding(3);
            tpExport.Size = new System.Drawing.Size(470, 479);
            tpExport.TabIndex = 1;
            tpExport.Text = "Export";
            tpExport.UseVisualStyleBackColor = true;
            // 
            // cbConsiderMetadataChanges
            // 
            cbConsiderMetadataChanges.Location = new System.Drawing.Point(8, 33);
            cbConsiderMetadataChanges.Name = "cbConsiderMetadataChanges";
            cbConsiderMetadataChanges.Size = new System.Drawing.Size(454, 24);
            cbConsiderMetadataChanges.TabIndex = 1;
            cbConsiderMetadataChanges.Text = "&Consider metadata changes as well";
            cbConsiderMetadataChanges.UseVisualStyleBackColor = true;
            cbConsiderMetadataChanges.CheckedChanged += cbExportConsiderMetadataChanges_CheckedChanged;
            // 
            // cbExportMatchRateOfInsertedMatches
            // 
            cbExportMatchRateOfInsertedMatches.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbExportMatchRateOfInsertedMatches.Location = new System.Drawing.Point(8, 425);
            cbExportMatchRateOfInsertedMatches.Name = "cbExportMatchRateOfInsertedMatches";
            cbExportMatchRateOfInsertedMatches.Size = new System.Drawing.Size(454, 24);
            cbExportMatchRateOfInsertedMatches.TabIndex = 4;
            cbExportMatchRateOfInsertedMatches.Text = "Export match rate of &inserted matches";
            cbExportMatchRateOfInsertedMatches.UseVisualStyleBackColor = true;
            cbExportMatchRateOfInsertedMatches.CheckedChanged += cbExportMatchRateOfInsertedMatches_CheckedChanged;
            // 
            // cbExportLockedUnlockedStatus
            // 
            cbExportLockedUnlockedStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbExportLockedUnlockedStatus.Location = new System.Drawing.Point(8, 400);
            cbExportLockedUnlockedStatus.Name = "cbExportLockedUnlockedStatus";
            cbExportLockedUnlockedStatus.Size = new System.Drawing.Size(454, 24);
            cbExportLockedUnlockedStatus.TabIndex = 3;
            cbExportLockedUnlockedStatus.Text = "Export locked/unlocked &status";
            cbExportLockedUnlockedStatus.UseVisualStyleBackColor = true;
            cbExportLockedUnlockedStatus.CheckedChanged += cbExportLockedUnlockedStatus_CheckedChanged;
            // 
            // dgvExportMapping
            // 
            dgvExportMapping.AllowUserToAddRows = false;
            dgvExportMapping.AllowUserToDeleteRows = false;
            dgvExportMapping.AllowUserToResizeColumns = false;
            dgvExportMapping.AllowUserToResizeRows = false;
            dgvExportMapping.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            dgvExportMapping.AutoGenerateColumns = false;
            dgvExportMapping.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dgvExportMapping.BackgroundColor = SystemColors.Window;
            dgvExportMapping.BorderStyle = BorderStyle.Fixed3D;
            dgvExportMapping.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvExportMapping.Columns.AddRange(new DataGridViewColumn[] {
            rentaZoStateDataGridViewTextBoxColumn,
            xliffStateDataGridViewTextBoxColumn1});
            dgvExportMapping.DataSource = bsRentaZoXliffMapping;
            dataGridViewCellStyle8.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = SystemColors.Window;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle8.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle8.NullValue = "\"\"";
            dataGridViewCellStyle8.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = DataGridViewTriState.False;
            dgvExportMapping.DefaultCellStyle = dataGridViewCellStyle8;
            dgvExportMapping.GridColor = System.Drawing.Color.Lavender;
            dgvExportMapping.Location = new System.Drawing.Point(8, 65);
            dgvExportMapping.Name = "dgvExportMapping";
            dgvExportMapping.RowHeadersVisible = false;
            dgvExportMapping.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvExportMapping.Size = new System.Drawing.Size(454, 325);
            dgvExportMapping.TabIndex = 2;
            dgvExportMapping.CurrentCellDirtyStateChanged += dgvMapping_CurrentCellDirtyStateChanged;
            // 
            // rentaZoStateDataGridViewTextBoxColumn
            // 
            rentaZoStateDataGridViewTextBoxColumn.DataPropertyName = "RentaZoState";
            rentaZoStateDataGridViewTextBoxColumn.HeaderText = "rentaZo state";
            rentaZoStateDataGridViewTextBoxColumn.Name = "rentaZoStateDataGridViewTextBoxColumn";
            rentaZoStateDataGridViewTextBoxColumn.Width = 200;
            // 
            // xliffStateDataGridViewTextBoxColumn1
            // 
            xliffStateDataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            xliffStateDataGridViewTextBoxColumn1.DataPropertyName = "XliffState";
            xliffStateDataGridViewTextBoxColumn1.HeaderText = "XLIFF state";
            xliffStateDataGridViewTextBoxColumn1.Name = "xliffStateDataGridViewTextBoxColumn1";
            // 
            // bsRentaZoXliffMapping
            // 
            bsRentaZoXliffMapping.DataSource = typeof(XliffStateRentaZoStateMapping);
            // 
            // cbExportMapStates
            // 
            cbExportMapStates.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbExportMapStates.Location = new System.Drawing.Point(8, 8);
            cbExportMapStates.Name = "cbExportMapStates";
            cbExportMapStates.Size = new System.Drawing.Size(454, 24);
            cbExportMapStates.TabIndex = 0;
            cbExportMapStates.Text = "&Map states of modified segments to workflow statuses";
            cbExportMapStates.UseVisualStyleBackColor = true;
            cbExportMapStates.CheckedChanged += cbExportMapStates_CheckedChanged;
            // 
            // tpAdvanced
            // 
            tpAdvanced.Controls.Add(gbWhiteSpace);
            tpAdvanced.Controls.Add(gbTranslateNo);
            tpAdvanced.Location = new System.Drawing.Point(4, 22);
            tpAdvanced.Name = "tpAdvanced";
            tpAdvanced.Padding = new Padding(3);
            tpAdvanced.Size = new System.Drawing.Size(470, 479);
            tpAdvanced.TabIndex = 2;
            tpAdvanced.Text = "Advanced";
            tpAdvanced.UseVisualStyleBackColor = true;
            // 
            // gbWhiteSpace
            // 
            gbWhiteSpace.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbWhiteSpace.Controls.Add(cbImportOnlyWsSource);
            gbWhiteSpace.Controls.Add(cbImportEmptySource);
            gbWhiteSpace.Location = new System.Drawing.Point(8, 86);
            gbWhiteSpace.Name = "gbWhiteSpace";
            gbWhiteSpace.Size = new System.Drawing.Size(454, 65);
            gbWhiteSpace.TabIndex = 4;
            gbWhiteSpace.TabStop = false;
            gbWhiteSpace.Text = "Whitespace and empty segments";
            // 
            // cbImportOnlyWsSource
            // 
            cbImportOnlyWsSource.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbImportOnlyWsSource.AutoSize = true;
            cbImportOnlyWsSource.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            cbImportOnlyWsSource.Location = new System.Drawing.Point(8, 42);
            cbImportOnlyWsSource.Name = "cbImportOnlyWsSource";
            cbImportOnlyWsSource.Size = new System.Drawing.Size(290, 17);
            cbImportOnlyWsSource.TabIndex = 3;
            cbImportOnlyWsSource.Text = "Import source segments with spaces only";
            cbImportOnlyWsSource.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            cbImportOnlyWsSource.UseVisualStyleBackColor = true;
            cbImportOnlyWsSource.CheckedChanged += cbImportOnlyWsSource_CheckedChanged;
            // 
            // cbImportEmptySource
            // 
            cbImportEmptySource.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbImportEmptySource.AutoSize = true;
            cbImportEmptySource.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            cbImportEmptySource.Location = new System.Drawing.Point(8, 19);
            cbImportEmptySource.Name = "cbImportEmptySource";
            cbImportEmptySource.Size = new System.Drawing.Size(229, 17);
            cbImportEmptySource.TabIndex = 2;
            cbImportEmptySource.Text = "Import empty source segments";
            cbImportEmptySource.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            cbImportEmptySource.UseVisualStyleBackColor = true;
            cbImportEmptySource.CheckedChanged += cbImportEmptySource_CheckedChanged;
            // 
            // gbTranslateNo
            // 
            gbTranslateNo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbTranslateNo.Controls.Add(rbTranslateNoDontImport);
            gbTranslateNo.Controls.Add(rbTranslateNoAsLocked);
            gbTranslateNo.Location = new System.Drawing.Point(8, 8);
            gbTranslateNo.Name = "gbTranslateNo";
            gbTranslateNo.Size = new System.Drawing.Size(454, 72);
            gbTranslateNo.TabIndex = 0;
            gbTranslateNo.TabStop = false;
            gbTranslateNo.Text = "For translation units where the translate attribute is set to no";
            // 
            // rbTranslateNoDontImport
            // 
            rbTranslateNoDontImport.Location = new System.Drawing.Point(8, 44);
            rbTranslateNoDontImport.Name = "rbTranslateNoDontImport";
            rbTranslateNoDontImport.Size = new System.Drawing.Size(440, 17);
            rbTranslateNoDontImport.TabIndex = 1;
            rbTranslateNoDontImport.TabStop = true;
            rbTranslateNoDontImport.Text = "&Do not import";
            rbTranslateNoDontImport.UseVisualStyleBackColor = true;
            // 
            // rbTranslateNoAsLocked
            // 
            rbTranslateNoAsLocked.Location = new System.Drawing.Point(8, 20);
            rbTranslateNoAsLocked.Name = "rbTranslateNoAsLocked";
            rbTranslateNoAsLocked.Size = new System.Drawing.Size(440, 17);
            rbTranslateNoAsLocked.TabIndex = 0;
            rbTranslateNoAsLocked.TabStop = true;
            rbTranslateNoAsLocked.Text = "&Import as locked";
            rbTranslateNoAsLocked.UseVisualStyleBackColor = true;
            rbTranslateNoAsLocked.CheckedChanged += rbTranslateNoAsLocked_CheckedChanged;
            // 
            // tpSdlxliffConfig
            // 
            tpSdlxliffConfig.Controls.Add(pSdlxliffConfig);
            tpSdlxliffConfig.Location = new System.Drawing.Point(4, 22);
            tpSdlxliffConfig.Name = "tpSdlxliffConfig";
            tpSdlxliffConfig.Padding = new Padding(3);
            tpSdlxliffConfig.Size = new System.Drawing.Size(490, 516);
            tpSdlxliffConfig.TabIndex = 2;
            tpSdlxliffConfig.Text = "SDLXLIFF config";
            tpSdlxliffConfig.UseVisualStyleBackColor = true;
            // 
            // pSdlxliffConfig
            // 
            pSdlxliffConfig.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            pSdlxliffConfig.Location = new System.Drawing.Point(6, 6);
            pSdlxliffConfig.Margin = new Padding(0);
            pSdlxliffConfig.Name = "pSdlxliffConfig";
            pSdlxliffConfig.Size = new System.Drawing.Size(475, 503);
            pSdlxliffConfig.TabIndex = 0;
            // 
            // xliffStateDataGridViewTextBoxColumn2
            // 
            xliffStateDataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            xliffStateDataGridViewTextBoxColumn2.DataPropertyName = "XliffState";
            xliffStateDataGridViewTextBoxColumn2.HeaderText = "SDXLIFF state";
            xliffStateDataGridViewTextBoxColumn2.Name = "xliffStateDataGridViewTextBoxColumn2";
            // 
            // WorldServerConfigControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tcOptions);
            Name = "WorldServerConfigControl";
            Size = new System.Drawing.Size(504, 548);
            tcOptions.ResumeLayout(false);
            tpGeneral.ResumeLayout(false);
            gbFormatting.ResumeLayout(false);
            gbFormatting.PerformLayout();
            gbSegmentation.ResumeLayout(false);
            gbImportMode.ResumeLayout(false);
            gbComments.ResumeLayout(false);
            gpContext.ResumeLayout(false);
            gbLanguages.ResumeLayout(false);
            tpXliffConfig.ResumeLayout(false);
            tcImportExport.ResumeLayout(false);
            tpImport.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvImportMapping).EndInit();
            ((System.ComponentModel.ISupportInitialize)bsXliffRentaZoMapping).EndInit();
            tpExport.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvExportMapping).EndInit();
            ((System.ComponentModel.ISupportInitialize)bsRentaZoXliffMapping).EndInit();
            tpAdvanced.ResumeLayout(false);
            gbWhiteSpace.ResumeLayout(false);
            gbWhiteSpace.PerformLayout();
            gbTranslateNo.ResumeLayout(false);
            tpSdlxliffConfig.ResumeLayout(false);
            ResumeLayout(false);

        }
		#endregion
	}
}
