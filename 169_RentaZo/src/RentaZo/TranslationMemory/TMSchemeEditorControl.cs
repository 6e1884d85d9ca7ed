/*
 * A WinForms user control that lists the fields of a TMMetaScheme in a read-only grid and lets the
 * user add, edit, remove, import and export them. The fields are kept as MetaDataItem wrappers in
 * the items list, and the grid rows are bound to that list. Every change goes through onChanged,
 * which raises MetaSchemeChanged and the Changed event. The MetaScheme getter builds a fresh
 * scheme from items only while that flag is set, and the setter reloads items and clears the flag.
 * ModifyOnly protects fields already defined in the held metaScheme, and it makes import merge
 * into the scheme instead of replacing it.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Common.Localizer;
using RentaZo.Common.Data;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common;
using SerializationHelper = Bridarix.Utils.SerializationHelper;

namespace RentaZo.TranslationMemory
{
	
	[RentaZoLocalized()]
	public class TMSchemeEditorControl : UserControl  
	{
	
		
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkImportScheme;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkExportScheme;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkEditField;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkAddField;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lnkRemoveField;
		private RentaZo.Controls.DataGridViewEx dgvPropertyDefs;
		/// <summary>
		/// Holds the wrappers in grid row order. The MetaScheme getter rebuilds the scheme from
		/// this list.
		/// </summary>
		private List<MetaDataItem> items = new List<MetaDataItem>();
		/// <summary>
		/// Holds the last assigned or rebuilt scheme. The ModifyOnly checks consult it, and it is
		/// passed to the field editor form.
		/// </summary>
		private TMMetaScheme metaScheme = new TMMetaScheme();
		private System.Windows.Forms.BindingSource bindingSource = new System.Windows.Forms.BindingSource();

		/// <summary>
		/// When true, fields defined in metaScheme cannot be removed, the editor gets false for
		/// their definition editing, and import merges instead of replacing.
		/// </summary>
		public bool ModifyOnly
		{
			get; 
			set;
		}
		
		/// <summary>
		/// Set by onChanged and cleared by the MetaScheme setter. It decides whether the getter
		/// rebuilds the scheme.
		/// </summary>
		public bool MetaSchemeChanged
		{
			get;
			private set;
		}

		private System.Windows.Forms.DataGridViewTextBoxColumn colName;
		private System.Windows.Forms.DataGridViewTextBoxColumn colType;
		private System.Windows.Forms.DataGridViewTextBoxColumn colValueSet;

		public TMSchemeEditorControl()  
		{			
			InitializeComponent();

			// Runs before the design-time return, so texts are localized in the designer as well.
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			if(DesignHelper.IsDesigning())
				return;
			
			// The three designer columns are bound by position to MetaDataItem's Name, Type and
			// Value. Turning off auto generation keeps the grid to those columns.
			dgvPropertyDefs.AutoGenerateColumns = false;
			dgvPropertyDefs.Columns[0].DataPropertyName = "Name";
			dgvPropertyDefs.Columns[1].DataPropertyName = "Type";
			dgvPropertyDefs.Columns[2].DataPropertyName = "Value";		
			
			dgvPropertyDefs.DataSource = bindingSource;
			
		}
		
	
		/// <summary>
		/// Raised with null event args after every add, edit, remove or import.
		/// </summary>
		public event EventHandler Changed;

		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TMMetaScheme MetaScheme
		{
			get
			{
				// With no pending change, the getter returns the stored instance itself. After a
				// change it builds a new scheme in items order, so adding a field to a two-field
				// scheme yields a new three-field scheme.
				if (MetaSchemeChanged)
				{
					metaScheme = new TMMetaScheme();
					foreach (MetaDataItem item in items)
						metaScheme.Add(item.propertyType);
				}
				return metaScheme;
			}
			set
			{
				// Stores the given instance, reloads items and the grid from it, then clears the
				// change flag.
				metaScheme = value;
				fillTMMetaDataList();
				MetaSchemeChanged = false;				
			}
		}
	

		/// <summary>
		/// Adapter whose read-only Name, Type and Value properties expose the wrapped property
		/// type's name, type string and value-set string to the grid columns.
		/// </summary>
		class MetaDataItem
		{
			public string Name
			{
				get
				{
					return propertyType.Name;
				}				
			}			
			public string Type
			{
				get
				{
					return propertyType.PropertyTypeString;
				}				
			}
			public string Value
			{
				get
				{
					return propertyType.ValueSetString;
				}				
			}
			public TMPropertyType propertyType;
			public MetaDataItem(TMPropertyType propType)
			{
				propertyType = propType;
			}
		}

		private void fillTMMetaDataList()
		{
			// Binding is suspended while the list is cleared and refilled. Rows follow the order
			// of metaScheme.FieldNames.
			bindingSource.SuspendBinding();
			
			items.Clear();
			foreach (string name in metaScheme.FieldNames)			
				items.Add(new MetaDataItem(metaScheme[name]));

			bindingSource.DataSource = items;
			bindingSource.ResumeBinding();
		}

		private void refreshLinkButtonActivness()
		{
						
			// Edit needs exactly one selected row. Remove is enabled for a single removable row or
			// for any multi-row selection, and the remove handler skips protected fields itself.
			// For example, with ModifyOnly set and a selected field that metaScheme defines,
			// Remove is disabled.
			lnkEditField.Enabled = dgvPropertyDefs.SelectedRows.Count == 1;
			if (dgvPropertyDefs.SelectedRows.Count == 1)
			{
				string propDefName = ((dgvPropertyDefs.SelectedRows[0].DataBoundItem) as MetaDataItem).propertyType.Name.ToLower(CultureInfo.InvariantCulture);
				bool canRemove = ! ModifyOnly || ! metaScheme.IsDefined(propDefName);
				lnkRemoveField.Enabled = canRemove;
			}
			else
				lnkRemoveField.Enabled = dgvPropertyDefs.SelectedRows.Count > 0;
		}

		private void onChanged()
		{			
			MetaSchemeChanged = true;
			if(Changed != null)
				Changed(this, null);				
		}				

		private void lnkAddField_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{		
			TMEditCustomFieldForm frm = new TMEditCustomFieldForm();
			frm.EditOnly = false;			
			// Opens the editor on a new empty property type with editing allowed.
			frm.InitData(metaScheme, new TMPropertyType(), true);
			if (frm.ShowDialog(this) == DialogResult.OK)
			{
				// Appends the form's result and rebinds the grid directly to items by clearing and
				// resetting DataSource, so the new row shows.
				items.Add(new MetaDataItem(frm.myProperty));
				this.dgvPropertyDefs.DataSource = null;
				this.dgvPropertyDefs.DataSource = items;
				onChanged();
				
				// When the list has just gone from empty to one item, the grid gets a fresh
				// BindingContext.
				if (items.Count == 1)
					dgvPropertyDefs.BindingContext = new BindingContext();

				this.dgvPropertyDefs.ClearSelection();
				// Selects the newly added last row.
				this.dgvPropertyDefs.Rows[this.dgvPropertyDefs.RowCount - 1].Selected = true;
			}
			frm.Dispose();
		}

		private void lnkEditField_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (this.dgvPropertyDefs.SelectedRows.Count != 1)
				return;
						
			TMEditCustomFieldForm frm = new TMEditCustomFieldForm();
			frm.EditOnly = true;
			TMPropertyType propDef = (dgvPropertyDefs.SelectedRows[0].DataBoundItem as MetaDataItem).propertyType;
			// Passed to the form as its third argument. It is false when ModifyOnly is set and
			// metaScheme already defines the field.
			bool canEditPropertyDef = ! ModifyOnly || ! metaScheme.IsDefined(propDef.Name);
			
			frm.InitData(this.metaScheme, propDef, canEditPropertyDef);
				
			DialogResult dlgResult = frm.ShowDialog(this);
			if (dlgResult == DialogResult.OK)
			{
				// Matches the edited field by name, ignoring case. It replaces that wrapper and
				// refreshes only its row. If no name matches, nothing changes and onChanged is not
				// raised.
				for (int i = 0; i < items.Count; i++)
					if (items[i].Name.Equals(frm.myProperty.Name, StringComparison.InvariantCultureIgnoreCase))
					{
						items[i] = new MetaDataItem(frm.myProperty);
						this.bindingSource.ResetItem(i);
						onChanged();
						break;
					}				
			}
			frm.Dispose();
		}

		private void lnkRemoveField_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (this.dgvPropertyDefs.SelectedRows.Count < 1)
				return;
			List<string> selectedItems = new List<string>();
			// Collects the selected field names in lowercase, to compare with the lowercased item
			// names below.
			foreach (object it in this.dgvPropertyDefs.SelectedRows)
			{
				DataGridViewRow row = it as DataGridViewRow;
				selectedItems.Add((row.DataBoundItem as MetaDataItem).propertyType.Name.ToLower(CultureInfo.InvariantCulture));
			}
			
			int firstIndexRemoved = -1;
			List<MetaDataItem> newList = new List<MetaDataItem>();
			// Builds the kept list in order and drops a selected item only if it is removable.
			// firstIndexRemoved records where the next kept item lands. For example, from A,B,C,D
			// with B and C selected, both drops record 1, and D ends at index 1 and is selected.
			// From A,B,C with C selected, the value 2 is past the end, so the selection is left
			// alone.
			for (int i = 0; i < items.Count; i++)
			{
				string name = items[i].Name.ToLower(CultureInfo.InvariantCulture);
				bool canBeRemoved = ! ModifyOnly || ! metaScheme.IsDefined(name);
				if (!canBeRemoved || !selectedItems.Contains(name))
				    newList.Add(items[i]);
				else
				    firstIndexRemoved = newList.Count;
			}

			items = newList;
			this.dgvPropertyDefs.DataSource = null;
			this.dgvPropertyDefs.DataSource = items;
			if (firstIndexRemoved >= 0 && newList.Count > firstIndexRemoved)
			{
				this.dgvPropertyDefs.ClearSelection();
				this.dgvPropertyDefs.Rows[firstIndexRemoved].Selected = true;
			}

			// Raised even when every selected field was protected and nothing was dropped.
			onChanged();
		}

		private void dgvPropertyDefs_SelectionChanged(object sender, EventArgs e)
		{
			refreshLinkButtonActivness();
		}

        private void lnkExportScheme_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.AddExtension = true;
            dlg.DefaultExt = ".xml";
            dlg.Filter = string.Format("{0} (*.xml)|*.xml", RentaZoResourceManager.Instance.GetString("TM.TMScheme.ExportFileFormat"));
            dlg.OverwritePrompt = true;

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // Goes through the MetaScheme property, so pending edits are rebuilt into the
                // exported scheme.
                SerializationHelper.SerializeXML(this.MetaScheme, dlg.FileName);
            }
        }

        private void lnkImportScheme_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Asks for confirmation only when fields exist, with one message for replace mode and
            // another for merge mode.
            if(! ModifyOnly && items.Count > 0)
            {
                // Ask user for confirmation
                if (MessageBox.Show(this,
                     RentaZoResourceManager.Instance.GetString("TM.TMScheme.ImportSchemeXml.Import.Text1"),
                     RentaZoResourceManager.Instance.GetString("TM.TMScheme.ImportSchemeXml.Import.Caption"),
                     MessageBoxButtons.YesNo, MessageBoxIcon.Information) != DialogResult.Yes)
                     return;
            }
            else if (ModifyOnly && items.Count > 0)
            {
                // Ask user for confirmation
                if (MessageBox.Show(this,
                     RentaZoResourceManager.Instance.GetString("TM.TMScheme.ImportSchemeXml.Import.Text2"),
                     RentaZoResourceManager.Instance.GetString("TM.TMScheme.ImportSchemeXml.Import.Caption"),
                     MessageBoxButtons.YesNo, MessageBoxIcon.Information) != DialogResult.Yes)
                    return;
            }
           
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.CheckFileExists = true;
            dlg.Filter = string.Format("{0} (*.xml)|*.xml", RentaZoResourceManager.Instance.GetString("TM.TMScheme.ExportFileFormat"));
            dlg.Multiselect = false;

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                TMMetaScheme newMetaScheme = null;
                try
                {
                    // Any deserialization failure shows a warning and returns, leaving the current
                    // fields untouched.
                    newMetaScheme = SerializationHelper.DeserializeXML<TMMetaScheme>(dlg.FileName);     
                }
                catch (Exception)
                {
                    MessageBox.Show(this,
                        RentaZoResourceManager.Instance.GetString("TM.TMScheme.ImportSchemeXml.InvalidScheme.Text"),
                        RentaZoResourceManager.Instance.GetString("TM.TMScheme.ImportSchemeXml.InvalidScheme.Caption"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    
                    return;
                }
                
                // Replace mode swaps in the imported scheme as a whole.
                if (! ModifyOnly)
                {
                    //Simply assign it
                    this.MetaScheme = newMetaScheme;
                    onChanged();
                    this.dgvPropertyDefs.BindingContext = new BindingContext();
                }
                else
                {
                    // Merge mode adds new fields. Same-named fields with a different PropertyType
                    // are skipped and flagged. DropDown and Enumeration fields of the same type
                    // gain any missing values, ignoring case, so existing {Red} with imported
                    // {red, Blue} gains Blue.
                    TMMetaScheme actualMeta = this.MetaScheme;
                    bool conflict = false;
                    foreach (string key in newMetaScheme.FieldNames)
                    {
                        if (!actualMeta.IsDefined(key))
                            actualMeta.Add(newMetaScheme[key]);
                        else
                        {
                            if (actualMeta[key].PropertyType != newMetaScheme[key].PropertyType)
                            {
                                conflict = true;
                                continue;
                            }
                            else if ((actualMeta[key].PropertyType == TMPropertyTypes.DropDown) || (actualMeta[key].PropertyType == TMPropertyTypes.Enumeration))
                            {
                                foreach (string val in newMetaScheme[key].ValueSet)
                                    if (!actualMeta[key].ValueSet.Exists(new Predicate<string>(delegate(string i) { return String.Equals(i, val, StringComparison.InvariantCultureIgnoreCase); })))                                    
                                        actualMeta[key].ValueSet.Add(val);                                
                            }
                        }
                    }
                    // Assigning back reloads items and clears the flag, and the following
                    // onChanged sets it again and notifies listeners.
                    this.MetaScheme = actualMeta;
                    onChanged();
                    this.dgvPropertyDefs.BindingContext = new BindingContext();
                    if(conflict)
                        MessageBox.Show(this,
                            RentaZoResourceManager.Instance.GetString("TM.TMScheme.ImportSchemeXml.Conflict.Text"),
                            RentaZoResourceManager.Instance.GetString("TM.TMScheme.ImportSchemeXml.Conflict.Caption"),
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // Reloads the grid from metaScheme after either branch.
                fillTMMetaDataList();
            }


        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// Only managed resources are released, and only when called with disposing set.
			if( disposing )
			{
				if (components != null) 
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
            this.horizontalLine = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.lnkImportScheme = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkExportScheme = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkEditField = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkAddField = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.lnkRemoveField = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
            this.dgvPropertyDefs = new RentaZo.Controls.DataGridViewEx();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValueSet = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPropertyDefs)).BeginInit();
            this.SuspendLayout();
            // 
            // horizontalLine
            // 
            this.horizontalLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLine.Location = new System.Drawing.Point(1, 329);
            this.horizontalLine.Name = "horizontalLine";
            this.horizontalLine.Size = new System.Drawing.Size(626, 10);
            this.horizontalLine.TabIndex = 34;
            // 
            // lnkImportScheme
            // 
            this.lnkImportScheme.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkImportScheme.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkImportScheme.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkImportScheme.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkImportScheme.Location = new System.Drawing.Point(327, 337);
            this.lnkImportScheme.Name = "lnkImportScheme";
            this.lnkImportScheme.Size = new System.Drawing.Size(300, 20);
            this.lnkImportScheme.TabIndex = 33;
            this.lnkImportScheme.TabStop = true;
            this.lnkImportScheme.Text = "I&mport scheme from XML •";
            this.lnkImportScheme.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lnkImportScheme.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkImportScheme_LinkClicked);
            // 
            // lnkExportScheme
            // 
            this.lnkExportScheme.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkExportScheme.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkExportScheme.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkExportScheme.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkExportScheme.Location = new System.Drawing.Point(1, 337);
            this.lnkExportScheme.Name = "lnkExportScheme";
            this.lnkExportScheme.Size = new System.Drawing.Size(300, 20);
            this.lnkExportScheme.TabIndex = 32;
            this.lnkExportScheme.TabStop = true;
            this.lnkExportScheme.Text = "• E&xport scheme to XML";
            this.lnkExportScheme.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkExportScheme.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkExportScheme_LinkClicked);
            // 
            // lnkEditField
            // 
            this.lnkEditField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkEditField.Enabled = false;
            this.lnkEditField.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkEditField.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkEditField.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkEditField.Location = new System.Drawing.Point(197, 305);
            this.lnkEditField.Name = "lnkEditField";
            this.lnkEditField.Size = new System.Drawing.Size(216, 20);
            this.lnkEditField.TabIndex = 30;
            this.lnkEditField.TabStop = true;
            this.lnkEditField.Text = "&Edit";
            this.lnkEditField.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lnkEditField.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkEditField_LinkClicked);
            // 
            // lnkAddField
            // 
            this.lnkAddField.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkAddField.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkAddField.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkAddField.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkAddField.Location = new System.Drawing.Point(1, 305);
            this.lnkAddField.Name = "lnkAddField";
            this.lnkAddField.Size = new System.Drawing.Size(192, 20);
            this.lnkAddField.TabIndex = 29;
            this.lnkAddField.TabStop = true;
            this.lnkAddField.Text = "• A&dd";
            this.lnkAddField.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkAddField.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAddField_LinkClicked);
            // 
            // lnkRemoveField
            // 
            this.lnkRemoveField.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkRemoveField.Enabled = false;
            this.lnkRemoveField.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.lnkRemoveField.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkRemoveField.LinkColor = System.Drawing.Color.FromArgb(0, 0, 192);
            this.lnkRemoveField.Location = new System.Drawing.Point(435, 305);
            this.lnkRemoveField.Name = "lnkRemoveField";
            this.lnkRemoveField.Size = new System.Drawing.Size(192, 20);
            this.lnkRemoveField.TabIndex = 31;
            this.lnkRemoveField.TabStop = true;
            this.lnkRemoveField.Text = "&Remove •";
            this.lnkRemoveField.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lnkRemoveField.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRemoveField_LinkClicked);
            // 
            // dgvPropertyDefs
            // 
            this.dgvPropertyDefs.AllowUserToAddRows = false;
            this.dgvPropertyDefs.AllowUserToDeleteRows = false;
            this.dgvPropertyDefs.AllowUserToResizeColumns = false;
            this.dgvPropertyDefs.AllowUserToResizeRows = false;
            this.dgvPropertyDefs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvPropertyDefs.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvPropertyDefs.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvPropertyDefs.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.dgvPropertyDefs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvPropertyDefs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colType,
            this.colValueSet});
            this.dgvPropertyDefs.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvPropertyDefs.GridColor = System.Drawing.Color.Lavender;
            this.dgvPropertyDefs.Location = new System.Drawing.Point(0, 0);
            this.dgvPropertyDefs.Name = "dgvPropertyDefs";
            this.dgvPropertyDefs.ReadOnly = true;
            this.dgvPropertyDefs.RowHeadersVisible = false;
            this.dgvPropertyDefs.RowHeadersWidth = 20;
            this.dgvPropertyDefs.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvPropertyDefs.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvPropertyDefs.Size = new System.Drawing.Size(626, 302);
            this.dgvPropertyDefs.StandardTab = true;
            this.dgvPropertyDefs.TabIndex = 28;
            this.dgvPropertyDefs.SelectionChanged += new System.EventHandler(this.dgvPropertyDefs_SelectionChanged);
            // 
            // colName
            // 
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Width = 180;
            // 
            // colType
            // 
            this.colType.HeaderText = "Type";
            this.colType.Name = "colType";
            this.colType.ReadOnly = true;
            this.colType.Width = 180;
            // 
            // colValueSet
            // 
            this.colValueSet.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colValueSet.HeaderText = "Values";
            this.colValueSet.Name = "colValueSet";
            this.colValueSet.ReadOnly = true;
            // 
            // TMSchemeEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.horizontalLine);
            this.Controls.Add(this.lnkImportScheme);
            this.Controls.Add(this.lnkExportScheme);
            this.Controls.Add(this.lnkEditField);
            this.Controls.Add(this.lnkAddField);
            this.Controls.Add(this.lnkRemoveField);
            this.Controls.Add(this.dgvPropertyDefs);
            this.Name = "TMSchemeEditorControl";
            this.Size = new System.Drawing.Size(626, 359);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPropertyDefs)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Designer container, released in Dispose when not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
	}
}
