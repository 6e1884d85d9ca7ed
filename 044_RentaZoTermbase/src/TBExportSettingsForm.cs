/*
 * Shows a dialog where the user configures a termbase export: target file, CSV or MultiTerm XML
 * format, encoding, delimiter, header row, prefix wildcards and which fields to export, with a
 * live preview. The constructor gets a default configuration from the CSVExporter, and the refresh
 * methods copy it into the controls while suppressChangeEvents is set. The control handlers write
 * user changes back into that same configuration object and rebuild the preview through the
 * exporter. Clicking Export copies the path into the configuration and asks before overwriting a
 * file or creating a folder; setting DialogResult to None keeps the dialog open. The caller then
 * reads Configuration and ExportCSV.
 */
using ControlLocalizer = RentaZo.Common.Localizer.ControlLocalizer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Collections;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Controls;
using RentaZo.Termbase.Common;
using RentaZo.Common.Application;
using System.Collections.Generic;
using System.IO;

namespace RentaZo.Termbase.Legacy
{
	public class TBExportSettingsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The configuration object the controls edit in place. The setter only swaps the
		/// reference; in this class the controls are filled from it only in the constructor.
		/// </summary>
		private RentaZo.Termbase.CSVExportConfiguration configuration;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.CheckBox chkHeader;
		private System.Windows.Forms.ComboBox cmbEncoding;
		private System.Windows.Forms.Label lblEncoding;
		private System.Windows.Forms.Label lblDelimiter;
		private System.Windows.Forms.RadioButton radDelTab;
		private System.Windows.Forms.TextBox txtDelOther;
		private System.Windows.Forms.RadioButton radDelOther;
		private System.Windows.Forms.RadioButton radDelSemicolon;
		private System.Windows.Forms.RadioButton radDelComma;
		private System.Windows.Forms.Button btnExport;
		private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ListView lstPreview;
		private System.Windows.Forms.GroupBox grpFile;
		private System.Windows.Forms.Button btnFile;
		private System.Windows.Forms.TextBox txtFile;
		private System.Windows.Forms.SaveFileDialog sfd;
		private System.Windows.Forms.GroupBox gbPreview;
		private System.Windows.Forms.Button btnHelp;
		private RentaZo.Termbase.Legacy.CSVExporter exporter;
		private System.Windows.Forms.GroupBox gbSettings;
		private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
		private System.Windows.Forms.Label lblFields;
		private DataGridView dgvExportFields;
		/// <summary>
		/// Flat list of the leaf option objects from the configuration tree, bound to
		/// dgvExportFields. The grid edits these same objects, so ticking a field changes the
		/// configuration's own option.
		/// </summary>
		private BindingList<CSVExportElementOptions> fieldOptions = new BindingList<CSVExportElementOptions>();
		private SplitContainer splitSettingsPreview;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private RadioButton rbFormatCSV;
		private RadioButton rbFormatMT;
		/// <summary>
		/// Mirrors rbFormatCSV, and only updateFormatGUI assigns it. True means CSV, false means
		/// MultiTerm XML.
		/// </summary>
		private bool exportCSV=true;
		private CheckBox chkWildcards;
		private DataGridViewCheckBoxColumn colExport;
		private DataGridViewTextBoxColumn colFieldName;
		private DataGridViewTextBoxColumn colFieldHeader;
		/// <summary>
		/// While true, the change handlers do not write control values back into configuration.
		/// This stops half-filled controls from overwriting settings while code pushes values into
		/// them.
		/// </summary>
		private bool suppressChangeEvents = true;

        public RentaZo.Termbase.CSVExportConfiguration Configuration
        {
			get { return configuration; }
			set { configuration = value; }
		}

		public bool ExportCSV
		{
			get{ return exportCSV; }
		}

        /// <summary>
        /// Builds the default path from the saved export folder, the given name and ".csv", for
        /// example "D:\exports" and "Medical" give "D:\exports\Medical.csv". It sets only the text
        /// box; btnExport_Click later copies txtFile into configuration.File.
        /// </summary>
        public string TBName
        {
            set
            {
                txtFile.Text= UserApplicationData.Instance.TBExportFilePath + "\\" + value + ".csv";
            }
        }

        /// <summary>
        /// The encoding combo must be filled before refreshConfiguration because refreshEncoding
        /// searches its items. exporter must be assigned first because refreshPreview returns early
        /// while it is null.
        /// </summary>
        public TBExportSettingsForm(RentaZo.Termbase.Legacy.CSVExporter exporter)
		{
			suppressChangeEvents = true;
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			suppressChangeEvents = false;
			this.exporter = exporter;
			this.initCmbEncoding();
			this.configuration = this.exporter.GetDefaultConfiguration();
			this.refreshConfiguration();
		}

		/// <summary>
		/// Pushes every configuration value into the controls with the handlers silenced. The
		/// finally block clears the flag even if a refresh throws, so later user edits are not
		/// ignored.
		/// </summary>
		private void refreshConfiguration()
		{
            try
            {
                suppressChangeEvents = true;
                refreshFieldOptions();
                refreshDelimiters();
                refreshHeader();
                refreshPrefixWildcards();
                refreshFile();
                refreshPreview();
                refreshEncoding();
            }
			finally
            {
                suppressChangeEvents = false;
			}
		}

