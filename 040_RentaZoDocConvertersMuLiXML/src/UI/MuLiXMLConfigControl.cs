/*
 * Hosts a tabbed WinForms editor for one MuLiXMLConfig, covering encodings and sample files,
 * import rules, handled tags and their attributes, entity groups, custom entities and general
 * import flags. Control changes are written straight into the config, or into the tag and
 * attribute objects cached from it, and then reported through config.Dirty or OnChanged. The
 * config reports list changes through three events. Their handlers compare the config's names with
 * the list controls and add or remove only the rows that differ. The cached tag and attribute
 * decide which controls are enabled, so a tag must be loaded before its attributes. The
 * constructor fills the combos before loading data and wires the config events last.
 */
using System;
using Bridarix.Utils.GUI;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverters.MuLiXML.ConfigPopulation;
using RentaZo.DocConverters.MuLiXML.UI;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Common;
using RentaZo.Utils.Gui;

namespace RentaZo.DocConverters.MuLiXML.UI
{
	/// <summary>UI for the XML configuration of rentaZo</summary>
	[Control(typeof(MuLiXMLConfig))]
	public class MuLiXMLConfigControl : ConverterConfiguratorControlBase
	{
		/// <summary>
		/// The configuration being edited. It is null only when the control is built by the
		/// parameterless designer constructor, and then nothing is loaded and no config events are
		/// wired.
		/// </summary>
		private MuLiXMLConfig config;
		/// <summary>
		/// Tag currently selected in lstHandledTags, as fetched from config.GetTag. The tag-level
		/// controls and the attribute list read and write it directly, and it is set back to null
		/// when no tag is selected.
		/// </summary>
		private XmlTag_v2 cachedTag;
		/// <summary>
		/// Attribute currently selected in lstAttributes, taken from cachedTag. It is null when
		/// nothing is selected, which UpdateAttributeInformation and the occurrence preview check
		/// before using it.
		/// </summary>
		private XmlAttribute_v2 cachedAtt;

		/// <summary>
		/// Adds existing sample files to the config when the caller allows configuration changes.
		/// With the flag false, the call does nothing at all.
		/// </summary>
		public override void AddSampleFiles(string primarySample, string[] additionalSamples, bool configModificationAllowedIfNeeded)
		{
			if (configModificationAllowedIfNeeded == false) return;
			// Wires the config events first so the list controls follow the files added below. The
			// registration removes earlier subscriptions before adding, so repeated calls do not
			// stack handlers.
			InitializeEventHandlers();
			if (primarySample != null && System.IO.File.Exists(primarySample))
				config.AddSampleFile(new string[] { primarySample });
			// Null entries are skipped, as are paths that no longer exist on disk. Each file goes
			// to the config as its own one-element array.
			if (additionalSamples != null)
			{
				foreach (string sampleFile in additionalSamples)
				{
					//make sure that as the file may have been filtered we only add sample files which really exist.
					if ((sampleFile != null) && File.Exists(sampleFile))
					config.AddSampleFile(new string[] { sampleFile });
				}
			}
		}

		/// <summary>Constructor for the designer</summary>
		public MuLiXMLConfigControl()
			: this(null)
		{
		}

		//filled when the encoding list is filled
		List<string> codePageKeys = new List<string>();
		/// <summary>
		/// Display names of the code pages, index-aligned with codePageKeys. Entry i in
		/// listEncodings shows codePageNames[i], and its numeric key codePageKeys[i] is parsed with
		/// int.Parse when the user picks it.
		/// </summary>
		List<string> codePageNames = new List<string>();

		/// <summary>Constructor for production code</summary>
		public MuLiXMLConfigControl(MuLiXMLConfig config)
		{
			InitializeComponent();

			//assign resource localized texts to the components
			ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			// Tooltips come from resources because the add and delete buttons for tags and
			// attributes show only images.
			toolTip1.SetToolTip(btnAddTag,     RentaZoResourceManager.Instance.GetString("XmlConfiguratorControl.AddTag"));
			toolTip1.SetToolTip(btnDeleteTag,  RentaZoResourceManager.Instance.GetString("XmlConfiguratorControl.DeleteTag"));
			toolTip1.SetToolTip(btnAddAttr,    RentaZoResourceManager.Instance.GetString("XmlConfiguratorControl.AddAttr"));
			toolTip1.SetToolTip(btnDeleteAttr, RentaZoResourceManager.Instance.GetString("XmlConfiguratorControl.DeleteAttr"));

			// The combos are filled before any data is loaded because LoadControlStatesForTag
			// selects their items by index. The group tags must be set before
			// LoadControlStatesForEntityGroupes reads them.
			InitializeWSHandlingCombo();
			InitializeTagRequiredCombo();
			InitializeHighlightCombo();
			InitializeEncodingList();
			InitializeEntityGroupTags();

			// The target mode combo gets one entry per enum value in declaration order. An item's
			// index is therefore cast straight to and from TargetImportModes when loading and
			// storing.
			foreach (MuLiXMLConfig.TargetImportModes mode in Enum.GetValues(typeof(MuLiXMLConfig.TargetImportModes)))
				cbTargetTextMode.Items.Add(TargetImportModeHelper.ToLocalizedString(mode));
			// Runs while no tag or attribute is selected, so every selection-dependent control
			// starts disabled. The Count > 0 tests short-circuit before cachedTag or cachedAtt is
			// read.
			UpdateControlStates();

			//create sorter instances for the sortable lists and assign them to their list
			ListSorter tagSorter = new ListSorter();
			ListSorter attrSorter = new ListSorter();
			lstHandledTags.ListViewItemSorter = tagSorter;
			lstAttributes.ListViewItemSorter = attrSorter;

			// The config is assigned only after the combos are filled. The designer-wired change
			// handlers that fire while loading therefore find both the combo items and the config
			// in place.
			this.config = config;
			if (config != null)
			{
				LoadDataFromConfiguration();
				// Loading sets control values whose change handlers write the same values back and
				// report changes. The dirty flag and the base change state are cleared afterwards
				// so the control starts unchanged.
				config.Dirty = false;
			}

			// Fills the import rule list. The list is left empty when config or its rule list is
			// null.
			UpdateImportRuleList();
			base.ResetChanged();
			// Subscribes to the config's list-change events last, after the initial load has
			// already filled the lists directly.
			InitializeEventHandlers();
		}

		/// <summary>
		/// On load, the tab control is resized to fill the client area with a 5 pixel margin. The
		/// add and delete buttons are made square at the text box height and placed to its right.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			tabControl.Size = new Size(ClientSize.Width - 10, ClientSize.Height - 10);
			tabControl.Location = new Point(5, 5);

			//Localized translations of the entities can be longer then the English ones so we recalculate the size of the header
			foreach (ColumnHeader header in listCustomEntities.Columns)
				header.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);

			// Example: with txtTag 20 high and lstHandledTags 276 wide, both buttons become 20 by
			// 20 and txtTag becomes 276 - 40 - 4 = 232 wide.
			btnAddTag.Size = new Size(txtTag.Height, txtTag.Height);
			btnDeleteTag.Size = btnAddTag.Size;
			txtTag.Width = lstHandledTags.Width - btnAddTag.Width * 2 - 4;
			btnDeleteTag.Top = txtTag.Top;
			btnAddTag.Top = btnDeleteTag.Top;
			// The delete button is right-aligned with the list, and the add button is centered in
			// the gap between them. With list Right 280, delete Left is 260 and txtTag Right is 4
			// + 232 = 236, so add Left = (236 + 260) / 2 - 10 = 238.
			btnDeleteTag.Left = lstHandledTags.Right - btnDeleteTag.Width;
			btnAddTag.Left = (txtTag.Right + btnDeleteTag.Left) / 2 - btnAddTag.Width / 2;

