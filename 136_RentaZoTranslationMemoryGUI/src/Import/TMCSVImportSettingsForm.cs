/*
 * Shows a dialog where the user sets how a CSV file is imported into a translation memory:
 * encoding, delimiter, header row, default author, domain and subject, and the role of each
 * column. The constructor fills the encoding list and then either takes the importer's
 * configuration and auto-detects delimiter and header, or restores earlier settings through
 * SetConfigurationWithoutIsHeaderRowAndFields. Changes to encoding or delimiter go through
 * updatePreviewAndAnalyzeHeader, which asks the importer for a fresh grid preview, refills the
 * field list and guesses whether the first row is a header. swapHeader then moves that row between
 * grid data and column names. The initializing flag is shared by the handlers: while it is set,
 * control changes made by code are not written back into the configuration, and OK is refused
 * unless Validate finds exactly one source and one target column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;
using ResourceManager = System.Resources.ResourceManager;
using System.Text;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.CodePage;

using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Import;
using RentaZo.Controls;


namespace RentaZo.TranslationMemory.GUI.Import
{
    public partial class TMCSVImportSettingsForm : Form
    {
        /// <summary>
        /// Passed to the importer's Preview and used by swapHeader to name data columns as this
        /// prefix plus the column index, e.g. "F0", "F1", "F2" for a three-column file.
        /// </summary>
        private string fieldChar = "F"; // the character indicting the "general" field -- used for initializing

        /// <summary>
        /// The settings being edited; the radio, checkbox and text handlers write into it, and
        /// btnOK_Click copies the default texts into it before the dialog closes.
        /// </summary>
        private TMImportConfiguration configuration;

        /// <summary>
        /// Supplies the configuration, delimiter detection, the preview grid contents and the
        /// header analysis, along with the runtime row and list types that are reached through
        /// reflection.
        /// </summary>
        private TMCsvParserWithImportSettingsForm importer;

        private bool initializing = true; // flags that the contents of the controls are being set
								            // by the program and not the user, so we must not handle user input
        private object firstRowFields; // stores the current preview's first row
        /// <summary>
        /// Holds designer-created components so that Dispose can release them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private GroupBox grpGeneral;
        private Label lblEncoding;
        private ComboBox cmbEncoding;
        private Label lblDelimiter;
        private TextBox txtDelOther;
        private CheckBox chkHeader;
        private TextBox txtDefaultDomain;
        private Label lblDefaultDomain;
        private TextBox txtDefaultSubject;
        private Label lblDefaultSubject;
        private TextBox txtDefaultAuthor;
        private Label lblDefaultAuthor;
        private GroupBox grpFields;
        private RadioButton radFieldSource;
        private RadioButton radFieldIgnore;
        private ComboBox cmbFieldOther;
        private RadioButton radFieldOther;
        private TextBox txtTarget;
        private RadioButton radFieldTarget;
        private TextBox txtSource;
        private GroupBox grpPreview;
        private ListBox lstFields;
        private Button btnOK;
        private Button btnCancel;
        private Button btnHelp;
        private RadioButton radDelTab;
        private RadioButton radDelOther;
        private RadioButton radDelSemicolon;
        private RadioButton radDelComma;
        private Panel pnlFields;
        private DataGridView grdPreview;

        public TMCSVImportSettingsForm(string sourceLang, string targetLang, 
									TMCsvParserWithImportSettingsForm importer,
									bool initWithDefaults = true)
        {
            // Must run first so that every control exists before its text, items or selection are
            // set below.
            InitializeComponent();

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            this.importer = importer;

            txtSource.Text = sourceLang;
            txtTarget.Text = targetLang;

            //fill the fieldOther combo
            this.cmbFieldOther.Items.Clear();
            // Each entry pairs an ImportType with its localized display name;
            // lstFields_SelectedIndexChanged and radFieldOther_CheckedChanged later find entries
            // by comparing ImportType.
            string str = RentaZoResourceManager.Instance.GetString("TM.Import.Subject");
            this.cmbFieldOther.Items.Add((object) new ImportTypeInstance(ImportType.Subject, str));
            str = RentaZoResourceManager.Instance.GetString("TM.Import.Domain");
            this.cmbFieldOther.Items.Add((object) new ImportTypeInstance(ImportType.Domain, str));
            str = RentaZoResourceManager.Instance.GetString("TM.Import.Client");
            this.cmbFieldOther.Items.Add((object) new ImportTypeInstance(ImportType.Client, str));
            str = RentaZoResourceManager.Instance.GetString("TM.Import.Project");
            this.cmbFieldOther.Items.Add((object) new ImportTypeInstance(ImportType.Project, str));
            str = RentaZoResourceManager.Instance.GetString("TM.Import.UserName");
            this.cmbFieldOther.Items.Add((object) new ImportTypeInstance(ImportType.User, str));
            str = RentaZoResourceManager.Instance.GetString("TM.Import.Modified");
            this.cmbFieldOther.Items.Add((object) new ImportTypeInstance(ImportType.Modified, str));

            // find encodings
            ResourceManager resourceManager = CodePages.ResourceManager;
            // Each resource entry is read as key = display name and value = code page number as a
            // string.
            ResourceSet resourceSet = resourceManager.GetResourceSet(new CultureInfo(""), true, true);
            IDictionaryEnumerator enumerator = resourceSet.GetEnumerator();
            List<EncodingObject> encodings = new List<EncodingObject>();
            while (enumerator.MoveNext())
            {
                // Entries whose value fails to parse, or whose code page GetEncoding cannot
                // supply, are skipped quietly, so the combo lists only encodings that can be used.
                try
                {
                   encodings.Add(new EncodingObject(
                                        Encoding.GetEncoding(int.Parse((string)enumerator.Value)),
										(string)enumerator.Key));
                }
                catch(Exception) { }
            }
            encodings.Sort(EncodingObject.Compare);

            // add encodings to the combo box 
            this.cmbEncoding.Items.Clear();
            this.cmbEncoding.Items.AddRange(encodings.ToArray());
            EncodingObject o = null;
            // UTF-8 is preferred as the starting selection; the first sorted entry is used only
            // when no listed encoding equals Encoding.UTF8.
            foreach (EncodingObject o2 in this.cmbEncoding.Items)
            {
                if (o2.Encoding == Encoding.UTF8)
                {
                    o = o2;
                    break;
                }
            }
            if (o == null)
            {
                // initializing is still true here, so the SelectedIndexChanged handler returns
                // early and does not start a preview before configuration exists.
                this.cmbEncoding.SelectedIndex = 0;
            }
            else
            {
                this.cmbEncoding.SelectedItem = o;
            }

            if (initWithDefaults)
            {
                // The form edits the configuration object returned by the importer and sets its
                // encoding to the combo's current choice, so the preview reads the file with the
                // selected encoding.
                configuration = importer.Configuration;
                configuration.Encoding = ((EncodingObject)cmbEncoding.SelectedItem).Encoding;

                txtDefaultAuthor.Text = configuration.DefaultAuthor;
                txtDefaultDomain.Text = configuration.DefaultDomain;
                txtDefaultSubject.Text = configuration.DefaultSubject;

                txtDelOther.Text = configuration.Delimiter.ToString();

                //update the field listbox and grid preview
                initializing = false;
                // initializing is cleared first so the later selection of field 0 in the list is
                // handled; passing true makes the importer guess the delimiter before the preview.
                updatePreviewAndAnalyzeHeader(true);
            }
            else
            {
                // holds old configuration
                configuration = new TMImportConfiguration() {
                    Fields = importer.Configuration.Fields,
                    IsHeaderRow = importer.Configuration.IsHeaderRow
                };

                // Copies defaults, delimiter and encoding from the importer's configuration into
                // the fresh one, which starts with the importer's Fields and IsHeaderRow values.
                SetConfigurationWithoutIsHeaderRowAndFields(importer.Configuration);
            }
        }

        /// <summary>
        /// Applies defaults, delimiter and encoding from config without touching the header flag or
        /// the field roles, and rebuilds the preview only if the delimiter or encoding actually
        /// differs. initializing is held while controls are updated, so the delimiter radios and
        /// the encoding combo do not each trigger their own preview; at most one preview runs at
        /// the end, without delimiter detection.
        /// </summary>
        public void SetConfigurationWithoutIsHeaderRowAndFields(TMImportConfiguration config)
        {
            bool configUpdated = false;
            initializing = true;

            configuration.DefaultAuthor = txtDefaultAuthor.Text = config.DefaultAuthor;
            configuration.DefaultDomain = txtDefaultDomain.Text = config.DefaultDomain;
            configuration.DefaultSubject = txtDefaultSubject.Text = config.DefaultSubject;

            if (configuration.Delimiter != config.Delimiter) {
                configuration.Delimiter = config.Delimiter;
                txtDelOther.Text = configuration.Delimiter.ToString();
                // The matching radio is checked so the UI agrees with the delimiter; any character
                // other than tab, semicolon or comma selects "Other", whose text box was filled
                // just above.
                switch (configuration.Delimiter)
                {
                    case '\t':
                        radDelTab.Checked = true;
                        break;
                    case ';':
                        radDelSemicolon.Checked = true;
                        break;
                    case ',':
                        radDelComma.Checked = true;
                        break;
                    default:
                        radDelOther.Checked = true;
                        break;
                }
                configUpdated = true;
            }

            if (configuration.Encoding != config.Encoding) {
                configuration.Encoding = config.Encoding;
                for (int i = 0; i < cmbEncoding.Items.Count; i++)
                {
                    // Matched by CodePage so that a different Encoding instance for the same code
                    // page still selects the right item; if none matches, the selection stays
                    // unchanged.
                    if ((((EncodingObject)cmbEncoding.Items[i]).Encoding).CodePage == config.Encoding.CodePage)
                    {
                        cmbEncoding.SelectedIndex = i;
                        break;
                    }
                }
                configUpdated = true;
            }

            initializing = false;

            if (configUpdated) {
                updatePreviewAndAnalyzeHeader(false);
            }
        }

        /// <summary>
        /// Update the grid and the fields listbox based on changes in configuration.
        /// </summary>
        /// <param name="detectDelimiter">Whether we should run the delimiter detection beforew updating the preview.</param>
        private void updatePreviewAndAnalyzeHeader(bool detectDelimiter)
        {
            // Runs in three steps: optional delimiter detection, a new preview with the header
            // flag cleared, then header analysis. initializing is held throughout so the radio,
            // checkbox and list changes made here do not recurse into the handlers.
            Cursor.Current = Cursors.AppStarting;

            initializing = true;

            if (detectDelimiter)
            {
                configuration.Delimiter = importer.DetectDelimiter(configuration.Encoding);
                // The radios' Tag values set in InitializeComponent hold the characters tab, ';'
                // and ','; any other detected delimiter is shown in the "Other" text box.
                if (configuration.Delimiter == (char)radDelTab.Tag)
                {
                    radDelTab.Checked = true;
                }
                else if (configuration.Delimiter == (char)radDelSemicolon.Tag)
                {
                    radDelSemicolon.Checked = true;
                }
                else if (configuration.Delimiter == (char)radDelComma.Tag)
                {
                    radDelComma.Checked = true;
                }
                else
                {
                    radDelOther.Checked = true;
                    txtDelOther.Text = configuration.Delimiter.ToString();
                }
            }

			// we dont want it checked until we can analyze the header
			chkHeader.Checked = false;
			// The preview is built with the first row as data, so firstRowFields captures the raw
			// first line and can be analysed as a possible header.
			configuration.IsHeaderRow = false;

            importer.Preview(configuration, grdPreview, fieldChar);
            // Kept so swapHeader can put this row back into the grid after it has been removed as
            // a header; null when the preview has no rows.
            firstRowFields = (grdPreview.RowCount > 0) ? grdPreview.Rows[0].DataBoundItem : null;

            lstFields.BeginUpdate();
            lstFields.Items.Clear();
            // The list shows one entry per configured field, labelled with the matching grid
            // column name, so the list index equals both the field index and the column index.
            for (int col = 0; col < configuration.Fields.Length; col++)
            {
                lstFields.Items.Add(grdPreview.Columns[col].Name);
            }
            lstFields.EndUpdate();

            if (firstRowFields != null)
            {
                // get values from header row of preview
                object values = importer.FieldsType.GetProperty(FieldsClassBuilder.ValueArrayAttributeValue).GetValue(firstRowFields);
                importer.AnalyzeHeader((string[])values, configuration.Fields);
            }

            // now the number of indentified fields should be maximal
            // ( this is the number of special Fields )
            int numOfTeradataFields = 0;
            // Counts the fields that header analysis gave a role other than Ignore; e.g. if
            // "source", "target" and an unknown name were recognised as Source, Target and Ignore,
            // the count is 2.
            for (int i = 0; i < configuration.Fields.Length; i++)
            {
                if (configuration.Fields[i].Type != ImportType.Ignore)
                {
                    numOfTeradataFields++;
                }
            }

            // header detection. if 2 or more teradata-fields in the first row -> probably header.
            if (numOfTeradataFields >= 2)
            {
                chkHeader.Checked = true;
                configuration.IsHeaderRow = true;
                swapHeader();
            } else {
                //set all fields to ignore
                for (int i = 0; i < configuration.Fields.Length; i++)
                {
                    configuration.Fields[i].Type = ImportType.Ignore;
                }
            }

            initializing = false;

            // Clearing first and then setting 0 makes SelectedIndexChanged fire even when index 0
            // was already selected, so the role radios show field 0's new type.
            lstFields.SelectedIndex = -1;

            if (configuration.Fields.Length > 0)
            {
                lstFields.SelectedIndex = 0;
            }

            Cursor.Current = Cursors.Default;
        }


        /// <summary>
        /// Swaps in and out of the header row.
        /// Expects the widgets to have been set to match configuration.IsHeaderRow
        /// </summary>
        private void swapHeader()
        {
            // Without a first row there is nothing to move, and column and list names stay as the
            // preview left them.
            if (firstRowFields == null) {
                return;
            }

            // When IsHeaderRow is true this branch turns the first row into column names: each
            // non-empty cell value, read from the row properties named AttributeValue plus the
            // index, renames its column, and the row is then removed from the grid. Empty cells
            // keep their old column name.
            if (configuration.IsHeaderRow) {
                // the first row was moved to headers. put it back to data.
                object fieldCount = importer.FieldsType.GetProperty(FieldsClassBuilder.CountAttributeValue).GetValue(grdPreview.Rows[0].DataBoundItem);
                for (int i = 0; i < ((int)fieldCount); i++) {
                    object fieldname = importer.FieldsType.GetProperty(FieldsClassBuilder.AttributeValue + i).GetValue(grdPreview.Rows[0].DataBoundItem);
                    if (((string)fieldname).Length > 0) {
                        grdPreview.Columns[i].Name = (string)fieldname;
                    }
                }
                grdPreview.Rows.RemoveAt(0);
            } else {
                // the first row is data, rename columns. put first row back.
                for (int i = 0; i < grdPreview.Columns.Count; i++) {
                    // Resets names to the prefix scheme, e.g. "F0", "F1", and reinserts the saved
                    // first row at index 0 through the data source's Insert method, since the
                    // binding list type is only known at runtime.
                    grdPreview.Columns[i].Name = fieldChar + i;
                }
                // FieldBindingList.Insert(0, firstRowFields)
                importer.BindingListType.GetMethod("Insert").Invoke(grdPreview.DataSource, new object[] { 0, firstRowFields });
            }

            lstFields.BeginUpdate();
            // Refreshes the list labels in place so they match the new column names without
            // changing the current selection.
            for (int i = 0; i < configuration.Fields.Length; i++) {
                lstFields.Items[i] = grdPreview.Columns[i].Name;
            }
            lstFields.EndUpdate();
        }

		/** Validates the current configuration.
		  * @return True iff the configuration is usable.
		  */
        public bool Validate()
        {
            // Counts columns per role; e.g. roles Source, Target, Source give numSource = 2 and
            // the result false, while Source, Ignore, Target gives true.
            int numSource = 0;
            int numTarget = 0;

            for (int i = 0; i < configuration.Fields.Length; i++)
            {
                if (configuration.Fields[i].Type == ImportType.Source)
                    numSource++;

                if (configuration.Fields[i].Type == ImportType.Target)
                    numTarget++;
            }

            return ((numSource == 1) && (numTarget == 1));
         }

        private void btnOK_Click(object sender, EventArgs e)
        {
			// Setting DialogResult to None cancels the OK result that the button itself carries,
			// so the dialog stays open and the user can fix the field roles.
			if (!Validate()) {
				string msg = RentaZoResourceManager.Instance.GetString("TM.Import.ConfigurationError");
				MessageBox.Show(this, msg, AppDefines.AppName);
				this.DialogResult = DialogResult.None;
				return;
			}

            // The default texts are only copied here, after validation succeeds, so edits in those
            // boxes do not reach the configuration when the dialog is cancelled.
            configuration.DefaultAuthor = txtDefaultAuthor.Text;
            configuration.DefaultDomain = txtDefaultDomain.Text;
            configuration.DefaultSubject = txtDefaultSubject.Text;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("Translation-memory-CSV-import.html");
        }

        private void TMCSVImportSettingsForm_KeyDown(object sender, KeyEventArgs e)
        {
            // The form has KeyPreview set, so F1 reaches this handler whichever control has the
            // focus.
            if (e.KeyData == Keys.F1)
                btnHelp_Click(null, null);
        }

        /// <summary>
        /// Shared by all four delimiter radios; each selection change raises it once for the radio
        /// that turned off, which returns early, and once for the one that turned on.
        /// </summary>
        private void radDel_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton radDelSender = (RadioButton)sender;

            if (!radDelSender.Checked)
                return;

            // The text box is enabled or disabled even while initializing so its state always
            // follows the selected radio.
            txtDelOther.Enabled = (radDelSender == radDelOther);

            if (initializing)
                return;

            // Fixed delimiters come from the radio's Tag character; "Other" has no Tag and uses
            // the first character of its text box instead.
            configuration.Delimiter = (radDelSender == radDelOther) ? txtDelOther.Text[0] : (char)radDelSender.Tag;
            updatePreviewAndAnalyzeHeader(false);

            if (radDelSender == radDelOther)
                txtDelOther.Focus();
        }

        private void txtDelOther_TextChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;

            // Text that is not exactly one character, such as an emptied box, or a line feed is
            // rejected by restoring the current delimiter; initializing is set around that write
            // so this handler does not run again for it.
            if (txtDelOther.Text.Length != 1 || txtDelOther.Text == "\n") 
            {
                initializing = true;
                txtDelOther.Text = configuration.Delimiter.ToString();
                initializing = false;
            } 
            else 
            {
                configuration.Delimiter = txtDelOther.Text[0];
            }

            // Selecting the text lets the next key press replace the single character, as the box
            // holds at most one.
            txtDelOther.SelectAll();
            updatePreviewAndAnalyzeHeader(false);
        }

        private void chkHeader_CheckedChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;

            // The checkbox state is stored before swapHeader runs, since swapHeader picks its
            // direction from configuration.IsHeaderRow.
            configuration.IsHeaderRow = ((CheckBox)sender).Checked;

            swapHeader();
        }

        private void lstFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;

            // Held while the role radios are set to show the selected field, so their
            // CheckedChanged handlers do not write those values back into the configuration.
            initializing = true;

            bool fieldSelected = false;
            FieldType fType;
            if(lstFields.SelectedIndex >= 0)
            {
                fieldSelected = true;
                // With no selection a default FieldType is used only as a placeholder; every radio
                // is disabled and none is checked for it.
                fType = configuration.Fields[lstFields.SelectedIndex];
            }
            else
            {
                fType = new FieldType(); // default: rubbish data
            }

            radFieldIgnore.Enabled = radFieldTarget.Enabled = radFieldSource.Enabled = radFieldOther.Enabled = fieldSelected;

            // Cleared first, so fields whose role is not an "other" type leave the combo empty.
            cmbFieldOther.SelectedItem = null;

            if (fieldSelected && fType.Type == ImportType.Source)
            {
                radFieldSource.Checked = true;
            }
            
            if (fieldSelected && fType.Type == ImportType.Target)
            {
                radFieldTarget.Checked = true;
            }

            // Any role besides Source, Target and Ignore is shown as "other", with the combo
            // selecting the entry of the same ImportType.
            if (fieldSelected && 
                fType.Type != ImportType.Source && fType.Type != ImportType.Target && fType.Type != ImportType.Ignore)
            {
                radFieldOther.Checked = true;
                cmbFieldOther.Enabled = true;

                foreach (ImportTypeInstance ii in cmbFieldOther.Items)
                {
                    if (ii.Type == fType.Type)
                    {
                        cmbFieldOther.SelectedItem = ii;
                        break;
                    }
                }
            } else {
                cmbFieldOther.Enabled = false;
            }

            if (fieldSelected && fType.Type == ImportType.Ignore)
            {
                radFieldIgnore.Checked = true;
            }

            initializing = false;
        }

        private void radFieldSource_CheckedChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;

            if (((RadioButton)sender).Checked)
            {
                // Relies on a list entry being selected; the radios are disabled when none is, so
                // this index is not -1 when the user can click.
                configuration.Fields[lstFields.SelectedIndex].Type = ImportType.Source;
            }

        }

        private void radFieldTarget_CheckedChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;

            if (((RadioButton)sender).Checked)
            {
                configuration.Fields[lstFields.SelectedIndex].Type = ImportType.Target;
            }
        }

        private void radFieldOther_CheckedChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;


            // When turned on it enables the combo and selects the entry matching the field's
            // current type; the field type itself is not changed here. When turned off, the combo
            // is cleared and disabled.
            if (((RadioButton)sender).Checked)
            {
                cmbFieldOther.Enabled = true;
                
                ImportType type = configuration.Fields[lstFields.SelectedIndex].Type;
                foreach (ImportTypeInstance ii in cmbFieldOther.Items)
                {
                    if (ii.Type == type)
                    {
                        cmbFieldOther.SelectedItem = ii;
                        return;
                    }
                }
            } else {
                cmbFieldOther.SelectedIndex = -1;
                cmbFieldOther.Enabled = false;
            }
        }

        private void radFieldIgnore_CheckedChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;

            if (!((RadioButton)sender).Checked)
                return;

            // Unchecking a radio is ignored, as its partner radio's handler records the new role.
            configuration.Fields[lstFields.SelectedIndex].Type = ImportType.Ignore;
        }

        private void cmbEncoding_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;

            // A new encoding can change how the delimiter is read, so the preview is rebuilt with
            // delimiter detection switched on again.
            configuration.Encoding = ((EncodingObject)cmbEncoding.SelectedItem).Encoding;
            updatePreviewAndAnalyzeHeader(true);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Releases designer components when disposing from code, then lets the base form release
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls and wires their events. The delimiter radios receive
        /// Tag characters that updatePreviewAndAnalyzeHeader and radDel_CheckedChanged compare and
        /// read; "Other" has no Tag, and the text box beside it is limited to one character. The OK
        /// button carries DialogResult.OK, the preview grid is read-only, and KeyPreview routes F1
        /// to the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpGeneral = new System.Windows.Forms.GroupBox();
            this.radDelOther = new System.Windows.Forms.RadioButton();
            this.radDelSemicolon = new System.Windows.Forms.RadioButton();
            this.radDelComma = new System.Windows.Forms.RadioButton();
            this.radDelTab = new System.Windows.Forms.RadioButton();
            this.txtDefaultDomain = new System.Windows.Forms.TextBox();
            this.lblDefaultDomain = new System.Windows.Forms.Label();
            this.txtDefaultSubject = new System.Windows.Forms.TextBox();
            this.lblDefaultSubject = new System.Windows.Forms.Label();
            this.txtDefaultAuthor = new System.Windows.Forms.TextBox();
            this.lblDefaultAuthor = new System.Windows.Forms.Label();
            this.chkHeader = new System.Windows.Forms.CheckBox();
            this.txtDelOther = new System.Windows.Forms.TextBox();
            this.lblDelimiter = new System.Windows.Forms.Label();
            this.cmbEncoding = new System.Windows.Forms.ComboBox();
            this.lblEncoding = new System.Windows.Forms.Label();
            this.grpFields = new System.Windows.Forms.GroupBox();
            this.pnlFields = new System.Windows.Forms.Panel();
            this.txtSource = new System.Windows.Forms.TextBox();
            this.radFieldIgnore = new System.Windows.Forms.RadioButton();
            this.radFieldSource = new System.Windows.Forms.RadioButton();
            this.cmbFieldOther = new System.Windows.Forms.ComboBox();
            this.radFieldTarget = new System.Windows.Forms.RadioButton();
            this.radFieldOther = new System.Windows.Forms.RadioButton();
            this.txtTarget = new System.Windows.Forms.TextBox();
            this.lstFields = new System.Windows.Forms.ListBox();
            this.grpPreview = new System.Windows.Forms.GroupBox();
            this.grdPreview = new System.Windows.Forms.DataGridView();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.grpGeneral.SuspendLayout();
            this.grpFields.SuspendLayout();
            this.pnlFields.SuspendLayout();
            this.grpPreview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // grpGeneral
            // 
            this.grpGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpGeneral.Controls.Add(this.radDelOther);
            this.grpGeneral.Controls.Add(this.radDelSemicolon);
            this.grpGeneral.Controls.Add(this.radDelComma);
            this.grpGeneral.Controls.Add(this.radDelTab);
            this.grpGeneral.Controls.Add(this.txtDefaultDomain);
            this.grpGeneral.Controls.Add(this.lblDefaultDomain);
            this.grpGeneral.Controls.Add(this.txtDefaultSubject);
            this.grpGeneral.Controls.Add(this.lblDefaultSubject);
            this.grpGeneral.Controls.Add(this.txtDefaultAuthor);
            this.grpGeneral.Controls.Add(this.lblDefaultAuthor);
            this.grpGeneral.Controls.Add(this.chkHeader);
            this.grpGeneral.Controls.Add(this.txtDelOther);
            this.grpGeneral.Controls.Add(this.lblDelimiter);
            this.grpGeneral.Controls.Add(this.cmbEncoding);
            this.grpGeneral.Controls.Add(this.lblEncoding);
            this.grpGeneral.Location = new System.Drawing.Point(12, 8);
            this.grpGeneral.Name = "grpGeneral";
            this.grpGeneral.Size = new System.Drawing.Size(549, 152);
            this.grpGeneral.TabIndex = 0;
            this.grpGeneral.TabStop = false;
            this.grpGeneral.Text = "General";
            // 
            // radDelOther
            // 
            this.radDelOther.Location = new System.Drawing.Point(8, 124);
            this.radDelOther.Name = "radDelOther";
            this.radDelOther.Size = new System.Drawing.Size(136, 20);
            this.radDelOther.TabIndex = 6;
            this.radDelOther.TabStop = true;
            this.radDelOther.Text = "Othe&r";
            this.radDelOther.UseVisualStyleBackColor = true;
            this.radDelOther.CheckedChanged += new System.EventHandler(this.radDel_CheckedChanged);
            // 
            // radDelSemicolon
            // 
            this.radDelSemicolon.Location = new System.Drawing.Point(8, 104);
            this.radDelSemicolon.Name = "radDelSemicolon";
            this.radDelSemicolon.Size = new System.Drawing.Size(196, 20);
            this.radDelSemicolon.TabIndex = 5;
            this.radDelSemicolon.TabStop = true;
            this.radDelSemicolon.Tag = ';';
            this.radDelSemicolon.Text = "Semicolo&n";
            this.radDelSemicolon.UseVisualStyleBackColor = true;
            this.radDelSemicolon.CheckedChanged += new System.EventHandler(this.radDel_CheckedChanged);
            // 
            // radDelComma
            // 
            this.radDelComma.Location = new System.Drawing.Point(8, 84);
            this.radDelComma.Name = "radDelComma";
            this.radDelComma.Size = new System.Drawing.Size(196, 20);
            this.radDelComma.TabIndex = 4;
            this.radDelComma.TabStop = true;
            this.radDelComma.Tag = ',';
            this.radDelComma.Text = "Co&mma";
            this.radDelComma.UseVisualStyleBackColor = true;
            this.radDelComma.CheckedChanged += new System.EventHandler(this.radDel_CheckedChanged);
            // 
            // radDelTab
            // 
            this.radDelTab.Location = new System.Drawing.Point(8, 64);
            this.radDelTab.Name = "radDelTab";
            this.radDelTab.Size = new System.Drawing.Size(193, 20);
            this.radDelTab.TabIndex = 3;
            this.radDelTab.TabStop = true;
            this.radDelTab.Tag = '\t';
            this.radDelTab.Text = "&Tab";
            this.radDelTab.UseVisualStyleBackColor = true;
            this.radDelTab.CheckedChanged += new System.EventHandler(this.radDel_CheckedChanged);
            // 
            // txtDefaultDomain
            // 
            this.txtDefaultDomain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDefaultDomain.Location = new System.Drawing.Point(420, 124);
            this.txtDefaultDomain.Name = "txtDefaultDomain";
            this.txtDefaultDomain.Size = new System.Drawing.Size(121, 20);
            this.txtDefaultDomain.TabIndex = 14;
            // 
            // lblDefaultDomain
            // 
            this.lblDefaultDomain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDefaultDomain.Location = new System.Drawing.Point(204, 124);
            this.lblDefaultDomain.Name = "lblDefaultDomain";
            this.lblDefaultDomain.Size = new System.Drawing.Size(216, 20);
            this.lblDefaultDomain.TabIndex = 13;
            this.lblDefaultDomain.Text = "&Domain where not specified";
            // 
            // txtDefaultSubject
            // 
            this.txtDefaultSubject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDefaultSubject.Location = new System.Drawing.Point(420, 100);
            this.txtDefaultSubject.Name = "txtDefaultSubject";
            this.txtDefaultSubject.Size = new System.Drawing.Size(121, 20);
            this.txtDefaultSubject.TabIndex = 12;
            // 
            // lblDefaultSubject
            // 
            this.lblDefaultSubject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDefaultSubject.Location = new System.Drawing.Point(204, 100);
            this.lblDefaultSubject.Name = "lblDefaultSubject";
            this.lblDefaultSubject.Size = new System.Drawing.Size(216, 20);
            this.lblDefaultSubject.TabIndex = 11;
            this.lblDefaultSubject.Text = "&Subject where not specified";
            // 
            // txtDefaultAuthor
            // 
            this.txtDefaultAuthor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDefaultAuthor.Location = new System.Drawing.Point(420, 76);
            this.txtDefaultAuthor.Name = "txtDefaultAuthor";
            this.txtDefaultAuthor.Size = new System.Drawing.Size(121, 20);
            this.txtDefaultAuthor.TabIndex = 10;
            // 
            // lblDefaultAuthor
            // 
            this.lblDefaultAuthor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDefaultAuthor.Location = new System.Drawing.Point(204, 76);
            this.lblDefaultAuthor.Name = "lblDefaultAuthor";
            this.lblDefaultAuthor.Size = new System.Drawing.Size(216, 20);
            this.lblDefaultAuthor.TabIndex = 9;
            this.lblDefaultAuthor.Text = "&Author name where not specified";
            // 
            // chkHeader
            // 
            this.chkHeader.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkHeader.Location = new System.Drawing.Point(204, 44);
            this.chkHeader.Name = "chkHeader";
            this.chkHeader.Size = new System.Drawing.Size(340, 20);
            this.chkHeader.TabIndex = 8;
            this.chkHeader.Text = "First row is he&ader";
            this.chkHeader.UseVisualStyleBackColor = true;
            this.chkHeader.CheckedChanged += new System.EventHandler(this.chkHeader_CheckedChanged);
            // 
            // txtDelOther
            // 
            this.txtDelOther.Location = new System.Drawing.Point(144, 124);
            this.txtDelOther.MaxLength = 1;
            this.txtDelOther.Name = "txtDelOther";
            this.txtDelOther.Size = new System.Drawing.Size(30, 20);
            this.txtDelOther.TabIndex = 7;
            this.txtDelOther.TextChanged += new System.EventHandler(this.txtDelOther_TextChanged);
            // 
            // lblDelimiter
            // 
            this.lblDelimiter.Location = new System.Drawing.Point(8, 44);
            this.lblDelimiter.Name = "lblDelimiter";
            this.lblDelimiter.Size = new System.Drawing.Size(196, 20);
            this.lblDelimiter.TabIndex = 2;
            this.lblDelimiter.Text = "&Delimiter";
            // 
            // cmbEncoding
            // 
            this.cmbEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEncoding.FormattingEnabled = true;
            this.cmbEncoding.Location = new System.Drawing.Point(204, 19);
            this.cmbEncoding.Name = "cmbEncoding";
            this.cmbEncoding.Size = new System.Drawing.Size(339, 21);
            this.cmbEncoding.TabIndex = 1;
            this.cmbEncoding.SelectedIndexChanged += new System.EventHandler(this.cmbEncoding_SelectedIndexChanged);
            // 
            // lblEncoding
            // 
            this.lblEncoding.Location = new System.Drawing.Point(8, 20);
            this.lblEncoding.Name = "lblEncoding";
            this.lblEncoding.Size = new System.Drawing.Size(196, 20);
            this.lblEncoding.TabIndex = 0;
            this.lblEncoding.Text = "File &encoding";
            // 
            // grpFields
            // 
            this.grpFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpFields.Controls.Add(this.pnlFields);
            this.grpFields.Controls.Add(this.lstFields);
            this.grpFields.Location = new System.Drawing.Point(12, 164);
            this.grpFields.Name = "grpFields";
            this.grpFields.Size = new System.Drawing.Size(549, 120);
            this.grpFields.TabIndex = 1;
            this.grpFields.TabStop = false;
            this.grpFields.Text = "Fields";
            // 
            // pnlFields
            // 
            this.pnlFields.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlFields.Controls.Add(this.txtSource);
            this.pnlFields.Controls.Add(this.radFieldIgnore);
            this.pnlFields.Controls.Add(this.radFieldSource);
            this.pnlFields.Controls.Add(this.cmbFieldOther);
            this.pnlFields.Controls.Add(this.radFieldTarget);
            this.pnlFields.Controls.Add(this.radFieldOther);
            this.pnlFields.Controls.Add(this.txtTarget);
            this.pnlFields.Location = new System.Drawing.Point(243, 16);
            this.pnlFields.Name = "pnlFields";
            this.pnlFields.Size = new System.Drawing.Size(304, 100);
            this.pnlFields.TabIndex = 1;
            // 
            // txtSource
            // 
            this.txtSource.Location = new System.Drawing.Point(179, 3);
            this.txtSource.Name = "txtSource";
            this.txtSource.ReadOnly = true;
            this.txtSource.Size = new System.Drawing.Size(121, 20);
            this.txtSource.TabIndex = 1;
            // 
            // radFieldIgnore
            // 
            this.radFieldIgnore.AutoSize = true;
            this.radFieldIgnore.Location = new System.Drawing.Point(0, 82);
            this.radFieldIgnore.Name = "radFieldIgnore";
            this.radFieldIgnore.Size = new System.Drawing.Size(88, 17);
            this.radFieldIgnore.TabIndex = 6;
            this.radFieldIgnore.TabStop = true;
            this.radFieldIgnore.Text = "Do &not import";
            this.radFieldIgnore.UseVisualStyleBackColor = true;
            this.radFieldIgnore.CheckedChanged += new System.EventHandler(this.radFieldIgnore_CheckedChanged);
            // 
            // radFieldSource
            // 
            this.radFieldSource.AutoSize = true;
            this.radFieldSource.Location = new System.Drawing.Point(0, 4);
            this.radFieldSource.Name = "radFieldSource";
            this.radFieldSource.Size = new System.Drawing.Size(146, 17);
            this.radFieldSource.TabIndex = 0;
            this.radFieldSource.TabStop = true;
            this.radFieldSource.Text = "Import as sou&rce segment";
            this.radFieldSource.UseVisualStyleBackColor = true;
            this.radFieldSource.CheckedChanged += new System.EventHandler(this.radFieldSource_CheckedChanged);
            // 
            // cmbFieldOther
            // 
            this.cmbFieldOther.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFieldOther.FormattingEnabled = true;
            this.cmbFieldOther.Location = new System.Drawing.Point(179, 55);
            this.cmbFieldOther.Name = "cmbFieldOther";
            this.cmbFieldOther.Size = new System.Drawing.Size(121, 21);
            this.cmbFieldOther.TabIndex = 5;
            this.cmbFieldOther.SelectedIndexChanged += new System.EventHandler(this.cmbFieldOther_SelectedIndexChanged);
            // 
            // radFieldTarget
            // 
            this.radFieldTarget.AutoSize = true;
            this.radFieldTarget.Location = new System.Drawing.Point(0, 30);
            this.radFieldTarget.Name = "radFieldTarget";
            this.radFieldTarget.Size = new System.Drawing.Size(141, 17);
            this.radFieldTarget.TabIndex = 2;
            this.radFieldTarget.TabStop = true;
            this.radFieldTarget.Text = "Import as tar&get segment";
            this.radFieldTarget.UseVisualStyleBackColor = true;
            this.radFieldTarget.CheckedChanged += new System.EventHandler(this.radFieldTarget_CheckedChanged);
            // 
            // radFieldOther
            // 
            this.radFieldOther.AutoSize = true;
            this.radFieldOther.Location = new System.Drawing.Point(0, 56);
            this.radFieldOther.Name = "radFieldOther";
            this.radFieldOther.Size = new System.Drawing.Size(117, 17);
            this.radFieldOther.TabIndex = 4;
            this.radFieldOther.TabStop = true;
            this.radFieldOther.Text = "Import as other &field";
            this.radFieldOther.UseVisualStyleBackColor = true;
            this.radFieldOther.CheckedChanged += new System.EventHandler(this.radFieldOther_CheckedChanged);
            // 
            // txtTarget
            // 
            this.txtTarget.Location = new System.Drawing.Point(179, 29);
            this.txtTarget.Name = "txtTarget";
            this.txtTarget.ReadOnly = true;
            this.txtTarget.Size = new System.Drawing.Size(121, 20);
            this.txtTarget.TabIndex = 3;
            // 
            // lstFields
            // 
            this.lstFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstFields.FormattingEnabled = true;
            this.lstFields.Location = new System.Drawing.Point(6, 19);
            this.lstFields.Name = "lstFields";
            this.lstFields.Size = new System.Drawing.Size(231, 95);
            this.lstFields.TabIndex = 0;
            this.lstFields.SelectedIndexChanged += new System.EventHandler(this.lstFields_SelectedIndexChanged);
            // 
            // grpPreview
            // 
            this.grpPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpPreview.Location = new System.Drawing.Point(12, 288);
            this.grpPreview.Controls.Add(this.grdPreview);
            this.grpPreview.Name = "grpPreview";
            this.grpPreview.Size = new System.Drawing.Size(549, 120);
            this.grpPreview.TabIndex = 2;
            this.grpPreview.TabStop = false;
            this.grpPreview.Text = "Preview";
            // 
            // grdPreview
            // 
            this.grdPreview.AllowUserToAddRows = false;
            this.grdPreview.AllowUserToDeleteRows = false;
            this.grdPreview.AllowUserToResizeColumns = false;
            this.grdPreview.AllowUserToResizeRows = false;
            this.grdPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdPreview.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdPreview.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.grdPreview.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.grdPreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.grdPreview.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.grdPreview.Location = new System.Drawing.Point(6, 19);
            this.grdPreview.Name = "grdPreview";
            this.grdPreview.RowHeadersVisible = false;
            this.grdPreview.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            this.grdPreview.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.grdPreview.RowTemplate.ReadOnly = true;
            this.grdPreview.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.grdPreview.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdPreview.ShowCellErrors = false;
            this.grdPreview.ShowCellToolTips = false;
            this.grdPreview.ShowEditingIcon = false;
            this.grdPreview.ShowRowErrors = false;
            this.grdPreview.Size = new System.Drawing.Size(537, 95);
            this.grdPreview.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(322, 412);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(76, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(403, 412);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(76, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(484, 412);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(76, 23);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // TMCSVImportSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(572, 449);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grpPreview);
            this.Controls.Add(this.grpFields);
            this.Controls.Add(this.grpGeneral);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(580, 476);
            this.Name = "TMCSVImportSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Translation memory CSV import settings";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TMCSVImportSettingsForm_KeyDown);
            this.grpGeneral.ResumeLayout(false);
            this.grpGeneral.PerformLayout();
            this.grpFields.ResumeLayout(false);
            this.pnlFields.ResumeLayout(false);
            this.pnlFields.PerformLayout();
            this.grpPreview.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdPreview)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