		private void refreshFile()
		{
			this.txtFile.Text = this.configuration.File;
		}

		/// <summary>
		/// Picks a delimiter from the file extension: .csv gives a comma, and .tsv or .txt give a
		/// tab. Any other extension keeps the current delimiter. Because the flag is not set here,
		/// the radio changes made in refreshDelimiters reach radDel_CheckedChanged.
		/// </summary>
		private void setDefaultDelimiterForExtension()
		{
			string extension = Path.GetExtension(this.configuration.File).ToLower(CultureInfo.InvariantCulture);

			switch (extension)
			{
				case ".csv": this.configuration.Delimiter = ','; break;
				case ".tsv": this.configuration.Delimiter = '\t'; break;
				case ".txt": this.configuration.Delimiter = '\t'; break;
			}
			refreshDelimiters();
			// if export CSV ant extension is .xml, or export XML and extension is NOT .xml
			if ( exportCSV && extension == ".xml" || !exportCSV && extension !=".xml" )
			{
				updateFormatGUI();
			}
		}

		private void txtFile_TextChanged(object sender, System.EventArgs e)
		{
		}

		private void btnFile_Click(object sender, System.EventArgs e)
		{
			// The dialog is created once and reused, so its filter and title are built only once.
			// The filter entries are ordered csv=1, tsv=2, txt=3, xml=4 and all files=5.
			if (this.sfd == null)
			{
				this.sfd = new SaveFileDialog();
				string filter = RentaZoResourceManager.Instance.GetString("CSVExportFileDialog.Filter1");
				filter += " (*.csv)|*.csv|" + RentaZoResourceManager.Instance.GetString("CSVExportFileDialog.Filter2");
				filter += " (*.tsv)|*.tsv|" + RentaZoResourceManager.Instance.GetString("CSVExportFileDialog.Filter3");
				filter += " (*.txt)|*.txt|" + RentaZoResourceManager.Instance.GetString("FileNameFilters.MultitermFiles");
				filter += " (*.xml)|*.xml|" + RentaZoResourceManager.Instance.GetString("CSVExportFileDialog.Filter4");
				filter += " (*.*)|*.*";
				this.sfd.Filter = filter;
				this.sfd.RestoreDirectory = true;
				this.sfd.Title = RentaZoResourceManager.Instance.GetString("CSVExportFileDialog.Title");
			}

		    this.sfd.DefaultExt = Path.GetExtension(this.configuration.File);
            // Offers only the base name; Path.ChangeExtension with null strips the extension, so
            // "terms.csv" becomes "terms".
            this.sfd.FileName = Path.ChangeExtension(Path.GetFileName(this.configuration.File),null);
			// FilterIndex is 1-based and defaults to the *.xml entry. The loop moves it to 1–3
			// when the default extension is csv, tsv or txt.
			this.sfd.FilterIndex = 4;
            string[] exts=new string[]{"csv","tsv","txt"};
			for (int i=0; i<3; ++i)
			{
				if (exts[i] == this.sfd.DefaultExt)
				{
					this.sfd.FilterIndex = 1 + i;
				}
			}
			// The dialog does not ask about overwriting; btnExport_Click asks instead when the
			// file exists.
			this.sfd.OverwritePrompt = false;

			if (this.sfd.ShowDialog() == DialogResult.OK)
			{
				this.configuration.File = this.sfd.FileName;
				this.refreshFile();
				// Choosing an .xml name while in CSV mode switches to XML, and a non-.xml name in
				// XML mode switches back to CSV. Each switch fires the radio handlers and
				// therefore updateFormatGUI.
				if (string.Equals(Path.GetExtension(this.configuration.File), ".xml", StringComparison.OrdinalIgnoreCase) && exportCSV)
				{
					rbFormatMT.Checked = true;
				}
				else if (!string.Equals(Path.GetExtension(this.configuration.File), ".xml", StringComparison.OrdinalIgnoreCase) && !exportCSV)
				{
					rbFormatCSV.Checked = true;
				}
				setDefaultDelimiterForExtension();
			}
		}

		private void refreshPreview()
		{
			if (null == this.exporter)
			{
				return ;
			}

			string[] headers;
			List<string[]> rows;

			// The exporter fills the header names and the preview rows from the current
			// configuration.
			this.exporter.Preview(this.Configuration, 42, out headers, out rows);

			lstPreview.SuspendLayout();
            // BeginUpdate and EndUpdate stop the list from redrawing while all its columns and
            // items are rebuilt.
            lstPreview.BeginUpdate();
			lstPreview.Columns.Clear();
			lstPreview.Items.Clear();
			for (int i=0; i<headers.Length; ++i)
			{
				this.lstPreview.Columns.Add(headers[i], 0);
			}
            // A trailing empty column as wide as the list fills the space to the right of the data
            // columns.
            this.lstPreview.Columns.Add("", this.lstPreview.Width);
            for(int i=0; i<rows.Count; ++i)
            {
				this.lstPreview.Items.Add(new ListViewItem(rows[i]));
            }

            // Each column gets the larger of its header width and its content width. For example,
            // a header of 60 px and content of 120 px give 120 px.
            for (int i = 0; i < headers.Length; ++i)
            {
				ColumnHeader ch = lstPreview.Columns[i];
				ch.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
				int width1 = ch.Width;
				ch.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
				int width2 = ch.Width;
				ch.Width = (width2 > width1) ? width2 : width1;
            }


            lstPreview.EndUpdate();
			lstPreview.ResumeLayout();
        }


