using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Common.ResFx;
using RentaZo.Languages;
using RentaZo.Termbase.CellBased.Import.Csv.RentaZo;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Written from its callers (the CSV and Excel importers of the termbase import; no part holds it):
	/// the settings dialog of a CSV import. The user picks the encoding, the delimiter, the header row,
	/// the alternatives separator and, column by column, what to import as and in which language;
	/// the preview follows the settings.
	/// </summary>
	public class TBImportSettingsForm : Form
	{
		private TermbaseCsvImporter importer;
		private string[] languages;
		private TBImportConfiguration configuration;
		private List<string> columnNames = new List<string>();

		/// <summary>
		/// Set while the controls are filled by the program, so their change events are not taken as user input.
		/// </summary>
		private bool initializing = true;

		private GroupBox grpGeneral;
		private Label lblEncoding;
		private ComboBox cmbEncoding;
		private Label lblDelimiter;
		private RadioButton radDelComma;
		private RadioButton radDelSemicolon;
		private RadioButton radDelTab;
		private RadioButton radDelOther;
		private TextBox txtDelOther;
		private CheckBox chkHeader;
		private CheckBox chkAlternatives;
		private TextBox txtAlternativeSeparator;
		private CheckBox chkUpdateBasedOnEntryIDs;
		private Label lblDefaultUser;
		private TextBox txtDefaultUser;
		private Label lblDefaultDomain;
		private TextBox txtDefaultDomain;
		private Label lblDefaultSubject;
		private TextBox txtDefaultSubject;
		private GroupBox grpFields;
		private DataGridView grdFields;
		private GroupBox grpPreview;
		private DataGridView grdPreview;
		private Button btnOK;
		private Button btnCancel;
		private Button btnHelp;

		public TBImportSettingsForm()
		{
			initializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// The settings chosen (valid after OK).
		/// </summary>
		public TBImportConfiguration Configurations
		{
			get { return configuration; }
		}

		/// <summary>
		/// The help page the Help button opens; without one the button is hidden.
		/// </summary>
		public string HelpFileName { get; set; }

		/// <summary>
		/// Fills the dialog for the file of the importer: the settings are guessed from the file's first row.
		/// </summary>
		/// <param name="importer">The importer whose file is previewed.</param>
		/// <param name="info">The termbase imported into.</param>
		/// <param name="languages">The languages a column can be imported in (besides the termbase's).</param>
		public void Init(TermbaseCsvImporter importer, TBGlobalInfo info, string[] languages)
		{
			this.importer = importer;
			this.languages = languages;

			configuration = new TBImportConfiguration();
			configuration.Encoding = Encoding.UTF8;
			configuration.Delimiter = importer.DetectDelimiter(configuration.Encoding);
			configuration.AlternativeSeparator = '|';
			configuration.AlwaysParseWildcards = true;

			initializing = true;
			try
			{
				cmbEncoding.Items.Clear();
				EncodingObject selected = null;
				foreach (EncodingInfo ei in Encoding.GetEncodings().OrderBy(e => e.DisplayName))
				{
					var eo = new EncodingObject(ei.GetEncoding(), ei.DisplayName);
					cmbEncoding.Items.Add(eo);
					if (ei.CodePage == configuration.Encoding.CodePage)
						selected = eo;
				}
				cmbEncoding.SelectedItem = selected;

				setDelimiterControls(configuration.Delimiter);
				txtAlternativeSeparator.Text = configuration.AlternativeSeparator.ToString();

				var langColumn = (DataGridViewComboBoxColumn)grdFields.Columns[2];
				langColumn.Items.Clear();
				langColumn.Items.Add(new LanguageItem(string.Empty, string.Empty));
				// The termbase's languages come first.
				foreach (string lang in info.LanguagesAsArray.Concat(languages.Where(l => !info.ContainsLanguage(l))))
					langColumn.Items.Add(new LanguageItem(lang, Language.GetLongName(lang)));
			}
			finally
			{
				initializing = false;
			}

			refreshPreview(false);
		}

		/// <summary>
		/// For a file whose delimiter and encoding are given (a converted Excel sheet): those stay as set.
		/// </summary>
		public void DisableDelimiterAndEncodingPicker()
		{
			cmbEncoding.Enabled = false;
			radDelComma.Enabled = false;
			radDelSemicolon.Enabled = false;
			radDelTab.Enabled = false;
			radDelOther.Enabled = false;
			txtDelOther.Enabled = false;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			btnHelp.Visible = !string.IsNullOrEmpty(HelpFileName);
		}

		private void setDelimiterControls(char delimiter)
		{
			switch (delimiter)
			{
				case ',':
					radDelComma.Checked = true;
					break;
				case ';':
					radDelSemicolon.Checked = true;
					break;
				case '\t':
					radDelTab.Checked = true;
					break;
				default:
					radDelOther.Checked = true;
					txtDelOther.Text = delimiter.ToString();
					break;
			}
		}

		/// <summary>
		/// Reads the file again with the settings. With keepFields false the columns are guessed from the header
		/// (as on opening or when the encoding, delimiter or header row changes); otherwise the user's column
		/// settings stay.
		/// </summary>
		private void refreshPreview(bool keepFields)
		{
			List<string[]> rows;
			try
			{
				rows = importer.Preview(configuration, keepFields, out columnNames);
			}
			catch (Exception ex) when (ex is IOException || ex is ArgumentException || ex is DecoderFallbackException)
			{
				MessageBox.Show(this, ex.Message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			initializing = true;
			try
			{
				chkHeader.Checked = configuration.IsHeaderRow;

				grdFields.Rows.Clear();
				for (int i = 0; i < configuration.Fields.Length; i++)
				{
					FieldType field = configuration.Fields[i];
					string name = field.ColumnIdx < columnNames.Count ? columnNames[field.ColumnIdx] : string.Empty;
					grdFields.Rows.Add(name, field.Type, field.Lang ?? string.Empty);
				}

				grdPreview.Columns.Clear();
				grdPreview.Rows.Clear();
				foreach (FieldType field in configuration.Fields.Where(f => f.Type != ImportType.DoNotImport))
				{
					string name = field.ColumnIdx < columnNames.Count ? columnNames[field.ColumnIdx] : string.Empty;
					grdPreview.Columns.Add("col" + field.ColumnIdx, name);
				}
				if (grdPreview.Columns.Count > 0)
				{
					foreach (string[] row in rows)
						grdPreview.Rows.Add(row.Take(grdPreview.Columns.Count).Cast<object>().ToArray());
				}
			}
			finally
			{
				initializing = false;
			}
		}

		private void encodingOrDelimiterChanged(object sender, EventArgs e)
		{
			if (initializing)
				return;

			if (cmbEncoding.SelectedItem is EncodingObject eo)
				configuration.Encoding = eo.Encoding;

			if (radDelComma.Checked)
				configuration.Delimiter = ',';
			else if (radDelSemicolon.Checked)
				configuration.Delimiter = ';';
			else if (radDelTab.Checked)
				configuration.Delimiter = '\t';
			else if (txtDelOther.Text.Length > 0)
				configuration.Delimiter = txtDelOther.Text[0];
			else
				return;

			txtDelOther.Enabled = radDelOther.Checked && radDelOther.Enabled;
			refreshPreview(false);
		}

		private void chkHeader_CheckedChanged(object sender, EventArgs e)
		{
			if (initializing)
				return;

			configuration.IsHeaderRow = chkHeader.Checked;
			refreshPreview(true);
		}

		private void alternativesChanged(object sender, EventArgs e)
		{
			txtAlternativeSeparator.Enabled = chkAlternatives.Checked;
			if (initializing)
				return;

			configuration.IsAlternatives = chkAlternatives.Checked && txtAlternativeSeparator.Text.Length > 0;
			if (txtAlternativeSeparator.Text.Length > 0)
				configuration.AlternativeSeparator = txtAlternativeSeparator.Text[0];
			refreshPreview(true);
		}

		private void grdFields_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (initializing || e.RowIndex < 0 || e.RowIndex >= configuration.Fields.Length)
				return;

			DataGridViewRow row = grdFields.Rows[e.RowIndex];
			ImportType type = row.Cells[1].Value is ImportType t ? t : ImportType.DoNotImport;
			string lang = row.Cells[2].Value as string ?? string.Empty;

			configuration.Fields[e.RowIndex].Type = type;
			if (type == ImportType.ImportAsTerm || type == ImportType.ImportAsDefinition)
			{
				configuration.Fields[e.RowIndex].Lang = lang;
			}
			else
			{
				configuration.Fields[e.RowIndex].Lang = string.Empty;
				configuration.Fields[e.RowIndex].OtherObj = new OtherTypeObject(type, type.ToString());
			}

			refreshPreview(true);
		}

		private void grdFields_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			// Combo cells report their value only once committed.
			if (grdFields.IsCurrentCellDirty)
				grdFields.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			configuration.UpdateBasedOnEntryIDs = chkUpdateBasedOnEntryIDs.Checked;
			configuration.DefaultUser = txtDefaultUser.Text;
			configuration.DefaultDomain = txtDefaultDomain.Text;
			configuration.DefaultSubject = txtDefaultSubject.Text;
			DialogResult = DialogResult.OK;
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			RentaZo.Controls.HelpHelper.ShowHelp(HelpFileName);
		}

		private class LanguageItem
		{
			public LanguageItem(string code, string name)
			{
				Code = code;
				Name = name;
			}

			public string Code { get; }
			public string Name { get; }

			public override string ToString()
			{
				return Name;
			}
		}

		private void initializeComponent()
		{
			grpGeneral = new GroupBox { Text = "General", Location = new Point(8, 8), Size = new Size(664, 130), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, Name = "grpGeneral" };
			lblEncoding = new Label { Text = "Encoding:", Location = new Point(10, 22), AutoSize = true, Name = "lblEncoding" };
			cmbEncoding = new ComboBox { Location = new Point(110, 18), Size = new Size(220, 21), DropDownStyle = ComboBoxStyle.DropDownList, Name = "cmbEncoding" };
			lblDelimiter = new Label { Text = "Delimiter:", Location = new Point(10, 50), AutoSize = true, Name = "lblDelimiter" };
			radDelComma = new RadioButton { Text = "Comma", Location = new Point(110, 48), AutoSize = true, Name = "radDelComma" };
			radDelSemicolon = new RadioButton { Text = "Semicolon", Location = new Point(180, 48), AutoSize = true, Name = "radDelSemicolon" };
			radDelTab = new RadioButton { Text = "Tab", Location = new Point(270, 48), AutoSize = true, Name = "radDelTab" };
			radDelOther = new RadioButton { Text = "Other:", Location = new Point(320, 48), AutoSize = true, Name = "radDelOther" };
			txtDelOther = new TextBox { Location = new Point(385, 46), Size = new Size(24, 20), MaxLength = 1, Enabled = false, Name = "txtDelOther" };
			chkHeader = new CheckBox { Text = "First row is header", Location = new Point(10, 76), AutoSize = true, Name = "chkHeader" };
			chkAlternatives = new CheckBox { Text = "Alternative terms separated by:", Location = new Point(180, 76), AutoSize = true, Name = "chkAlternatives" };
			txtAlternativeSeparator = new TextBox { Location = new Point(385, 74), Size = new Size(24, 20), MaxLength = 1, Enabled = false, Name = "txtAlternativeSeparator" };
			chkUpdateBasedOnEntryIDs = new CheckBox { Text = "Update entries with the same ID", Location = new Point(10, 102), AutoSize = true, Name = "chkUpdateBasedOnEntryIDs" };
			lblDefaultUser = new Label { Text = "Default author:", Location = new Point(430, 22), AutoSize = true, Name = "lblDefaultUser" };
			txtDefaultUser = new TextBox { Location = new Point(530, 18), Size = new Size(124, 20), Name = "txtDefaultUser" };
			lblDefaultDomain = new Label { Text = "Default domain:", Location = new Point(430, 50), AutoSize = true, Name = "lblDefaultDomain" };
			txtDefaultDomain = new TextBox { Location = new Point(530, 46), Size = new Size(124, 20), Name = "txtDefaultDomain" };
			lblDefaultSubject = new Label { Text = "Default subject:", Location = new Point(430, 78), AutoSize = true, Name = "lblDefaultSubject" };
			txtDefaultSubject = new TextBox { Location = new Point(530, 74), Size = new Size(124, 20), Name = "txtDefaultSubject" };
			grpGeneral.Controls.AddRange(new Control[] { lblEncoding, cmbEncoding, lblDelimiter, radDelComma, radDelSemicolon, radDelTab, radDelOther, txtDelOther,
				chkHeader, chkAlternatives, txtAlternativeSeparator, chkUpdateBasedOnEntryIDs, lblDefaultUser, txtDefaultUser, lblDefaultDomain, txtDefaultDomain,
				lblDefaultSubject, txtDefaultSubject });

			grpFields = new GroupBox { Text = "Columns", Location = new Point(8, 144), Size = new Size(664, 170), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, Name = "grpFields" };
			grdFields = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
				AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, Name = "grdFields" };
			grdFields.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Column", ReadOnly = true, Name = "colColumn" });
			var typeColumn = new DataGridViewComboBoxColumn { HeaderText = "Import as", Name = "colImportAs", ValueType = typeof(ImportType) };
			foreach (ImportType t in Enum.GetValues(typeof(ImportType)))
				typeColumn.Items.Add(t);
			grdFields.Columns.Add(typeColumn);
			grdFields.Columns.Add(new DataGridViewComboBoxColumn { HeaderText = "Language", Name = "colLanguage", ValueMember = "Code", DisplayMember = "Name" });
			grdFields.CellValueChanged += grdFields_CellValueChanged;
			grdFields.CurrentCellDirtyStateChanged += grdFields_CurrentCellDirtyStateChanged;
			grdFields.DataError += (s, e) => e.ThrowException = false;
			grpFields.Controls.Add(grdFields);

			grpPreview = new GroupBox { Text = "Preview", Location = new Point(8, 320), Size = new Size(664, 180), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, Name = "grpPreview" };
			grdPreview = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, Name = "grdPreview" };
			grpPreview.Controls.Add(grdPreview);

			btnOK = new Button { Text = "OK", Location = new Point(434, 508), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Name = "btnOK" };
			btnCancel = new Button { Text = "Cancel", Location = new Point(515, 508), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel, Name = "btnCancel" };
			btnHelp = new Button { Text = "Help", Location = new Point(596, 508), Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Name = "btnHelp" };
			btnOK.Click += btnOK_Click;
			btnHelp.Click += btnHelp_Click;

			cmbEncoding.SelectedIndexChanged += encodingOrDelimiterChanged;
			radDelComma.CheckedChanged += encodingOrDelimiterChanged;
			radDelSemicolon.CheckedChanged += encodingOrDelimiterChanged;
			radDelTab.CheckedChanged += encodingOrDelimiterChanged;
			radDelOther.CheckedChanged += encodingOrDelimiterChanged;
			txtDelOther.TextChanged += encodingOrDelimiterChanged;
			chkHeader.CheckedChanged += chkHeader_CheckedChanged;
			chkAlternatives.CheckedChanged += alternativesChanged;
			txtAlternativeSeparator.TextChanged += alternativesChanged;

			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new Size(680, 540);
			Controls.AddRange(new Control[] { grpGeneral, grpFields, grpPreview, btnOK, btnCancel, btnHelp });
			FormBorderStyle = FormBorderStyle.Sizable;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Name = "TBImportSettingsForm";
			Text = "CSV import settings";
		}
	}
}
