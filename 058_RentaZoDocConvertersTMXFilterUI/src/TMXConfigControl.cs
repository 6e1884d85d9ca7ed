/*
 * Edits a TMX import configuration in a Windows Forms control. The working TMXConfig lives in
 * internalViewState: the ViewState setter copies an incoming config into it and UpdateUIState
 * pushes it onto the controls, while the getter hands back a Clone of it. Most control handlers
 * write their new value back into internalViewState and raise OnChanged only when the stored value
 * really differs, so programmatic updates that push the same value raise nothing. The
 * onChangeCannotFire flag is set in the constructor and while UpdateUIState runs, and several
 * handlers stay silent while it is set. The two populate buttons read a sample TMX file through
 * Preprocess.FillData into the same state object, then rebuild the checked combo boxes and the
 * language mapping grid from the lists it filled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Reflection;
using System.Globalization;

using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using RentaZo.Common;
using RentaZo.Languages;

namespace RentaZo.DocConverters.TMXFilter.UI
{
	// this class is partly copied from CSVFilterControl, with the required changes
	[Control( typeof(TMXConfig) )]
	public partial class TMXConfigControl : ParagraphBasedConfigControlBase
	{
		// language code used for languages that are not known or not recognised
		private const string UnknownLanguageCode = "___";

		/// <summary>
		/// Working copy of the configuration that every handler reads and writes. It is only ever
		/// refilled through CopyData, so the field keeps referring to the same instance for the
		/// control's lifetime.
		/// </summary>
		private TMXConfig internalViewState = new TMXConfig();

		/// <summary>
		/// Maps the localized display text of each translation state to its numeric value, ordered
		/// by that text, so the status combo lists states alphabetically by their translated names.
		/// Two states with the same translated text would make Add throw while initGUI runs.
		/// </summary>
		private SortedDictionary<string, ushort> statusdict = new SortedDictionary<string, ushort>();

		// helper dictionaries
		private Dictionary<FilteringOperations, int> filteringOperation2Index = new Dictionary<FilteringOperations, int>();
		/// <summary>
		/// Together with filteringOperation2Index, this records for each enum value the combo index
		/// it was added at. UpdateUIState uses these maps to select an item from a stored enum, and
		/// the SelectedIndexChanged handlers convert back by indexing into Enum.GetValues, which
		/// works because both follow the same order.
		/// </summary>
		private Dictionary<DateOperations, int> dateOperation2Index = new Dictionary<DateOperations, int>();

		// different difficile event handlers must not set the cannotFire flag
		private bool onChangeCannotFire;

		#region Interface methods

		/// <summary>
		/// Only the primary sample is kept, and only when modification is allowed;
		/// additionalSamples is not used. getDataFromTMX later reads PrimarySample instead of
		/// asking for a file when that path exists.
		/// </summary>
		public override void AddSampleFiles(string primarySample, string[] additionalSamples, bool configModificationAllowedIfNeeded)
		{
			if ( !configModificationAllowedIfNeeded )
			{
				return;
			}

			internalViewState.PrimarySample = primarySample;
		}

		#endregion

		#region Initialization

		/// <summary>
		/// The order matters: InitializeComponent must create the controls before initGUI fills
		/// them, and ResetChanged runs last so that the setup work is not reported as a user
		/// change.
		/// </summary>
		public TMXConfigControl()
		{
			InitializeComponent();

			// Stays true until the first UpdateUIState finishes, so handlers that check it stay
			// silent before a ViewState has been assigned.
			onChangeCannotFire = true;
			initGUI();
			// Localizes the control's texts after initGUI, replacing the designer's captions.
			ControlLocalizer.SetAllTexts( Assembly.GetExecutingAssembly(), this );
			ResetChanged();
		}

		#endregion

		/// <summary>
		/// Fills the lookup data and combo items once per control; calling it a second time would
		/// throw when the operation maps receive duplicate keys.
		/// </summary>
		private void initGUI()
		{
			// At design time nothing is filled, so the designer does not have to reach the
			// resource manager or the language list.
			if ( Bridarix.Utils.DesignHelper.IsDesigning() )
			{
				return;
			}

			// fill statuses combobox
			foreach ( FieldInfo f in typeof( TranslationStates ).GetFields() )
			{
				// Only static ushort fields of TranslationStates count as statuses. For a field
				// named X the display text is looked up under the key
				// "TMXFilter.TranslationStates.X".
				if ( f.IsStatic && f.FieldType == typeof( UInt16 ) )
				{
					ushort value = (ushort)f.GetValue( null );
					string bla = RentaZoResourceManager.Instance.GetString( "TMXFilter.TranslationStates." + f.Name );
					statusdict.Add( bla, value );
				}
			}

			// SortedDictionary enumerates in key order, so the items appear sorted by display
			// text.
			foreach ( KeyValuePair<string, ushort> kvp in statusdict )
			{
				cmbStatuses.Items.Add( kvp.Key );
			}
			// A drop-down list lets the user pick only listed texts, which the status handler
			// needs because it looks each text up in statusdict.
			cmbStatuses.DropDownStyle = ComboBoxStyle.DropDownList;

			// fill rentaZo languages
			foreach ( Language l in Language.Languages )
			{
				// These plain items are replaced later: fillLanguageMappingDataGrid binds the
				// column to Language.Languages before the first rows are added.
				colRentaZoLanguage.Items.Add( l.DisplayName );
			}

			fillFilteringOperationComboboxes();

			// Builds the picker format from the current culture's short date and short time
			// patterns, overriding the custom format set in the designer.
			string format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
			dtpDate.CustomFormat = format;
		}

		public override ParagraphBasedConverterConfigBase ViewState
		{
			get
			{
				// Callers receive whatever Clone returns, not the internalViewState field itself.
				return internalViewState.Clone() as ParagraphBasedConverterConfigBase;
			}
			set
			{
				TMXConfig converterConfig = value as TMXConfig;
				// A null value or any config that is not a TMXConfig is rejected with an
				// ArgumentException before anything is changed.
				if ( converterConfig == null )
				{
					throw new ArgumentException();
				}

				// Copies into the existing instance instead of replacing the reference, then
				// refreshes the controls and clears the changed state so that loading a config is
				// not treated as an edit.
				this.internalViewState.CopyData( converterConfig );
				UpdateUIState();
				ResetChanged();
			}
		}
		
		/// <summary>
		/// Handlers fire as each control is set here, but most of them compare the control value
		/// with internalViewState, and since the values come from that object the comparisons find
		/// no difference and raise nothing.
		/// </summary>
		private void UpdateUIState()
		{
			onChangeCannotFire = true;
			cbSkipEmptyLines.Checked = internalViewState.SkipEmtpyLines;
			cbExportEmptyLines.Checked = internalViewState.ExportEmptyLines;
			cbExportExcludedLines.Checked = internalViewState.ExportExcludedLines;
			// Exporting empty lines can only be chosen while skipping empty lines is on; the skip
			// handler keeps the same link when the user toggles it.
			cbExportEmptyLines.Enabled = cbSkipEmptyLines.Checked;

			cbDate.Checked = internalViewState.DateFilter;
			cbSubject.Checked = internalViewState.SubjectFilter;
			cbClient.Checked = internalViewState.ClientFilter;
			cbProject.Checked = internalViewState.ProjectFilter;
			cbDomain.Checked = internalViewState.DomainFilter;
			cbChangedBy.Checked = internalViewState.ChangedByFilter;

			// If no status value matches the stored one, the combo keeps its previous selection.
			foreach ( KeyValuePair<string, ushort> val in statusdict )
			{
				if ( val.Value == internalViewState.Status )
				{
					cmbStatuses.SelectedItem = val.Key;
				}
			}

			// An unknown option value falls through to default and leaves the radio buttons as
			// they were.
			switch ( internalViewState.LanguageImportOption )
			{
				case LanguageImportOptions.AllLanguages:
					{
						rbLanguagesAll.Checked = true;
						break;
					}
				case LanguageImportOptions.ExactlySameLanguage:
					{
						rbLanguagesExactMatch.Checked = true;
						break;
					}
				case LanguageImportOptions.MainLanguageMatch:
					{
						rbLanguagesMainMatch.Checked = true;
						break;
					}
				default:
					{
						break;
					}
			}

			if ( internalViewState.ImportMatching )
			{
				rbImportMatching.Checked = true;
			}
			else
			{
				rbExcludeMatching.Checked = true;
			}

			// Operation values missing from the index maps leave their combo's selection
			// unchanged.
			if ( filteringOperation2Index.ContainsKey( internalViewState.DomainOperation ) )
			{
				cmbDomainOp.SelectedIndex = filteringOperation2Index[internalViewState.DomainOperation];
			}
			if ( filteringOperation2Index.ContainsKey( internalViewState.ClientOperation ) )
			{
				cmbClientOp.SelectedIndex = filteringOperation2Index[internalViewState.ClientOperation];
			}
			if ( filteringOperation2Index.ContainsKey( internalViewState.SubjectOperation ) )
			{
				cmbSubjectOp.SelectedIndex = filteringOperation2Index[internalViewState.SubjectOperation];
			}
			if ( filteringOperation2Index.ContainsKey( internalViewState.ChangedByOperation ) )
			{
				cmbChangedByOp.SelectedIndex = filteringOperation2Index[internalViewState.ChangedByOperation];
			}
			if ( filteringOperation2Index.ContainsKey( internalViewState.ProjectOperation ) )
			{
				cmbProjectOp.SelectedIndex = filteringOperation2Index[internalViewState.ProjectOperation];
			}
			if ( dateOperation2Index.ContainsKey( internalViewState.DateOperation ) )
			{
				cmbDateOperation.SelectedIndex = dateOperation2Index[internalViewState.DateOperation];
			}

			// DateTimePicker throws ArgumentOutOfRangeException for a stored date outside its
			// MinDate/MaxDate range.
			dtpDate.Value = internalViewState.Date;

			// The filter flags are saved first because fillCheckedCombobox raises ItemCheck for
			// each checked entry, and those handlers tick or clear the filter check boxes, whose
			// handlers overwrite the flags. Example: ClientFilter is false but ClientList has one
			// true entry; checking it ticks cbClient and sets ClientFilter to true, and the
			// restore below sets it back to false.
			if ( internalViewState.PopulatedFilterOptions )
			{
				bool changedByFilter = internalViewState.ChangedByFilter;
				bool clientFilter = internalViewState.ClientFilter;
				bool projectFilter = internalViewState.ProjectFilter;
				bool domainFilter = internalViewState.DomainFilter;
				bool subjectFilter = internalViewState.SubjectFilter;
				fillCheckedCombobox( cmbChangedBy, internalViewState.ChangedByList );
				fillCheckedCombobox( cmbClient, internalViewState.ClientList );
				fillCheckedCombobox( cmbProject, internalViewState.ProjectList );
				fillCheckedCombobox( cmbDomain, internalViewState.DomainList );
				fillCheckedCombobox( cmbSubject, internalViewState.SubjectList );
				cbChangedBy.Checked = changedByFilter;
				cbClient.Checked = clientFilter;
				cbProject.Checked = projectFilter;
				cbDomain.Checked = domainFilter;
				cbSubject.Checked = subjectFilter;
			}
			if ( internalViewState.PopulatedLanguageMappings )
			{
				fillLanguageMappingDataGrid();
			}

			onChangeCannotFire = false;
		}

		/// <summary>
		/// Binding the combo column with ValueMember LangCode makes each cell's Value a language
		/// code while the grid shows the DisplayName. Column 0 is the hidden import check box,
		/// column 1 holds the TMX code, and column 2 holds the mapped language.
		/// </summary>
		private void fillLanguageMappingDataGrid()
		{
			dgvLanguageMapping.Rows.Clear();
			colRentaZoLanguage.DataSource = Language.Languages;
			colRentaZoLanguage.ValueMember = "LangCode";
			colRentaZoLanguage.DisplayMember = "DisplayName";

			// Cell values are set on each new row before it is added to the grid. A TMX code
			// mapped to UnknownLanguageCode gets an empty language cell instead of a value that
			// the bound list would not contain.
			foreach ( KeyValuePair<string, string> pair in internalViewState.LanguageMapping )
			{
				DataGridViewRow row = new DataGridViewRow();
				row.CreateCells( dgvLanguageMapping );
				row.Cells[1].Value = pair.Key;
				if ( pair.Value != UnknownLanguageCode )
				{
					((DataGridViewComboBoxCell)row.Cells[2]).Value = pair.Value;
				}
				dgvLanguageMapping.Rows.Add( row );
			}
		}

		/// <summary>
		/// Each value's index is the item count before it is added, so the index equals its
		/// position in Enum.GetValues. For example, the third FilteringOperations value gets index
		/// 2. All five operation combos receive the same list, so one map serves them all.
		/// </summary>
		private void fillFilteringOperationComboboxes()
		{
			foreach ( FilteringOperations o in Enum.GetValues( typeof( FilteringOperations ) ) )
			{
				filteringOperation2Index.Add( o, cmbDomainOp.Items.Count );
				// The display text comes from the key "TMXFilter.FilteringOperations." plus the
				// enum name. The date operations below use the key prefix
				// "TMXFilter.DateOperations.".
				string display = RentaZoResourceManager.Instance.GetString( "TMXFilter.FilteringOperations." + o.ToString() );
				cmbDomainOp.Items.Add( display );
				cmbProjectOp.Items.Add( display );
				cmbClientOp.Items.Add( display );
				cmbSubjectOp.Items.Add( display );
                cmbChangedByOp.Items.Add(display);
			}
			foreach ( DateOperations o in Enum.GetValues( typeof( DateOperations ) ) )
			{
				dateOperation2Index.Add( o, cmbDateOperation.Items.Count );
				string display = RentaZoResourceManager.Instance.GetString( "TMXFilter.DateOperations." + o.ToString() );
				cmbDateOperation.Items.Add( display );
			}
		}

		#region Event handlers
		// Most ComboBoxes' SelectedIndexChanged will be firing when the form's been constructed by the designer. Hence the
		// onChangeCannotFire check.

		private void ConfigurationChanged(object sender, EventArgs e)
		{
			// Passes the same sender and arguments straight on to OnChanged.
			OnChanged( sender, e );
		}

		// this handler doesn't check onChangedFlag because it is fired only when the draw is done and user clicks on
		// something
		private void cmbStatuses_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The selected text is mapped back to its status value through statusdict. OnChanged
			// is raised only for a different value, so the selection made by UpdateUIState raises
			// nothing.
			string txt = cmbStatuses.SelectedItem as string;
			if ( internalViewState.Status != statusdict[txt] )
			{
				internalViewState.Status = statusdict[txt];
				OnChanged( sender, e );
			}
		}

		private void rbLanguagesMainMatch_CheckedChanged_1( object sender, EventArgs e )
		{
			// The option is stored when it differs from the current one, and the flag keeps
			// changes made while UpdateUIState runs from being reported.
			if ( internalViewState.LanguageImportOption != LanguageImportOptions.MainLanguageMatch )
			{
				internalViewState.LanguageImportOption = LanguageImportOptions.MainLanguageMatch;
				if ( !onChangeCannotFire )
				{
					OnChanged( sender, e );
				}
			}
		}

		private void rbLanguagesExactMatch_CheckedChanged( object sender, EventArgs e )
		{
			if ( internalViewState.LanguageImportOption != LanguageImportOptions.ExactlySameLanguage )
			{
				internalViewState.LanguageImportOption = LanguageImportOptions.ExactlySameLanguage;
				if ( !onChangeCannotFire )
				{
					OnChanged( sender, e );
				}
			}
		}

		private void rbLanguagesAll_CheckedChanged( object sender, EventArgs e )
		{
			// Stores the any-language option when it differs and raises OnChanged.
			if ( internalViewState.LanguageImportOption != LanguageImportOptions.AllLanguages )
			{
				internalViewState.LanguageImportOption = LanguageImportOptions.AllLanguages;
				OnChanged( sender, e );
			}
		}

		// the value changes first, no one assures that the active control is the MonthCalendar
		private void dtpDate_ValueChanged( object sender, EventArgs e )
		{
			// Changing the date also ticks the date filter. OnChanged is raised here first, and
			// cbDate's own handler raises it again only if DateFilter was false.
			if ( internalViewState.Date != dtpDate.Value )
			{
				internalViewState.Date = dtpDate.Value;
				OnChanged( sender, e );
				cbDate.Checked = true; // it is done by the handler, so there's no problem
			}
		}

		private void cbSkipEmptyLines_CheckedChanged( object sender, EventArgs e )
		{
			// Keeps the export-empty-lines box enabled exactly while skipping is on, matching what
			// UpdateUIState sets.
			if ( internalViewState.SkipEmtpyLines != cbSkipEmptyLines.Checked )
			{
				internalViewState.SkipEmtpyLines = cbSkipEmptyLines.Checked;
				cbExportEmptyLines.Enabled = cbSkipEmptyLines.Checked;
				OnChanged( sender, e );
			}
		}

		private void rbExcludeMatching_CheckedChanged( object sender, EventArgs e )
		{
			// Both import-mode handlers read rbImportMatching, so whichever button of the pair
			// fires first stores the new mode. The second event then finds the values equal, so a
			// switch raises OnChanged once.
			if ( internalViewState.ImportMatching != rbImportMatching.Checked )
			{
				internalViewState.ImportMatching = rbImportMatching.Checked;
				OnChanged( sender, e );
			}
		}

		private void rbImportMatching_CheckedChanged( object sender, EventArgs e )
		{
			if ( internalViewState.ImportMatching != rbImportMatching.Checked )
			{
				internalViewState.ImportMatching = rbImportMatching.Checked;
				OnChanged( sender, e );
			}
		}

		/// <summary>
		/// Index and enum are paired by position in Enum.GetValues, which is the order in which
		/// fillFilteringOperationComboboxes added the items. The bounds test skips -1 (no
		/// selection) and any index past the enum's length; for example, index 1 selects the second
		/// DateOperations value.
		/// </summary>
		private void cmbDateOperation_SelectedIndexChanged( object sender, EventArgs e )
		{
			// so that we can convert it from an index to the appropriate enum a constant array is needed
			Array values = Enum.GetValues( typeof( DateOperations ) );

			if ( values.Length > cmbDateOperation.SelectedIndex && cmbDateOperation.SelectedIndex >= 0 && internalViewState.DateOperation != (DateOperations)values.GetValue( cmbDateOperation.SelectedIndex ) )
			{
				internalViewState.DateOperation = (DateOperations)values.GetValue( cmbDateOperation.SelectedIndex );
				OnChanged( sender, e );
			}
		}

		private void cmbClientOp_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Selections made while the flag is set, as in UpdateUIState, are not written to the
			// state at all.
			if ( onChangeCannotFire )
			{
				return;
			}

			Array values = Enum.GetValues( typeof( FilteringOperations ) );

			if ( values.Length > cmbClientOp.SelectedIndex && cmbClientOp.SelectedIndex >= 0 && internalViewState.ClientOperation != (FilteringOperations)values.GetValue( cmbClientOp.SelectedIndex ) )
			{
				internalViewState.ClientOperation = (FilteringOperations)values.GetValue( cmbClientOp.SelectedIndex );
				OnChanged( sender, e );
			}
		}

		private void cmbProjectOp_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Same index-to-enum conversion as the other operation combos, here storing
			// ProjectOperation.
			Array values = Enum.GetValues( typeof( FilteringOperations ) );

			if ( values.Length > cmbProjectOp.SelectedIndex && cmbProjectOp.SelectedIndex >= 0 && internalViewState.ProjectOperation != (FilteringOperations)values.GetValue( cmbProjectOp.SelectedIndex ) )
			{
				internalViewState.ProjectOperation = (FilteringOperations)values.GetValue( cmbProjectOp.SelectedIndex );
				OnChanged( sender, e );
			}
		}

		private void cmbDomainOp_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Same index-to-enum conversion, storing DomainOperation.
			Array values = Enum.GetValues( typeof( FilteringOperations ) );

			if ( values.Length > cmbDomainOp.SelectedIndex && cmbDomainOp.SelectedIndex >= 0 && internalViewState.DomainOperation != (FilteringOperations)values.GetValue( cmbDomainOp.SelectedIndex ) )
			{
				internalViewState.DomainOperation = (FilteringOperations)values.GetValue( cmbDomainOp.SelectedIndex );
				OnChanged( sender, e );
			}
		}

		private void cmbSubjectOp_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Same index-to-enum conversion, storing SubjectOperation.
			Array cvalues = Enum.GetValues( typeof( FilteringOperations ) );

			if ( cvalues.Length > cmbSubjectOp.SelectedIndex && cmbSubjectOp.SelectedIndex >= 0 && internalViewState.SubjectOperation != (FilteringOperations)cvalues.GetValue( cmbSubjectOp.SelectedIndex ) )
			{
				internalViewState.SubjectOperation = (FilteringOperations)cvalues.GetValue( cmbSubjectOp.SelectedIndex );
				OnChanged( sender, e );
			}
		}

		private void cmbChangedByOp_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Same index-to-enum conversion, storing ChangedByOperation.
			Array cvalues = Enum.GetValues( typeof( FilteringOperations ) );

			if ( cvalues.Length > cmbChangedByOp.SelectedIndex && cmbChangedByOp.SelectedIndex >= 0 && internalViewState.ChangedByOperation != (FilteringOperations)cvalues.GetValue( cmbChangedByOp.SelectedIndex ) )
			{
				internalViewState.ChangedByOperation = (FilteringOperations)cvalues.GetValue( cmbChangedByOp.SelectedIndex );
				OnChanged( sender, e );
			}
		}

		private void cbChangedBy_CheckedChanged( object sender, EventArgs e )
		{
			// The filter check boxes store their state only when it differs. The ItemCheck
			// handlers also tick and clear these boxes, so their changes reach the state through
			// here as well.
			if ( internalViewState.ChangedByFilter != cbChangedBy.Checked )
			{
				internalViewState.ChangedByFilter = cbChangedBy.Checked;
				OnChanged( sender, e );
			}
		}

		private void cbSubject_CheckedChanged( object sender, EventArgs e )
		{
			if ( internalViewState.SubjectFilter != cbSubject.Checked )
			{
				internalViewState.SubjectFilter = cbSubject.Checked;
				OnChanged( sender, e );
			}
		}

		private void cbDomain_CheckedChanged( object sender, EventArgs e )
		{
			if ( internalViewState.DomainFilter != cbDomain.Checked )
			{
				internalViewState.DomainFilter = cbDomain.Checked;
				OnChanged( sender, e );
			}
		}

		private void cbProject_CheckedChanged( object sender, EventArgs e )
		{
			if ( internalViewState.ProjectFilter != cbProject.Checked )
			{
				internalViewState.ProjectFilter = cbProject.Checked;
				OnChanged( sender, e );
			}
		}

		private void cbClient_CheckedChanged( object sender, EventArgs e )
		{
			if ( internalViewState.ClientFilter != cbClient.Checked )
			{
				internalViewState.ClientFilter = cbClient.Checked;
				OnChanged( sender, e );
			}
		}

		private void cbDate_CheckedChanged( object sender, EventArgs e )
		{
			// Also reached when dtpDate_ValueChanged ticks the box after a date change.
			if ( internalViewState.DateFilter != cbDate.Checked )
			{
				internalViewState.DateFilter = cbDate.Checked;
				OnChanged( sender, e );
			}
		}

		private void cbExportEmptyLines_CheckedChanged( object sender, EventArgs e )
		{
			// Stores the export-empty-lines choice when it differs.
			if ( internalViewState.ExportEmptyLines != cbExportEmptyLines.Checked )
			{
				internalViewState.ExportEmptyLines = cbExportEmptyLines.Checked;
				OnChanged( sender, e );
			}
		}

		private void cbExportExcludedLines_CheckedChanged( object sender, EventArgs e )
		{
			// Stores the export-excluded-lines choice when it differs.
			if ( internalViewState.ExportExcludedLines != cbExportExcludedLines.Checked )
			{
				internalViewState.ExportExcludedLines = cbExportExcludedLines.Checked;
				OnChanged( sender, e );
			}
		}

		private void btnPopulateFilteringOptions_Click( object sender, EventArgs e )
		{
			// Stops when the user declines the re-read or cancels the file dialog. If only the
			// language grid had been populated, populateFromTmx returns true without reading, and
			// the lists loaded earlier are reused.
			if ( !populateFromTmx( internalViewState.PopulatedFilterOptions ) )
			{
				return;
			}

			populateFilteringOptions();
			// When the language grid was populated before, it is redrawn from the same state
			// without the summary message.
			if ( internalViewState.PopulatedLanguageMappings )
			{
				populateLanguages( false );
			}

			OnChanged( sender, e );
		}

		// the part that does not initiate events, but contructs the comboboxes...
		private void populateFilteringOptions()
		{
			// Setting the flag makes later UpdateUIState calls rebuild these combos from the
			// stored lists.
			internalViewState.PopulatedFilterOptions = true;

			fillCheckedCombobox( cmbChangedBy, internalViewState.ChangedByList );
			fillCheckedCombobox( cmbClient, internalViewState.ClientList );
			fillCheckedCombobox( cmbProject, internalViewState.ProjectList );
			fillCheckedCombobox( cmbDomain, internalViewState.DomainList );
			fillCheckedCombobox( cmbSubject, internalViewState.SubjectList );

			// Filling may tick the filter boxes through ItemCheck, so they are cleared afterwards;
			// their handlers then store false in every filter flag, and a fresh population starts
			// with no filter active.
			cbChangedBy.Checked = false;
			cbClient.Checked = false;
			cbProject.Checked = false;
			cbDomain.Checked = false;
			cbSubject.Checked = false;
		}

		private void btnPopulateLanguages_Click( object sender, EventArgs e )
		{
			if ( !populateFromTmx( internalViewState.PopulatedLanguageMappings ) )
			{
				return;
			}
			// Read before populateLanguages sets the flag. True means the grid was filled before,
			// so this click re-read the file and the filter combos must be rebuilt from the new
			// lists. False means either a first read, or reuse of data already loaded for the
			// filters, which needs no rebuild.
			bool dataRead = internalViewState.PopulatedLanguageMappings;
			populateLanguages( true );
			if ( dataRead && internalViewState.PopulatedFilterOptions )
			{
				populateFilteringOptions();
			}

			OnChanged( sender, e );
		}

		// the part that does not initiate events, but contructs the datagridview...
		private void populateLanguages( bool showalert )
		{
			// Sets the flag, redraws the grid, then counts entries mapped to UnknownLanguageCode.
			// Example: with three TMX codes of which one is unrecognised, the count is 1 and is
			// passed to string.Format for the message.
			internalViewState.PopulatedLanguageMappings = true;

			fillLanguageMappingDataGrid();

			int popularity = 0;
			foreach ( KeyValuePair<string, string> pair in internalViewState.LanguageMapping )
			{
				if ( pair.Value == UnknownLanguageCode )
				{
					popularity++;
				}
			}

			// Only the button path asks for the message; refreshes made as a side effect of the
			// other populate button stay quiet.
			if ( showalert )
			{
				if ( popularity == 0 )
				{
					MessageBox.Show( this, RentaZoResourceManager.Instance.GetString( "TMXFilter.AllLanguagesRecognised" ), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information );
				}
				else
				{
					MessageBox.Show( this, string.Format( RentaZoResourceManager.Instance.GetString( "TMXFilter.UnknownLanguagesFound" ), popularity ), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information );
				}
			}
		}

		private bool getDataFromTMX()
		{
			string sampleFile;
			// An existing primary sample is used without asking. Otherwise the user picks a file,
			// and cancelling returns false without touching the state.
			if ( internalViewState.PrimarySample != null && File.Exists( internalViewState.PrimarySample ) )
			{
				sampleFile = internalViewState.PrimarySample;
			}
			else
			{
				OpenFileDialog f = new OpenFileDialog();
				f.Filter = "TMX files (*.tmx)|*.tmx|All files (*.*)|*.*";
				if ( f.ShowDialog() == DialogResult.OK )
				{
					sampleFile = f.FileName;
				}
				else
				{
					return false;
				}
			}

			// FillData writes the lists and the language mapping into internalViewState, which
			// both populate paths read afterwards.
			Preprocess.FillData( sampleFile, internalViewState );
			return true;
		}

		/// <summary>
		/// Fill the necessary fields (that are to be filled) by the TMX file.
		/// </summary>
		/// <param name="alreadyPopulated">Is something ahead filled</param>
		/// <returns>Returns that the user canceled or not the actions - if here this is <code>true</code>.</returns>
		private bool populateFromTmx( bool alreadyPopulated )
		{
			// Three cases: nothing populated yet reads the file without asking; this part already
			// populated asks first and reads only on Yes; only the other part populated returns
			// true at once and reuses the loaded data. The final && skips the file read when the
			// user answered No.
			bool fill = false;
			if ( !internalViewState.PopulatedFilterOptions && !internalViewState.PopulatedLanguageMappings )
			{
				// if no data have been filled in (by TMX) there is no need to ask permission
				fill = true;
			}
			else if ( alreadyPopulated )
			{
				if ( MessageBox.Show( this, RentaZoResourceManager.Instance.GetString( "TMXFilter.PopulateFromTMXConfirmation" ), AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes )
				{
					fill = true;
				}
			}
			else
			{
				return true;
			}

			return fill && getDataFromTMX();
		}

		private void fillCheckedCombobox( RentaZo.Utils.Gui.CommonControls.CheckedComboBox checkedComboBox, SortedDictionary<string, bool> dictionary )
		{
			// Clearing items and text first lets the control be refilled repeatedly without
			// keeping stale entries.
			checkedComboBox.Items.Clear();
			checkedComboBox.Text = "";

			try
			{
				// Checked states are buffered and applied in a second pass, after every key has
				// been added. Each SetItemChecked index then matches the key at the same sorted
				// position, and the ItemCheck handlers, which write into the view state's lists,
				// run while no dictionary enumeration is open.
				List<bool> checkeds = new List<bool>();
				foreach ( KeyValuePair<string, bool> pair in dictionary )
				{
					checkedComboBox.Items.Add( pair.Key );
					checkeds.Add( pair.Value );
				}

				int chindex = 0;
				foreach ( bool check in checkeds )
				{
					checkedComboBox.SetItemChecked( chindex, check );
					chindex++;
				}
			}
			catch ( InvalidOperationException )
			{
				// the control cannot be called, because the current thread != creator threads - because it is not ready
				// yet
			}
		}

		/// <summary>
		/// e.NewValue is the state the item is about to take. A checked item ticks the client
		/// filter. An unchecked one clears the filter once no entry remains true; for example, with
		/// A and B checked, unchecking A leaves the filter on, and unchecking B as well turns it
		/// off.
		/// </summary>
		private void cmbClient_ItemCheck( object sender, ItemCheckEventArgs e )
		{
			int i = e.Index;
			string name = cmbClient.Items[i].ToString();

			if ( e.NewValue == CheckState.Checked )
			{
				internalViewState.ClientList[name] = true;
				cbClient.Checked = true; // gets called only if cbClient is changed as well
			}
			else
			{
				internalViewState.ClientList[name] = false;
				bool atLeastOne = false; // if any filter set, that's a new filter
				foreach ( KeyValuePair<string, bool> pair in internalViewState.ClientList )
				{
					if ( pair.Value )
					{
						atLeastOne = true;
						break;
					}
				}

				if ( !atLeastOne )
				{
					cbClient.Checked = false;
				}
			}

			// The flag keeps refills made during UpdateUIState from being reported here, although
			// the filter box handlers above still compare and store on their own.
			if ( !onChangeCannotFire )
			{
				OnChanged( sender, e );
			}
		}

		private void cmbProject_ItemCheck( object sender, ItemCheckEventArgs e )
		{
			// Same rules as the client handler, applied to ProjectList and cbProject.
			int i = e.Index;
			string name = cmbProject.Items[i].ToString();

			if ( e.NewValue == CheckState.Checked )
			{
				internalViewState.ProjectList[name] = true;
				cbProject.Checked = true;
			}
			else
			{
				internalViewState.ProjectList[name] = false;
				bool atLeastOne = false;
				foreach ( KeyValuePair<string, bool> pair in internalViewState.ProjectList )
				{
					if ( pair.Value )
					{
						atLeastOne = true;
						break;
					}
				}

				if ( !atLeastOne )
				{
					cbProject.Checked = false;
				}
			}

			if ( !onChangeCannotFire )
			{
				OnChanged( sender, e );
			}
		}

		private void cmbDomain_ItemCheck( object sender, ItemCheckEventArgs e )
		{
			// Same rules as the client handler, applied to DomainList and cbDomain.
			int i = e.Index;
			string name = cmbDomain.Items[i].ToString();

			if ( e.NewValue == CheckState.Checked )
			{
				internalViewState.DomainList[name] = true;
				cbDomain.Checked = true;
			}
			else
			{
				internalViewState.DomainList[name] = false;
				bool atLeastOne = false;
				foreach ( KeyValuePair<string, bool> pair in internalViewState.DomainList )
				{
					if ( pair.Value )
					{
						atLeastOne = true;
						break;
					}
				}

				if ( !atLeastOne )
				{
					cbDomain.Checked = false;
				}
			}

			if ( !onChangeCannotFire )
			{
				OnChanged( sender, e );
			}
		}

		private void cmbSubject_ItemCheck( object sender, ItemCheckEventArgs e )
		{
			// Same rules as the client handler, applied to SubjectList and cbSubject.
			int i = e.Index;
			string name = cmbSubject.Items[i].ToString();

			if ( e.NewValue == CheckState.Checked )
			{
				internalViewState.SubjectList[name] = true;
				cbSubject.Checked = true; // gets called only if cbSubject is changed as well
			}
			else
			{
				internalViewState.SubjectList[name] = false;
				bool atLeastOne = false; // if any filter set, that's a new filter
				foreach ( KeyValuePair<string, bool> pair in internalViewState.SubjectList )
				{
					if ( pair.Value )
					{
						atLeastOne = true;
						break;
					}
				}

				if ( !atLeastOne )
				{
					cbSubject.Checked = false;
				}
			}

			if ( !onChangeCannotFire )
			{
				OnChanged( sender, e );
			}
		}

		private void cmbChangedBy_ItemCheck( object sender, ItemCheckEventArgs e )
		{
			// Same rules as the client handler, applied to ChangedByList and cbChangedBy.
			int i = e.Index;
			string name = cmbChangedBy.Items[i].ToString();

			if ( e.NewValue == CheckState.Checked )
			{
				internalViewState.ChangedByList[name] = true;
				cbChangedBy.Checked = true;
			}
			else
			{
				internalViewState.ChangedByList[name] = false;
				bool atLeastOne = false;
				foreach ( KeyValuePair<string, bool> pair in internalViewState.ChangedByList )
				{
					if ( pair.Value )
					{
						atLeastOne = true;
						break;
					}
				}

				if ( !atLeastOne )
				{
					cbChangedBy.Checked = false;
				}
			}

			if ( !onChangeCannotFire )
			{
				OnChanged( sender, e );
			}
		}

		private void dgvLanguageMapping_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
			// Row index -1 is the header row, which carries no mapping.
			if ( e.RowIndex == -1 )
			{
				return;
			}

			// Column 2 is the bound language combo, so its Value is a LangCode. It is stored under
			// the TMX code taken from column 1 of the same row.
			if ( e.ColumnIndex == 2 )
            {
                internalViewState.LanguageMapping[dgvLanguageMapping.Rows[e.RowIndex].Cells[1].Value as string] = (string)dgvLanguageMapping.Rows[e.RowIndex].Cells[2].Value;
            }
		
			// whatever changed I fire the OnChanged event
			OnChanged( sender, e );
        }

		#endregion
	}
}