		private void refreshFieldOptions()
		{
			// With list-change events off, Clear and the Add calls do not refresh the grid item by
			// item. ResetBindings then refreshes it once.
			fieldOptions.RaiseListChangedEvents = false;
			fieldOptions.Clear();
			if (null != configuration.EntryOptions)
			{
				addFields(fieldOptions, configuration.EntryOptions);
			}
		    // Only the designer columns are shown. They bind by DataPropertyName to Export, Title
		    // and ColumnHeader. If EntryOptions is null, the grid is left empty.
		    dgvExportFields.AutoGenerateColumns = false;
		    dgvExportFields.DataSource = fieldOptions;
		    fieldOptions.RaiseListChangedEvents = true;
			fieldOptions.ResetBindings();
		}

		/// <summary>
		/// Flattens the option tree depth-first. Composite nodes themselves are not listed, only
		/// their leaf descendants in child order.
		/// </summary>
		private void addFields(BindingList<CSVExportElementOptions> fieldOptions, CSVExportElementOptions elem)
		{
			if (elem is CSVExportCompositeOptionsBase)
			{
				foreach (CSVExportElementOptions option in (elem as CSVExportCompositeOptionsBase).Children)
				{
					addFields(fieldOptions, option);
				}
			}
			else
			{
				fieldOptions.Add(elem);
			}
		}

        
        private void dgvExportFields_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            refreshPreview();
        }

        
        /// <summary>
        /// A checkbox cell edit is otherwise committed only when the cell loses focus. Committing
        /// at once raises CellValueChanged, so the preview updates on every click.
        /// </summary>
        private void dgvExportFields_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            dgvExportFields.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Builds the encoding list from a resource table. Each value is parsed as a code page
        /// number and each key is passed as the name. Entries that do not parse or have no encoding
        /// are skipped by the empty catch.
        /// </summary>
        private void initCmbEncoding()
        {
            List<EncodingObject> encodingObjects = new List<EncodingObject>();
            EncodingObject utf8 = null;

            EncodingObject encObject;
            ResourceManager rm = new ResourceManager("RentaZo.Common.GUI.CodePages", Assembly.GetAssembly(typeof(RentaZo.Common.RentaZoResourceManager)));

            // Read a CodePage-Encoding lookup table from the recources...
            ResourceSet rs = rm.GetResourceSet(new CultureInfo(""), true, true);
            IDictionaryEnumerator idict = rs.GetEnumerator();
            while (idict.MoveNext())
            {
                try
                {
                    encObject = new EncodingObject(Encoding.GetEncoding(int.Parse((string)idict.Value)), (string)idict.Key);
                    if (encObject.Encoding == Encoding.UTF8)
                    {
                        utf8 = encObject;
                    }
                    encodingObjects.Add(encObject);
                }
                catch (Exception)
                {
                }
            }
            rs.Close();
            // Sorts by name with culture-sensitive String.Compare.
            encodingObjects.Sort(
                delegate(EncodingObject e1, EncodingObject e2)
                {
                    return String.Compare(e1.Name, e2.Name);
                }
            );

            this.cmbEncoding.Items.Clear();
            this.cmbEncoding.Items.AddRange(encodingObjects.ToArray());
            // If no resource entry produced an encoding, a single UTF-8 entry keeps the combo
            // usable.
            if (this.cmbEncoding.Items.Count < 1)
            {
                this.cmbEncoding.Items.Add(new EncodingObject(Encoding.UTF8, "UTF-8"));
            }

            // Selects the entry that matched Encoding.UTF8 when there is one; otherwise selects
            // the first item.
            if (utf8 == null)
            {
                this.cmbEncoding.SelectedIndex = 0;
            }
            else
            {
                this.cmbEncoding.SelectedItem = utf8;
            }
        }

		/// <summary>
		/// Selects the item for the configured encoding. If none matches, an entry named after
		/// EncodingName is appended, so the configured encoding is always shown.
		/// </summary>
		private void refreshEncoding()
		{
			foreach (EncodingObject obj in this.cmbEncoding.Items)
			{
				if (obj.Encoding == this.configuration.Encoding)
				{
					this.cmbEncoding.SelectedItem = obj;
					return;
				}
			}
			EncodingObject newobj = new EncodingObject(this.configuration.Encoding, this.configuration.Encoding.EncodingName);
			this.cmbEncoding.Items.Add(newobj);
			this.cmbEncoding.SelectedItem = newobj;
		}

		private void cmbEncoding_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.configuration != null && !suppressChangeEvents)
			{
				this.configuration.Encoding = ((EncodingObject)this.cmbEncoding.SelectedItem).Encoding;
			}
		}

		private void refreshDelimiters()
		{
			this.txtDelOther.Text = this.configuration.Delimiter.ToString();
			// The Tags are the char literals set in InitializeComponent (tab, comma, semicolon).
			// radDelOther has no Tag, so it is the fallback; for example, '|' checks Other, and
			// txtDelOther shows "|".
			if (this.configuration.Delimiter == (char)this.radDelTab.Tag)
				this.radDelTab.Checked = true;
			else if (this.configuration.Delimiter == (char)this.radDelComma.Tag)
				this.radDelComma.Checked = true;
			else if (this.configuration.Delimiter == (char)this.radDelSemicolon.Tag)
				this.radDelSemicolon.Checked = true;
			else
				this.radDelOther.Checked = true;
		}

		private void refreshHeader()
		{
			this.chkHeader.Checked = this.configuration.WriteHeader;
		}

		private void chkHeader_CheckedChanged(object sender, System.EventArgs e)
		{
			// The header style is updated even while suppressed, so the preview hides its column
			// headers whenever no header row will be written.
			this.lstPreview.HeaderStyle = this.chkHeader.Checked ? ColumnHeaderStyle.Nonclickable : ColumnHeaderStyle.None;
			if (this.configuration != null && !suppressChangeEvents)
			{
				this.configuration.WriteHeader = this.chkHeader.Checked;
			}
		}

		private void refreshPrefixWildcards()
		{
			this.chkWildcards.Checked = this.configuration.ExportWildcards;
		}

		private void chkWildcards_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.configuration != null && !suppressChangeEvents)
			{
				this.configuration.ExportWildcards = this.chkWildcards.Checked;
				try
				{
					suppressChangeEvents = true;
					// ResetItem makes the grid re-read each row's bound values after the setting
					// changes; then the preview is regenerated. The flag is restored in finally.
					for (int i=0; i<fieldOptions.Count; ++i)
					{
					    fieldOptions.ResetItem(i);
					}
					this.refreshPreview();
				}
				finally
				{
					suppressChangeEvents = false;
				}
			}
		}

		private void radDel_CheckedChanged(object sender, EventArgs e)
		{
			RadioButton cb = (RadioButton)sender;
			// Switching radios fires this for both the button being unchecked and the one being
			// checked; only the newly checked one is acted on.
			if (!cb.Checked)
			{
				return;
			}

			this.txtDelOther.ReadOnly = (cb != this.radDelOther);

			if (null != this.configuration && !suppressChangeEvents)
			{
				// For Other, the delimiter is the single character in txtDelOther, whose MaxLength
				// is 1. Rewriting the text fires txtDelOther_TextChanged, which stores the same
				// character again.
				this.configuration.Delimiter = (cb == this.radDelOther) ? this.txtDelOther.Text[0] : (char)cb.Tag;
				this.txtDelOther.Text = new string(this.configuration.Delimiter, 1);
				if (cb == this.radDelOther)
				{
					this.txtDelOther.SelectAll();
					this.txtDelOther.Focus();
				}
			}
		}

		private void txtDelOther_TextChanged(object sender, EventArgs e)
		{
			if (suppressChangeEvents)
			{
				return;
			}

			try
			{
				suppressChangeEvents = true;
				// Accepts exactly one character other than a newline. Otherwise, for example after
				// the user clears the box, the current delimiter is restored. SelectAll lets the
				// next keystroke replace it.
				if (this.txtDelOther.Text.Length != 1 || this.txtDelOther.Text == "\n")
				{
					this.txtDelOther.Text = this.configuration.Delimiter.ToString();
				}
				else
				{
					this.configuration.Delimiter = this.txtDelOther.Text[0];
				}
				this.txtDelOther.SelectAll();
			}
			finally
			{
				suppressChangeEvents = false;
			}
		}

		private void btnExport_Click(object sender, System.EventArgs e)
		{
			Configuration.File = this.txtFile.Text;
            // The folder is saved for the next default path in TBName before any confirmation is
            // asked.
            UserApplicationData.Instance.TBExportFilePath = Path.GetDirectoryName(this.txtFile.Text);
			if (System.IO.File.Exists(Configuration.File))
			{
				string caption = this.Text;
				string text = string.Format(RentaZoResourceManager.Instance.GetString("Warnings.FileAlreadyExists"), Configuration.File);
				if (MessageBox.Show(this, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
				{
					// Setting DialogResult to None cancels the OK set on btnExport, so the form
					// stays open.
					this.DialogResult = DialogResult.None;
				}
			}
			string directory = Path.GetDirectoryName(Configuration.File);
			// GetDirectoryName returns an empty string for a bare file name, so the folder check
			// is skipped in that case. A missing folder is created only after the user confirms.
			if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
			{
				string caption = this.Text;
				string text = string.Format(RentaZoResourceManager.Instance.GetString("Warnings.DirectoryNotExists"), directory);
				if (MessageBox.Show(this, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
				{
					this.DialogResult = DialogResult.None;
					return;
				}
				Directory.CreateDirectory(directory);
			}
		}

        // refresh GUI elements in export CSV/MultiTerm XML format choice
        private void updateFormatGUI()
        {
            // Ignores the events raised while the designer or the refresh code sets the radio
            // buttons.
            if (suppressChangeEvents)
            {
                return;
            }
            exportCSV = rbFormatCSV.Checked;
            string path = this.txtFile.Text.Length > 0 ? this.txtFile.Text : Configuration.File;
            string dir = Path.GetDirectoryName(path);
            string ext = Path.GetExtension(path).ToLower(CultureInfo.InvariantCulture);

            if (ext == null)
            {
                ext = "";
            }

            // In CSV mode an .xml name becomes .txt when the delimiter is a tab, otherwise .csv.
            // In XML mode .txt and .csv become .xml; .tsv is kept. For example, "C:\out\terms.csv"
            // switched to XML becomes "C:\out\terms.xml".
            if (exportCSV)
            {
                this.gbPreview.Visible = true;
                this.gbPreview.Enabled = true;
                this.gbSettings.Visible = true;
                this.gbSettings.Enabled = true;
                this.dgvExportFields.BackgroundColor = Color.FromKnownColor(KnownColor.Window);
                // set CSV extension (easier delimiter setting)
                if (ext == ".xml")
                {
                    if (Configuration.Delimiter == '\t')
                    {
                        ext = ".txt";
                    }
                    else
                    {
                        ext = ".csv";
                    }
                }
            }
            else
            {
                // The MultiTerm XML format has no preview or CSV settings, so both groups are
                // hidden.
                this.gbPreview.Enabled = false;
                this.gbPreview.Visible = false;
                this.gbSettings.Enabled = false;
                this.gbSettings.Visible = false;
                this.dgvExportFields.BackgroundColor = Color.FromKnownColor(KnownColor.Control);
                if (ext == ".txt" || ext == ".csv")
                {
                    ext = ".xml";
                }
            }
            // The folder and the base name come from txtFile.
            this.txtFile.Text = Path.Combine(dir ?? string.Empty, Path.GetFileNameWithoutExtension(this.txtFile.Text) + ext);
        }

        private void rbFormatCSV_CheckedChanged(object sender, EventArgs e)
        {
            updateFormatGUI();
        }

        private void rbFormatMT_CheckedChanged(object sender, EventArgs e)
        {
            updateFormatGUI();
        }

        protected override void OnLoad(EventArgs e)
        {
			base.OnLoad(e);

			// Fixes the size at load time as the minimum, so the dialog cannot be shrunk below its
			// designed and scaled layout.
			this.MinimumSize = new Size(this.Width, this.Height);
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp(AppDefines.HelpFileName, "Exporting_CSV_files_dialog.html");
        }

        private void TBExportSettingsForm_KeyDown(object sender, KeyEventArgs e)
        {
            // This works from any focused control because KeyPreview is set in
            // InitializeComponent.
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(null,null);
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

		/// <summary>
		/// Designer layout. The delimiter radios carry their characters in Tag for
		/// refreshDelimiters and radDel_CheckedChanged. btnExport returns OK and is the
		/// AcceptButton; btnCancel is the CancelButton.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtDelOther = new System.Windows.Forms.TextBox();
			this.radDelOther = new System.Windows.Forms.RadioButton();
			this.radDelSemicolon = new System.Windows.Forms.RadioButton();
			this.radDelComma = new System.Windows.Forms.RadioButton();
			this.radDelTab = new System.Windows.Forms.RadioButton();
			this.lblDelimiter = new System.Windows.Forms.Label();
			this.chkHeader = new System.Windows.Forms.CheckBox();
			this.cmbEncoding = new System.Windows.Forms.ComboBox();
			this.lblEncoding = new System.Windows.Forms.Label();
			this.lstPreview = new System.Windows.Forms.ListView();
			this.btnExport = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpFile = new System.Windows.Forms.GroupBox();
			this.rbFormatMT = new System.Windows.Forms.RadioButton();
			this.rbFormatCSV = new System.Windows.Forms.RadioButton();
			this.btnFile = new System.Windows.Forms.Button();
			this.txtFile = new System.Windows.Forms.TextBox();
			this.gbPreview = new System.Windows.Forms.GroupBox();
			this.btnHelp = new System.Windows.Forms.Button();
			this.gbSettings = new System.Windows.Forms.GroupBox();
			this.chkWildcards = new System.Windows.Forms.CheckBox();
			this.dgvExportFields = new System.Windows.Forms.DataGridView();
			this.colExport = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.colFieldName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colFieldHeader = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
			this.lblFields = new System.Windows.Forms.Label();
			this.splitSettingsPreview = new System.Windows.Forms.SplitContainer();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.grpFile.SuspendLayout();
			this.gbPreview.SuspendLayout();
			this.gbSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvExportFields)).BeginInit();
			this.splitSettingsPreview.Panel1.SuspendLayout();
			this.splitSettingsPreview.Panel2.SuspendLayout();
			this.splitSettingsPreview.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtDelOther
			// 
			this.txtDelOther.Location = new System.Drawing.Point(359, 39);
			this.txtDelOther.MaxLength = 1;
			this.txtDelOther.Name = "txtDelOther";
			this.txtDelOther.ReadOnly = true;
			this.txtDelOther.Size = new System.Drawing.Size(21, 20);
			this.txtDelOther.TabIndex = 10;
			this.txtDelOther.TextChanged += new System.EventHandler(this.txtDelOther_TextChanged);
			// 
			// radDelOther
			// 
			this.radDelOther.Location = new System.Drawing.Point(297, 39);
			this.radDelOther.Name = "radDelOther";
			this.radDelOther.Size = new System.Drawing.Size(56, 20);
			this.radDelOther.TabIndex = 9;
			this.radDelOther.Text = "&Other";
			this.radDelOther.UseVisualStyleBackColor = true;
			this.radDelOther.CheckedChanged += new System.EventHandler(this.radDel_CheckedChanged);
			// 
			// radDelSemicolon
			// 
			this.radDelSemicolon.Location = new System.Drawing.Point(218, 39);
			this.radDelSemicolon.Name = "radDelSemicolon";
			this.radDelSemicolon.Size = new System.Drawing.Size(77, 20);
			this.radDelSemicolon.TabIndex = 8;
			this.radDelSemicolon.Tag = ';';
			this.radDelSemicolon.Text = "&Semicolon";
			this.radDelSemicolon.UseVisualStyleBackColor = true;
			this.radDelSemicolon.CheckedChanged += new System.EventHandler(this.radDel_CheckedChanged);
			// 
			// radDelComma
			// 
			this.radDelComma.Location = new System.Drawing.Point(149, 39);
			this.radDelComma.Name = "radDelComma";
			this.radDelComma.Size = new System.Drawing.Size(63, 20);
			this.radDelComma.TabIndex = 7;
			this.radDelComma.Tag = ',';
			this.radDelComma.Text = "Co&mma";
			this.radDelComma.UseVisualStyleBackColor = true;
			this.radDelComma.CheckedChanged += new System.EventHandler(this.radDel_CheckedChanged);
			// 
			// radDelTab
			// 
			this.radDelTab.Location = new System.Drawing.Point(96, 39);
			this.radDelTab.Name = "radDelTab";
			this.radDelTab.Size = new System.Drawing.Size(47, 20);
			this.radDelTab.TabIndex = 6;
			this.radDelTab.Tag = '\t';
			this.radDelTab.Text = "&Tab";
			this.radDelTab.UseVisualStyleBackColor = true;
			this.radDelTab.CheckedChanged += new System.EventHandler(this.radDel_CheckedChanged);
			// 
			// lblDelimiter
			// 
			this.lblDelimiter.Location = new System.Drawing.Point(8, 40);
			this.lblDelimiter.Name = "lblDelimiter";
			this.lblDelimiter.Size = new System.Drawing.Size(88, 20);
			this.lblDelimiter.TabIndex = 5;
			this.lblDelimiter.Text = "&Delimiter";
			// 
			// chkHeader
			// 
			this.chkHeader.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkHeader.Checked = true;
			this.chkHeader.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkHeader.Location = new System.Drawing.Point(274, 13);
			this.chkHeader.Name = "chkHeader";
			this.chkHeader.Size = new System.Drawing.Size(267, 20);
			this.chkHeader.TabIndex = 4;
			this.chkHeader.Text = "&Write field headers in first row";
			this.chkHeader.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkHeader.UseVisualStyleBackColor = true;
			this.chkHeader.CheckedChanged += new System.EventHandler(this.chkHeader_CheckedChanged);
			// 
			// cmbEncoding
			// 
			this.cmbEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbEncoding.FormattingEnabled = true;
			this.cmbEncoding.Location = new System.Drawing.Point(96, 12);
			this.cmbEncoding.Name = "cmbEncoding";
			this.cmbEncoding.Size = new System.Drawing.Size(172, 21);
			this.cmbEncoding.TabIndex = 3;
			this.cmbEncoding.SelectedIndexChanged += new System.EventHandler(this.cmbEncoding_SelectedIndexChanged);
			// 
			// lblEncoding
			// 
			this.lblEncoding.Location = new System.Drawing.Point(8, 16);
			this.lblEncoding.Name = "lblEncoding";
			this.lblEncoding.Size = new System.Drawing.Size(88, 20);
			this.lblEncoding.TabIndex = 2;
			this.lblEncoding.Text = "E&ncoding";
			// 
			// lstPreview
			// 
			this.lstPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.lstPreview.FullRowSelect = true;
			this.lstPreview.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lstPreview.Location = new System.Drawing.Point(8, 21);
			this.lstPreview.Name = "lstPreview";
			this.lstPreview.ShowGroups = false;
			this.lstPreview.Size = new System.Drawing.Size(533, 88);
			this.lstPreview.TabIndex = 0;
			this.lstPreview.UseCompatibleStateImageBehavior = false;
			this.lstPreview.View = System.Windows.Forms.View.Details;
			// 
			// btnExport
			// 
			this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnExport.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnExport.Location = new System.Drawing.Point(273, 482);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(92, 23);
			this.btnExport.TabIndex = 3;
			this.btnExport.Text = "E&xport";
			this.btnExport.UseVisualStyleBackColor = true;
			this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(371, 482);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(92, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// grpFile
			// 
			this.grpFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.grpFile.Controls.Add(this.rbFormatMT);
			this.grpFile.Controls.Add(this.rbFormatCSV);
			this.grpFile.Controls.Add(this.btnFile);
			this.grpFile.Controls.Add(this.txtFile);
			this.grpFile.Location = new System.Drawing.Point(12, 12);
			this.grpFile.Name = "grpFile";
			this.grpFile.Size = new System.Drawing.Size(549, 72);
			this.grpFile.TabIndex = 0;
			this.grpFile.TabStop = false;
			this.grpFile.Text = "File";
			// 
			// rbFormatMT
			// 
			this.rbFormatMT.Location = new System.Drawing.Point(280, 48);
			this.rbFormatMT.Name = "rbFormatMT";
			this.rbFormatMT.Size = new System.Drawing.Size(264, 20);
			this.rbFormatMT.TabIndex = 3;
			this.rbFormatMT.Text = "Export as &MultiTerm XML";
			this.rbFormatMT.UseVisualStyleBackColor = true;
			this.rbFormatMT.CheckedChanged += new System.EventHandler(this.rbFormatMT_CheckedChanged);
			// 
			// rbFormatCSV
			// 
			this.rbFormatCSV.Checked = true;
			this.rbFormatCSV.Location = new System.Drawing.Point(8, 48);
			this.rbFormatCSV.Name = "rbFormatCSV";
			this.rbFormatCSV.Size = new System.Drawing.Size(268, 20);
			this.rbFormatCSV.TabIndex = 2;
			this.rbFormatCSV.TabStop = true;
			this.rbFormatCSV.Text = "Export as CS&V";
			this.rbFormatCSV.UseVisualStyleBackColor = true;
			this.rbFormatCSV.CheckedChanged += new System.EventHandler(this.rbFormatCSV_CheckedChanged);
			// 
			// btnFile
			// 
			this.btnFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFile.Location = new System.Drawing.Point(515, 20);
			this.btnFile.Name = "btnFile";
			this.btnFile.Size = new System.Drawing.Size(28, 20);
			this.btnFile.TabIndex = 1;
			this.btnFile.Text = "...";
			this.btnFile.UseVisualStyleBackColor = true;
			this.btnFile.Click += new System.EventHandler(this.btnFile_Click);
			// 
			// txtFile
			// 
			this.txtFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFile.Location = new System.Drawing.Point(8, 20);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(507, 20);
			this.txtFile.TabIndex = 0;
			this.txtFile.TextChanged += new System.EventHandler(this.txtFile_TextChanged);
			// 
			// gbPreview
			// 
			this.gbPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbPreview.Controls.Add(this.lstPreview);
			this.gbPreview.Location = new System.Drawing.Point(0, 2);
			this.gbPreview.Name = "gbPreview";
			this.gbPreview.Padding = new System.Windows.Forms.Padding(8);
			this.gbPreview.Size = new System.Drawing.Size(549, 117);
			this.gbPreview.TabIndex = 2;
			this.gbPreview.TabStop = false;
			this.gbPreview.Text = "CSV preview";
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(469, 482);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(92, 23);
			this.btnHelp.TabIndex = 5;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// gbSettings
			// 
			this.gbSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbSettings.Controls.Add(this.chkWildcards);
			this.gbSettings.Controls.Add(this.dgvExportFields);
			this.gbSettings.Controls.Add(this.horizontalLine1);
			this.gbSettings.Controls.Add(this.lblFields);
			this.gbSettings.Controls.Add(this.txtDelOther);
			this.gbSettings.Controls.Add(this.lblEncoding);
			this.gbSettings.Controls.Add(this.radDelOther);
			this.gbSettings.Controls.Add(this.cmbEncoding);
			this.gbSettings.Controls.Add(this.radDelSemicolon);
			this.gbSettings.Controls.Add(this.chkHeader);
			this.gbSettings.Controls.Add(this.radDelComma);
			this.gbSettings.Controls.Add(this.lblDelimiter);
			this.gbSettings.Controls.Add(this.radDelTab);
			this.gbSettings.Location = new System.Drawing.Point(0, 0);
			this.gbSettings.Name = "gbSettings";
			this.gbSettings.Size = new System.Drawing.Size(549, 261);
			this.gbSettings.TabIndex = 1;
			this.gbSettings.TabStop = false;
			this.gbSettings.Text = "CSV settings";
			// 
			// chkWildcards
			// 
			this.chkWildcards.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkWildcards.Checked = true;
			this.chkWildcards.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkWildcards.Location = new System.Drawing.Point(386, 38);
			this.chkWildcards.Name = "chkWildcards";
			this.chkWildcards.Size = new System.Drawing.Size(155, 19);
			this.chkWildcards.TabIndex = 14;
			this.chkWildcards.Text = "Export prefix wildcards";
			this.chkWildcards.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkWildcards.UseVisualStyleBackColor = true;
			this.chkWildcards.CheckedChanged += new System.EventHandler(this.chkWildcards_CheckedChanged);
			// 
			// dgvExportFields
			// 
			this.dgvExportFields.AllowUserToAddRows = false;
			this.dgvExportFields.AllowUserToDeleteRows = false;
			this.dgvExportFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dgvExportFields.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
			this.dgvExportFields.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgvExportFields.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgvExportFields.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
			this.dgvExportFields.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvExportFields.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.colExport,
			this.colFieldName,
			this.colFieldHeader});
			this.dgvExportFields.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
			this.dgvExportFields.Location = new System.Drawing.Point(8, 80);
			this.dgvExportFields.MultiSelect = false;
			this.dgvExportFields.Name = "dgvExportFields";
			this.dgvExportFields.RowHeadersVisible = false;
			this.dgvExportFields.RowHeadersWidth = 4;
			this.dgvExportFields.RowTemplate.Height = 19;
			this.dgvExportFields.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvExportFields.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvExportFields.Size = new System.Drawing.Size(533, 175);
			this.dgvExportFields.TabIndex = 13;
			this.dgvExportFields.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvExportFields_CellValueChanged);
			this.dgvExportFields.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvExportFields_CurrentCellDirtyStateChanged);
			// 
			// colExport
			// 
			this.colExport.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.colExport.DataPropertyName = "Export";
			this.colExport.HeaderText = " ";
			this.colExport.MinimumWidth = 30;
			this.colExport.Name = "colExport";
			this.colExport.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.colExport.Width = 30;
			// 
			// colFieldName
			// 
			this.colFieldName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.colFieldName.DataPropertyName = "Title";
			this.colFieldName.HeaderText = "Field name";
			this.colFieldName.MinimumWidth = 200;
			this.colFieldName.Name = "colFieldName";
			this.colFieldName.ReadOnly = true;
			this.colFieldName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.colFieldName.Width = 200;
			// 
			// colFieldHeader
			// 
			this.colFieldHeader.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colFieldHeader.DataPropertyName = "ColumnHeader";
			this.colFieldHeader.HeaderText = "Column header in file";
			this.colFieldHeader.Name = "colFieldHeader";
			this.colFieldHeader.ReadOnly = true;
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.horizontalLine1.Location = new System.Drawing.Point(45, 71);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(496, 10);
			this.horizontalLine1.TabIndex = 12;
			// 
			// lblFields
			// 
			this.lblFields.AutoSize = true;
			this.lblFields.Location = new System.Drawing.Point(8, 64);
			this.lblFields.Name = "lblFields";
			this.lblFields.Size = new System.Drawing.Size(34, 13);
			this.lblFields.TabIndex = 11;
			this.lblFields.Text = "&Fields";
			// 
			// splitSettingsPreview
			// 
			this.splitSettingsPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.splitSettingsPreview.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitSettingsPreview.Location = new System.Drawing.Point(12, 92);
			this.splitSettingsPreview.Name = "splitSettingsPreview";
			this.splitSettingsPreview.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.splitSettingsPreview.Panel1.Controls.Add(this.gbSettings);
			this.splitSettingsPreview.Panel2.Controls.Add(this.gbPreview);
			this.splitSettingsPreview.Panel2MinSize = 120;
			this.splitSettingsPreview.Size = new System.Drawing.Size(549, 384);
			this.splitSettingsPreview.SplitterDistance = 260;
			this.splitSettingsPreview.TabIndex = 6;
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn1.DataPropertyName = "Title";
			this.dataGridViewTextBoxColumn1.HeaderText = "Field name";
			this.dataGridViewTextBoxColumn1.MinimumWidth = 200;
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn2.DataPropertyName = "ColumnHeader";
			this.dataGridViewTextBoxColumn2.HeaderText = "Header";
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			// 
			// TBExportSettingsForm
			// 
			this.AcceptButton = this.btnExport;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(573, 517);
			this.Controls.Add(this.splitSettingsPreview);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.grpFile);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnExport);
			this.DoubleBuffered = true;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TBExportSettingsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Term base export settings";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TBExportSettingsForm_KeyDown);
			this.grpFile.ResumeLayout(false);
			this.grpFile.PerformLayout();
			this.gbPreview.ResumeLayout(false);
			this.gbSettings.ResumeLayout(false);
			this.gbSettings.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvExportFields)).EndInit();
			this.splitSettingsPreview.Panel1.ResumeLayout(false);
			this.splitSettingsPreview.Panel2.ResumeLayout(false);
			this.splitSettingsPreview.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
