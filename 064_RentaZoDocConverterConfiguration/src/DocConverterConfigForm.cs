/*
 * Shows a modal dialog where the user picks a document converter (filter) and one of its stored
 * configurations, edits it in a converter-specific control, and saves it over an existing resource
 * or as a new one. Init builds the filter list from the repository. PopulateFilterList fills the
 * filter combo, populateConfigList fills the configuration combo, SetConfig turns the chosen entry
 * into actualConfig plus a working clone, and ShowControl hosts the matching editor in the panel.
 * The selected filter, the two config containers, the live control and the Lock flag are shared by
 * every handler. The cascade control can push a configuration back through ChangeConfig, and
 * callers read the result through Config, which rebuilds it from the control's state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Framework;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterConfiguration.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.ResFx;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.DocConverterConfiguration
{
	public partial class DocConverterConfigForm : Form, IFilterConfigForm, IResourceEditForm
	{
		#region Data

		/// <summary>
		/// The chained and composite converters get no "new configuration" placeholder at index 0
		/// of the configuration combo, and their default entries are hidden. The regex converter is
		/// left out of the filter combo unless it is the one in use.
		/// </summary>
		private const string ChainedConverterName = "RentaZo.DocConverters.ChainedConverter.ChainedConverter";
		private const string CompositeConverterName = "RentaZo.DocConverters.CompositeConverter.CompositeConverter";
		private const string RegexConverterName = "RentaZo.DocConverters.RegexTagger.RegexConverter";

		/// <summary>
		/// Builds the converter-specific editor for a configuration, and CreateControl is its only
		/// user. It is Lazy, so the factory is only obtained when the first editor is created.
		/// </summary>
		private readonly Lazy<IDocumentConverterControlFactory> controlFactory;
		/// <summary>
		/// The editor currently hosted in the panel. Its ConfigurableObjectState holds the live
		/// edits, and its Dirty flag drives IsDirty.
		/// </summary>
		private IConfigurabelFilterObjectControl actualControl;

		/// <summary>
		/// Raised around programmatic changes to either combo so their SelectedIndexChanged
		/// handlers return at once instead of reloading the configuration. It is a plain flag, not
		/// a count, so an inner section that clears it unlocks the outer one as well.
		/// </summary>
		private bool Lock;

		/// <summary>
		/// When non-null, Init passes these records to ExamineInput to preselect a filter and a
		/// configuration.
		/// </summary>
		private IList<ImportOptionsDisplayRecordBase> displayRecords = null;

		private ImportConfigRepository configRepository = null;
		private List<FilterContainer> filterList;
		/// <summary>
		/// Passed to the repository. When it has entries, Init keeps a preselected filter only if
		/// the repository offers a converter with that name.
		/// </summary>
		private IList<string> restrictionList;
		private string selectedFilter = null;

		/// <summary>
		/// actualConfig is the container chosen in the combo, or a fresh custom copy of a default.
		/// </summary>
		private ImportConfigContainer actualConfig;
		/// <summary>
		/// editedConfig starts as a clone of actualConfig, feeds the editor, and is replaced by a
		/// filled-in copy each time Config is read while the form is dirty.
		/// </summary>
		private ImportConfigContainer editedConfig;
		/// <summary>
		/// Set by the first Config read after the form has closed, so later reads return the same
		/// object.
		/// </summary>
		private ImportConfigContainer finalConfig;

		private FilterConfigResourceInfo dummyResourceInfo;

		private string primarySampleFile = null;
		private string[] secondarySampleFiles = null;

		/// <summary>
		/// Callback run from btnOK_Click with this form, only when there are unsaved edits.
		/// </summary>
		private ResourceEditSaveDelegate handleEdit = null;

		public bool IsFormClosed { get; set; }

		/// <summary>
		/// Width of the configuration combo captured in Init. LockFilterAndConfig restores this
		/// width when the save buttons reappear.
		/// </summary>
		private int configBoxWidth;

		#endregion Data

		#region Initialization

		/// <summary>
		/// Init wires its event handlers only after the filter and configuration lists are filled,
		/// so the first selections do not run the change handlers. The repository is created here
		/// if none exists yet.
		/// </summary>
		private void Init()
		{
			IsFormClosed = false;

			configBoxWidth = filterConfigResourcesCombo.Width;

			cascadeFilterControl.FilterConfigForm = this;

			if (configRepository == null)
			{
				configRepository = new ImportConfigRepository(GlobalServiceManager.Instance.BaseServices.Application.SelectedServerOnMainWindow, restrictionList == null ? null : restrictionList);
			}
			configRepository.ConfigListChangedForFilter += configRepository_ConfigListChangedForFilter;

			if (restrictionList != null && restrictionList.Count > 0)
			{
				selectedFilter = selectedFilter != null && ConfigRepository.DocConverters.Any(a => {return a.Value.FilterName == selectedFilter; }) ? selectedFilter : null;
			}

			if (displayRecords != null)
			{
				ExamineInput(displayRecords);
			}

			filterList = new List<FilterContainer>();
			try
			{
				// The repository is locked while its converter dictionary is enumerated and
				// released in finally, even if enumeration throws.
				ConfigRepository.Lock();
				foreach (KeyValuePair<string, IDocumentConverter> pair in ConfigRepository.DocConverters)
				{
					// Multilingual converters are listed only when allowMultilingualFilters is
					// set.
					if (allowMultilingualFilters || !pair.Value.IsMultilingual)
					{
						filterList.Add(new FilterContainer(pair.Key, pair.Value));
					}
				}
			}
			finally
			{
				ConfigRepository.UnLock();
			}

			PopulateFilterList();

			// initial = true registers an unlisted custom config and replaces a default with an
			// editable custom copy.
			SetConfig(actualConfig, true);

			filterBox.SelectedIndexChanged += filterBox_SelectedIndexChanged;
			filterConfigResourcesCombo.SelectedIndexChanged += filterConfigResourcesCombo_SelectedIndexChanged;

			FormClosing += DocConverterConfigForm_FormClosing;
			btnSave.Click += btnSave_Click;
			btnSaveConfigAsNew.Click += btnNew_Click;
			btnOK.Click += btnOK_Click;
			btnHelp.Click += btnHelp_Click;

			cascadeFilterControl.ChangeConfig += cascadeFilterControl_ChangeConfig;
		}

		/// <summary>
		/// Derives the preselection from the selected records. An empty selection, or any record
		/// without a filter configuration, clears both the filter and the config. Bilingual records
		/// make the method throw. If the first record has no container, the current state is left
		/// unchanged. A shared converter name selects that filter, and a shared container ID also
		/// selects that config. Example: three DOCX records where two use different configs select
		/// the DOCX filter but leave actualConfig unchanged.
		/// </summary>
		private void ExamineInput(IList<ImportOptionsDisplayRecordBase> displayrecords)
		{
			if (displayrecords.Count == 0)
			{
				selectedFilter = null;
				actualConfig = null;
				return;
			}

			if (displayrecords.Any(r => r.ImportTaskConfigProvider.BilingualFormat != default(ImportOptions.BilingualFormats)))
			{
				throw new ArgumentException("Inconsistent selection: Bilingual files in selection");
			}

			if (displayrecords.Any(r => r.ImportTaskConfigProvider.FilterConfiguration == null))
			{
				selectedFilter = null;
				actualConfig = null;
				return;
			}
			ImportConfigContainer conf = displayrecords[0].CurrentContainer;

			if (conf == null)
			{
				return;
			}

			if (displayrecords.All(r => r.ImportTaskConfigProvider.FilterConfiguration.ConverterName == conf.Config.ConverterName))
			{
				selectedFilter = conf.Config.ConverterName;
				if (displayrecords.All(r => r.CurrentContainer.ID == conf.ID))
				{
					actualConfig = conf;
				}
			}
		}

		/// <summary>
		/// The panel's controls are taken out before base.OnLoad and added back after the panel is
		/// resized, each one sized to the panel and anchored on all sides. The panel sits 4 px
		/// below the cascade control, ends 12 px above OK, and keeps an 8 px margin on each side.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			List<Control> outControls = new List<Control>();
			foreach (Control c in panel.Controls)
			{
				outControls.Add(c);
			}
			panel.Controls.Clear();

			base.OnLoad(e);
			panel.Location = new Point(8, cascadeFilterControl.Bottom + 4);
			panel.Size = new Size(ClientSize.Width - 16, btnOK.Top - panel.Top - 12);

			foreach(Control c in outControls)
			{
				c.Size = panel.Size;
				c.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				panel.Controls.Add(c);
			}

			// The save buttons become squares as tall as the combo. With the designer sizes (combo
			// height 21, filterBox at 156 with width 356): the combo width is 356 - 42 - 8 = 306,
			// ending at 462. The new-config button starts at 512 - 21 = 491. The save button
			// starts at (462 + 491) / 2 - 10 = 466, which leaves 4 px on each side.
			btnSave.Size = new Size(filterConfigResourcesCombo.Height, filterConfigResourcesCombo.Height);
			btnSaveConfigAsNew.Size = new Size(filterConfigResourcesCombo.Height, filterConfigResourcesCombo.Height);

			filterConfigResourcesCombo.Width = filterBox.Width - btnSave.Width * 2  - 8;
			btnSaveConfigAsNew.Left = filterBox.Right - btnSaveConfigAsNew.Width;
			btnSaveConfigAsNew.Top = filterConfigResourcesCombo.Top;
			btnSave.Left = (filterConfigResourcesCombo.Right + btnSaveConfigAsNew.Left) / 2 - btnSave.Width / 2;
			btnSave.Top = btnSaveConfigAsNew.Top;
		}

		private void InitializeAndLocalizeComponent()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// In the designer, the localized tooltip strings are not loaded.
			if (Bridarix.Utils.DesignHelper.IsDesigning())
			{
				return;
			}

			toolTip1.SetToolTip(btnSave, Common.RentaZoResourceManager.Instance.GetString("DocConverterConfigForm.Save.Tooltip"));
			toolTip1.SetToolTip(btnSaveConfigAsNew, Common.RentaZoResourceManager.Instance.GetString("DocConverterConfigForm.SaveAsNew.Tooltip"));
		}

		/// <summary>
		/// configModificationAllowedIfNeeded is passed on to AddSampleFiles. SetConfig passes true
		/// when it has just made a custom copy of a default.
		/// </summary>
		private void ShowControl(bool configModificationAllowedIfNeeded)
		{
			CreateControl(editedConfig);
			SetConfigControl(actualControl, configModificationAllowedIfNeeded);
		}

		/// <summary>
		/// editedConfig must be non-null whenever a control is given, because its Config becomes
		/// the control's state. Passing null empties the panel and clears actualControl.
		/// </summary>
		private void SetConfigControl(IConfigurabelFilterObjectControl control, bool configModificationAllowedIfNeeded)
		{
			panel.Controls.Clear();

			if (control != null)
			{
				(control as Control).Width = panel.Width;
				(control as Control).Height = panel.Height;
				(control as Control).Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				panel.Controls.Add(control as Control);
				actualControl = control;
				actualControl.ConfigurableObjectState = editedConfig.Config;
				actualControl.AddSampleFiles(primarySampleFile, secondarySampleFiles, configModificationAllowedIfNeeded);
				(control as Control).Focus();
			}
			else
			{
				actualControl = null;
			}
		}

		/// <summary>
		/// The old editor's ConfigChanged handler is removed first, so a replaced control no longer
		/// updates the buttons. A null config leaves no editor. The button states are recomputed
		/// either way.
		/// </summary>
		private void CreateControl(ImportConfigContainer config)
		{
			if (actualControl != null)
			{
				actualControl.ConfigChanged -= actualControl_ConfigChanged;
			}

			if (config != null)
			{
				actualControl = controlFactory.Value.GetControlForConfiguration(config.Config);
				actualControl.ConfigChanged += actualControl_ConfigChanged;
			}
			else
			{
				actualControl = null;
			}
			SetButtonsStates();
		}
		#endregion Initialization

		#region EventHandling

		private void filterConfigResourcesCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (Lock)
			{
				return;
			}

			if (filterConfigResourcesCombo.SelectedItem != null)
			{
				// For ordinary filters, index 0 is the placeholder string inserted by
				// populateConfigList, so it maps to SetConfig(null), which builds a fresh custom
				// copy of the default. Chained and composite filters have no placeholder, so their
				// index 0 is a real container.
				if (filterConfigResourcesCombo.SelectedIndex == 0 &&
					selectedFilter != ChainedConverterName && selectedFilter != CompositeConverterName)
				{
					SetConfig(null, false);
					return;
				}
				SetConfig((ImportConfigContainer)filterConfigResourcesCombo.SelectedItem, false);
			}

		}

		private void filterBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (Lock)
			{
				return;
			}

			if (filterBox.SelectedItem != null)
			{
				SetFilter((filterBox.SelectedItem as FilterContainer).FilterName);
			}
		}

		/// <summary>
		/// Asks before losing edits only when the form is dirty, is not closing through OK, and is
		/// editable. Anything but OK in the message box cancels the close.
		/// </summary>
		private void DocConverterConfigForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (IsDirty && this.DialogResult != DialogResult.OK && !readOnly)
			{
				string message = Common.RentaZoResourceManager.Instance.GetString("DocConverterConfigForm.ChangesLost.Message");
				string caption = Common.RentaZoResourceManager.Instance.GetString("DocConverterConfigForm.ChangesLost.Caption");
				if (MessageBox.Show(this, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
					e.Cancel = true;
			}
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			SaveConfig();
		}

		private void btnNew_Click(object sender, EventArgs e)
		{
			SaveNewConfig();
		}

		protected virtual void btnHelp_Click(object sender, EventArgs e)
		{
			// The per-format page is chosen only while the filter is locked; otherwise the general
			// configuration-editing page opens. Unknown filter names fall back to the import
			// settings page.
			if (!LockFilter)
			{
				HelpHelper.ShowHelp("Edit-filter-configurations.html");
				return;
			}

			switch ((filterBox.SelectedItem as FilterContainer).FilterName)
			{
				case "RentaZo.DocConverters.WorldServer.WorldServerConverter": HelpHelper.ShowHelp("WorldServer-XLF_XLZ-files.html"); break;
				case "RentaZo.DocConverters.Yaml.YamlConverter": HelpHelper.ShowHelp("YAML-YAML-Aint-Markup-Language.html"); break;
				case "RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter": HelpHelper.ShowHelp("Bilingual-DOC-RTF-documents.html"); break;
				case "RentaZo.DocConverters.RegexTagger.RegexConverter": HelpHelper.ShowHelp("Tag-current-document-Regex-tag.html"); break;
				case "RentaZo.DocConverters.RESXFlood.RESXConverter": HelpHelper.ShowHelp("dotNET-Resource-files-XML.html"); break;
				case "RentaZo.DocConverters.XLSX.XLSXConverter": HelpHelper.ShowHelp("Microsoft-Excel-2007-and-highe.html"); break;
				case "RentaZo.DocConverters.MSExcel.MSExcelConverter": HelpHelper.ShowHelp("Microsoft-Excel-documents-XLS.html"); break;
				case "RentaZo.DocConverters.PPTX.PPTXConverter": HelpHelper.ShowHelp("Microsoft-Powerpoint-2007-PPTX.html"); break;
				case "RentaZo.DocConverters.MSPowerPoint.MSPowerPointConverter": HelpHelper.ShowHelp("Microsoft-Powerpoint-PPT.html"); break;
				case "RentaZo.DocConverters.DOCX.DOCXConverter": HelpHelper.ShowHelp("Microsoft-Word-2007-and-higher.html"); break;
				case "RentaZo.DocConverters.MSWord.MSWordConverter": HelpHelper.ShowHelp("Microsoft-Word-DOC.html"); break;
				case "RentaZo.DocConverters.MuLiDelimited.MuLiDelimitedConverter": HelpHelper.ShowHelp("Multilingual-Excel-and-delimit.html"); break;
				case "RentaZo.DocConverters.MuLiXML.MuLiXMLConverter": HelpHelper.ShowHelp("Multilingual-XML-files.html"); break;
				case "RentaZo.DocConverters.XML.XMLConverter": HelpHelper.ShowHelp("XML-eXtensible-Markup-Language.html"); break;
				case "RentaZo.DocConverters.INX.InxConverter": HelpHelper.ShowHelp("Adobe-InDesign-Exchange-docume.html"); break;
				case "RentaZo.DocConverters.IDML.IdmlConverter": HelpHelper.ShowHelp("Adobe-InDesign-Markup-Language.html"); break;
				case "RentaZo.DocConverters.ODT.ODTConverter": HelpHelper.ShowHelp("OpenDocument-Format-ODT-docume.html"); break;
				case "RentaZo.DocConverters.PDFPlainText.PDFPlainTextConverter": HelpHelper.ShowHelp("PDF-Portable-Document-Format-files.html"); break;
				case "RentaZo.DocConverters.PSD.PSDConverter": HelpHelper.ShowHelp("Photoshop-files-PSD.html"); break;
				case "RentaZo.DocConverters.PlainText.PlainTextConverter": HelpHelper.ShowHelp("Plain-text-files-TXT.html"); break;
				case "RentaZo.DocConverters.POFilter.POFilter": HelpHelper.ShowHelp("PO-Gettext-files.html"); break;
				case "RentaZo.DocConverters.RegexText.RegexTextConverter": HelpHelper.ShowHelp("Regex-text-filter-Structured-text-files.html"); break;
				case "RentaZo.DocConverters.TTX.TTXConverter2": HelpHelper.ShowHelp("SDL-Trados-TagEditor-files.html"); break;
				case "RentaZo.DocConverters.SDLXLIFF.SDLXLIFFConverter": HelpHelper.ShowHelp("SDLXLIFF-files.html"); break;
				case "RentaZo.DocConverters.JavaProperties.JavaPropertiesConverter": HelpHelper.ShowHelp("Java-properties-files.html"); break;
				case "RentaZo.DocConverters.Json.JsonConverter": HelpHelper.ShowHelp("JavaScript-Object-Notation-JSON.html"); break;
				case "RentaZo.DocConverters.TMXFilter.TMXFilter": HelpHelper.ShowHelp("Translation-Memory-Exchange-TMX-files.html"); break;
				case "RentaZo.DocConverters.TXML.TXMLConverter": HelpHelper.ShowHelp("TXML-WordFast-XML-files.html"); break;
				case "RentaZo.DocConverters.XliffDoc.XliffDocConverter": HelpHelper.ShowHelp("XLIFF-doc-TIPP.html"); break;
				case "RentaZo.DocConverters.XLIFF.XLIFFConverter": HelpHelper.ShowHelp("XLIFF-files.html"); break;
				case "RentaZo.DocConverters.MIF.MifConverter": HelpHelper.ShowHelp("Adobe-FrameMaker-documents-MIF.html"); break;
				case "RentaZo.DocConverters.MIF2.MIF2Converter": HelpHelper.ShowHelp("Adobe-FrameMaker-documents-MI2.html"); break;
				case "RentaZo.DocConverters.HTML.HTMLConverter": HelpHelper.ShowHelp("HTML-documents.html"); break;
				case "RentaZo.DocConverters.WPMLXLIFF.WPMLXLIFFConverter": HelpHelper.ShowHelp("wpml-xliff-filter.html"); break;
				case "RentaZo.DocConverters.Visio.VisioConverter": HelpHelper.ShowHelp("microsoft-visio-2013-vsdx.html"); break;

				default: HelpHelper.ShowHelp("Document-import-settings.html"); break;
			}
		}

		/// <summary>
		/// KeyPreview is set on the form, so F1 reaches this method even while a child control has
		/// focus. The help handler ignores its arguments, so nulls are passed.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
			{
				btnHelp_Click(null, null);
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// btnOK carries DialogResult.OK. Resetting it to None when validation fails keeps the
			// dialog open.
			if (!(actualControl as ConverterConfiguratorControlBase).ValidateContent())
			{
				this.DialogResult = DialogResult.None;
				return;
			}

			if (handleEdit != null && IsDirty)
			{
				handleEdit(this);
			}

			// Reading Config also refreshes editedConfig from the editor when there are edits, so
			// the telemetry compares the selected config with the current edits.
			if (Config != null)
			{
				DocConverterTelemetryForFilterChange.HandleDocConverterTelemetryInformation(actualConfig.Config, editedConfig.Config);
			}
		}

		/// <summary>
		/// Handles a configuration pushed by the cascade control. A chained config that arrives
		/// while another filter is shown switches to the chained filter. In filter-edit-only mode
		/// it reuses editedConfig with the current resource info. Otherwise it becomes a new
		/// unsaved entry. A non-chained config switches to its own converter and is loaded
		/// directly. Only the two branches that stay on the chained filter mark cascadeConfigDirty.
		/// </summary>
		private void cascadeFilterControl_ChangeConfig(IConfigurableFilterObject obj)
		{
			if (obj is IChainedConfig && selectedFilter != ChainedConverterName)
			{
				ImportConfigContainer config = new ImportConfigContainer()
				{
					Config = (DocumentConverterConfigurationBase)obj,
					IsCustom = true,
					IsDefault = false,
					IsRemote = false,
					Name = Common.RentaZoResourceManager.Instance.GetString("ConverterConfigForm.NewConfiguration")
				};
				// The filter combo is changed under Lock so its handler does not run. SetFilter is
				// then called explicitly to reload the configuration list.
				Lock = true;
				filterBox.SelectedItem = filterList.First(r => r.FilterName == ChainedConverterName);
				Lock = false;
				SetFilter(ChainedConverterName);

				Lock = true;
				// The new container is inserted under Lock but selected outside it, so the
				// configuration combo's handler can load it through SetConfig.
				filterConfigResourcesCombo.Items.Insert(0, config);
				Lock = false;
				filterConfigResourcesCombo.SelectedItem = config;

				cascadeConfigDirty = false;
			}
			else if (obj is IChainedConfig && FilterEditModeOnly)
			{
				ImportConfigContainer config = editedConfig;
				config.SetResourceInfo((FilterConfigResourceInfo)actualConfig.ResourceInfo);
				config.Config = (DocumentConverterConfigurationBase)obj;
				populateConfigList(true);
				Lock = true;
				filterConfigResourcesCombo.Items.Insert(0, config);
				Lock = false;
				filterConfigResourcesCombo.SelectedItem = config;

				cascadeConfigDirty = true;
			}
			else if (obj is IChainedConfig)
			{
				ImportConfigContainer config = new ImportConfigContainer()
				{
					Config = (DocumentConverterConfigurationBase)obj,
					IsCustom = true,
					IsDefault = false,
					IsRemote = false,
					Name = Common.RentaZoResourceManager.Instance.GetString("ConverterConfigForm.NewConfiguration")
				};
				populateConfigList(true);

				Lock = true;
				filterConfigResourcesCombo.Items.Insert(0, config);
				Lock = false;
				filterConfigResourcesCombo.SelectedItem = config;

				cascadeConfigDirty = true;
			}
			else
			{
				ImportConfigContainer config = new ImportConfigContainer()
				{
					IsCustom = true,
					IsDefault = false,
					IsRemote = false,
					Name = "<Unsaved config>",
					Config = (DocumentConverterConfigurationBase)obj
				};
				Lock = true;
				// First throws if the pushed config's converter is not in filterList, for example
				// a multilingual converter that was filtered out.
				filterBox.SelectedItem = filterList.First(r => r.FilterName == config.Config.ConverterName);
				Lock = false;
				SetFilter(config.Config.ConverterName);
				SetConfig(config, false);

				cascadeConfigDirty = false;
			}
		}

		private void actualControl_ConfigChanged()
		{
			SetButtonsStates();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			IsFormClosed = true;
		}
		/// <summary>
		/// Repository notifications may arrive off the UI thread, so they are re-posted with
		/// BeginInvoke. Only a change to the displayed filter refreshes the list, and that
		/// list-only refresh keeps the current selection when its Guid is still present.
		/// </summary>
		private void configRepository_ConfigListChangedForFilter(string filter)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(() => { this.configRepository_ConfigListChangedForFilter(filter); }));
				return;
			}

			if (selectedFilter == filter)
			{
				Lock = true;
				populateConfigList(true);
				Lock = false;
			}
		}

		#endregion EventHandling

		#region Public properties

		public ImportOptionsDisplayRecordBase DisplayRecords { get; set; }

		/// <summary>
		/// Returns actualConfig itself while there are no edits. Otherwise each read while the form
		/// is open builds a new copy of editedConfig that combines the editor's state with
		/// actualConfig's timestamp and resource info, marked custom and not default. After the
		/// form has closed, the first such copy is kept in finalConfig and returned from then on.
		/// Returns null when there is neither an unchanged config nor an editor.
		/// </summary>
		public ImportConfigContainer Config
		{
			get
			{
				if (actualConfig != null && !IsDirty)
				{
					return actualConfig;
				}
				if (actualControl != null)
				{
					if (IsFormClosed && finalConfig != null)
					{
						return finalConfig;
					}
					editedConfig = editedConfig.CopyContainer();
					editedConfig.Config = (DocumentConverterConfigurationBase)actualControl.ConfigurableObjectState;
					editedConfig.Config.Timestamp = actualConfig.Config.Timestamp;
					editedConfig.SetResourceInfo((FilterConfigResourceInfo)actualConfig.ResourceInfo);
					(editedConfig.ResourceInfo as FilterConfigResourceInfo).AdditionalProperty = actualControl.ConfigurableObjectState.AdditionalResourceInfoProperty;
					(editedConfig.ResourceInfo as FilterConfigResourceInfo).AdditionalPropertyExtensions = actualControl.ConfigurableObjectState.AdditionalResourceInfoPropertyExtensions == null ? null : actualControl.ConfigurableObjectState.AdditionalResourceInfoPropertyExtensions.Select(x => x.ToList()).ToList();
					if (editedConfig.Config is IChainedConfig)
					{
						(editedConfig.ResourceInfo as FilterConfigResourceInfo).FirstFilterConfigurationConverterName = (editedConfig.Config as IChainedConfig).FirstFilterConfigurationConverterName;
					}
					editedConfig.IsDefault = false;
					editedConfig.IsCustom = true;
					if (IsFormClosed && finalConfig == null)
					{
						finalConfig = editedConfig;
					}
					return editedConfig;
				}
				return null;
			}
		}

		/// <summary>
		/// Requires an item to be selected in the filter combo.
		/// </summary>
		public string FilterName
		{
			get { return (filterBox.SelectedItem as FilterContainer).FilterName; }
		}

		/// <summary>
		/// True when the editor reports changes. A pending chained configuration from the cascade
		/// control also counts, but only while the chained filter is selected.
		/// </summary>
		public bool IsDirty
		{
			get 
			   {
				if (actualControl == null)
				{
					return false;
				}
				if (actualControl.Dirty || (cascadeConfigDirty && selectedFilter == ChainedConverterName))
				{
					return true;
				}
				return false;
			}
		}

		private string SelectedServer
		{
			get
			{
				return GlobalServiceManager.Instance.BaseServices.Application.SelectedServerOnMainWindow;
			}
		}

		#endregion Public properties

		/// <summary>
		/// First throws if the selected filter name is not in filterList.
		/// </summary>
		public IDocumentConverter ActualConverter
		{
			get
			{
				return filterList.Where(f => f.FilterName == FilterName).First().Converter;
			}
		}

		/// <summary>
		/// The lock is stored only as the filter combo's Enabled state.
		/// </summary>
		public bool LockFilter
		{
			get
			{
				return !filterBox.Enabled;
			}
			set
			{
				filterBox.Enabled = !value;
			}
		}

		private bool cascadeConfigDirty;
		/// <summary>
		/// When false, multilingual converters are left out of the filter list, and
		/// populateConfigList drops any chained config that contains a multilingual member.
		/// </summary>
		private bool allowMultilingualFilters;

		private bool readOnly;
		/// <summary>
		/// The getter is true only when both combos are disabled. The setter changes the cascade
		/// control, OK and readOnly only when an editor already exists. Locking hides both save
		/// buttons and widens the configuration combo to the filter combo's width.
		/// </summary>
		public bool LockFilterAndConfig
		{
			get
			{
				return !filterBox.Enabled && !filterConfigResourcesCombo.Enabled;
			}
			set
			{
				filterBox.Enabled = !value;
				filterConfigResourcesCombo.Enabled = !value;
				if (actualControl != null)
				{
					cascadeFilterControl.Enabled = !value;
					btnOK.Enabled = !value;
					readOnly = value;
				}
				if (value)
				{
					btnSave.Visible = false;
					btnSaveConfigAsNew.Visible = false;
					filterConfigResourcesCombo.Width = filterBox.Width;
				}
				else
				{
					btnSave.Visible = true;
					btnSaveConfigAsNew.Visible = true;
					filterConfigResourcesCombo.Width = configBoxWidth;
				}
			}
		}

		public bool FilterEditModeOnly
		{
			get
			{
				return LockFilterAndConfig;
			}
		}

		/// <summary>
		/// Pushes the sample to a live editor at once, together with the stored secondary files.
		/// SecondarySampleFiles only stores its value, so set it first if the live editor should
		/// receive both.
		/// </summary>
		public string PrimarySampleFile
		{
			set
			{
				primarySampleFile = value;
				if (actualControl != null)
				{
					actualControl.AddSampleFiles(primarySampleFile, secondarySampleFiles, true);
				}
			}
		}
		public string[] SecondarySampleFiles
		{
			set
			{
				secondarySampleFiles = value;
			}
		}

		/// <summary>
		/// The whole method runs under Lock. It keeps the previous filter if it is still listed,
		/// and otherwise selects the first entry and records its name. It ends by fully
		/// repopulating the configuration list.
		/// </summary>
		private void PopulateFilterList()
		{
			Lock = true;
			filterBox.Items.Clear();

			foreach (FilterContainer fc in filterList)
			{
				// The regex converter is listed only if the current config uses it or it is
				// already the selected filter.
				if (fc.FilterName == RegexConverterName && !(actualConfig != null && actualConfig.Config.ConverterName == RegexConverterName) && selectedFilter != RegexConverterName)
				{
					continue;
				}
				filterBox.Items.Add(fc);
			}
			if (selectedFilter == null && filterBox.Items.Count > 0)
			{
					filterBox.SelectedIndex = 0;
					selectedFilter = (filterBox.SelectedItem as FilterContainer).Converter.FilterName;
			}
			else
			{
				// A selection under the first name is mapped to the second name before the lookup,
				// so that entry is selected instead of the first filter.
				if (selectedFilter == "RentaZo.DocConverters.WorldServerPB.WorldServerPBConverter")
				{
					selectedFilter = "RentaZo.DocConverters.WorldServer.WorldServerConverter";
				}

				// The lookup goes through filterList rather than the combo items. That works
				// because a selected regex filter is never skipped by the loop above.
				var selectedFilters = filterList.Where(f => f.FilterName == selectedFilter);
				if (selectedFilters.Count() > 0)
				{
					filterBox.SelectedItem = selectedFilters.First();
				}
				else if (filterBox.Items.Count > 0)
				{
					filterBox.SelectedIndex = 0;
					selectedFilter = (filterBox.SelectedItem as FilterContainer).Converter.FilterName;
				}
			}
			populateConfigList();
			Lock = false;
		}

		/// <summary>
		/// After populateConfigList, the configuration combo is already at index 0 under Lock.
		/// SetConfig(null) then builds a new custom config from the default for ordinary filters,
		/// or takes the first listed entry for chained and composite filters.
		/// </summary>
		private void SetFilter(string name)
		{
			selectedFilter = name;
			populateConfigList();

			if (name != ChainedConverterName && name != CompositeConverterName)
			{
				filterConfigResourcesCombo.SelectedIndex = 0;	//Auto select new config
			}
			else
			{
				cascadeFilterControl.ConfigChanged(null);
			}

			SetConfig(null, false);
		}

		/// <summary>
		/// Rebuilds the configuration combo from the repository for the selected filter. A full
		/// refresh selects index 0, which is the placeholder for ordinary filters. A list-only
		/// refresh reselects the previous container when one with the same non-empty Guid is found.
		/// The placeholder is a string, so it is never restored this way.
		/// </summary>
		private void populateConfigList(bool updateListOnly = false)
		{
			Lock = true;
			ImportConfigContainer prevConfig = filterConfigResourcesCombo.SelectedItem as ImportConfigContainer;
			filterConfigResourcesCombo.Items.Clear();
			try
			{
				ConfigRepository.Lock();
				if (ConfigRepository.ConfigList.ContainsKey(selectedFilter))
				{
					foreach (ImportConfigContainer config in ConfigRepository.ConfigList[selectedFilter])
					{

						if ((selectedFilter == ChainedConverterName || selectedFilter == CompositeConverterName) && config.IsDefault)
						{
							continue;
						}
						if (selectedFilter == ChainedConverterName)
						{
							// A chained config is hidden when any of its member configurations is
							// multilingual and multilingual filters are not allowed.
							if (!allowMultilingualFilters && config.Config is IChainedConfig)
							{
								bool isMultilingual = false;
								IChainedConfig cc = config.Config as IChainedConfig;
								foreach (DocumentConverterConfigurationBase conf in cc.GetFilterConfigurations())
								{
									if (conf.IsMultilingual)
									{
										isMultilingual = true;
										break;
									}
								}
								if (isMultilingual)
								{
									continue;
								}
							}
						}
						filterConfigResourcesCombo.Items.Add(config);

						// The repository may return new instances, so the previous selection is
						// matched by resource Guid and prevConfig is switched to the instance now
						// in the list.
						if (prevConfig != null && config.ResourceInfo != null && config.ResourceInfo.Guid != Guid.Empty && config.ResourceInfo.Guid == prevConfig.ResourceInfo.Guid)
						{
							prevConfig = config;
						}
					}
				}
			}
			finally
			{
				ConfigRepository.UnLock();
			}

			if (!updateListOnly)
			{
				if (selectedFilter != ChainedConverterName && selectedFilter != CompositeConverterName)
				{
					filterConfigResourcesCombo.Items.Insert(0, Common.RentaZoResourceManager.Instance.GetString("ConverterConfigForm.NewConfiguration"));
				}
				if (filterConfigResourcesCombo.Items.Count > 0)
				{
					filterConfigResourcesCombo.SelectedIndex = 0;
				}

			}
			else if (prevConfig != null && filterConfigResourcesCombo.Items.Contains(prevConfig))
			{
				filterConfigResourcesCombo.SelectedItem = prevConfig;
			}
			else
			{
				if (selectedFilter != ChainedConverterName && selectedFilter != CompositeConverterName)
				{
					filterConfigResourcesCombo.Items.Insert(0, Common.RentaZoResourceManager.Instance.GetString("ConverterConfigForm.NewConfiguration"));
				}
				if (filterConfigResourcesCombo.Items.Count > 0)
				{
					filterConfigResourcesCombo.SelectedIndex = 0;
				}
			}
			Lock = false;
		}

		/// <summary>
		/// Makes config the actual config and clones it into editedConfig. With initial set, an
		/// unlisted custom config is registered and added to the combo. A default is swapped for an
		/// editable custom copy with the placeholder selected. With config null, ordinary filters
		/// get a fresh custom copy of the default, and chained or composite filters take the first
		/// listed entry. It throws unless exactly one default exists where one is needed.
		/// </summary>
		private void SetConfig(ImportConfigContainer config, bool initial = false)
		{
			bool force = false;
			try
			{
				ConfigRepository.Lock();

				if (config != null)
				{
					actualConfig = config;
					editedConfig = actualConfig.CloneContainer();

					if (initial)
					{
						// This check uses FilterName, which is the filter combo's selection, while
						// the null branches below use selectedFilter. Both must name the same
						// filter here.
						if (!ConfigRepository.ConfigList.ContainsKey(FilterName) || !ConfigRepository.ConfigList[FilterName].Contains(actualConfig))
						{
							if (actualConfig.IsCustom && !actualConfig.IsDefault)
							{
								ConfigRepository.RegisterConfig(FilterName, actualConfig);
							}
						}
						if (!filterConfigResourcesCombo.Items.Contains(actualConfig) && actualConfig.IsCustom && !actualConfig.IsDefault)
						{
							// Config isn't listed but it is a valid config:
							filterConfigResourcesCombo.Items.Add(actualConfig);
						}

						if (actualConfig.IsDefault)
						{
							var configs = ConfigRepository.ConfigList[FilterName].Where(r => r.IsDefault);
							if (configs.Count() != 1)
							{
								throw new Exception("Default config not found!");
							}
							actualConfig = configs.First().CopyContainer();
							actualConfig.IsCustom = true;
							actualConfig.IsDefault = false;
							actualConfig.Name = "New custom config";
							editedConfig = actualConfig.CloneContainer();
							filterConfigResourcesCombo.SelectedIndex = 0;
							force = true;
						}
						else
						{
							filterConfigResourcesCombo.SelectedItem = actualConfig;
						}
					}
				}
				else if (selectedFilter != ChainedConverterName && selectedFilter != CompositeConverterName)
				{
					var configs = ConfigRepository.ConfigList[selectedFilter].Where(r => r.IsDefault);
					if (configs.Count() != 1)
					{
						throw new Exception("Default config not found!");
					}
					actualConfig = configs.First().CopyContainer();
					actualConfig.IsCustom = true;
					actualConfig.IsDefault = false;
					actualConfig.Name = "New custom config";
					force = true;
					editedConfig = actualConfig.CloneContainer();
				}
				else
				{
					actualConfig = null;
					editedConfig = null;
					if (filterConfigResourcesCombo.Items.Count > 0)
					{
						filterConfigResourcesCombo.SelectedIndex = 0;
						actualConfig = filterConfigResourcesCombo.SelectedItem as ImportConfigContainer;
						editedConfig = actualConfig.CloneContainer();
					}
				}
			}
			finally
			{
				ConfigRepository.UnLock();
			}
			// force is true only when a custom copy of a default was just made, and it allows the
			// editor to change the configuration for the sample files.
			ShowControl(force);
			if (actualControl != null)
			{
				// A default container picked from the list is shown with its editor disabled.
				if(actualConfig.IsDefault)
				{
					(actualControl as Control).Enabled = false;
				}
			}
			cascadeFilterControl.ConfigChanged(editedConfig != null ? editedConfig.Config : null);
		}

		/// <summary>
		/// OK needs a configuration and an editable form. The save buttons also need an editor, a
		/// converter that allows new configuration resources, and unlocked combos. Within that: an
		/// unsaved custom config can only be saved as new, a default can be saved neither way, a
		/// reimport container only as new, and a stored config with edits both ways. A stored
		/// config without edits can only be saved as new.
		/// </summary>
		private void SetButtonsStates()
		{
			btnOK.Enabled = actualConfig != null && !readOnly;
			if (actualControl != null && actualConfig != null && ActualConverter.AvailableForNewFilterConfigResourceCreation && !LockFilterAndConfig && !readOnly)
			{
				if (actualConfig.IsCustom)
				{
					btnSave.Enabled = false;
					btnSaveConfigAsNew.Enabled = true;
					return;
				}
				if (actualConfig.IsDefault)
				{
					btnSave.Enabled = false;
					btnSaveConfigAsNew.Enabled = false;
					return;
				}
				if (actualConfig.IsReimportContainer)
				{
					btnSave.Enabled = false;
					btnSaveConfigAsNew.Enabled = true;
					return;
				}
				if (IsDirty)
				{
					btnSave.Enabled = true;
					btnSaveConfigAsNew.Enabled = true;
					return;

				}
				btnSave.Enabled = false;
				btnSaveConfigAsNew.Enabled = true;
				return;
			}
			btnSave.Enabled = false;
			btnSaveConfigAsNew.Enabled = false;
		}

		private void SaveConfig()
		{
			if (actualConfig == null)
			{
				return;
			}

			// Overwriting applies only to a stored config (neither custom nor default) that has
			// edits, and only after the user answers Yes.
			if (actualConfig.IsCustom || actualConfig.IsDefault || !IsDirty)
			{
				return;
			}

			string message = Common.RentaZoResourceManager.Instance.GetString("ConverterConfigForm.SaveExisting.Message");
			string caption = Common.RentaZoResourceManager.Instance.GetString("ConverterConfigForm.SaveExisting.Caption");

			if (MessageBox.Show(this, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}
			// Config supplies a fresh copy holding the editor's state. The repository's
			// ReplaceConfig result is then reloaded as the initial config so the combo selects it.
			ImportConfigContainer cont = Config;
			cont.Update();
			(actualControl as ConverterConfiguratorControlBase).OnConfigurationSaved();
			cont.IsCustom = false;
			cont.IsDefault = false;
			cont = ConfigRepository.ReplaceConfig(cont);
			populateConfigList(false);
			SetConfig(cont, true);
		}

		/// <summary>
		/// Copies the current configuration, lets the user name it and choose where to save it,
		/// then saves it, registers it and reloads it as the initial config. The form being
		/// cancelled, a name conflict or a missing filter on the target aborts the save with
		/// nothing registered.
		/// </summary>
		private void SaveNewConfig()
		{
			FilterConfigResourcePropertyForm form = null;
			String title = "";
			if (actualConfig == null)
			{
				return;
			}
			ImportConfigContainer conf = Config.CopyContainer();
			title = conf.ResourceInfo.Name;
			(conf.ResourceInfo as FilterConfigResourceInfo).FilterName = selectedFilter;

			form = new FilterConfigResourcePropertyForm(conf.ResourceInfo as FilterConfigResourceInfo, null, ShowModeEnum.New, SelectedServer, true);
			if (form.ShowDialog())
			{
				title = form.ResourceInfo.Name;
				try
				{
					configRepository.Lock();
					// A name conflicts only with a config of this filter stored in the same place.
					// Example: if a local config named "A" exists, saving "A" to the local
					// computer is refused, but saving "A" to a remote server is accepted.
					if (title != null && title.Length > 0 && configRepository.ConfigList[selectedFilter].Any(r => r.ResourceInfo.Name == title && r.IsRemote == !Defines.IsMyComputerUrl(form.ServerUrl)))
					{
						string message = Common.RentaZoResourceManager.Instance.GetString("ConverterConfigForm.SaveNewNameConflict.Message");
						string caption = Common.RentaZoResourceManager.Instance.GetString("ConverterConfigForm.SaveNewNameConflict.Caption");

						MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}
				}
				finally
				{
					configRepository.UnLock();
				}
				conf.SetResourceInfo((FilterConfigResourceInfo)form.ResourceInfo);
				try
				{
					conf.Save(form.ServerUrl);
				}
				catch (ResourceHandlerBase.FilterWasNotFoundException)
				{
					MessageBox.Show(this, Common.RentaZoResourceManager.Instance.GetString("ResourcePropertyFormBase.FilterError.FilterWasNotFoundForConfig"), Common.RentaZoResourceManager.Instance.GetString("ResourcePropertyFormBase.FilterError.FilterWasNotFoundForConfig.MsgBoxCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				(actualControl as ConverterConfiguratorControlBase).OnConfigurationSaved();
				conf.IsCustom = false;
				conf.IsDefault = false;
				conf.Name = conf.ResourceInfo.Name;
				ConfigRepository.RegisterConfig(selectedFilter, conf);
				populateConfigList(false);
				SetConfig(conf, true);
			}
		}

		DialogResult IResourceEditForm.ShowDialog()
		{
			return this.ShowDialog();
		}

		/// <summary>
		/// Returns a clone of the current configuration, including any edits, so callers cannot
		/// change the form's copy.
		/// </summary>
		public IConfigurableFilterObject Configuration
		{
			get { return Config.Config.Clone(); }
		}

		public ImportConfigRepository ConfigRepository
		{
			get { return configRepository; }
		}

		public ConfigInfoCollection ConfigInfoCollection
		{
			get { return null; }
		}

		/// <summary>
		/// False only in filter-edit-only mode while a non-chained filter is shown.
		/// </summary>
		public bool ChainingEnabled
		{
			get
			{
				if (FilterEditModeOnly && selectedFilter != ChainedConverterName)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// In filter-edit-only mode on the chained filter, members can be removed only while the
		/// chain has more than two. Example: a count of 2 gives false and a count of 3 gives true.
		/// </summary>
		public bool ChainedConfigRemovalEnabled
		{
			get
			{
				if(!ChainingEnabled)
				{
					return false;
				}
				if(FilterEditModeOnly && selectedFilter == ChainedConverterName)
				{
					if((Config.Config as IChainedConfig).ChaninedConfigCount <= 2)
					{
						return false;
					}
					return true;
				}
				return true;
			}
		}

		/// <summary>
		/// Goes through Config, so it reflects the edits when the form is dirty.
		/// </summary>
		public ResourceInfo ResourceInfo
		{
			get { return this.Config.ResourceInfo; }
		}

		public IDataWithTimestamp ResourceData
		{
			get { return this.Config.Config; }
		}

		public bool ResourceInfoChanged
		{
			get { return IsDirty; }
		}

		public void EnableExtraValidationOnEdit()
		{
			;
		}

		/// <summary>
		/// Forwards to the hosted editor, so an editor must exist.
		/// </summary>
		public void AddConfigOption(string key, string value)
		{
			actualControl.AddConfigOption(key, value);
		}

		#region Designer

		/// <summary>
		/// The panel holds one converter-specific editor at a time, and SetConfigControl replaces
		/// its contents.
		/// </summary>
		private System.Windows.Forms.Panel panel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label label;
		private System.Windows.Forms.ComboBox filterBox;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Label lbConfigurarationPath;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ComboBox filterConfigResourcesCombo;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnSaveConfigAsNew;
		private CascadeFilterControl cascadeFilterControl;

		/// <summary>
		/// Disposes the designer container, and through it the tooltip registered with it, before
		/// the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// btnOK and btnCancel carry DialogResult values, so either one closes the modal form
		/// unless a handler resets the result, as btnOK_Click does. KeyPreview routes F1 to
		/// OnKeyDown first, and the form is the only owner of the tooltip's container.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocConverterConfigForm));
			this.panel = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label = new System.Windows.Forms.Label();
			this.filterBox = new System.Windows.Forms.ComboBox();
			this.btnHelp = new System.Windows.Forms.Button();
			this.lbConfigurarationPath = new System.Windows.Forms.Label();
			this.btnSave = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.filterConfigResourcesCombo = new System.Windows.Forms.ComboBox();
			this.btnSaveConfigAsNew = new System.Windows.Forms.Button();
			this.cascadeFilterControl = new CascadeFilterControl();
			this.SuspendLayout();
			// 
			// panel
			// 
			this.panel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panel.Location = new System.Drawing.Point(8, 80);
			this.panel.Margin = new System.Windows.Forms.Padding(0);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(504, 614);
			this.panel.TabIndex = 7;
			this.panel.TabStop = true;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(256, 697);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(82, 23);
			this.btnOK.TabIndex = 8;
			this.btnOK.Text = "&OK";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(344, 697);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(82, 23);
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "&Cancel";
			// 
			// label
			// 
			this.label.Location = new System.Drawing.Point(8, 8);
			this.label.Name = "label";
			this.label.Size = new System.Drawing.Size(148, 20);
			this.label.TabIndex = 0;
			this.label.Text = "&Filter";
			this.label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// filterBox
			// 
			this.filterBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.filterBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.filterBox.ItemHeight = 13;
			this.filterBox.Location = new System.Drawing.Point(156, 8);
			this.filterBox.Name = "filterBox";
			this.filterBox.Size = new System.Drawing.Size(356, 21);
			this.filterBox.TabIndex = 1;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnHelp.Location = new System.Drawing.Point(432, 697);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(82, 23);
			this.btnHelp.TabIndex = 10;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			// 
			// lbConfigurarationPath
			// 
			this.lbConfigurarationPath.Location = new System.Drawing.Point(8, 32);
			this.lbConfigurarationPath.Name = "lbConfigurarationPath";
			this.lbConfigurarationPath.Size = new System.Drawing.Size(148, 20);
			this.lbConfigurarationPath.TabIndex = 2;
			this.lbConfigurarationPath.Text = "Filter configuration";
			this.lbConfigurarationPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnSave
			// 
			this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnSave.BackgroundImage = (System.Drawing.Image)resources.GetObject("btnSave.BackgroundImage");
			this.btnSave.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.btnSave.Location = new System.Drawing.Point(463, 31);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(24, 24);
			this.btnSave.TabIndex = 4;
			this.btnSave.UseVisualStyleBackColor = true;
			// 
			// filterConfigResourcesCombo
			// 
			this.filterConfigResourcesCombo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.filterConfigResourcesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.filterConfigResourcesCombo.FormattingEnabled = true;
			this.filterConfigResourcesCombo.Location = new System.Drawing.Point(156, 32);
			this.filterConfigResourcesCombo.Name = "filterConfigResourcesCombo";
			this.filterConfigResourcesCombo.Size = new System.Drawing.Size(304, 21);
			this.filterConfigResourcesCombo.TabIndex = 3;
			// 
			// btnSaveConfigAsNew
			// 
			this.btnSaveConfigAsNew.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnSaveConfigAsNew.BackgroundImage = (System.Drawing.Image)resources.GetObject("btnSaveConfigAsNew.BackgroundImage");
			this.btnSaveConfigAsNew.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.btnSaveConfigAsNew.Location = new System.Drawing.Point(489, 31);
			this.btnSaveConfigAsNew.Margin = new System.Windows.Forms.Padding(0);
			this.btnSaveConfigAsNew.Name = "btnSaveConfigAsNew";
			this.btnSaveConfigAsNew.Size = new System.Drawing.Size(24, 24);
			this.btnSaveConfigAsNew.TabIndex = 5;
			this.btnSaveConfigAsNew.UseVisualStyleBackColor = true;
			// 
			// cascadeFilterControl
			// 
			this.cascadeFilterControl.Location = new System.Drawing.Point(8, 59);
			this.cascadeFilterControl.Margin = new System.Windows.Forms.Padding(0);
			this.cascadeFilterControl.Name = "cascadeFilterControl";
			this.cascadeFilterControl.Size = new System.Drawing.Size(501, 15);
			this.cascadeFilterControl.TabIndex = 6;
			// 
			// DocConverterConfigForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(522, 725);
			this.Controls.Add(this.cascadeFilterControl);
			this.Controls.Add(this.btnSaveConfigAsNew);
			this.Controls.Add(this.filterConfigResourcesCombo);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.lbConfigurarationPath);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.filterBox);
			this.Controls.Add(this.label);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.panel);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(538, 764);
			this.Name = "DocConverterConfigForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Document import settings";
			this.ResumeLayout(false);
		}

		#endregion Designer

	}
}