			// Same square-button layout as for tags, applied to the attribute row under
			// lstAttributes.
			btnAddAttr.Size = new Size(txtAttr.Height, txtAttr.Height);
			btnDeleteAttr.Size = btnAddAttr.Size;
			txtAttr.Width = lstAttributes.Width - btnAddAttr.Width * 2 - 4;
			btnDeleteAttr.Top = txtAttr.Top;
			btnAddAttr.Top = btnDeleteAttr.Top;
			btnDeleteAttr.Left = lstAttributes.Right - btnDeleteAttr.Width;
			btnAddAttr.Left = (txtAttr.Right + btnDeleteAttr.Left) / 2 - btnAddAttr.Width / 2;
			
		}

		/// <summary>
		/// The item order is the index contract used by LoadControlStatesForTag and
		/// cmbTagWS_SelectedIndexChanged. Clearing first replaces the designer's fixed items with
		/// localized texts.
		/// </summary>
		private void InitializeWSHandlingCombo()
		{
			cmbTagWS.Items.Clear();
			string strInherit = RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.WSInherit");
			string strPreserve = RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.WSPreserve");
			string strNormalize = RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.WSNormalize");

			cmbTagWS.Items.Add(strInherit);
			cmbTagWS.Items.Add(strPreserve);
			cmbTagWS.Items.Add(strNormalize);
		}

		/// <summary>
		/// Items map to TagRequiredType values offset by one, so index 0 is value 1. Code converts
		/// with SelectedIndex + 1 and with (int)TagRequired - 1.
		/// </summary>
		private void InitializeTagRequiredCombo()
		{
			cmbTagRequired.Items.Clear();
			string strNormal = RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.Required.Normal");
			string strOptional = RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.Required.Optional");
			string strRequired = RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.Required.Required");

			cmbTagRequired.Items.Add(strNormal);
			cmbTagRequired.Items.Add(strOptional);
			cmbTagRequired.Items.Add(strRequired);
		}

		/// <summary>
		/// Index order is 0 Information, 1 Warning, 2 Error, 3 Other, and both highlight switches
		/// rely on it. NoHighlight has no item and is shown by an unchecked cbHighlight instead.
		/// Clearing drops the placeholder items set in the designer.
		/// </summary>
		private void InitializeHighlightCombo()
		{
			cmbHighlight.Items.Clear();
			string strInformation = RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.Highlight.Information");
			string strWarning = RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.Highlight.Warning");
			string strError = RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.Highlight.Error");
			string strOther = RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.Highlight.Other");

			cmbHighlight.Items.Add(strInformation);
			cmbHighlight.Items.Add(strWarning);
			cmbHighlight.Items.Add(strError);
			cmbHighlight.Items.Add(strOther);
		}

		private void InitializeEntityGroupTags()
		{
			// The tags are assigned by position, so they must follow the order of the items built
			// in InitializeComponent (the groups' enum order). Items 0..15 all have to exist.
			listEntityGroupes.Items[0].Tag = XmlEntityGroups.XMLPredefined;
			listEntityGroupes.Items[1].Tag = XmlEntityGroups.HTMLSymbol;
			listEntityGroupes.Items[2].Tag = XmlEntityGroups.HTMLSpecial;
			listEntityGroupes.Items[3].Tag = XmlEntityGroups.HTMLLatin1;
			listEntityGroupes.Items[4].Tag = XmlEntityGroups.ISOAMSAAddedMathSymbols_Arrows;
			listEntityGroupes.Items[5].Tag = XmlEntityGroups.ISOAMSBAddedMathSymbols_BinaryOperators;
			listEntityGroupes.Items[6].Tag = XmlEntityGroups.ISOAMSCAddedMathSymbols_Delimiters;
			listEntityGroupes.Items[7].Tag = XmlEntityGroups.ISOAMSNAddedMathSymbols_NegatedRelations;
			listEntityGroupes.Items[8].Tag = XmlEntityGroups.ISOAMSOAddedMathSymbols_Ordinary;
			listEntityGroupes.Items[9].Tag = XmlEntityGroups.ISOAMSRAddedMathSymbols_Relations;
			listEntityGroupes.Items[10].Tag = XmlEntityGroups.ISOTECHGeneralTechnical;
			listEntityGroupes.Items[11].Tag = XmlEntityGroups.ISOPUBPublishing;
			listEntityGroupes.Items[12].Tag = XmlEntityGroups.ISODIADiacriticalMarcs;
			listEntityGroupes.Items[13].Tag = XmlEntityGroups.ISONUMNumericAndLineDrawing;
			listEntityGroupes.Items[14].Tag = XmlEntityGroups.MMLALIASMathMLAliases;
			listEntityGroupes.Items[15].Tag = XmlEntityGroups.MMLEXTRAMathMLAdditions;
		}

		/// <summary>
		/// Recomputes the Enabled state of every control from the current selections, the cached
		/// tag and attribute, and the text inputs. It keeps no state of its own, so each handler
		/// that changes any of these calls it afterwards.
		/// </summary>
		private void UpdateControlStates()
		{
			// Trimming writes back into the text boxes. The add buttons therefore stay disabled
			// for whitespace-only input, and names are added without surrounding spaces.
			txtAttr.Text = txtAttr.Text.Trim();
			txtTag.Text = txtTag.Text.Trim();

			btnAddTag.Enabled = txtTag.Text.Length > 0;
			btnDeleteTag.Enabled = lstHandledTags.SelectedItems.Count > 0;
			cbInline.Enabled = lstHandledTags.SelectedItems.Count > 0;
			// The required setting is offered only for inline tags.
			cmbTagRequired.Enabled = (lstHandledTags.SelectedItems.Count > 0 && cbInline.Checked);
			cbNonTrans.Enabled = lstHandledTags.SelectedItems.Count > 0;
			cbHighlight.Enabled = lstHandledTags.SelectedItems.Count > 0;
			// Whitespace handling is disabled for non-translated tags. The highlight type is
			// selectable only while the tag has a highlight set.
			cmbTagWS.Enabled = lstHandledTags.SelectedItems.Count > 0 && !cachedTag.NonTranslated;
			cmbHighlight.Enabled = lstHandledTags.SelectedItems.Count > 0 && cachedTag.Highlight != HighlightType.NoHighlight;

			// Adding an attribute needs a selected tag to attach it to.
			btnAddAttr.Enabled = txtAttr.Text.Length > 0 && cachedTag != null;
			btnDeleteAttr.Enabled = lstAttributes.SelectedItems.Count > 0;

			// xml:lang, compared case-insensitively, can never be filtered, required or made
			// translatable. Filtered and required apply only to inline tags, and translatable
			// applies only to tags that are not inline.
			cbAttrFiltered.Enabled = lstAttributes.SelectedItems.Count > 0 && cachedTag.Inline && cachedAtt.Name.ToLowerInvariant() != "xml:lang";
			cbAttrRequired.Enabled = lstAttributes.SelectedItems.Count > 0 && cachedTag.Inline && cachedAtt.Name.ToLowerInvariant() != "xml:lang";
			cbAttrTranslatable.Enabled = lstAttributes.SelectedItems.Count > 0 && cachedAtt.Name.ToLowerInvariant() != "xml:lang" && !cachedTag.Inline;
			// Non-translation values cannot be edited for an attribute of a non-translated tag.
			btnAttrNonTrans.Enabled = lstAttributes.SelectedItems.Count > 0 && !cachedTag.NonTranslated;

			btnRemoveCustom.Enabled = listCustomEntities.SelectedItems.Count > 0;
			// A custom entity can be added once a name is entered and either the inline tag option
			// is chosen, or the character option is chosen with both the code and character fields
			// filled.
			btnAddCustom.Enabled = textEntity.Text.Length > 0 && (radioEntityInline.Checked || (radioEntityChar.Checked && textUnicode.Text.Length > 0 && textCharacter.Text.Length > 0));
			textCharacter.Enabled = radioEntityChar.Checked;
			textUnicode.Enabled = radioEntityChar.Checked;

			radioEntityChar.Enabled = textEntity.Text.Length > 0;
			radioEntityInline.Enabled = textEntity.Text.Length > 0;
		}

		/// <summary>
		/// Unsubscribes and then resubscribes the three config events. With standard event
		/// accessors, any number of calls leaves exactly one subscription of each handler. The
		/// early return covers the designer case with no config.
		/// </summary>
		private void InitializeEventHandlers()
		{
			if (config == null) return;
			//first we remove already set eventhandlers to avoid multiple registrations
			config.SampleFileListChangedEvent -= new SimpleEventHandler(HandleSampleFileListChangedEvent);
			config.TagListChangedEvent -= new SimpleEventHandler(HandleTagListChangedEvent);
			config.EntityListChangedEvenet -= new SimpleEventHandler(HandleEntityListChangedEvent);

			config.SampleFileListChangedEvent += new SimpleEventHandler(HandleSampleFileListChangedEvent);
			config.TagListChangedEvent += new SimpleEventHandler(HandleTagListChangedEvent);
			config.EntityListChangedEvenet += new SimpleEventHandler(HandleEntityListChangedEvent);
		}

		/// <summary>
		/// Brings listCustomEntities in line with config.GetCustomEntityNames. Rows whose name left
		/// the config are removed, existing rows are left unchanged, and only names without a row
		/// are appended with their info, character and code columns.
		/// </summary>
		private void HandleEntityListChangedEvent()
		{
			List<string> entities = config.GetCustomEntityNames();

			//finding removed entities
			List<ListViewItem> toRemove = new List<ListViewItem>();
			foreach (ListViewItem item in listCustomEntities.Items)
			{
				// The name is taken out of the working list whether or not its row survives, so
				// afterwards the list holds only the names still needing a row. Example: config
				// names a, b, c with rows a, d puts d in toRemove and leaves b, c to add.
				if (!entities.Contains(item.SubItems[0].Text))
					toRemove.Add(item);
				//if it is not an item that should be updated we remove it from the entities list
				entities.Remove(item.SubItems[0].Text);
			}
			// Removal is done in a second pass because the Items collection cannot change while it
			// is being enumerated.
			foreach (ListViewItem item in toRemove)
				listCustomEntities.Items.Remove(item);
			//adding new items
			foreach (string entity in entities)
				listCustomEntities.Items.Add(new ListViewItem(
					new string[] { 
						entity,
						config.GetCustomEntityInformation(entity), 
						config.GetCustomEntityCharacter(entity),
						config.GetCustomEntityCode(entity) }));
		}

		/// <summary>
		/// Brings the preview combo and the sample file list in line with config.SampleFilePaths by
		/// removing stale paths and appending new ones. When the config's last path is among those
		/// just added, it is selected, which loads the preview.
		/// </summary>
		private void HandleSampleFileListChangedEvent()
		{
			List<string> sampleFiles = new List<string>(config.SampleFilePaths);
			List<string> remainedFile = new List<string>();

			// Iterates backwards so that RemoveAt does not shift the indices still to be visited.
			for (int i = comboPreviewdFile.Items.Count - 1; i >= 0; i--)
			{
				if (!sampleFiles.Contains(comboPreviewdFile.Items[i].ToString()))
				{
					// When the selected preview file disappears, the text is cleared and the
					// selection moved before the item is removed. Example: with items 0 to 3 and
					// item 3 selected and removed, SelectedIndex becomes 2.
					if (i == comboPreviewdFile.SelectedIndex)
					{
						textPreview.Text = "";
						comboPreviewdFile.SelectedIndex = comboPreviewdFile.Items.Count - 2; //without selecting the first we got preview refresh automatically
					}
					comboPreviewdFile.Items.RemoveAt(i);
				}
				else
					remainedFile.Add(comboPreviewdFile.Items[i].ToString());
			}
			foreach (string file in sampleFiles)
			{
				// Only paths not yet in the combo are appended. If one of them equals the config's
				// last path, it is selected, which raises comboPreviewdFile_SelectedIndexChanged
				// and loads its preview.
				if (!remainedFile.Contains(file))
				{
					comboPreviewdFile.Items.Add(file);
					if (file ==sampleFiles[sampleFiles.Count - 1])
						comboPreviewdFile.SelectedIndex = comboPreviewdFile.Items.Count - 1;
				}
			}
			// The drop-down is widened to fit the longest path, within the bounds set by
			// dropDownWidth.
			comboPreviewdFile.DropDownWidth = dropDownWidth(comboPreviewdFile);

			remainedFile.Clear();
			// Same backward remove and then append pass for listFiles, with the list of kept paths
			// cleared and reused.
			for (int i = listFiles.Items.Count - 1; i >= 0; i--)
			{
				if (!sampleFiles.Contains(listFiles.Items[i].ToString()))
					listFiles.Items.RemoveAt(i);
				else
					remainedFile.Add(listFiles.Items[i].ToString());
			}
			foreach (string file in sampleFiles)
			{
				if (!remainedFile.Contains(file))
					listFiles.Items.Add(file);
			}
		}

		/// <summary>
		/// Returns the width of the widest item's text, clamped between the combo's width and one
		/// and a half times that width. Example: combo width 176 with a 400 wide item gives
		/// min(264, 400) = 264. A 100 wide item, or an empty combo, gives 176.
		/// </summary>
		private int dropDownWidth(ComboBox combo)
		{
			int maxWidth = 0;
			int tmp = 0;
			
			foreach (object item in combo.Items)
			{
				tmp = TextRenderer.MeasureText(item.ToString(), combo.Font).Width;
				if (tmp > maxWidth)
					maxWidth = tmp;
			}

			maxWidth = Math.Min((int)(combo.Width * 1.5), maxWidth);
			maxWidth = Math.Max(combo.Width, maxWidth);
			
			return maxWidth;
		}

		/// <summary>
		/// Fetches code page names and keys from EncodingHelper into locals that shadow the fields
		/// and copies them into the fields. It then lists the names in the same order, so list
		/// index, name and key stay aligned.
		/// </summary>
		private void InitializeEncodingList()
		{
			List<string> codePageNames, codePageKeys;
			EncodingHelper.GenerateCodePages(out codePageNames, out codePageKeys);
			this.codePageNames.Clear();
			this.codePageNames.AddRange(codePageNames);
			this.codePageKeys.Clear();
			this.codePageKeys.AddRange(codePageKeys);

			for (int i = 0; i < codePageNames.Count; i++)
				listEncodings.Items.Add(codePageNames[i]);
		}

		/// <summary>Load data from the knowledge base into the controls</summary>
		public void LoadDataFromConfiguration()
		{
			// A DTD path takes precedence. The XSD path is shown only when no DTD path is set, and
			// the box stays empty when neither is set.
			textDTDorXSD.Text = "";
			if (config.SampleDTDPath != null)
				textDTDorXSD.Text = config.SampleDTDPath;
			else if (config.SampleXSDPath != null)
				textDTDorXSD.Text = config.SampleXSDPath;

			cbDefNormalizeWS.Checked = config.NormalizeWhiteSpaceByDef;
			cbObserveXmlSpace.Checked = config.ObserveSpaceAttribute;
			cbTreatNewLinesAsSegmentBreak.Checked = config.TreatNewLineAsSegmentBreak;
			cbImportPIsAsInlineTags.Checked = config.ImportPIsAsInlineTags;
			cbTryProcessingIncompFiles.Checked = config.TryProcessingIncompFiles;
			cbTargetTextMode.SelectedIndex = (int)config.TargetImportMode;
			// Keep correction is shown checked only when processing of incomplete files is on,
			// whatever KeepCorrection holds.
			cbKeepCorrection.Checked = config.TryProcessingIncompFiles ? config.KeepCorrection : false;

			// The list-sync handlers are reused to fill the lists from the config. Because they
			// only add missing rows and drop stale ones, a reload keeps unchanged rows and their
			// selection.
			HandleSampleFileListChangedEvent();
			LoadControlStatesForEntityGroupes();
			HandleTagListChangedEvent();
			HandleEntityListChangedEvent();
			// Cleared here too because the Configuration setter and outside callers use this
			// method on its own.
			config.Dirty = false;
			base.ResetChanged();
		}

		private void LoadControlStatesForEntityGroupes()
		{
			List<XmlEntityGroups> entityGroupes = config.GetSupportedEntityGroupes();
			// The box states come from the enum value stored in each item's Tag, not from the
			// item's position. Each box change raises listEntityGroupes_ItemCheck, which writes
			// the state back to the config.
			foreach (ListViewItem item in listEntityGroupes.Items)
			{
				// Each box is set to match the config, so groups shown before are cleared when the
				// config no longer supports them.
				item.Checked = entityGroupes.Contains((XmlEntityGroups)item.Tag);
			}
		}

		#region Filter files
		/// <summary>Add files</summary>
		private void btnAddFile_Click(object sender, EventArgs e)
		{
			// Lets the user pick several XML or SGML samples, or any file. All chosen paths go to
			// the config in one call and are then reported as a change.
			using (OpenFileDialog dlgOpen = new OpenFileDialog())
			{
				dlgOpen.DefaultExt = "xml";
				dlgOpen.Title = RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.SelectSampelFile");
				dlgOpen.Filter = RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.XmlExtension") + "|*.xml; *.sgm; *.sgml" + "|" + RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.AllFiles") + "|*.*";
				dlgOpen.Multiselect = true;

				if (dlgOpen.ShowDialog(this) == DialogResult.OK)
				{
					config.AddSampleFile(dlgOpen.FileNames);
					OnChanged(sender, e);
				}
			}
		}

		/// <summary>Remove file(s)</summary>
		private void btnRemoveFile_Click(object sender, EventArgs e)
		{
			// Copies the selected paths into an array before handing it to the config, so the
			// selection is not read while the list items change.
			string[] selections = new string[listFiles.SelectedIndices.Count];
			for (int i = 0; i < listFiles.SelectedItems.Count; i++)
			{
				selections[i] = listFiles.SelectedItems[i].ToString();
			}
			config.RemoveSampleFile(selections);
			OnChanged(sender, e);
		}
		#endregion

		#region Preview files
		/// <summary>
		/// Clears the preview and the encoding selection when no file is selected. Otherwise it
		/// selects the encoding stored for the file and reloads the preview.
		/// </summary>
		private void comboPreviewdFile_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (comboPreviewdFile.SelectedIndex == -1)
			{
				textPreview.Text = "";
				listEncodings.SelectedIndex = -1;
				return;
			}
			int encoding = config.GetStoredEncodingForFile(comboPreviewdFile.Text);

			//encoding combo selection for the selected preview
			for (int i = 0; i < codePageKeys.Count; i++)
			{
				if (codePageKeys[i] == encoding.ToString())
				{
					// Selecting the entry raises listEncodings_SelectedIndexChanged, which stores
					// the same encoding back, reports a change and refreshes the preview.
					listEncodings.SelectedIndex = i;
					break;
				}
			}

			RefreshPreview();
		}

		/// <summary>
		/// Shows the first lines of the selected file, read with its stored encoding and falling
		/// back to UTF-16 for a negative code page. Read errors put a localized message into the
		/// preview instead of propagating.
		/// </summary>
		private void RefreshPreview()
		{
			if (comboPreviewdFile.SelectedIndex == -1)
				return;

			using (new CursorChanger(Cursors.WaitCursor))
			{
				int encoding = config.GetStoredEncodingForFile(comboPreviewdFile.Text);
				StringBuilder text = new StringBuilder();
				try
				{
					// Encoding.GetEncoding throws for an unknown code page. That exception lands
					// in the general catch below and shows the unexpected-error text.
					Encoding encDefault = encoding >= 0 ? Encoding.GetEncoding(encoding) : Encoding.Unicode;
					if (File.Exists(comboPreviewdFile.Text))
					{
						// The final false turns off byte order mark detection, so the chosen
						// encoding is used even for files that start with a BOM.
						using (StreamReader reader = new StreamReader(comboPreviewdFile.Text, encDefault, false))
						{
							// cnt runs from 0 to 1023, so at most 1024 lines are read, each
							// followed by CRLF.
							for (int cnt = 0; !reader.EndOfStream && cnt <= 1023; cnt++) //so we get 1024 lines max
							{
								text.Append(reader.ReadLine());
								text.Append("\r\n");
							}
						}
					}
					else
					{	//a file could get removed before we could update the adding of the new sample files
						// A path that is already gone leaves the preview empty rather than showing
						// an error.
						text.Length = 0;
					}
				}
				catch (FileNotFoundException)
				{	//file got removed while we were loading it
					text.Length = 0;
					text.Append(RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.FileRemoved"));
				}
				catch (DirectoryNotFoundException)
				{
					text.Length = 0;
					text.Append(RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.FileRemoved"));
				}
				catch (DriveNotFoundException)
				{
					text.Length = 0;
					text.Append(RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.FileRemoved"));
				}
				catch (Exception)
				{	//anything else....
					text.Length = 0;
					text.Append(RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.UnexpectedPreviewError"));
				}
				// The text is then cut to 16384 characters. Example: 1024 lines of 40 characters
				// plus CRLF make 43008 characters, and the last 26624 are dropped.
				if (text.Length > 16384)
					text.Remove(16384, text.Length - 16384);	//max 16kBytes out of the files, only the first couple of lines will be shown anyway
				textPreview.Text = text.ToString();
			}
		}

		//update preview and keep track of changes...
		private void listEncodings_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignores changes made while no preview file or no encoding is selected, such as the
			// clearing done in comboPreviewdFile_SelectedIndexChanged.
			if (comboPreviewdFile.SelectedIndex == -1 || listEncodings.SelectedIndex == -1)
				return;

			// The chosen code page is stored for the preview file and also becomes the config's
			// input encoding key. The preview is then reread with it.
			int temp_index = int.Parse(codePageKeys[listEncodings.SelectedIndex]);

			//store the selected encoding for the current preview file
			config.SetStoredEncodingForFile(comboPreviewdFile.Text, int.Parse(codePageKeys[listEncodings.SelectedIndex]));
			//store as the default unless the user sets it second time for another unit
			config.InputEncodingKey = temp_index;
			RefreshPreview();
			OnChanged(sender, e);
		}
		#endregion

		#region DTD/XSD
		/// <summary>
		/// Lets the user pick an XSD or DTD file and shows its path. The path is stored in the
		/// config according to its extension, and a yes/no question about updating the association
		/// follows.
		/// </summary>
		private void btnBrowseDtd_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dlgOpen = new OpenFileDialog())
			{
				dlgOpen.DefaultExt = "dtd";
				dlgOpen.Title = RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.SelectDTD");
				// The filter is built by appending: first the XSD pair, then a '|' separator and
				// the DTD pair. The second DefaultExt assignment replaces the first, so xsd is the
				// default extension.
				dlgOpen.Filter += RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.XSDFiles") + "|*.xsd";
				dlgOpen.DefaultExt = "xsd";
				dlgOpen.Filter += (dlgOpen.Filter.Length > 0 ? "|" : "") +
					RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.DtdFiles") + "|*.dtd";

				if (dlgOpen.ShowDialog() != DialogResult.OK)
					return;

				textDTDorXSD.Text = dlgOpen.FileName;
				OnChanged(sender, e);

				// The case is chosen by the lower-cased extension, so .DTD and .Xsd match too. Any
				// other extension throws ApplicationException.
				switch (Path.GetExtension(dlgOpen.FileName).ToLowerInvariant())
				{
					case ".dtd":
						config.SampleDTDPath = dlgOpen.FileName;
						string messageTextDTD = RentaZoResourceManager.Instance.GetString("XmlConfiguratorControl.UpdateAssocDTDName");
						string messageCptnDTD = AppDefines.AppName;
						if (MessageBox.Show(ParentForm, messageTextDTD, messageCptnDTD, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
							return;
						break;
					case ".xsd":
						config.SampleXSDPath = dlgOpen.FileName;
						XsdPreprocessor.GetTargetNamespace(dlgOpen.FileName);
						string messageTextXSD = RentaZoResourceManager.Instance.GetString("XmlConfiguratorControl.UpdateAssocXSDNamespace");
						string messageCptnXSD = AppDefines.AppName;
						if (MessageBox.Show(ParentForm, messageTextXSD, messageCptnXSD, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
							return;
						break;
					default:
						throw new System.ApplicationException("Not supported extension.");
				}
			}
		}
		#endregion

		#region Tags tab
		/// <summary>Populate XML list</summary>
		private void btnPopulate_Click(object sender, EventArgs e)
		{
			// Runs under a wait cursor. It reads tag lists from the samples with progress, asks
			// for namespace abbreviations when the config knows XSD namespaces, and then lets the
			// config fill its handled tags using those assignments.
			using (new CursorChanger(Cursors.WaitCursor))
			{
				RefreshConfigTagList();

				Dictionary<string, string> nsAssignments = new Dictionary<string, string>();
				Dictionary<string, List<string>> namespaces = config.XsdNamespaces;
				// With no namespaces, the assignment dictionary stays empty and no dialog is
				// shown. Otherwise the form's AbbrevAssignments is used however the dialog was
				// closed.
				if (namespaces.Count > 0)
				{
					using (MuLiXMLNamespaceAbbrevAssignmentForm nsAbbrAssignForm = new MuLiXMLNamespaceAbbrevAssignmentForm(namespaces))
					{
						nsAbbrAssignForm.ShowDialog(this.ParentForm);
						nsAssignments = nsAbbrAssignForm.AbbrevAssignments;
					}
				}

				config.PopulateHandledTagsFromSampleFiles(nsAssignments);
				OnChanged(sender, e);
			}
		}

		/// <summary>
		/// Aligns lstHandledTags with config.GetTagNames in three steps. It drops rows whose name
		/// left the config, collects the remaining names once each, and appends a row with its info
		/// for every config name not yet shown.
		/// </summary>
		private void HandleTagListChangedEvent()
		{
			List<string> tags = config.GetTagNames();
			foreach (ListViewItem item in lstHandledTags.Items)
			{
				if (!tags.Contains(item.SubItems[0].Text))
					lstHandledTags.Items.Remove(item);
			}

			List<string> remained = new List<string>();
			foreach (ListViewItem item in lstHandledTags.Items)
			{
				if (!remained.Contains(item.SubItems[0].Text))
					remained.Add(item.SubItems[0].Text);
			}

			foreach (string tag in tags)
			{
				if (!remained.Contains(tag))
					lstHandledTags.Items.Add(new ListViewItem(new string[] { tag, config.GetTagInfo(tag) } ));
			}
		}

		/// <summary>
		/// A selection loads the tag into cachedTag and into the tag controls. An empty selection
		/// drops the cache and empties the attribute list. Control states are recomputed in both
		/// cases.
		/// </summary>
		private void lstHandledTags_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lstHandledTags.SelectedItems.Count != 0)
				LoadControlStatesForTag(lstHandledTags.SelectedItems[0].SubItems[0].Text);
			else
			{
				cachedTag = null;
				RefreshAttributeList();
			}
			UpdateControlStates();
		}

		/// <summary>
		/// Selects and scrolls to the named tag's row and caches the tag from the config. It then
		/// copies the tag's settings into the controls and rebuilds the occurrence file combo and
		/// the attribute list for it.
		/// </summary>
		private void LoadControlStatesForTag(string name)
		{
			//it will happen also when we add a new tag in which case we have to select in the list without a signal
			for (int i = 0; i < lstHandledTags.Items.Count; i++)
			{
				if (lstHandledTags.Items[i].SubItems[0].Text == name)
				{
					if (!lstHandledTags.Items[i].Selected)
						lstHandledTags.Items[i].Selected = true;
					lstHandledTags.SelectedItems[0].EnsureVisible();
					break;
				}
			}
			// Control values are set after cachedTag is replaced. The check box handlers they
			// raise compare against the new tag and return without reporting changes when the
			// value already matches.
			cachedTag = config.GetTag(name);
			cbInline.Checked = cachedTag.Inline;
			// TagRequiredType values start at 1 for the first combo item, so value 1 maps to index
			// 0.
			cmbTagRequired.SelectedIndex = (int)cachedTag.TagRequired - 1;
			cbNonTrans.Checked = cachedTag.NonTranslated;
			// Combo indices 0, 1 and 2 correspond to Inherit, Preserve and Normalize, matching the
			// order of the items added in InitializeWSHandlingCombo.
			switch (cachedTag.WSHandling)
			{
				case WSHandlingType.Inherit:
					cmbTagWS.SelectedIndex = 0;
					break;
				case WSHandlingType.Preserve:
					cmbTagWS.SelectedIndex = 1;
					break;
				case WSHandlingType.Normalize:
					cmbTagWS.SelectedIndex = 2;
					break;
			}

			// The combo is set only for a real highlight type. With NoHighlight, the combo keeps its last
			// index but is disabled.
			if (cachedTag.Highlight != HighlightType.NoHighlight)
			{
				switch (cachedTag.Highlight)
				{
					case HighlightType.Information:
						cmbHighlight.SelectedIndex = 0;
						break;
					case HighlightType.Warning:
						cmbHighlight.SelectedIndex = 1;
						break;
					case HighlightType.Error:
						cmbHighlight.SelectedIndex = 2;
						break;
					case HighlightType.Other:
						cmbHighlight.SelectedIndex = 3;
						break;
				}
				cbHighlight.Checked = true;
			}
			else
			{
				cmbHighlight.Enabled = false;
				cbHighlight.Checked = false;
			}

			//list of files tab, simple duplicated code from comboPreviewdFile behavior 
			List<string> sampleFiles = new List<string>(config.GetSampleFilePaths(name));
			List<string> remainedFile = new List<string>();

			for (int i = comboFiles.Items.Count - 1; i >= 0; i--)
			{
				if (!sampleFiles.Contains(comboFiles.Items[i].ToString()))
				{
					if (i == comboFiles.SelectedIndex)
					{
						rtbOccurrence.Text = "";
						comboFiles.SelectedIndex = comboFiles.Items.Count - 2; //without selecting the first we got preview refresh automatically
					}
					comboFiles.Items.RemoveAt(i);
				}
				else
					remainedFile.Add(comboFiles.Items[i].ToString());
			}

			foreach (string file in sampleFiles)
			{
				if (!remainedFile.Contains(file))
				{
					comboFiles.Items.Add((file));
					if (file == sampleFiles[sampleFiles.Count - 1])
						comboFiles.SelectedIndex = comboFiles.Items.Count - 1;
				}
			}

			// Called directly because the combo's selection may stay the same across tags, yet the
			// instance list must be rebuilt for the new tag.
			comboFiles_SelectedIndexChanged(null, null);
			//end list of files tab

			RefreshAttributeList();
		}

		/// <summary>
		/// Refreshes the info column of the selected tag row from cachedTag. It does nothing when
		/// no tag is cached.
		/// </summary>
		private void UpdateTagInformation()
		{
			if (cachedTag == null)
				return;
			lstHandledTags.SelectedItems[0].SubItems[1].Text = cachedTag.GetInfo();
		}

		private void UpdateAttributeInformation()
		{
			if (cachedAtt == null)
				return;
			lstAttributes.SelectedItems[0].SubItems[1].Text = cachedAtt.GetInfo();
		}

		/// <summary>
		/// Aligns lstAttributes with the cached tag's attribute names, using the same three steps
		/// as HandleTagListChangedEvent. Without a cached tag the name list is empty, so every row
		/// is removed.
		/// </summary>
		private void RefreshAttributeList()
		{
			List<string> attributes = new List<string>();
			if (cachedTag != null)
				attributes = cachedTag.GetAttributeNames();

			foreach (ListViewItem item in lstAttributes.Items)
			{
				if (!attributes.Contains(item.SubItems[0].Text))
					lstAttributes.Items.Remove(item);
			}

			List<string> remained = new List<string>();
			foreach (ListViewItem item in lstAttributes.Items)
			{
				if (!remained.Contains(item.SubItems[0].Text))
					remained.Add(item.SubItems[0].Text);
			}

			foreach (string att in attributes)
			{
				if (!remained.Contains(att))
					lstAttributes.Items.Add(new ListViewItem(new string[] { att, config.GetAttributeInfo(cachedTag.Name, att) }));
			}
		}

		/// <summary>
		/// The early return when the tag already matches keeps value updates made by
		/// LoadControlStatesForTag from marking the config dirty.
		/// </summary>
		private void cbInline_CheckedChanged(object sender, EventArgs e)
		{
			if (cachedTag.Inline == cbInline.Checked)
				return;
			cachedTag.Inline = cbInline.Checked;
			config.Dirty = true;
			UpdateControlStates();
			UpdateTagInformation();
			OnChanged(sender, e);
		}

		private void cbNonTrans_CheckedChanged(object sender, EventArgs e)
		{
			if (cachedTag.NonTranslated == cbNonTrans.Checked)
				return;
			cachedTag.NonTranslated = cbNonTrans.Checked;
			config.Dirty = true;
			UpdateControlStates();
			UpdateTagInformation();
			OnChanged(sender, e);
		}

		/// <summary>
		/// Maps the combo index back to a WSHandlingType using the order from
		/// InitializeWSHandlingCombo. Dirty is set only when the value really changes, while the
		/// info text and OnChanged run on every call.
		/// </summary>
		private void cmbTagWS_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cmbTagWS.SelectedIndex >= 0)
			{
				WSHandlingType oldWSHandling = cachedTag.WSHandling;
				switch (cmbTagWS.SelectedIndex)
				{
					case 0:
						cachedTag.WSHandling = WSHandlingType.Inherit;
						break;
					case 1:
						cachedTag.WSHandling = WSHandlingType.Preserve;
						break;
					case 2:
						cachedTag.WSHandling = WSHandlingType.Normalize;
						break;
				}
				if (oldWSHandling != cachedTag.WSHandling)
					config.Dirty = true;
			}
			UpdateTagInformation();
			OnChanged(sender, e);
		}

		/// <summary>
		/// Removes the selected tag from the config. The displayed rows are not changed here.
		/// </summary>
		private void btnDeleteTag_Click(object sender, EventArgs e)
		{
			config.RemoveTag(lstHandledTags.SelectedItems[0].SubItems[0].Text);
			OnChanged(sender, e);
		}

		/// <summary>
		/// Adds the typed tag name only if no row already shows it, then selects and loads the tag
		/// so its settings can be edited at once. A duplicate name does nothing.
		/// </summary>
		private void btnAddTag_Click(object sender, EventArgs e)
		{
			List<string> remainedTag = new List<string>();
			foreach (ListViewItem item in lstHandledTags.Items)
			{
				if (!remainedTag.Contains(item.SubItems[0].Text))
					remainedTag.Add(item.SubItems[0].Text);
			}
			if (!remainedTag.Contains(txtTag.Text))
			{
				config.AddHandledTag(txtTag.Text);
				LoadControlStatesForTag((txtTag.Text));
				OnChanged(sender, e);
			}
		}

		private void txtTag_TextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}
		/// <summary>
		/// Only the name column sorts. None and Ascending switch to Descending, and Descending
		/// switches to Ascending, so the first click sorts descending. The comparer's order is set
		/// to match before Sort runs.
		/// </summary>
		private void lstHandledTags_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			if (e.Column != 0)
				return;

			switch (lstHandledTags.Sorting)
			{
				case SortOrder.None:
				case SortOrder.Ascending:
					lstHandledTags.Sorting = SortOrder.Descending;
					(lstHandledTags.ListViewItemSorter as ListSorter).SortOrder = SortOrder.Descending;
					break;
				case SortOrder.Descending:
					lstHandledTags.Sorting = SortOrder.Ascending;
					(lstHandledTags.ListViewItemSorter as ListSorter).SortOrder = SortOrder.Ascending;
					break;
			}
			lstHandledTags.Sort();

			//make sure that as a result of sorting the selected element is visible....
			if (lstHandledTags.SelectedItems.Count > 0)
				lstHandledTags.SelectedItems[0].EnsureVisible();
		}
		/// <summary>
		/// Enter in the text box acts like the add button while that button is enabled. Setting
		/// Handled suppresses the key's default processing.
		/// </summary>
		private void txtTag_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r' && btnAddTag.Enabled)	//Enter
			{
				e.Handled = true;
				btnAddTag_Click(null, null);
			}
		}
		#endregion
		
		#region Attributes tab
		/// <summary>
		/// Loads or clears the cached attribute, then recomputes control states and redraws the
		/// occurrence preview so the attribute name can be colored.
		/// </summary>
		private void lstAttributes_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lstAttributes.SelectedItems.Count != 0)
				LoadControlStatesForAttribute(lstAttributes.SelectedItems[0].SubItems[0].Text);
			else
				cachedAtt = null;
			UpdateControlStates();
			UpdateOccurencePreview();
		}

		/// <summary>
		/// Selects and scrolls to the attribute row, caches the attribute from cachedTag and copies
		/// its flags into the three check boxes. Translatable shows as checked only for the value
		/// yes.
		/// </summary>
		private void LoadControlStatesForAttribute(string name)
		{
			for (int i = 0; i < lstAttributes.Items.Count; i++)
			{
				if (lstAttributes.Items[i].SubItems[0].Text == name)
				{
					if (!lstAttributes.Items[i].Selected)
						lstAttributes.Items[i].Selected = true;
					lstAttributes.SelectedItems[0].EnsureVisible();
					break;
				}
			}
			cachedAtt = cachedTag.GetAttribute(name);
			cbAttrTranslatable.Checked = cachedAtt.Translatable == AttributeTranslatabilityType.yes;
			cbAttrRequired.Checked = cachedAtt.Required;
			cbAttrFiltered.Checked = cachedAtt.Filtered;
		}

		/// <summary>
		/// Any value other than yes reads as unchecked. After a toggle, only yes or no is stored.
		/// </summary>
		private void cbAttrTranslatable_CheckedChanged(object sender, EventArgs e)
		{
			if ((cachedAtt.Translatable == AttributeTranslatabilityType.yes) == cbAttrTranslatable.Checked)
				return;
			cachedAtt.Translatable = cbAttrTranslatable.Checked ? AttributeTranslatabilityType.yes : AttributeTranslatabilityType.no;
			config.Dirty = true;
			UpdateAttributeInformation();
			OnChanged(sender, e);
		}

		private void cbAttrRequired_CheckedChanged(object sender, EventArgs e)
		{
			if (cachedAtt.Required == cbAttrRequired.Checked)
				return;
			cachedAtt.Required = cbAttrRequired.Checked;
			config.Dirty = true;
			UpdateAttributeInformation();
			OnChanged(sender, e);
		}

		private void cbAttrFiltered_CheckedChanged(object sender, EventArgs e)
		{
			if (cachedAtt.Filtered == cbAttrFiltered.Checked)
				return;
			cachedAtt.Filtered = cbAttrFiltered.Checked;
			config.Dirty = true;
			UpdateAttributeInformation();
			OnChanged(sender, e);
		}

		/// <summary>
		/// Adds the typed attribute to the cached tag when no row shows that name yet, rebuilds the
		/// list and selects the new attribute. The info column of the selected row is refreshed in
		/// either case.
		/// </summary>
		private void btnAddAttr_Click(object sender, EventArgs e)
		{
			List<string> remainedAttr = new List<string>();
			foreach (ListViewItem item in lstAttributes.Items)
			{
				if (!remainedAttr.Contains(item.SubItems[0].Text))
					remainedAttr.Add(item.SubItems[0].Text);
			}
			if (!remainedAttr.Contains(txtAttr.Text))
			{
				config.AddHandledAtt(cachedTag.Name, txtAttr.Text);
				OnChanged(sender, e);
				RefreshAttributeList();
				LoadControlStatesForAttribute(txtAttr.Text);
			}
			UpdateAttributeInformation();
		}

		private void txtAttr_TextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}
		private void txtAttr_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r' && btnAddAttr.Enabled)	//Enter
			{
				e.Handled = true;
				btnAddAttr_Click(null, null);
			}
		}
		#endregion
		
		#region Other tags and attributes tab
		/// <summary>Remove everything</summary>
		private void btnClearAll_Click(object sender, EventArgs e)
		{
			// The config is cleared only after a yes in the confirmation box.
			string messageText = RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.ClearListConfirm.Text");
			string messageCptn = RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.ClearListConfirm.Caption");
			if (MessageBox.Show(ParentForm, messageText, messageCptn, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				config.Clear();
			}
		}

		/// <summary>
		/// Removes the selected attribute of the cached tag and rebuilds the attribute list at
		/// once.
		/// </summary>
		private void btnDeleteAttr_Click(object sender, EventArgs e)
		{
			config.RemoveAttribute(cachedTag.Name, lstAttributes.SelectedItems[0].SubItems[0].Text);
			RefreshAttributeList();
			OnChanged(sender, e);
		}

		private void lstAttributes_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			if (e.Column != 0)
				return;

			switch (lstAttributes.Sorting)
			{
				case SortOrder.None:
				case SortOrder.Ascending:
					lstAttributes.Sorting = SortOrder.Descending;
					(lstAttributes.ListViewItemSorter as ListSorter).SortOrder = SortOrder.Descending;
					break;
				case SortOrder.Descending:
					lstAttributes.Sorting = SortOrder.Ascending;
					(lstAttributes.ListViewItemSorter as ListSorter).SortOrder = SortOrder.Ascending;
					break;
			}
			lstAttributes.Sort();

			//make sure that as a result of sorting the selected element is visible....
			if (lstAttributes.SelectedItems.Count > 0)
				lstAttributes.SelectedItems[0].EnsureVisible();

		}

		/// <summary>
		/// Opens the non-translation editor seeded with the attribute's current type and values.
		/// Only OK writes them back, marks the config dirty and refreshes the info column.
		/// </summary>
		private void btnAttrNonTrans_Click(object sender, EventArgs e)
		{
			using (MuLiXMLXmlAttributeNonTransForm_v2 nonTransForm = new MuLiXMLXmlAttributeNonTransForm_v2(cachedAtt.NonTransType, cachedAtt.NonTransValues))
			{
				if (nonTransForm.ShowDialog() == DialogResult.OK)
				{
					config.Dirty = true;
					OnChanged(sender, e);
					cachedAtt.NonTransType = nonTransForm.NonTransType;
					cachedAtt.SetNonTransValues(nonTransForm.NonTransValues);
					UpdateAttributeInformation();
				}
			}
		}

		/// <summary>
		/// Fills the instance list with 1-based numbers, one per occurrence of the tag in the
		/// chosen file, and selects the first. With no file chosen, both the preview and the list
		/// are cleared.
		/// </summary>
		private void comboFiles_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (comboFiles.SelectedIndex < 0 || comboFiles.Items.Count == 0)
			{
				rtbOccurrence.Text = "";
				listItems.Items.Clear();
				return;
			}

			// Example: a count of 3 gives the entries 1, 2 and 3. The list index later passed as
			// the occurrence index is one less than the number shown.
			int tagCount = config.GetTagOccurenceCount(cachedTag.Name, comboFiles.Text);
			listItems.Items.Clear();
			for (int i = 0; i < tagCount; i++)
			{
				listItems.Items.Add((i + 1).ToString());
			}

			// Selecting index 0 raises listItems_SelectedIndexChanged, which draws the first
			// occurrence.
			if (listItems.Items.Count > 0) listItems.SelectedIndex = 0;
		}

		private void listItems_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A cleared instance selection empties the occurrence text.
			if (listItems.SelectedIndex < 0)
			{
				rtbOccurrence.Text = "";
				return;
			}
			UpdateOccurencePreview();
		}

		/// <summary>
		/// Shows the chosen occurrence with the tag name in red and, when found inside the same
		/// tag, the cached attribute name in green. The caret is then moved to the tag name and
		/// scrolled into view.
		/// </summary>
		private void UpdateOccurencePreview()
		{
			// Without a cached tag there is nothing to look up, so the text and the instance list
			// are emptied.
			if (cachedTag == null)
			{
				rtbOccurrence.Text = "";
				listItems.Items.Clear();
				return;
			}

			using (new CursorChanger(Cursors.WaitCursor))
			{
				rtbOccurrence.Text = "";
				if (comboFiles.Items.Count == 0)
					return;

				// An empty string from the config ends the method, leaving the preview already
				// cleared.
				String fullText = config.GetTagOccurence(cachedTag.Name, comboFiles.Text, listItems.SelectedIndex);
				if (fullText == "") return;

				int tagOccurenceCount = config.GetSameOccurenceCount(cachedTag.Name, comboFiles.Text, listItems.SelectedIndex);

				// tagIndex starts at -1 so that the first search begins at position 0.
				int tagIndex = -1;
				int attrIndex;

				//in the case of nested tags (listing them is not implmented yet)
				for (int i = 0; i <= tagOccurenceCount; i++)
				{
					// Each pass moves tagIndex to the next hit of '<' plus the tag name. The while
					// skips hits whose next character is not whitespace, '>' or '/', so '<item' is
					// not taken as '<it'. The loop runs tagOccurenceCount + 1 times.
					while (!Char.IsWhiteSpace(fullText[fullText.IndexOf("<" + cachedTag.Name, tagIndex + 1) + cachedTag.Name.Length + 1]) &&
							!(fullText[fullText.IndexOf("<" + cachedTag.Name, tagIndex + 1) + cachedTag.Name.Length + 1] == '>') &&
							!(fullText[fullText.IndexOf("<" + cachedTag.Name, tagIndex + 1) + cachedTag.Name.Length + 1] == '/'))
						tagIndex = fullText.IndexOf("<" + cachedTag.Name, tagIndex + 1);
					tagIndex = fullText.IndexOf("<" + cachedTag.Name, tagIndex + 1);
				}

				// Example: for '<p class=...>' found at 0, tagIndex becomes 1, the start of the
				// name p.
				tagIndex++; //because we look for < and we never should show this char...

				attrIndex = -1;

				// The attribute is searched only after the tag name, and only when that position
				// lies inside the text.
				if (cachedAtt != null && cachedAtt.Name != null && (tagIndex + cachedTag.Name.Length) < fullText.Length)
				{
					attrIndex = fullText.IndexOf(cachedAtt.Name, tagIndex + cachedTag.Name.Length);
				}

				// A '<' between the tag name and the attribute hit means the hit belongs to a
				// later element, so the attribute is treated as absent.
				for (int i = tagIndex; i < attrIndex; i++)
					if (fullText[i] == '<')	//we ignore any other declaration as if our tag does not contain the attribute
					{
						attrIndex = -1;
						break;
					}
				//get the occurrence text and based on the attribute and the tag name, set the colors accordingly.
				rtbOccurrence.SelectionColor = Color.Black;
				// Each piece is appended by setting SelectionColor and then SelectedText at the
				// caret, which starts at 0 in the cleared box. The pieces therefore come out in
				// order, each with its own color.
				rtbOccurrence.SelectedText = fullText.Substring(0, tagIndex);

				rtbOccurrence.SelectionColor = Color.Red;
				rtbOccurrence.SelectedText = fullText.Substring(tagIndex, cachedTag.Name.Length);

				if (attrIndex == -1)
				{
					rtbOccurrence.SelectionColor = Color.Black;
					rtbOccurrence.SelectedText = fullText.Substring(tagIndex + cachedTag.Name.Length);
				}
				else
				{
					rtbOccurrence.SelectionColor = Color.Black;
					rtbOccurrence.SelectedText = fullText.Substring(tagIndex + cachedTag.Name.Length, attrIndex - tagIndex - cachedTag.Name.Length);

					rtbOccurrence.SelectionColor = Color.Green;
					rtbOccurrence.SelectedText = fullText.Substring(attrIndex, cachedAtt.Name.Length);

					rtbOccurrence.SelectionColor = Color.Black;
					rtbOccurrence.SelectedText = fullText.Substring(attrIndex + cachedAtt.Name.Length);
				}
				rtbOccurrence.Select(tagIndex, 0);
				rtbOccurrence.ScrollToCaret();
			}
		}

		#endregion

		#region Entities
		/// <summary>
		/// Forces the first group to stay checked whatever the user does. It then adds or removes
		/// the item's group in the config to match the new state.
		/// </summary>
		private void listEntityGroupes_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (e.Index == 0)
				e.NewValue = CheckState.Checked;
			switch (e.NewValue)
			{
				case CheckState.Unchecked:
					config.RemoveSupportedEntityGroup((XmlEntityGroups)(listEntityGroupes.Items[e.Index].Tag));
					break;
				case CheckState.Checked:
					config.AddSupportedEntityGroup((XmlEntityGroups)(listEntityGroupes.Items[e.Index].Tag));
					break;
			}
		}

		/// <summary>
		/// A click that selects a group toggles its check box instead and clears the selection, so
		/// the same item can be clicked again. Toggling the first group is undone by the ItemCheck
		/// handler.
		/// </summary>
		private void listEntityGroupes_SelectedIndexChanged(object sender, EventArgs e)
		{
			//we simply change the state of the selected entry without caring if it is marked and preventing user to turn of the first entry
			//since it can not be unmarked we suppose that people will not try to unmark it....
			if (listEntityGroupes.SelectedItems.Count > 0)
			{
				foreach (ListViewItem item in listEntityGroupes.SelectedItems)
				{
					item.Selected = false;
					item.Checked = !item.Checked;
				}
			}
		}

		/// <summary>
		/// Copies the selected custom entity into the edit fields. With nothing selected, the
		/// fields keep their text.
		/// </summary>
		private void listCustomEntities_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (listCustomEntities.SelectedIndices.Count != 0)
				LoadControlStatesForEntity(listCustomEntities.SelectedItems[0].SubItems[0].Text);
			UpdateControlStates();
		}

		/// <summary>
		/// Fills the name, representation type, character and code from the config's entity. A
		/// character value of 0 or less leaves both text boxes empty.
		/// </summary>
		private void LoadControlStatesForEntity(string entname)
		{
			XmlEntity_v2 cachedEntity = config.GetCustomEntity(entname);
			if (cachedEntity != null)
			{
				textEntity.Text = cachedEntity.Name;
				switch (cachedEntity.Type)
				{
					case EntityRepresentationType.Character:
						radioEntityChar.Checked = true;
						break;
					case EntityRepresentationType.InlineTag:
						radioEntityInline.Checked = true;
						break;
				}
				textCharacter.Text = cachedEntity.Character > 0 ? ((char)cachedEntity.Character).ToString() : "";
				// The code is shown in decimal. Setting it raises textUnicode_TextChanged, which
				// rewrites textCharacter from the code.
				textUnicode.Text = cachedEntity.Character > 0 ? cachedEntity.Character.ToString() : "";
			}
		}

		private void textEntity_TextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// Converts the typed code to its character. Values from 0x10000 to 0x10FFFF become a
		/// surrogate pair, other positive values a single char, and zero or invalid input empties
		/// the box.
		/// </summary>
		private void textUnicode_TextChanged(object sender, EventArgs e)
		{
			int code = GetCodeFromUncodeTextBox(textUnicode.Text);
			if (code > 0)
			{
				// Setting textCharacter raises textCharacter_TextChanged, which writes the code
				// back, and the exchange stops once neither text changes. Example: typing 065
				// gives 'A', rewrites the code as 65, and the resulting 'A' is unchanged.
				textCharacter.Text = (code > 0xFFFF && code <= 0x10FFFF) ? char.ConvertFromUtf32(code) : ((char)code).ToString();
			}
			else
				textCharacter.Text = "";
			UpdateControlStates();
		}

		/// <summary>
		/// Parses an entry prefixed with x as hexadecimal and one starting with a digit as decimal.
		/// An empty entry returns -1 with no message, and any failure shows an error box and
		/// returns -1. Example: x41 and 65 both give 65.
		/// </summary>
		private int GetCodeFromUncodeTextBox(string text)
		{
			int code = -1;
			if (text.Length > 0)
			{
				if (Char.ToUpper(text[0], CultureInfo.InvariantCulture) == 'X' && text.Length > 1)
				{
					try
					{
						// A failed TryParse is turned into an ArgumentException so that it reaches
						// the same error box as other format errors.
						if (!Int32.TryParse(text.Substring(1).Trim(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
							throw new ArgumentException();
					}
					catch (ArgumentException)
					{
						MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.InvalidCodeFormat"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						return -1;
					}
				}
				else if (Char.IsDigit(text[0]))
				{
					try
					{
						// Decimal parsing uses the current culture, whereas the hex branch uses
						// the invariant culture.
						if (!Int32.TryParse(text.Trim(), out code))
							throw new ArgumentException();
					}
					catch (ArgumentException)
					{
						MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.InvalidCodeFormat"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						return -1;
					}
				}
				else
				{
					if (text != "-1") //if it is "-1" we do not throw an error - -1 messes up the things we use for unicode value "text is Empty"
						MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.InvalidCodeFormat"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return -1;
				}
			}
			return code;
		}

		/// <summary>
		/// Writes the typed character's code into textUnicode, as hex with an x prefix when that
		/// box already starts with x and otherwise as decimal. A surrogate pair counts as one code
		/// point, and an empty box empties the code.
		/// </summary>
		private void textCharacter_TextChanged(object sender, EventArgs e)
		{
			if (textCharacter.Text.Length > 0)
			{
				int charCode = char.IsSurrogatePair(textCharacter.Text, 0) ? char.ConvertToUtf32(textCharacter.Text, 0) : textCharacter.Text[0];
				if (textUnicode.Text.Trim().Length > 0 && textUnicode.Text.ToUpper(CultureInfo.InvariantCulture).Trim()[0] == 'X')
				{
					textUnicode.Text = "x" + ToHex(charCode);
				}
				else
				{
					textUnicode.Text = charCode.ToString();
				}
			}
			else
			{
				textUnicode.Text = "";
			}
			UpdateControlStates();
		}

		/// <summary>Converts an integer into its hexadecimal representation (in lowercase)</summary>
		/// <param name="num">Number to convert</param>
		private string ToHex(int num)
		{
			// Builds the digits from least significant upward by repeated division by 16,
			// prepending each one. Example: 255 gives 15 and then 15, so 'ff'. Zero or a negative
			// number gives an empty string because the loop never runs.
			string result = "";
			while (num > 0)
			{
				int part = num % 16;
				num = num / 16;

				switch (part)
				{
					case 15:
						result = "f" + result;
						break;
					case 14:
						result = "e" + result;
						break;
					case 13:
						result = "d" + result;
						break;
					case 12:
						result = "c" + result;
						break;
					case 11:
						result = "b" + result;
						break;
					case 10:
						result = "a" + result;
						break;
					case 9:
					case 8:
					case 7:
					case 6:
					case 5:
					case 4:
					case 3:
					case 2:
					case 1:
					case 0:
						result = part.ToString() + result;
						break;
				}
			}
			return result;
		}

		private void radioEntityChar_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}
		private void radioEntityTag_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}
		private void radioEntityInline_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}
		private void btnPopulateCustomEntites_Click(object sender, EventArgs e)
		{
			// Reads entity lists from the samples with progress, then lets the config fill its
			// custom entity list from them.
			using (new CursorChanger(Cursors.WaitCursor))
			{
				RefreshEntityList();

				config.PopulateEntityListFromSampleFiles();
			}
		}

		private void btnRemoveCustom_Click(object sender, EventArgs e)
		{
			if (listCustomEntities.SelectedItems.Count > 0)
			{
				// Removes the selected entity from the config only. The list row itself is not
				// touched here.
				config.RemoveEntity(listCustomEntities.SelectedItems[0].SubItems[0].Text);
			}
		}

		/// <summary>
		/// A row already showing the typed name is updated in place, with its row texts rewritten.
		/// Otherwise a new entity is added with the chosen type and code, and InlineTag is the
		/// default when neither radio button is checked.
		/// </summary>
		private void btnAddCustom_Click(object sender, EventArgs e)
		{	//add and update is the very same thing
			foreach (ListViewItem item in listCustomEntities.Items)
			{
				if (item.SubItems[0].Text == textEntity.Text)
				{	//update
					config.Dirty = true;
					
					XmlEntity_v2 entity = config.GetCustomEntity(textEntity.Text);
					if (radioEntityChar.Checked)
					{
						// The code is parsed again from textUnicode. When inline is chosen, the
						// stored character is kept as it is.
						entity.Character = GetCodeFromUncodeTextBox(textUnicode.Text);
						entity.Type = EntityRepresentationType.Character;
					}
					else if (radioEntityInline.Checked)
					{
						entity.Type = EntityRepresentationType.InlineTag;
					}

					item.SubItems[1].Text = entity.GetInfo();
					item.SubItems[2].Text = ((char)entity.Character).ToString();
					item.SubItems[3].Text = entity.Character.ToString();
					return;
				}
			}
			//add
			EntityRepresentationType entType = EntityRepresentationType.InlineTag;
			if (radioEntityChar.Checked)
				entType = EntityRepresentationType.Character;
			else if (radioEntityInline.Checked)
				entType = EntityRepresentationType.InlineTag;

			// The code is parsed for inline entities too, so an empty code box passes -1.
			config.AddHandledEntity(textEntity.Text, entType, GetCodeFromUncodeTextBox(textUnicode.Text));
			OnChanged(sender, e);
		}
		#endregion

		/// <summary>
		/// True when the config carries unsaved edits or the base control has recorded a change.
		/// </summary>
		public bool Dirty
		{
			get
			{
				return config.Dirty || base.HasChanges;
			}
		}

		internal void PrepareForSaveConfigration()
		{
			// lets see if there is any inconsistenty between custom entities and inline tag names
			if (!config.CheckEntityConsistency())
			{
				// Shown only when the config's consistency check between custom entities and
				// inline tag names fails. The dialog lists the entities the config reports.
				using (MuLiXMLInconsistentEntitiesAnounceForm form = new MuLiXMLInconsistentEntitiesAnounceForm(config.GetInconsistentEntities()))
				{
					form.ShowDialog();
				}
				return;
			}
		}
		
		/// <summary>
		/// The getter hands out the edited instance. The setter copies the given configuration's
		/// data into that instance without replacing the reference, so the event subscriptions stay
		/// on the same object. It then reloads every control and clears the change state.
		/// </summary>
		public override DocumentConverterConfigurationBase Configuration
		{
			get { return config; }
			set
			{
				config.CopyData(value);
				LoadDataFromConfiguration();
				UpdateImportRuleList();
				config.Dirty = false;
				base.ResetChanged();
			}
		}

		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
				using (new CursorChanger(Cursors.WaitCursor))
				{
					// Index 2 is the tags and attributes page in the designer's tab order, and
					// selecting it rereads the tag lists from the samples.
					if (tabControl.SelectedIndex == 2)		//handled tags and entities tab
						RefreshConfigTagList();
			}
		}

		/// <summary>Do the reading in the background - MuLiXMLTaglistUpdateProcessForm should handle the rest of the stuff automatically</summary>
		void RefreshConfigTagList()
		{
			// The worker and the maximum progress are given to the form before it is shown. A
			// Cancel result means the reading was interrupted, and a message says so.
			using (MuLiXMLTaglistUpdateProcessForm progressForm = new MuLiXMLTaglistUpdateProcessForm(bgwReadTagLists))
			{
				progressForm.MaxProgress = config.GetTagListUpdateMaxProgress();
				if (progressForm.ShowDialogWithBackGroundProcess() == DialogResult.Cancel)
				{
					string messageText = RentaZoResourceManager.Instance.GetString("XmlConfiguratorControl.ReadTagListsInterrupted.Text");
					string messageCptn = RentaZoResourceManager.Instance.GetString("XmlConfiguratorControl.ParsingInterrupted.Caption");
					MessageBox.Show(this.ParentForm, messageText, messageCptn, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
		}

		/// <summary>Do the reading in the background - MuLiXMLTaglistUpdateProcessForm should handle the rest of the stuff automatically</summary>
		void RefreshEntityList()
		{
			// Same flow for the entity lists, using the same maximum progress value as the tag
			// list read.
			using (MuLiXMLTaglistUpdateProcessForm progressForm = new MuLiXMLTaglistUpdateProcessForm(bgwReadEntityLists))
			{
				progressForm.MaxProgress = config.GetTagListUpdateMaxProgress();
				if (progressForm.ShowDialogWithBackGroundProcess() == DialogResult.Cancel)
				{
					string messageText = RentaZoResourceManager.Instance.GetString("XmlConfiguratorControl.ReadEntyListsInterrupted.Text");
					string messageCptn = RentaZoResourceManager.Instance.GetString("XmlConfiguratorControl.ParsingInterrupted.Caption");
					MessageBox.Show(this.ParentForm, messageText, messageCptn, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
		}

		/// <summary>
		/// Runs on the worker thread and expects the progress form as its argument. It waits in 100
		/// ms steps until the form has a window handle, then has the config read the tag lists,
		/// reporting through a controller wrapped around the form.
		/// </summary>
		private void bgwReadTagLists_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			MuLiXMLTaglistUpdateProcessForm progressForm = e.Argument as MuLiXMLTaglistUpdateProcessForm;
			while (!progressForm.IsHandleCreated)
				System.Threading.Thread.Sleep(100);

			config.ReadTagLists(new MuLiXML.UI.Configuration.MuLiXMLTaglistUpdateProcessFormController(progressForm));
		}

		/// <summary>
		/// Same as the tag list worker, but has the config read the entity lists.
		/// </summary>
		private void bgwReadEntityLists_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			MuLiXMLTaglistUpdateProcessForm progressForm = e.Argument as MuLiXMLTaglistUpdateProcessForm;
			while (!progressForm.IsHandleCreated)
				System.Threading.Thread.Sleep(100);

			config.ReadEntityLists(new MuLiXML.UI.Configuration.MuLiXMLTaglistUpdateProcessFormController(progressForm));
		}

		#region IUserConfiguratorControl members
		/// <summary>
		/// Same combination as Dirty, with the two checks in the opposite order.
		/// </summary>
		public override bool HasChanges
		{
			get
			{
				return base.HasChanges || config.Dirty;
			}
		}
		/// <summary>
		/// Always true for this control.
		/// </summary>
		public override bool SupportsAutomaticConfigSelection
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// The base class handles its own change state, and the config's dirty flag is cleared
		/// after a save.
		/// </summary>
		public override void OnConfigurationSaved()
		{
			base.OnConfigurationSaved();
			config.Dirty = false;
		}
		#endregion

		#region Import rule methods

		/// <summary>
		/// Rebuilds the rule list from scratch with each rule's display string, in the config's
		/// order.
		/// </summary>
		private void UpdateImportRuleList()
		{
			lbImportRules.Items.Clear();
			if (config == null || config.ImportRules == null)
				return;
			foreach (ImportRule rule in config.ImportRules)
			{
				lbImportRules.Items.Add(rule.DisplayString());
			}
		}


		/// <summary>
		/// Enables the type combo together with the box. Checking selects Information when nothing
		/// is selected and stores the type for the combo index, while unchecking stores
		/// NoHighlight. The config is marked dirty on every call.
		/// </summary>
		private void cbHighlight_CheckedChanged(object sender, EventArgs e)
		{
			cmbHighlight.Enabled = cbHighlight.Checked;
			if (cbHighlight.Checked)
			{
				// Setting SelectedIndex raises cmbHighlight_SelectedIndexChanged, which stores
				// Information. The switch below then stores the same value.
				if (cmbHighlight.SelectedIndex < 0)
					cmbHighlight.SelectedIndex = 0;
				switch (cmbHighlight.SelectedIndex)
				{
					case 0:
						cachedTag.Highlight = HighlightType.Information;
						break;
					case 1:
						cachedTag.Highlight = HighlightType.Warning;
						break;
					case 2:
						cachedTag.Highlight = HighlightType.Error;
						break;
					case 3:
						cachedTag.Highlight = HighlightType.Other;
						break;
				}
			}
			else
			{
				cachedTag.Highlight = HighlightType.NoHighlight;
			}
			config.Dirty = true;
			UpdateControlStates();
			UpdateTagInformation();
			OnChanged(sender, e);
		}

		/// <summary>
		/// Maps indices 0 to 3 back to the highlight types in the order of
		/// InitializeHighlightCombo. Dirty is set only on a real change.
		/// </summary>
		private void cmbHighlight_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cmbHighlight.SelectedIndex >= 0)
			{
				HighlightType oldHighlight = cachedTag.Highlight;
				switch (cmbHighlight.SelectedIndex)
				{
					case 0:
						cachedTag.Highlight = HighlightType.Information;
						break;
					case 1:
						cachedTag.Highlight = HighlightType.Warning;
						break;
					case 2:
						cachedTag.Highlight = HighlightType.Error;
						break;
					case 3:
						cachedTag.Highlight = HighlightType.Other;
						break;
				}
				if (oldHighlight != cachedTag.Highlight)
					config.Dirty = true;
			}
			UpdateTagInformation();
			OnChanged(sender, e);
		}

		/// <summary>
		/// The dialog edits cloned rules, so cancelling leaves the config's rules untouched. On OK
		/// the edited list replaces them. The list and the change state are updated only if the
		/// count differs or any rule compares unequal through Equals.
		/// </summary>
		private void btnEditRules_Click(object sender, EventArgs e)
		{
			ImportRuleBuilderForm rulebuilderForm = new ImportRuleBuilderForm(GetCopyOfImportRules(), config.SampleFilePaths);
			DialogResult res = rulebuilderForm.ShowDialog();
			bool changed = false;
			if (res == DialogResult.OK)
			{
				if (config.ImportRules.Count == rulebuilderForm.ImportRules.Count)
				{
					for (int i = 0; i < config.ImportRules.Count; i++)
					{
						if (!config.ImportRules[i].Equals(rulebuilderForm.ImportRules[i]))
							changed = true;
					}
				}
				else
					changed = true;
				config.ImportRules = rulebuilderForm.ImportRules;
			}
			rulebuilderForm.Dispose();
			if (changed)
			{
				UpdateImportRuleList();
				OnChanged(sender, e);
			}

		}

		/// <summary>
		/// Clones each rule into a new list, so edits in the rule dialog do not reach the config's
		/// rule objects before OK.
		/// </summary>
		private List<ImportRule> GetCopyOfImportRules()
		{
			List<ImportRule> importRules = new List<ImportRule>();

			foreach (ImportRule rule in config.ImportRules)
			{
				ImportRule cloned = (ImportRule)rule.Clone();
				importRules.Add(cloned);
			}
			return importRules;
		}

		#endregion

		private void cbDefNormalizeWS_CheckedChanged(object sender, EventArgs e)
		{
			// Each general option is written to the config as soon as its box changes, then
			// reported through OnChanged.
			config.NormalizeWhiteSpaceByDef = cbDefNormalizeWS.Checked;
			OnChanged(sender, e);
		}

		private void cbObserveXmlSpace_CheckedChanged(object sender, EventArgs e)
		{
			config.ObserveSpaceAttribute = cbObserveXmlSpace.Checked;
			OnChanged(sender, e);
		}

		private void cbTreatNewLinesAsSegmentBreak_CheckedChanged(object sender, EventArgs e)
		{
			config.TreatNewLineAsSegmentBreak = cbTreatNewLinesAsSegmentBreak.Checked;
			OnChanged(sender, e);
		}

		private void cbImportPIsAsInlineTags_CheckedChanged(object sender, EventArgs e)
		{
			config.ImportPIsAsInlineTags = cbImportPIsAsInlineTags.Checked;
			OnChanged(sender, e);
		}

		/// <summary>
		/// Keep correction applies only with incomplete-file processing. Turning that off disables
		/// and unchecks the box, and its own handler then clears KeepCorrection.
		/// </summary>
		private void cbTryProcessingIncompFiles_CheckedChanged(object sender, EventArgs e)
		{
			config.TryProcessingIncompFiles = cbTryProcessingIncompFiles.Checked;
			cbKeepCorrection.Enabled = config.TryProcessingIncompFiles;
			if (!config.TryProcessingIncompFiles)
				cbKeepCorrection.Checked = false;
			OnChanged(sender, e);
		}

		private void cbTargetTextMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			config.TargetImportMode = (MuLiXMLConfig.TargetImportModes)cbTargetTextMode.SelectedIndex;
			OnChanged(sender, e);
		}


		private void cbKeepCorrection_CheckedChanged(object sender, EventArgs e)
		{
			config.KeepCorrection = cbKeepCorrection.Checked;
			OnChanged(sender, e);
		}

		/// <summary>
		/// Index plus one is the TagRequiredType value. An unchanged value returns early, so
		/// loading a tag does not report changes.
		/// </summary>
		private void cmbTagRequired_SelectedIndexChanged(object sender, EventArgs e)
		{
			if ((int)cachedTag.TagRequired == (cmbTagRequired.SelectedIndex + 1))
				return;
			cachedTag.TagRequired = (TagRequiredType)(cmbTagRequired.SelectedIndex + 1);
			config.Dirty = true;
			OnChanged(sender, e);
			UpdateControlStates();
			UpdateTagInformation();
		}


		#region Code provided by the Visual Studio designer

		/// <summary>
		/// Disposes the designer's component container, which owns the tooltip, before the base
		/// disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds all tabs and controls and wires their events, so the handlers are active before
		/// the constructor loads data. The 16 entity group items are added here in the order that
		/// InitializeEntityGroupTags tags them by position.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MuLiXMLConfigControl));
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] { "XML Predefined", "sadf", "", "" }, -1);
			System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("HTML Symbol");
			System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem("HTML Special");
			System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem("HTML Latin 1");
			System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem("ISOAMSA Added Math Symbols: Arrows");
			System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem("ISOAMSB Added Math Symbols: Binary Operators");
			System.Windows.Forms.ListViewItem listViewItem7 = new System.Windows.Forms.ListViewItem("ISOAMSC Added Math Symbols: Delimiters");
			System.Windows.Forms.ListViewItem listViewItem8 = new System.Windows.Forms.ListViewItem("ISOAMSN Added Math Symbols: Negated Relations");
			System.Windows.Forms.ListViewItem listViewItem9 = new System.Windows.Forms.ListViewItem("ISOAMSO Added Math Symbols: Ordinary");
			System.Windows.Forms.ListViewItem listViewItem10 = new System.Windows.Forms.ListViewItem("ISOAMSR Added Math Symbols: Relations");
			System.Windows.Forms.ListViewItem listViewItem11 = new System.Windows.Forms.ListViewItem("ISOTECH General Technical");
			System.Windows.Forms.ListViewItem listViewItem12 = new System.Windows.Forms.ListViewItem("ISOPUB Publishing");
			System.Windows.Forms.ListViewItem listViewItem13 = new System.Windows.Forms.ListViewItem("ISODIA Diacritical Marks");
			System.Windows.Forms.ListViewItem listViewItem14 = new System.Windows.Forms.ListViewItem("ISONUM Numeric and Line Drawing");
			System.Windows.Forms.ListViewItem listViewItem15 = new System.Windows.Forms.ListViewItem("MMLALIAS MathML Aliases");
			System.Windows.Forms.ListViewItem listViewItem16 = new System.Windows.Forms.ListViewItem("MMLEXTRA MathML Additions");
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tpFilePreview = new System.Windows.Forms.TabPage();
			this.groupFiles = new System.Windows.Forms.GroupBox();
			this.btnBrowseDtd = new System.Windows.Forms.Button();
			this.lblDTD = new System.Windows.Forms.Label();
			this.textDTDorXSD = new System.Windows.Forms.TextBox();
			this.btnRemoveFile = new System.Windows.Forms.Button();
			this.btnAddFile = new System.Windows.Forms.Button();
			this.listFiles = new System.Windows.Forms.ListBox();
			this.groupEncoding = new System.Windows.Forms.GroupBox();
			this.lblFilePreview = new System.Windows.Forms.Label();
			this.comboPreviewdFile = new System.Windows.Forms.ComboBox();
			this.textPreview = new System.Windows.Forms.TextBox();
			this.lblSelectEncoding = new System.Windows.Forms.Label();
			this.listEncodings = new System.Windows.Forms.ListBox();
			this.tpImportRules = new System.Windows.Forms.TabPage();
			this.btnEditRules = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.lbImportRules = new System.Windows.Forms.ListBox();
			this.tpTagsAttributes = new System.Windows.Forms.TabPage();
			this.cmbTagRequired = new System.Windows.Forms.ComboBox();
			this.lblTagRequired = new System.Windows.Forms.Label();
			this.cmbHighlight = new System.Windows.Forms.ComboBox();
			this.lblHighlight = new System.Windows.Forms.Label();
			this.cbHighlight = new System.Windows.Forms.CheckBox();
			this.btnDeleteAttr = new System.Windows.Forms.Button();
			this.btnAddAttr = new System.Windows.Forms.Button();
			this.txtAttr = new System.Windows.Forms.TextBox();
			this.btnAttrNonTrans = new System.Windows.Forms.Button();
			this.cbAttrFiltered = new System.Windows.Forms.CheckBox();
			this.cbAttrRequired = new System.Windows.Forms.CheckBox();
			this.cbAttrTranslatable = new System.Windows.Forms.CheckBox();
			this.lblAttrSettings = new System.Windows.Forms.Label();
			this.btnPopulate = new System.Windows.Forms.Button();
			this.btnClearAll = new System.Windows.Forms.Button();
			this.btnDeleteTag = new System.Windows.Forms.Button();
			this.btnAddTag = new System.Windows.Forms.Button();
			this.txtTag = new System.Windows.Forms.TextBox();
			this.lblAttributes = new System.Windows.Forms.Label();
			this.lstAttributes = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.cmbTagWS = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.cbInline = new System.Windows.Forms.CheckBox();
			this.cbNonTrans = new System.Windows.Forms.CheckBox();
			this.lblTagSettings = new System.Windows.Forms.Label();
			this.lblTags = new System.Windows.Forms.Label();
			this.lstHandledTags = new System.Windows.Forms.ListView();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colInfo = new System.Windows.Forms.ColumnHeader();
			this.groupOccurrences = new System.Windows.Forms.GroupBox();
			this.lblInstance = new System.Windows.Forms.Label();
			this.lblFile = new System.Windows.Forms.Label();
			this.comboFiles = new System.Windows.Forms.ComboBox();
			this.rtbOccurrence = new System.Windows.Forms.RichTextBox();
			this.listItems = new System.Windows.Forms.ListBox();
			this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.tpEntities = new System.Windows.Forms.TabPage();
			this.listEntityGroupes = new System.Windows.Forms.ListView();
			this.horizontalLine2 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.radioEntityInline = new System.Windows.Forms.RadioButton();
			this.lblEntity = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.radioEntityChar = new System.Windows.Forms.RadioButton();
			this.lblSemiColon = new System.Windows.Forms.Label();
			this.lblAmpersand = new System.Windows.Forms.Label();
			this.textEntity = new System.Windows.Forms.TextBox();
			this.textCharacter = new System.Windows.Forms.TextBox();
			this.lblUnicodeEquals = new System.Windows.Forms.Label();
			this.textUnicode = new System.Windows.Forms.TextBox();
			this.lblUnicodePrefix = new System.Windows.Forms.Label();
			this.btnRemoveCustom = new System.Windows.Forms.Button();
			this.btnAddCustom = new System.Windows.Forms.Button();
			this.btnPopulateCustomEntites = new System.Windows.Forms.Button();
			this.listCustomEntities = new System.Windows.Forms.ListView();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
			this.lblCustomEntities = new System.Windows.Forms.Label();
			this.lblEntityGroups = new System.Windows.Forms.Label();
			this.tbGeneral = new System.Windows.Forms.TabPage();
			this.gbHandlingIncompFiles = new System.Windows.Forms.GroupBox();
			this.cbKeepCorrection = new System.Windows.Forms.CheckBox();
			this.cbTryProcessingIncompFiles = new System.Windows.Forms.CheckBox();
			this.gbContent = new System.Windows.Forms.GroupBox();
			this.cbTargetTextMode = new System.Windows.Forms.ComboBox();
			this.lblTargetText = new System.Windows.Forms.Label();
			this.cbImportPIsAsInlineTags = new System.Windows.Forms.CheckBox();
			this.cbTreatNewLinesAsSegmentBreak = new System.Windows.Forms.CheckBox();
			this.cbObserveXmlSpace = new System.Windows.Forms.CheckBox();
			this.cbDefNormalizeWS = new System.Windows.Forms.CheckBox();
			this.bgwReadTagLists = new System.ComponentModel.BackgroundWorker();
			this.bgwReadEntityLists = new System.ComponentModel.BackgroundWorker();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.tabControl.SuspendLayout();
			this.tpFilePreview.SuspendLayout();
			this.groupFiles.SuspendLayout();
			this.groupEncoding.SuspendLayout();
			this.tpImportRules.SuspendLayout();
			this.tpTagsAttributes.SuspendLayout();
			this.groupOccurrences.SuspendLayout();
			this.tpEntities.SuspendLayout();
			this.tbGeneral.SuspendLayout();
			this.gbHandlingIncompFiles.SuspendLayout();
			this.gbContent.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.Add(this.tpFilePreview);
			this.tabControl.Controls.Add(this.tpImportRules);
			this.tabControl.Controls.Add(this.tpTagsAttributes);
			this.tabControl.Controls.Add(this.tpEntities);
			this.tabControl.Controls.Add(this.tbGeneral);
			this.tabControl.Location = new System.Drawing.Point(5, 3);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(496, 535);
			this.tabControl.TabIndex = 0;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// tpFilePreview
			// 
			this.tpFilePreview.Controls.Add(this.groupFiles);
			this.tpFilePreview.Controls.Add(this.groupEncoding);
			this.tpFilePreview.Location = new System.Drawing.Point(4, 22);
			this.tpFilePreview.Name = "tpFilePreview";
			this.tpFilePreview.Size = new System.Drawing.Size(488, 509);
			this.tpFilePreview.TabIndex = 0;
			this.tpFilePreview.Text = "Encoding and reference files";
			this.tpFilePreview.UseVisualStyleBackColor = true;
			// 
			// groupFiles
			// 
			this.groupFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.groupFiles.Controls.Add(this.btnBrowseDtd);
			this.groupFiles.Controls.Add(this.lblDTD);
			this.groupFiles.Controls.Add(this.textDTDorXSD);
			this.groupFiles.Controls.Add(this.btnRemoveFile);
			this.groupFiles.Controls.Add(this.btnAddFile);
			this.groupFiles.Controls.Add(this.listFiles);
			this.groupFiles.Location = new System.Drawing.Point(4, 332);
			this.groupFiles.Name = "groupFiles";
			this.groupFiles.Size = new System.Drawing.Size(480, 172);
			this.groupFiles.TabIndex = 1;
			this.groupFiles.TabStop = false;
			this.groupFiles.Text = "Reference files and DTD";
			// 
			// btnBrowseDtd
			// 
			this.btnBrowseDtd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowseDtd.Location = new System.Drawing.Point(336, 143);
			this.btnBrowseDtd.Name = "btnBrowseDtd";
			this.btnBrowseDtd.Size = new System.Drawing.Size(136, 23);
			this.btnBrowseDtd.TabIndex = 5;
			this.btnBrowseDtd.Text = "&Browse...";
			this.btnBrowseDtd.Click += new System.EventHandler(this.btnBrowseDtd_Click);
			// 
			// lblDTD
			// 
			this.lblDTD.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblDTD.Location = new System.Drawing.Point(8, 144);
			this.lblDTD.Name = "lblDTD";
			this.lblDTD.Size = new System.Drawing.Size(104, 20);
			this.lblDTD.TabIndex = 3;
			this.lblDTD.Text = "DTD/schema";
			this.lblDTD.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textDTDorXSD
			// 
			this.textDTDorXSD.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.textDTDorXSD.Location = new System.Drawing.Point(112, 144);
			this.textDTDorXSD.Name = "textDTDorXSD";
			this.textDTDorXSD.ReadOnly = true;
			this.textDTDorXSD.Size = new System.Drawing.Size(220, 20);
			this.textDTDorXSD.TabIndex = 4;
			this.textDTDorXSD.TabStop = false;
			// 
			// btnRemoveFile
			// 
			this.btnRemoveFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRemoveFile.Location = new System.Drawing.Point(336, 44);
			this.btnRemoveFile.Name = "btnRemoveFile";
			this.btnRemoveFile.Size = new System.Drawing.Size(136, 23);
			this.btnRemoveFile.TabIndex = 2;
			this.btnRemoveFile.Text = "&Remove file";
			this.btnRemoveFile.Click += new System.EventHandler(this.btnRemoveFile_Click);
			// 
			// btnAddFile
			// 
			this.btnAddFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddFile.Location = new System.Drawing.Point(336, 16);
			this.btnAddFile.Name = "btnAddFile";
			this.btnAddFile.Size = new System.Drawing.Size(136, 23);
			this.btnAddFile.TabIndex = 1;
			this.btnAddFile.Text = "&Add file";
			this.btnAddFile.Click += new System.EventHandler(this.btnAddFile_Click);
			// 
			// listFiles
			// 
			this.listFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.listFiles.HorizontalScrollbar = true;
			this.listFiles.Location = new System.Drawing.Point(8, 16);
			this.listFiles.Name = "listFiles";
			this.listFiles.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.listFiles.Size = new System.Drawing.Size(324, 108);
			this.listFiles.TabIndex = 0;
			// 
			// groupEncoding
			// 
			this.groupEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.groupEncoding.Controls.Add(this.lblFilePreview);
			this.groupEncoding.Controls.Add(this.comboPreviewdFile);
			this.groupEncoding.Controls.Add(this.textPreview);
			this.groupEncoding.Controls.Add(this.lblSelectEncoding);
			this.groupEncoding.Controls.Add(this.listEncodings);
			this.groupEncoding.Location = new System.Drawing.Point(4, 4);
			this.groupEncoding.Name = "groupEncoding";
			this.groupEncoding.Size = new System.Drawing.Size(480, 322);
			this.groupEncoding.TabIndex = 0;
			this.groupEncoding.TabStop = false;
			this.groupEncoding.Text = "Default encoding";
			// 
			// lblFilePreview
			// 
			this.lblFilePreview.Location = new System.Drawing.Point(208, 19);
			this.lblFilePreview.Name = "lblFilePreview";
			this.lblFilePreview.Size = new System.Drawing.Size(82, 20);
			this.lblFilePreview.TabIndex = 2;
			this.lblFilePreview.Text = "&Preview";
			// 
			// comboPreviewdFile
			// 
			this.comboPreviewdFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.comboPreviewdFile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboPreviewdFile.ItemHeight = 13;
			this.comboPreviewdFile.Location = new System.Drawing.Point(296, 16);
			this.comboPreviewdFile.Name = "comboPreviewdFile";
			this.comboPreviewdFile.Size = new System.Drawing.Size(176, 21);
			this.comboPreviewdFile.TabIndex = 3;
			this.comboPreviewdFile.SelectedIndexChanged += new System.EventHandler(this.comboPreviewdFile_SelectedIndexChanged);
			// 
			// textPreview
			// 
			this.textPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.textPreview.BackColor = System.Drawing.SystemColors.Window;
			this.textPreview.Location = new System.Drawing.Point(206, 43);
			this.textPreview.Multiline = true;
			this.textPreview.Name = "textPreview";
			this.textPreview.ReadOnly = true;
			this.textPreview.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textPreview.Size = new System.Drawing.Size(266, 264);
			this.textPreview.TabIndex = 4;
			// 
			// lblSelectEncoding
			// 
			this.lblSelectEncoding.Location = new System.Drawing.Point(8, 20);
			this.lblSelectEncoding.Name = "lblSelectEncoding";
			this.lblSelectEncoding.Size = new System.Drawing.Size(192, 20);
			this.lblSelectEncoding.TabIndex = 0;
			this.lblSelectEncoding.Text = "Select default &encoding";
			// 
			// listEncodings
			// 
			this.listEncodings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.listEncodings.Location = new System.Drawing.Point(8, 43);
			this.listEncodings.Name = "listEncodings";
			this.listEncodings.Size = new System.Drawing.Size(192, 264);
			this.listEncodings.TabIndex = 1;
			this.listEncodings.SelectedIndexChanged += new System.EventHandler(this.listEncodings_SelectedIndexChanged);
			// 
			// tpImportRules
			// 
			this.tpImportRules.Controls.Add(this.btnEditRules);
			this.tpImportRules.Controls.Add(this.label1);
			this.tpImportRules.Controls.Add(this.lbImportRules);
			this.tpImportRules.Location = new System.Drawing.Point(4, 22);
			this.tpImportRules.Name = "tpImportRules";
			this.tpImportRules.Size = new System.Drawing.Size(488, 509);
			this.tpImportRules.TabIndex = 3;
			this.tpImportRules.Text = "Import rules";
			this.tpImportRules.UseVisualStyleBackColor = true;
			// 
			// btnEditRules
			// 
			this.btnEditRules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEditRules.Location = new System.Drawing.Point(3, 447);
			this.btnEditRules.Name = "btnEditRules";
			this.btnEditRules.Size = new System.Drawing.Size(482, 26);
			this.btnEditRules.TabIndex = 2;
			this.btnEditRules.Text = "&Edit import rules";
			this.btnEditRules.UseVisualStyleBackColor = true;
			this.btnEditRules.Click += new System.EventHandler(this.btnEditRules_Click);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.BackColor = System.Drawing.Color.LightSteelBlue;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(3, 13);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(482, 31);
			this.label1.TabIndex = 0;
			this.label1.Text = "Import rule set";
			// 
			// lbImportRules
			// 
			this.lbImportRules.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lbImportRules.FormattingEnabled = true;
			this.lbImportRules.HorizontalScrollbar = true;
			this.lbImportRules.Location = new System.Drawing.Point(3, 47);
			this.lbImportRules.Name = "lbImportRules";
			this.lbImportRules.Size = new System.Drawing.Size(482, 394);
			this.lbImportRules.TabIndex = 1;
			// 
			// tpTagsAttributes
			// 
			this.tpTagsAttributes.Controls.Add(this.cmbTagRequired);
			this.tpTagsAttributes.Controls.Add(this.lblTagRequired);
			this.tpTagsAttributes.Controls.Add(this.cmbHighlight);
			this.tpTagsAttributes.Controls.Add(this.lblHighlight);
			this.tpTagsAttributes.Controls.Add(this.cbHighlight);
			this.tpTagsAttributes.Controls.Add(this.btnDeleteAttr);
			this.tpTagsAttributes.Controls.Add(this.btnAddAttr);
			this.tpTagsAttributes.Controls.Add(this.txtAttr);
			this.tpTagsAttributes.Controls.Add(this.btnAttrNonTrans);
			this.tpTagsAttributes.Controls.Add(this.cbAttrFiltered);
			this.tpTagsAttributes.Controls.Add(this.cbAttrRequired);
			this.tpTagsAttributes.Controls.Add(this.cbAttrTranslatable);
			this.tpTagsAttributes.Controls.Add(this.lblAttrSettings);
			this.tpTagsAttributes.Controls.Add(this.btnPopulate);
			this.tpTagsAttributes.Controls.Add(this.btnClearAll);
			this.tpTagsAttributes.Controls.Add(this.btnDeleteTag);
			this.tpTagsAttributes.Controls.Add(this.btnAddTag);
			this.tpTagsAttributes.Controls.Add(this.txtTag);
			this.tpTagsAttributes.Controls.Add(this.lblAttributes);
			this.tpTagsAttributes.Controls.Add(this.lstAttributes);
			this.tpTagsAttributes.Controls.Add(this.cmbTagWS);
			this.tpTagsAttributes.Controls.Add(this.label4);
			this.tpTagsAttributes.Controls.Add(this.cbInline);
			this.tpTagsAttributes.Controls.Add(this.cbNonTrans);
			this.tpTagsAttributes.Controls.Add(this.lblTagSettings);
			this.tpTagsAttributes.Controls.Add(this.lblTags);
			this.tpTagsAttributes.Controls.Add(this.lstHandledTags);
			this.tpTagsAttributes.Controls.Add(this.groupOccurrences);
			this.tpTagsAttributes.Controls.Add(this.horizontalLine1);
			this.tpTagsAttributes.Location = new System.Drawing.Point(4, 22);
			this.tpTagsAttributes.Name = "tpTagsAttributes";
			this.tpTagsAttributes.Size = new System.Drawing.Size(488, 509);
			this.tpTagsAttributes.TabIndex = 1;
			this.tpTagsAttributes.Text = "Other tags and attributes";
			this.tpTagsAttributes.UseVisualStyleBackColor = true;
			// 
			// cmbTagRequired
			// 
			this.cmbTagRequired.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmbTagRequired.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTagRequired.FormattingEnabled = true;
			this.cmbTagRequired.Location = new System.Drawing.Point(350, 63);
			this.cmbTagRequired.Margin = new System.Windows.Forms.Padding(5);
			this.cmbTagRequired.MaxDropDownItems = 3;
			this.cmbTagRequired.Name = "cmbTagRequired";
			this.cmbTagRequired.Size = new System.Drawing.Size(120, 21);
			this.cmbTagRequired.TabIndex = 9;
			this.cmbTagRequired.SelectedIndexChanged += new System.EventHandler(this.cmbTagRequired_SelectedIndexChanged);
			// 
			// lblTagRequired
			// 
			this.lblTagRequired.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblTagRequired.Location = new System.Drawing.Point(288, 65);
			this.lblTagRequired.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.lblTagRequired.Name = "lblTagRequired";
			this.lblTagRequired.Size = new System.Drawing.Size(60, 15);
			this.lblTagRequired.TabIndex = 8;
			this.lblTagRequired.Text = "Re&quired:";
			// 
			// cmbHighlight
			// 
			this.cmbHighlight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmbHighlight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbHighlight.FormattingEnabled = true;
			this.cmbHighlight.Items.AddRange(new object[] {
			"Inherit",
			"Preserve",
			"Normalize"});
			this.cmbHighlight.Location = new System.Drawing.Point(285, 123);
			this.cmbHighlight.MaxDropDownItems = 3;
			this.cmbHighlight.Name = "cmbHighlight";
			this.cmbHighlight.Size = new System.Drawing.Size(88, 21);
			this.cmbHighlight.TabIndex = 12;
			this.cmbHighlight.SelectedIndexChanged += new System.EventHandler(this.cmbHighlight_SelectedIndexChanged);
			// 
			// lblHighlight
			// 
			this.lblHighlight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblHighlight.Location = new System.Drawing.Point(285, 107);
			this.lblHighlight.Name = "lblHighlight";
			this.lblHighlight.Size = new System.Drawing.Size(196, 16);
			this.lblHighlight.TabIndex = 11;
			this.lblHighlight.Text = "Hi&ghlight:";
			// 
			// cbHighlight
			// 
			this.cbHighlight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbHighlight.Location = new System.Drawing.Point(288, 84);
			this.cbHighlight.Name = "cbHighlight";
			this.cbHighlight.Size = new System.Drawing.Size(196, 20);
			this.cbHighlight.TabIndex = 10;
			this.cbHighlight.Text = "High&light";
			this.cbHighlight.UseVisualStyleBackColor = true;
			this.cbHighlight.CheckedChanged += new System.EventHandler(this.cbHighlight_CheckedChanged);
			// 
			// btnDeleteAttr
			// 
			this.btnDeleteAttr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteAttr.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnDeleteAttr.BackgroundImage")));
			this.btnDeleteAttr.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.btnDeleteAttr.Location = new System.Drawing.Point(260, 360);
			this.btnDeleteAttr.Name = "btnDeleteAttr";
			this.btnDeleteAttr.Size = new System.Drawing.Size(20, 20);
			this.btnDeleteAttr.TabIndex = 22;
			this.btnDeleteAttr.UseVisualStyleBackColor = true;
			this.btnDeleteAttr.Click += new System.EventHandler(this.btnDeleteAttr_Click);
			// 
			// btnAddAttr
			// 
			this.btnAddAttr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddAttr.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAddAttr.BackgroundImage")));
			this.btnAddAttr.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.btnAddAttr.Location = new System.Drawing.Point(240, 360);
			this.btnAddAttr.Name = "btnAddAttr";
			this.btnAddAttr.Size = new System.Drawing.Size(20, 20);
			this.btnAddAttr.TabIndex = 21;
			this.btnAddAttr.UseVisualStyleBackColor = true;
			this.btnAddAttr.Click += new System.EventHandler(this.btnAddAttr_Click);
			// 
			// txtAttr
			// 
			this.txtAttr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtAttr.Location = new System.Drawing.Point(4, 360);
			this.txtAttr.Name = "txtAttr";
			this.txtAttr.Size = new System.Drawing.Size(236, 20);
			this.txtAttr.TabIndex = 20;
			this.txtAttr.TextChanged += new System.EventHandler(this.txtAttr_TextChanged);
			this.txtAttr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAttr_KeyPress);
			// 
			// btnAttrNonTrans
			// 
			this.btnAttrNonTrans.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAttrNonTrans.Location = new System.Drawing.Point(284, 332);
			this.btnAttrNonTrans.Name = "btnAttrNonTrans";
			this.btnAttrNonTrans.Size = new System.Drawing.Size(200, 23);
			this.btnAttrNonTrans.TabIndex = 27;
			this.btnAttrNonTrans.Text = "Non-t&ranslation...";
			this.btnAttrNonTrans.UseVisualStyleBackColor = true;
			this.btnAttrNonTrans.Click += new System.EventHandler(this.btnAttrNonTrans_Click);
			// 
			// cbAttrFiltered
			// 
			this.cbAttrFiltered.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbAttrFiltered.Location = new System.Drawing.Point(288, 304);
			this.cbAttrFiltered.Name = "cbAttrFiltered";
			this.cbAttrFiltered.Size = new System.Drawing.Size(196, 20);
			this.cbAttrFiltered.TabIndex = 26;
			this.cbAttrFiltered.Text = "Filt&ered";
			this.cbAttrFiltered.UseVisualStyleBackColor = true;
			this.cbAttrFiltered.CheckedChanged += new System.EventHandler(this.cbAttrFiltered_CheckedChanged);
			// 
			// cbAttrRequired
			// 
			this.cbAttrRequired.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbAttrRequired.Location = new System.Drawing.Point(288, 284);
			this.cbAttrRequired.Name = "cbAttrRequired";
			this.cbAttrRequired.Size = new System.Drawing.Size(196, 20);
			this.cbAttrRequired.TabIndex = 25;
			this.cbAttrRequired.Text = "Require&d";
			this.cbAttrRequired.UseVisualStyleBackColor = true;
			this.cbAttrRequired.CheckedChanged += new System.EventHandler(this.cbAttrRequired_CheckedChanged);
			// 
			// cbAttrTranslatable
			// 
			this.cbAttrTranslatable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbAttrTranslatable.Location = new System.Drawing.Point(288, 264);
			this.cbAttrTranslatable.Name = "cbAttrTranslatable";
			this.cbAttrTranslatable.Size = new System.Drawing.Size(196, 20);
			this.cbAttrTranslatable.TabIndex = 24;
			this.cbAttrTranslatable.Text = "Translata&ble";
			this.cbAttrTranslatable.UseVisualStyleBackColor = true;
			this.cbAttrTranslatable.CheckedChanged += new System.EventHandler(this.cbAttrTranslatable_CheckedChanged);
			// 
			// lblAttrSettings
			// 
			this.lblAttrSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblAttrSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblAttrSettings.Location = new System.Drawing.Point(284, 244);
			this.lblAttrSettings.Name = "lblAttrSettings";
			this.lblAttrSettings.Size = new System.Drawing.Size(200, 16);
			this.lblAttrSettings.TabIndex = 23;
			this.lblAttrSettings.Text = "A&ttribute settings";
			// 
			// btnPopulate
			// 
			this.btnPopulate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPopulate.Location = new System.Drawing.Point(386, 192);
			this.btnPopulate.Name = "btnPopulate";
			this.btnPopulate.Size = new System.Drawing.Size(98, 36);
			this.btnPopulate.TabIndex = 16;
			this.btnPopulate.Text = "&Populate";
			this.btnPopulate.UseVisualStyleBackColor = true;
			this.btnPopulate.Click += new System.EventHandler(this.btnPopulate_Click);
			// 
			// btnClearAll
			// 
			this.btnClearAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClearAll.Location = new System.Drawing.Point(284, 192);
			this.btnClearAll.Name = "btnClearAll";
			this.btnClearAll.Size = new System.Drawing.Size(98, 36);
			this.btnClearAll.TabIndex = 15;
			this.btnClearAll.Text = "&Clear list";
			this.btnClearAll.UseVisualStyleBackColor = true;
			this.btnClearAll.Click += new System.EventHandler(this.btnClearAll_Click);
			// 
			// btnDeleteTag
			// 
			this.btnDeleteTag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteTag.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnDeleteTag.BackgroundImage")));
			this.btnDeleteTag.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.btnDeleteTag.Location = new System.Drawing.Point(260, 208);
			this.btnDeleteTag.Name = "btnDeleteTag";
			this.btnDeleteTag.Size = new System.Drawing.Size(20, 20);
			this.btnDeleteTag.TabIndex = 4;
			this.btnDeleteTag.UseVisualStyleBackColor = true;
			this.btnDeleteTag.Click += new System.EventHandler(this.btnDeleteTag_Click);
			// 
			// btnAddTag
			// 
			this.btnAddTag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddTag.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAddTag.BackgroundImage")));
			this.btnAddTag.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.btnAddTag.Location = new System.Drawing.Point(240, 208);
			this.btnAddTag.Name = "btnAddTag";
			this.btnAddTag.Size = new System.Drawing.Size(20, 20);
			this.btnAddTag.TabIndex = 3;
			this.btnAddTag.UseVisualStyleBackColor = true;
			this.btnAddTag.Click += new System.EventHandler(this.btnAddTag_Click);
			// 
			// txtTag
			// 
			this.txtTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtTag.Location = new System.Drawing.Point(4, 208);
			this.txtTag.Name = "txtTag";
			this.txtTag.Size = new System.Drawing.Size(236, 20);
			this.txtTag.TabIndex = 2;
			this.txtTag.TextChanged += new System.EventHandler(this.txtTag_TextChanged);
			this.txtTag.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtTag_KeyPress);
			// 
			// lblAttributes
			// 
			this.lblAttributes.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblAttributes.Location = new System.Drawing.Point(4, 244);
			this.lblAttributes.Name = "lblAttributes";
			this.lblAttributes.Size = new System.Drawing.Size(276, 16);
			this.lblAttributes.TabIndex = 18;
			this.lblAttributes.Text = "T&ag attributes";
			// 
			// lstAttributes
			// 
			this.lstAttributes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lstAttributes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader1,
			this.columnHeader2});
			this.lstAttributes.FullRowSelect = true;
			this.lstAttributes.HideSelection = false;
			this.lstAttributes.Location = new System.Drawing.Point(4, 260);
			this.lstAttributes.MultiSelect = false;
			this.lstAttributes.Name = "lstAttributes";
			this.lstAttributes.Size = new System.Drawing.Size(276, 96);
			this.lstAttributes.TabIndex = 19;
			this.lstAttributes.UseCompatibleStateImageBehavior = false;
			this.lstAttributes.View = System.Windows.Forms.View.Details;
			this.lstAttributes.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstAttributes_ColumnClick);
			this.lstAttributes.SelectedIndexChanged += new System.EventHandler(this.lstAttributes_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Name";
			this.columnHeader1.Width = 133;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Info";
			this.columnHeader2.Width = 121;
			// 
			// cmbTagWS
			// 
			this.cmbTagWS.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmbTagWS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTagWS.FormattingEnabled = true;
			this.cmbTagWS.Items.AddRange(new object[] {
			"Inherit",
			"Preserve",
			"Normalize"});
			this.cmbTagWS.Location = new System.Drawing.Point(286, 165);
			this.cmbTagWS.MaxDropDownItems = 3;
			this.cmbTagWS.Name = "cmbTagWS";
			this.cmbTagWS.Size = new System.Drawing.Size(88, 21);
			this.cmbTagWS.TabIndex = 14;
			this.cmbTagWS.SelectedIndexChanged += new System.EventHandler(this.cmbTagWS_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label4.Location = new System.Drawing.Point(286, 149);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(196, 16);
			this.label4.TabIndex = 13;
			this.label4.Text = "&Whitespace handling:";
			// 
			// cbInline
			// 
			this.cbInline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbInline.Location = new System.Drawing.Point(288, 24);
			this.cbInline.Name = "cbInline";
			this.cbInline.Size = new System.Drawing.Size(196, 20);
			this.cbInline.TabIndex = 6;
			this.cbInline.Text = "I&nline";
			this.cbInline.UseVisualStyleBackColor = true;
			this.cbInline.CheckedChanged += new System.EventHandler(this.cbInline_CheckedChanged);
			// 
			// cbNonTrans
			// 
			this.cbNonTrans.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbNonTrans.Location = new System.Drawing.Point(288, 44);
			this.cbNonTrans.Name = "cbNonTrans";
			this.cbNonTrans.Size = new System.Drawing.Size(196, 20);
			this.cbNonTrans.TabIndex = 7;
			this.cbNonTrans.Text = "N&ot translated";
			this.cbNonTrans.UseVisualStyleBackColor = true;
			this.cbNonTrans.CheckedChanged += new System.EventHandler(this.cbNonTrans_CheckedChanged);
			// 
			// lblTagSettings
			// 
			this.lblTagSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblTagSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblTagSettings.Location = new System.Drawing.Point(284, 4);
			this.lblTagSettings.Name = "lblTagSettings";
			this.lblTagSettings.Size = new System.Drawing.Size(200, 16);
			this.lblTagSettings.TabIndex = 5;
			this.lblTagSettings.Text = "Tag &settings";
			// 
			// lblTags
			// 
			this.lblTags.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblTags.Location = new System.Drawing.Point(4, 4);
			this.lblTags.Name = "lblTags";
			this.lblTags.Size = new System.Drawing.Size(276, 16);
			this.lblTags.TabIndex = 0;
			this.lblTags.Text = "&Handled tags";
			// 
			// lstHandledTags
			// 
			this.lstHandledTags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lstHandledTags.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.colName,
			this.colInfo});
			this.lstHandledTags.FullRowSelect = true;
			this.lstHandledTags.HideSelection = false;
			this.lstHandledTags.Location = new System.Drawing.Point(4, 22);
			this.lstHandledTags.MultiSelect = false;
			this.lstHandledTags.Name = "lstHandledTags";
			this.lstHandledTags.Size = new System.Drawing.Size(276, 182);
			this.lstHandledTags.TabIndex = 1;
			this.lstHandledTags.UseCompatibleStateImageBehavior = false;
			this.lstHandledTags.View = System.Windows.Forms.View.Details;
			this.lstHandledTags.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstHandledTags_ColumnClick);
			this.lstHandledTags.SelectedIndexChanged += new System.EventHandler(this.lstHandledTags_SelectedIndexChanged);
			// 
			// colName
			// 
			this.colName.Text = "Name";
			this.colName.Width = 133;
			// 
			// colInfo
			// 
			this.colInfo.Text = "Info";
			this.colInfo.Width = 121;
			// 
			// groupOccurrences
			// 
			this.groupOccurrences.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.groupOccurrences.Controls.Add(this.lblInstance);
			this.groupOccurrences.Controls.Add(this.lblFile);
			this.groupOccurrences.Controls.Add(this.comboFiles);
			this.groupOccurrences.Controls.Add(this.rtbOccurrence);
			this.groupOccurrences.Controls.Add(this.listItems);
			this.groupOccurrences.Location = new System.Drawing.Point(4, 384);
			this.groupOccurrences.Name = "groupOccurrences";
			this.groupOccurrences.Size = new System.Drawing.Size(480, 128);
			this.groupOccurrences.TabIndex = 28;
			this.groupOccurrences.TabStop = false;
			this.groupOccurrences.Text = "Occurrences";
			// 
			// lblInstance
			// 
			this.lblInstance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblInstance.Location = new System.Drawing.Point(412, 12);
			this.lblInstance.Name = "lblInstance";
			this.lblInstance.Size = new System.Drawing.Size(64, 30);
			this.lblInstance.TabIndex = 3;
			this.lblInstance.Text = "&Instance";
			this.lblInstance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblFile
			// 
			this.lblFile.Location = new System.Drawing.Point(8, 20);
			this.lblFile.Name = "lblFile";
			this.lblFile.Size = new System.Drawing.Size(72, 20);
			this.lblFile.TabIndex = 0;
			this.lblFile.Text = "&File";
			this.lblFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboFiles
			// 
			this.comboFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.comboFiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboFiles.Location = new System.Drawing.Point(80, 20);
			this.comboFiles.Name = "comboFiles";
			this.comboFiles.Size = new System.Drawing.Size(328, 21);
			this.comboFiles.TabIndex = 1;
			this.comboFiles.SelectedIndexChanged += new System.EventHandler(this.comboFiles_SelectedIndexChanged);
			// 
			// rtbOccurrence
			// 
			this.rtbOccurrence.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.rtbOccurrence.BackColor = System.Drawing.SystemColors.Window;
			this.rtbOccurrence.Location = new System.Drawing.Point(4, 44);
			this.rtbOccurrence.Name = "rtbOccurrence";
			this.rtbOccurrence.ReadOnly = true;
			this.rtbOccurrence.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
			this.rtbOccurrence.Size = new System.Drawing.Size(404, 80);
			this.rtbOccurrence.TabIndex = 2;
			this.rtbOccurrence.Text = "";
			// 
			// listItems
			// 
			this.listItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
			this.listItems.Location = new System.Drawing.Point(412, 42);
			this.listItems.Name = "listItems";
			this.listItems.Size = new System.Drawing.Size(64, 82);
			this.listItems.TabIndex = 4;
			this.listItems.SelectedIndexChanged += new System.EventHandler(this.listItems_SelectedIndexChanged);
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.horizontalLine1.Location = new System.Drawing.Point(4, 232);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(480, 8);
			this.horizontalLine1.TabIndex = 17;
			this.horizontalLine1.TabStop = false;
			// 
			// tpEntities
			// 
			this.tpEntities.Controls.Add(this.listEntityGroupes);
			this.tpEntities.Controls.Add(this.horizontalLine2);
			this.tpEntities.Controls.Add(this.radioEntityInline);
			this.tpEntities.Controls.Add(this.lblEntity);
			this.tpEntities.Controls.Add(this.label5);
			this.tpEntities.Controls.Add(this.radioEntityChar);
			this.tpEntities.Controls.Add(this.lblSemiColon);
			this.tpEntities.Controls.Add(this.lblAmpersand);
			this.tpEntities.Controls.Add(this.textEntity);
			this.tpEntities.Controls.Add(this.textCharacter);
			this.tpEntities.Controls.Add(this.lblUnicodeEquals);
			this.tpEntities.Controls.Add(this.textUnicode);
			this.tpEntities.Controls.Add(this.lblUnicodePrefix);
			this.tpEntities.Controls.Add(this.btnRemoveCustom);
			this.tpEntities.Controls.Add(this.btnAddCustom);
			this.tpEntities.Controls.Add(this.btnPopulateCustomEntites);
			this.tpEntities.Controls.Add(this.listCustomEntities);
			this.tpEntities.Controls.Add(this.lblCustomEntities);
			this.tpEntities.Controls.Add(this.lblEntityGroups);
			this.tpEntities.Location = new System.Drawing.Point(4, 22);
			this.tpEntities.Name = "tpEntities";
			this.tpEntities.Size = new System.Drawing.Size(488, 509);
			this.tpEntities.TabIndex = 2;
			this.tpEntities.Text = "Entities";
			this.tpEntities.UseVisualStyleBackColor = true;
			// 
			// listEntityGroupes
			// 
			this.listEntityGroupes.Alignment = System.Windows.Forms.ListViewAlignment.Left;
			this.listEntityGroupes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.listEntityGroupes.CheckBoxes = true;
			this.listEntityGroupes.FullRowSelect = true;
			listViewItem1.StateImageIndex = 0;
			listViewItem2.StateImageIndex = 0;
			listViewItem3.StateImageIndex = 0;
			listViewItem4.StateImageIndex = 0;
			listViewItem5.StateImageIndex = 0;
			listViewItem6.StateImageIndex = 0;
			listViewItem7.StateImageIndex = 0;
			listViewItem8.StateImageIndex = 0;
			listViewItem9.StateImageIndex = 0;
			listViewItem10.StateImageIndex = 0;
			listViewItem11.StateImageIndex = 0;
			listViewItem12.StateImageIndex = 0;
			listViewItem13.StateImageIndex = 0;
			listViewItem14.StateImageIndex = 0;
			listViewItem15.StateImageIndex = 0;
			listViewItem16.StateImageIndex = 0;
			this.listEntityGroupes.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
			listViewItem1,
			listViewItem2,
			listViewItem3,
			listViewItem4,
			listViewItem5,
			listViewItem6,
			listViewItem7,
			listViewItem8,
			listViewItem9,
			listViewItem10,
			listViewItem11,
			listViewItem12,
			listViewItem13,
			listViewItem14,
			listViewItem15,
			listViewItem16});
			this.listEntityGroupes.Location = new System.Drawing.Point(6, 31);
			this.listEntityGroupes.MultiSelect = false;
			this.listEntityGroupes.Name = "listEntityGroupes";
			this.listEntityGroupes.Size = new System.Drawing.Size(476, 217);
			this.listEntityGroupes.TabIndex = 1;
			this.listEntityGroupes.UseCompatibleStateImageBehavior = false;
			this.listEntityGroupes.View = System.Windows.Forms.View.List;
			this.listEntityGroupes.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listEntityGroupes_ItemCheck);
			this.listEntityGroupes.SelectedIndexChanged += new System.EventHandler(this.listEntityGroupes_SelectedIndexChanged);
			// 
			// horizontalLine2
			// 
			this.horizontalLine2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.horizontalLine2.Location = new System.Drawing.Point(4, 256);
			this.horizontalLine2.Name = "horizontalLine2";
			this.horizontalLine2.Size = new System.Drawing.Size(480, 12);
			this.horizontalLine2.TabIndex = 2;
			this.horizontalLine2.TabStop = false;
			// 
			// radioEntityInline
			// 
			this.radioEntityInline.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.radioEntityInline.Location = new System.Drawing.Point(272, 380);
			this.radioEntityInline.Name = "radioEntityInline";
			this.radioEntityInline.Size = new System.Drawing.Size(212, 21);
			this.radioEntityInline.TabIndex = 15;
			this.radioEntityInline.Text = "I&nline tag <mq:ch>";
			this.radioEntityInline.CheckedChanged += new System.EventHandler(this.radioEntityInline_CheckedChanged);
			// 
			// lblEntity
			// 
			this.lblEntity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblEntity.Location = new System.Drawing.Point(270, 299);
			this.lblEntity.Name = "lblEntity";
			this.lblEntity.Size = new System.Drawing.Size(84, 20);
			this.lblEntity.TabIndex = 6;
			this.lblEntity.Text = "&Entity";
			this.lblEntity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.label5.Location = new System.Drawing.Point(270, 275);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(212, 20);
			this.label5.TabIndex = 5;
			this.label5.Text = "Entity &behavior";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// radioEntityChar
			// 
			this.radioEntityChar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.radioEntityChar.Checked = true;
			this.radioEntityChar.Location = new System.Drawing.Point(270, 323);
			this.radioEntityChar.Name = "radioEntityChar";
			this.radioEntityChar.Size = new System.Drawing.Size(216, 20);
			this.radioEntityChar.TabIndex = 10;
			this.radioEntityChar.TabStop = true;
			this.radioEntityChar.Text = "C&haracter";
			this.radioEntityChar.CheckedChanged += new System.EventHandler(this.radioEntityChar_CheckedChanged);
			// 
			// lblSemiColon
			// 
			this.lblSemiColon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblSemiColon.Location = new System.Drawing.Point(448, 300);
			this.lblSemiColon.Name = "lblSemiColon";
			this.lblSemiColon.Size = new System.Drawing.Size(16, 20);
			this.lblSemiColon.TabIndex = 9;
			this.lblSemiColon.Text = ";";
			this.lblSemiColon.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblAmpersand
			// 
			this.lblAmpersand.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblAmpersand.Location = new System.Drawing.Point(358, 299);
			this.lblAmpersand.Name = "lblAmpersand";
			this.lblAmpersand.Size = new System.Drawing.Size(16, 20);
			this.lblAmpersand.TabIndex = 7;
			this.lblAmpersand.Text = "&&";
			this.lblAmpersand.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textEntity
			// 
			this.textEntity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.textEntity.Location = new System.Drawing.Point(374, 299);
			this.textEntity.Name = "textEntity";
			this.textEntity.Size = new System.Drawing.Size(72, 20);
			this.textEntity.TabIndex = 8;
			this.textEntity.TextChanged += new System.EventHandler(this.textEntity_TextChanged);
			// 
			// textCharacter
			// 
			this.textCharacter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.textCharacter.Location = new System.Drawing.Point(406, 347);
			this.textCharacter.MaxLength = 1;
			this.textCharacter.Name = "textCharacter";
			this.textCharacter.Size = new System.Drawing.Size(40, 20);
			this.textCharacter.TabIndex = 14;
			this.textCharacter.TextChanged += new System.EventHandler(this.textCharacter_TextChanged);
			// 
			// lblUnicodeEquals
			// 
			this.lblUnicodeEquals.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblUnicodeEquals.Location = new System.Drawing.Point(384, 347);
			this.lblUnicodeEquals.Name = "lblUnicodeEquals";
			this.lblUnicodeEquals.Size = new System.Drawing.Size(22, 20);
			this.lblUnicodeEquals.TabIndex = 13;
			this.lblUnicodeEquals.Text = "=";
			this.lblUnicodeEquals.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// textUnicode
			// 
			this.textUnicode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.textUnicode.Location = new System.Drawing.Point(316, 347);
			this.textUnicode.MaxLength = 5;
			this.textUnicode.Name = "textUnicode";
			this.textUnicode.Size = new System.Drawing.Size(68, 20);
			this.textUnicode.TabIndex = 12;
			this.textUnicode.TextChanged += new System.EventHandler(this.textUnicode_TextChanged);
			// 
			// lblUnicodePrefix
			// 
			this.lblUnicodePrefix.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblUnicodePrefix.Location = new System.Drawing.Point(274, 347);
			this.lblUnicodePrefix.Name = "lblUnicodePrefix";
			this.lblUnicodePrefix.Size = new System.Drawing.Size(40, 20);
			this.lblUnicodePrefix.TabIndex = 11;
			this.lblUnicodePrefix.Text = "&U+";
			this.lblUnicodePrefix.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btnRemoveCustom
			// 
			this.btnRemoveCustom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRemoveCustom.Location = new System.Drawing.Point(268, 452);
			this.btnRemoveCustom.Name = "btnRemoveCustom";
			this.btnRemoveCustom.Size = new System.Drawing.Size(172, 23);
			this.btnRemoveCustom.TabIndex = 17;
			this.btnRemoveCustom.Text = "&Remove";
			this.btnRemoveCustom.Click += new System.EventHandler(this.btnRemoveCustom_Click);
			// 
			// btnAddCustom
			// 
			this.btnAddCustom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddCustom.Location = new System.Drawing.Point(268, 424);
			this.btnAddCustom.Name = "btnAddCustom";
			this.btnAddCustom.Size = new System.Drawing.Size(172, 23);
			this.btnAddCustom.TabIndex = 16;
			this.btnAddCustom.Text = "&Add/change";
			this.btnAddCustom.Click += new System.EventHandler(this.btnAddCustom_Click);
			// 
			// btnPopulateCustomEntites
			// 
			this.btnPopulateCustomEntites.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPopulateCustomEntites.Location = new System.Drawing.Point(268, 480);
			this.btnPopulateCustomEntites.Name = "btnPopulateCustomEntites";
			this.btnPopulateCustomEntites.Size = new System.Drawing.Size(172, 23);
			this.btnPopulateCustomEntites.TabIndex = 18;
			this.btnPopulateCustomEntites.Text = "&Populate from files";
			this.btnPopulateCustomEntites.Click += new System.EventHandler(this.btnPopulateCustomEntites_Click);
			// 
			// listCustomEntities
			// 
			this.listCustomEntities.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.listCustomEntities.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader3,
			this.columnHeader4,
			this.columnHeader9,
			this.columnHeader10});
			this.listCustomEntities.FullRowSelect = true;
			this.listCustomEntities.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listCustomEntities.HideSelection = false;
			this.listCustomEntities.Location = new System.Drawing.Point(6, 296);
			this.listCustomEntities.MultiSelect = false;
			this.listCustomEntities.Name = "listCustomEntities";
			this.listCustomEntities.Size = new System.Drawing.Size(256, 207);
			this.listCustomEntities.TabIndex = 4;
			this.listCustomEntities.UseCompatibleStateImageBehavior = false;
			this.listCustomEntities.View = System.Windows.Forms.View.Details;
			this.listCustomEntities.SelectedIndexChanged += new System.EventHandler(this.listCustomEntities_SelectedIndexChanged);
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Entity";
			this.columnHeader3.Width = 88;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Info";
			this.columnHeader4.Width = 32;
			// 
			// columnHeader9
			// 
			this.columnHeader9.Text = "Character";
			this.columnHeader9.Width = 61;
			// 
			// columnHeader10
			// 
			this.columnHeader10.Text = "Unicode";
			this.columnHeader10.Width = 53;
			// 
			// lblCustomEntities
			// 
			this.lblCustomEntities.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblCustomEntities.Location = new System.Drawing.Point(8, 276);
			this.lblCustomEntities.Name = "lblCustomEntities";
			this.lblCustomEntities.Size = new System.Drawing.Size(152, 20);
			this.lblCustomEntities.TabIndex = 3;
			this.lblCustomEntities.Text = "&Custom entities";
			this.lblCustomEntities.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblEntityGroups
			// 
			this.lblEntityGroups.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblEntityGroups.Location = new System.Drawing.Point(8, 8);
			this.lblEntityGroups.Name = "lblEntityGroups";
			this.lblEntityGroups.Size = new System.Drawing.Size(152, 20);
			this.lblEntityGroups.TabIndex = 0;
			this.lblEntityGroups.Text = "Entity &groups";
			this.lblEntityGroups.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbGeneral
			// 
			this.tbGeneral.Controls.Add(this.gbHandlingIncompFiles);
			this.tbGeneral.Controls.Add(this.gbContent);
			this.tbGeneral.Location = new System.Drawing.Point(4, 22);
			this.tbGeneral.Name = "tbGeneral";
			this.tbGeneral.Padding = new System.Windows.Forms.Padding(3);
			this.tbGeneral.Size = new System.Drawing.Size(488, 509);
			this.tbGeneral.TabIndex = 4;
			this.tbGeneral.Text = "General";
			this.tbGeneral.UseVisualStyleBackColor = true;
			// 
			// gbHandlingIncompFiles
			// 
			this.gbHandlingIncompFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.gbHandlingIncompFiles.Controls.Add(this.cbKeepCorrection);
			this.gbHandlingIncompFiles.Controls.Add(this.cbTryProcessingIncompFiles);
			this.gbHandlingIncompFiles.Location = new System.Drawing.Point(4, 144);
			this.gbHandlingIncompFiles.Name = "gbHandlingIncompFiles";
			this.gbHandlingIncompFiles.Size = new System.Drawing.Size(476, 88);
			this.gbHandlingIncompFiles.TabIndex = 1;
			this.gbHandlingIncompFiles.TabStop = false;
			this.gbHandlingIncompFiles.Text = "Handling incomplete files";
			// 
			// cbKeepCorrection
			// 
			this.cbKeepCorrection.Location = new System.Drawing.Point(4, 50);
			this.cbKeepCorrection.Name = "cbKeepCorrection";
			this.cbKeepCorrection.Size = new System.Drawing.Size(464, 30);
			this.cbKeepCorrection.TabIndex = 1;
			this.cbKeepCorrection.Text = "In case of successful &correction keep correction in the exported file as well";
			this.cbKeepCorrection.UseVisualStyleBackColor = true;
			this.cbKeepCorrection.CheckedChanged += new System.EventHandler(this.cbKeepCorrection_CheckedChanged);
			// 
			// cbTryProcessingIncompFiles
			// 
			this.cbTryProcessingIncompFiles.Checked = true;
			this.cbTryProcessingIncompFiles.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbTryProcessingIncompFiles.Location = new System.Drawing.Point(4, 20);
			this.cbTryProcessingIncompFiles.Name = "cbTryProcessingIncompFiles";
			this.cbTryProcessingIncompFiles.Size = new System.Drawing.Size(464, 30);
			this.cbTryProcessingIncompFiles.TabIndex = 0;
			this.cbTryProcessingIncompFiles.Text = "Try &processing incomplete files using completion heuristics, assuming empty content for missing elements";
			this.cbTryProcessingIncompFiles.UseVisualStyleBackColor = true;
			this.cbTryProcessingIncompFiles.CheckedChanged += new System.EventHandler(this.cbTryProcessingIncompFiles_CheckedChanged);
			// 
			// gbContent
			// 
			this.gbContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.gbContent.Controls.Add(this.cbTargetTextMode);
			this.gbContent.Controls.Add(this.lblTargetText);
			this.gbContent.Controls.Add(this.cbImportPIsAsInlineTags);
			this.gbContent.Controls.Add(this.cbTreatNewLinesAsSegmentBreak);
			this.gbContent.Controls.Add(this.cbObserveXmlSpace);
			this.gbContent.Controls.Add(this.cbDefNormalizeWS);
			this.gbContent.Location = new System.Drawing.Point(4, 8);
			this.gbContent.Name = "gbContent";
			this.gbContent.Size = new System.Drawing.Size(476, 130);
			this.gbContent.TabIndex = 0;
			this.gbContent.TabStop = false;
			this.gbContent.Text = "Content";
			// 
			// cbTargetTextMode
			// 
			this.cbTargetTextMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cbTargetTextMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTargetTextMode.FormattingEnabled = true;
			this.cbTargetTextMode.Location = new System.Drawing.Point(244, 102);
			this.cbTargetTextMode.Name = "cbTargetTextMode";
			this.cbTargetTextMode.Size = new System.Drawing.Size(224, 21);
			this.cbTargetTextMode.TabIndex = 5;
			this.cbTargetTextMode.SelectedIndexChanged += new System.EventHandler(this.cbTargetTextMode_SelectedIndexChanged);
			// 
			// lblTargetText
			// 
			this.lblTargetText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lblTargetText.Location = new System.Drawing.Point(4, 104);
			this.lblTargetText.Name = "lblTargetText";
			this.lblTargetText.Size = new System.Drawing.Size(244, 20);
			this.lblTargetText.TabIndex = 4;
			this.lblTargetText.Text = "If input contains &target language text";
			// 
			// cbImportPIsAsInlineTags
			// 
			this.cbImportPIsAsInlineTags.Location = new System.Drawing.Point(4, 80);
			this.cbImportPIsAsInlineTags.Name = "cbImportPIsAsInlineTags";
			this.cbImportPIsAsInlineTags.Size = new System.Drawing.Size(464, 20);
			this.cbImportPIsAsInlineTags.TabIndex = 3;
			this.cbImportPIsAsInlineTags.Text = "Import processing &instructions as inline tags";
			this.cbImportPIsAsInlineTags.UseVisualStyleBackColor = true;
			this.cbImportPIsAsInlineTags.CheckedChanged += new System.EventHandler(this.cbImportPIsAsInlineTags_CheckedChanged);
			// 
			// cbTreatNewLinesAsSegmentBreak
			// 
			this.cbTreatNewLinesAsSegmentBreak.Location = new System.Drawing.Point(4, 60);
			this.cbTreatNewLinesAsSegmentBreak.Name = "cbTreatNewLinesAsSegmentBreak";
			this.cbTreatNewLinesAsSegmentBreak.Size = new System.Drawing.Size(468, 20);
			this.cbTreatNewLinesAsSegmentBreak.TabIndex = 2;
			this.cbTreatNewLinesAsSegmentBreak.Text = "Break segments at &newlines if whitespace is preserved";
			this.cbTreatNewLinesAsSegmentBreak.UseVisualStyleBackColor = true;
			this.cbTreatNewLinesAsSegmentBreak.CheckedChanged += new System.EventHandler(this.cbTreatNewLinesAsSegmentBreak_CheckedChanged);
			// 
			// cbObserveXmlSpace
			// 
			this.cbObserveXmlSpace.Checked = true;
			this.cbObserveXmlSpace.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbObserveXmlSpace.Location = new System.Drawing.Point(4, 40);
			this.cbObserveXmlSpace.Name = "cbObserveXmlSpace";
			this.cbObserveXmlSpace.Size = new System.Drawing.Size(464, 20);
			this.cbObserveXmlSpace.TabIndex = 1;
			this.cbObserveXmlSpace.Text = "Observe xml:&space attribute in file";
			this.cbObserveXmlSpace.UseVisualStyleBackColor = true;
			this.cbObserveXmlSpace.CheckedChanged += new System.EventHandler(this.cbObserveXmlSpace_CheckedChanged);
			// 
			// cbDefNormalizeWS
			// 
			this.cbDefNormalizeWS.Checked = true;
			this.cbDefNormalizeWS.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbDefNormalizeWS.Location = new System.Drawing.Point(4, 20);
			this.cbDefNormalizeWS.Name = "cbDefNormalizeWS";
			this.cbDefNormalizeWS.Size = new System.Drawing.Size(464, 20);
			this.cbDefNormalizeWS.TabIndex = 0;
			this.cbDefNormalizeWS.Text = "Normalize &whitespace by default";
			this.cbDefNormalizeWS.UseVisualStyleBackColor = true;
			this.cbDefNormalizeWS.CheckedChanged += new System.EventHandler(this.cbDefNormalizeWS_CheckedChanged);
			// 
			// bgwReadTagLists
			// 
			this.bgwReadTagLists.WorkerReportsProgress = true;
			this.bgwReadTagLists.WorkerSupportsCancellation = true;
			this.bgwReadTagLists.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwReadTagLists_DoWork);
			// 
			// bgwReadEntityLists
			// 
			this.bgwReadEntityLists.WorkerReportsProgress = true;
			this.bgwReadEntityLists.WorkerSupportsCancellation = true;
			this.bgwReadEntityLists.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwReadEntityLists_DoWork);
			// 
			// MuLiXMLConfigControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl);
			this.MinimumSize = new System.Drawing.Size(504, 548);
			this.Name = "MuLiXMLConfigControl";
			this.Size = new System.Drawing.Size(504, 548);
			this.tabControl.ResumeLayout(false);
			this.tpFilePreview.ResumeLayout(false);
			this.groupFiles.ResumeLayout(false);
			this.groupFiles.PerformLayout();
			this.groupEncoding.ResumeLayout(false);
			this.groupEncoding.PerformLayout();
			this.tpImportRules.ResumeLayout(false);
			this.tpTagsAttributes.ResumeLayout(false);
			this.tpTagsAttributes.PerformLayout();
			this.groupOccurrences.ResumeLayout(false);
			this.tpEntities.ResumeLayout(false);
			this.tpEntities.PerformLayout();
			this.tbGeneral.ResumeLayout(false);
			this.gbHandlingIncompFiles.ResumeLayout(false);
			this.gbContent.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Container for components created with it, here the tooltip. It is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tpFilePreview;
		private System.Windows.Forms.GroupBox groupFiles;
		private System.Windows.Forms.Button btnBrowseDtd;
		private System.Windows.Forms.Label lblDTD;
		private System.Windows.Forms.TextBox textDTDorXSD;
		private System.Windows.Forms.Button btnRemoveFile;
		private System.Windows.Forms.Button btnAddFile;
		private System.Windows.Forms.ListBox listFiles;
		private System.Windows.Forms.GroupBox groupEncoding;
		private System.Windows.Forms.Label lblFilePreview;
		private System.Windows.Forms.ComboBox comboPreviewdFile;
		private System.Windows.Forms.TextBox textPreview;
		private System.Windows.Forms.Label lblSelectEncoding;
		private System.Windows.Forms.ListBox listEncodings;
		private System.Windows.Forms.TabPage tpTagsAttributes;
		private System.Windows.Forms.Button btnDeleteAttr;
		private System.Windows.Forms.Button btnAddAttr;
		private System.Windows.Forms.TextBox txtAttr;
		private System.Windows.Forms.Button btnAttrNonTrans;
		private System.Windows.Forms.CheckBox cbAttrFiltered;
		private System.Windows.Forms.CheckBox cbAttrRequired;
		private System.Windows.Forms.CheckBox cbAttrTranslatable;
		private System.Windows.Forms.Label lblAttrSettings;
		private System.Windows.Forms.Button btnPopulate;
		private System.Windows.Forms.Button btnClearAll;
		private System.Windows.Forms.Button btnDeleteTag;
		private System.Windows.Forms.Button btnAddTag;
		private System.Windows.Forms.TextBox txtTag;
		private System.Windows.Forms.Label lblAttributes;
		private System.Windows.Forms.ListView lstAttributes;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ComboBox cmbTagWS;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox cbInline;
		private System.Windows.Forms.CheckBox cbNonTrans;
		private System.Windows.Forms.Label lblTagSettings;
		private System.Windows.Forms.Label lblTags;
		private System.Windows.Forms.ListView lstHandledTags;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.ColumnHeader colInfo;
		private System.Windows.Forms.GroupBox groupOccurrences;
		private System.Windows.Forms.Label lblInstance;
		private System.Windows.Forms.Label lblFile;
		private System.Windows.Forms.ComboBox comboFiles;
		private System.Windows.Forms.RichTextBox rtbOccurrence;
		private System.Windows.Forms.ListBox listItems;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
		private System.Windows.Forms.TabPage tpEntities;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine2;
		private System.Windows.Forms.RadioButton radioEntityInline;
		private System.Windows.Forms.Label lblEntity;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.RadioButton radioEntityChar;
		private System.Windows.Forms.Label lblSemiColon;
		private System.Windows.Forms.Label lblAmpersand;
		private System.Windows.Forms.TextBox textEntity;
		private System.Windows.Forms.TextBox textCharacter;
		private System.Windows.Forms.Label lblUnicodeEquals;
		private System.Windows.Forms.TextBox textUnicode;
		private System.Windows.Forms.Label lblUnicodePrefix;
		private System.Windows.Forms.Button btnRemoveCustom;
		private System.Windows.Forms.Button btnAddCustom;
		private System.Windows.Forms.Button btnPopulateCustomEntites;
		private System.Windows.Forms.ListView listCustomEntities;
		private System.Windows.Forms.Label lblCustomEntities;
		private System.Windows.Forms.Label lblEntityGroups;
		private System.Windows.Forms.ListView listEntityGroupes;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader9;
		private System.Windows.Forms.ColumnHeader columnHeader10;
		/// <summary>
		/// Runs config.ReadTagLists off the UI thread for RefreshConfigTagList. It reports progress
		/// and supports cancellation.
		/// </summary>
		private System.ComponentModel.BackgroundWorker bgwReadTagLists;
		/// <summary>
		/// Runs config.ReadEntityLists off the UI thread for RefreshEntityList, with progress and
		/// cancellation.
		/// </summary>
		private System.ComponentModel.BackgroundWorker bgwReadEntityLists;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.TabPage tpImportRules;
		private ComboBox cmbHighlight;
		private Label lblHighlight;
		private CheckBox cbHighlight;
		private Button btnEditRules;
		private Label label1;
		private ListBox lbImportRules;
		private System.Windows.Forms.TabPage tbGeneral;
		private System.Windows.Forms.GroupBox gbContent;
		private System.Windows.Forms.CheckBox cbImportPIsAsInlineTags;
		private System.Windows.Forms.CheckBox cbTreatNewLinesAsSegmentBreak;
		private System.Windows.Forms.CheckBox cbObserveXmlSpace;
		private System.Windows.Forms.CheckBox cbDefNormalizeWS;
		private System.Windows.Forms.GroupBox gbHandlingIncompFiles;
		private System.Windows.Forms.CheckBox cbKeepCorrection;
		private System.Windows.Forms.Label lblTargetText;
		private System.Windows.Forms.ComboBox cbTargetTextMode;
		private System.Windows.Forms.CheckBox cbTryProcessingIncompFiles;
		private System.Windows.Forms.ComboBox cmbTagRequired;
		private System.Windows.Forms.Label lblTagRequired;

		#endregion

		/// <summary>
		/// Compares list view rows by the text of their first column using String.Compare, which is
		/// culture-sensitive, and negates the result for descending order. None sorts like
		/// ascending.
		/// </summary>
		private class ListSorter : System.Collections.IComparer
		{
			/// <summary>
			/// Starts ascending and is changed by the column click handlers before each Sort.
			/// </summary>
			private SortOrder so = SortOrder.Ascending;
			public SortOrder SortOrder
			{
				get
				{
					return so;
				}
				set
				{
					so = value;
				}
			}
			#region IComparer Members

			public int Compare(object x, object y)
			{
				ListViewItem left = (ListViewItem)x;
				ListViewItem right = (ListViewItem)y;
				// Example: 'b' against 'a' gives a positive result, so ascending puts a first,
				// while descending negates it and puts b first.
				int result = String.Compare(left.SubItems[0].Text, right.SubItems[0].Text);
				switch (so)
				{
					case SortOrder.Descending:
						return -result;
					case SortOrder.None:
					case SortOrder.Ascending:
						return result;
				}
				return 0;
			}
			#endregion
		}
	}
}
