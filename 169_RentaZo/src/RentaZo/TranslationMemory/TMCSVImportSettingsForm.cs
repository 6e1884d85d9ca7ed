/*
 * Shows a dialog for setting how a CSV file is imported into a translation memory: file encoding,
 * delimiter, header row, default author, subject and domain, and what each column becomes. The
 * constructor fills the lists, selects UTF-8 when it is offered, and then calls
 * updatePreviewAndAnalyzeHeader. That method asks the importer to detect the delimiter, fills
 * lstPreview and lstFields, and guesses column types from the first row. The handlers write every
 * change straight into the shared TMImportConfiguration, whose Fields array is indexed in step
 * with lstFields and the preview columns. The initializing flag silences handlers while code sets
 * controls itself.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Resources;
using System.Text;

using RentaZo.TranslationMemory.Common;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.TranslationMemory.Import;
using TMCSVImporter = RentaZo.TranslationMemory.GUI.Import.TMCsvParserWithImportSettingsForm;


namespace RentaZo.TranslationMemory {
	public class TMCSVImportSettingsForm : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox grpGeneral;
		private System.Windows.Forms.Label lblEncoding;
		private System.Windows.Forms.ComboBox cmbEncoding;
		private System.Windows.Forms.Label lblDelimiter;
		private System.Windows.Forms.TextBox txtDelOther;
		private System.Windows.Forms.CheckBox chkHeader;
		private System.Windows.Forms.TextBox txtDefaultDomain;
		private System.Windows.Forms.Label lblDefaultDomain;
		private System.Windows.Forms.TextBox txtDefaultSubject;
		private System.Windows.Forms.Label lblDefaultSubject;
		private System.Windows.Forms.TextBox txtDefaultAuthor;
		private System.Windows.Forms.Label lblDefaultAuthor;
		private System.Windows.Forms.GroupBox grpFields;
		private System.Windows.Forms.RadioButton radFieldSource;
		private System.Windows.Forms.RadioButton radFieldIgnore;
		private System.Windows.Forms.ComboBox cmbFieldOther;
		private System.Windows.Forms.RadioButton radFieldOther;
		private System.Windows.Forms.TextBox txtTarget;
		private System.Windows.Forms.RadioButton radFieldTarget;
		private System.Windows.Forms.TextBox txtSource;
		private System.Windows.Forms.GroupBox grpPreview;
		private System.Windows.Forms.ListBox lstFields;
		private System.Windows.Forms.ListView lstPreview;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.RadioButton radDelTab;
		private System.Windows.Forms.RadioButton radDelOther;
		private System.Windows.Forms.RadioButton radDelSemicolon;
		private System.Windows.Forms.RadioButton radDelComma;
		private System.Windows.Forms.Panel pnlFields;

		/// <summary>
		/// Edited in place by every handler; btnOK_Click copies the three default texts into it
		/// only when validation passes.
		/// </summary>
		private TMImportConfiguration configuration;

		private TMCSVImporter importer;
		private TMGlobalInfo tminfo;
		/// <summary>
		/// The first preview row as the importer produced it, kept so swapHeader can reinsert it
		/// after removing it as a header.
		/// </summary>
		private System.Windows.Forms.ListViewItem firstRow;
		/// <summary>
		/// Prefix for generic column titles: with no header, column 2 is titled "F2".
		/// </summary>
		private string fieldChar = "F";
		/// <summary>
		/// Starts true so events raised while InitializeComponent and the constructor fill controls
		/// are ignored. It is set again whenever code changes controls, so handlers don't rebuild
		/// the preview or overwrite field types.
		/// </summary>
		private bool initializing = true;
		
		public TMCSVImportSettingsForm(TMGlobalInfo tminfo, TMImportConfiguration configuration, 
			TMCSVImporter importer) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this); 
			this.tminfo = tminfo;
			this.configuration = configuration;
			this.importer = importer;
			
			//General
			this.txtDefaultAuthor.Text = configuration.DefaultAuthor;
			this.txtDefaultDomain.Text = configuration.DefaultDomain;
			this.txtDefaultSubject.Text = configuration.DefaultSubject;

			//Fields
			this.txtSource.Text = tminfo.LanguagePair.Source.LongName;
			this.txtTarget.Text = tminfo.LanguagePair.Target.LongName;
			this.cmbFieldOther.Items.Clear();
			// Each ImportTypeInstance pairs an ImportType with its localized text; the field
			// handlers find the combo item by matching Type.
			string	locString = RentaZoResourceManager.Instance.GetString("TM.Import.Subject");
			this.cmbFieldOther.Items.Add(new ImportTypeInstance(ImportType.ImportAsSubject, locString));
			locString = RentaZoResourceManager.Instance.GetString("TM.Import.Domain");
			this.cmbFieldOther.Items.Add(new ImportTypeInstance(ImportType.ImportAsDomain, locString));
			locString = RentaZoResourceManager.Instance.GetString("TM.Import.Client");
			this.cmbFieldOther.Items.Add(new ImportTypeInstance(ImportType.ImportAsClient, locString));
			locString = RentaZoResourceManager.Instance.GetString("TM.Import.Project");
			this.cmbFieldOther.Items.Add(new ImportTypeInstance(ImportType.ImportAsProject, locString));
			locString = RentaZoResourceManager.Instance.GetString("TM.Import.UserName");
			this.cmbFieldOther.Items.Add(new ImportTypeInstance(ImportType.ImportAsUserName, locString));
			locString = RentaZoResourceManager.Instance.GetString("TM.Import.Modified");
			this.cmbFieldOther.Items.Add(new ImportTypeInstance(ImportType.ImportAsModified, locString));

			//Encoding
			ResourceManager	codePagesRM = new ResourceManager("RentaZo.Common.GUI.CodePages", Assembly.GetAssembly(typeof(RentaZo.Common.RentaZoResourceManager)));
			// Each entry's value is parsed as a code page number, and the entry's key is stored
			// with the resulting Encoding.
			ResourceSet	codePagesTable = codePagesRM.GetResourceSet(new CultureInfo(""), true, true);
			IDictionaryEnumerator	encEnumerator = codePagesTable.GetEnumerator();
			List<EncodingObject>	encodings = new List<EncodingObject>();
			while (encEnumerator.MoveNext()) {
				try {
					// Entries whose value does not parse, or whose code page cannot be loaded,
					// throw and are skipped, so the list holds only usable encodings.
					encodings.Add(new EncodingObject(Encoding.GetEncoding(int.Parse((string)encEnumerator.Value)), (string)encEnumerator.Key));
				} catch (Exception) {}
			}
			codePagesTable.Close();
			encodings.Sort(new Comparison<EncodingObject>(EncodingObject.Compare));
			this.cmbEncoding.Items.Clear();
			this.cmbEncoding.Items.AddRange(encodings.ToArray());
			object	utf8 = null;
			foreach (EncodingObject eo in cmbEncoding.Items) {
				if (eo.Encoding == Encoding.UTF8) {
					utf8 = eo;
					break;
				}
			}
			// Falls back to the first sorted entry when no item holds the UTF8 encoding.
			if (utf8 == null) {
				this.cmbEncoding.SelectedIndex = 0;
			}
			else {
				this.cmbEncoding.SelectedItem = utf8;
			}
			// Stored here directly because initializing is still true, so
			// cmbEncoding_SelectedIndexChanged returned without saving the selection.
			configuration.Encoding = ((EncodingObject)cmbEncoding.SelectedItem).Encoding;

			//Delimiter
			this.txtDelOther.Text = configuration.Delimiter.ToString();

			// Clear the flag before the first preview, which also detects the delimiter.
			initializing = false;
			updatePreviewAndAnalyzeHeader(true);
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds the layout. The Tab, Comma and Semicolon radios carry their delimiter char in
		/// Tag, while Other has none and reads txtDelOther, which is limited to one character. OK
		/// closes the form unless btnOK_Click resets DialogResult.
		/// </summary>
		private void InitializeComponent() {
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
			this.lstPreview = new System.Windows.Forms.ListView();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.grpGeneral.SuspendLayout();
			this.grpFields.SuspendLayout();
			this.pnlFields.SuspendLayout();
			this.grpPreview.SuspendLayout();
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
			this.lblDefaultAuthor.Click += new System.EventHandler(this.lblDefaultAuthor_Click);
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
			this.grpPreview.Controls.Add(this.lstPreview);
			this.grpPreview.Location = new System.Drawing.Point(12, 288);
			this.grpPreview.Name = "grpPreview";
			this.grpPreview.Size = new System.Drawing.Size(549, 120);
			this.grpPreview.TabIndex = 2;
			this.grpPreview.TabStop = false;
			this.grpPreview.Text = "Preview";
			// 
			// lstPreview
			// 
			this.lstPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstPreview.Location = new System.Drawing.Point(6, 19);
			this.lstPreview.Name = "lstPreview";
			this.lstPreview.Size = new System.Drawing.Size(537, 95);
			this.lstPreview.TabIndex = 0;
			this.lstPreview.UseCompatibleStateImageBehavior = false;
			this.lstPreview.View = System.Windows.Forms.View.Details;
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
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Rebuilds the preview and field list from the file with the current configuration.
		/// Delimiter detection runs only for the constructor and encoding changes, so a delimiter
		/// the user picked is kept.
		/// </summary>
		private void updatePreviewAndAnalyzeHeader(bool detectDelimiter) {
			initializing = true;

			if (detectDelimiter) {
				configuration.Delimiter = importer.DetectDelimiter(configuration.Encoding);
				// Matches the detected char to a radio by its Tag; any other char, for example
				// '|', checks Other and shows it in txtDelOther.
				if (configuration.Delimiter == (char)radDelTab.Tag) radDelTab.Checked = true;
				else if (configuration.Delimiter == (char)radDelSemicolon.Tag) radDelSemicolon.Checked = true;
				else if (configuration.Delimiter == (char)radDelComma.Tag) radDelComma.Checked = true;
				else {
					radDelOther.Checked = true;
					txtDelOther.Text = configuration.Delimiter.ToString();
				}
			}

			// The header is reset before Preview so the first line appears as data and the columns
			// get generic titles.
			chkHeader.Checked = false;
			configuration.IsHeaderRow = false;
			importer.Preview(configuration, lstPreview, fieldChar);
			firstRow = lstPreview.Items.Count > 0 ? lstPreview.Items[0] : null;
			lstFields.BeginUpdate();
			lstFields.Items.Clear();
			int	i;
			// One list entry per configured field, titled from the matching preview column,
			// keeping lstFields indices equal to Fields indices.
			for (i = 0; i < configuration.Fields.Length; i++) lstFields.Items.Add(lstPreview.Columns[i].Text);
			lstFields.EndUpdate();
			if (firstRow != null) {
				string[] row = new string[firstRow.SubItems.Count];
				for (int j = 0; j < firstRow.SubItems.Count; j++) row[j] = firstRow.SubItems[j].Text;
				// The first row's cell texts are passed with the source and target language codes;
				// the count below reads the types this leaves in Fields.
				importer.AnalyzeHeader(row, configuration.Fields, tminfo.LanguagePair.Source.LangCode, tminfo.LanguagePair.Target.LangCode);
			}

			int	howManyDoWeKnow = 0;
			for (int k = 0; k < configuration.Fields.Length; k++) {
				if (configuration.Fields[k].Type != ImportType.DoNotImport) howManyDoWeKnow++;
			}
			// If at least two columns were recognized, for example source and target, the first
			// row is taken as a header; with only one, every type is reset so the user assigns
			// them.
			if (howManyDoWeKnow >= 2) {
				chkHeader.Checked = true;
				configuration.IsHeaderRow = true;
				swapHeader();
			}
			else {
				for (int k = 0; k < configuration.Fields.Length; k++) configuration.Fields[k].Type = ImportType.DoNotImport;
			}

			setColumnWidth();
			initializing = false;
			// Setting -1 before 0 makes SelectedIndexChanged fire even when index 0 was already
			// selected, so the radios show the new types.
			lstFields.SelectedIndex = -1;
			if (configuration.Fields.Length > 0) lstFields.SelectedIndex = 0;
		}

		/// <summary>
		/// Sizes each column to the larger of its header and content widths: a header of 60 px over
		/// content of 140 px gives 140.
		/// </summary>
		private void setColumnWidth() {
			lstPreview.SuspendLayout();
			// A temporary trailing column makes every real column, the last included, be measured
			// like the others; the loop skips it and it is removed afterwards.
			lstPreview.Columns.Add("", lstPreview.Width);
		        for (int i = 0; i < lstPreview.Columns.Count - 1; i++) {
				ColumnHeader col = lstPreview.Columns[i];
				col.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
				int headerWidth = col.Width;
				col.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
				int	contentWidth = col.Width;
				lstPreview.Columns[i].Width = (headerWidth > contentWidth) ? headerWidth : contentWidth;
			}
			lstPreview.Columns.RemoveAt(lstPreview.Columns.Count - 1);
			lstPreview.ResumeLayout();
		}

		/// <summary>
		/// With the header on, non-empty first-row cells become column titles and the row is
		/// removed; empty cells keep their generic title. With it off, generic titles return and
		/// the saved row is reinserted. lstFields then mirrors the titles.
		/// </summary>
		private void swapHeader() {
			// A file with no rows has nothing to swap.
			if (firstRow == null) return;
			lstPreview.BeginUpdate();
			if (configuration.IsHeaderRow) {
				for (int i = 0; i < lstPreview.Items[0].SubItems.Count; i++) {
					if (lstPreview.Items[0].SubItems[i].Text.Length > 0) lstPreview.Columns[i].Text = lstPreview.Items[0].SubItems[i].Text;
				}
				lstPreview.Items.RemoveAt(0);
			}
			else {
				for (int i = 0; i < lstPreview.Columns.Count; i++) lstPreview.Columns[i].Text = fieldChar + i.ToString();
				lstPreview.Items.Insert(0, firstRow);
			}
			lstPreview.EndUpdate();
			lstFields.BeginUpdate();
			for (int i = 0; i < configuration.Fields.Length; i++) lstFields.Items[i] = lstPreview.Columns[i].Text;
			lstFields.EndUpdate();
		}

		/// <summary>
		/// Exactly one source and one target column are required; two columns marked as source give
		/// sourceCount 2 and fail.
		/// </summary>
		private bool validate() {
			int	sourceCount = 0, targetCount = 0;
			for (int i = 0; i < configuration.Fields.Length; i++) {
				if (configuration.Fields[i].Type == ImportType.ImportAsSourceSegment) sourceCount++;
				if (configuration.Fields[i].Type == ImportType.ImportAsTargetSegment) targetCount++;
			}
			return	(sourceCount == 1 && targetCount == 1);
		}
		
		#region Event handlers
		private void btnOK_Click(object sender, System.EventArgs e) {
			if (!validate()) {
				string	message = RentaZoResourceManager.Instance.GetString("TM.Import.ConfigurationError");
				MessageBox.Show(this, message, AppDefines.AppName);
				// Resetting DialogResult keeps the dialog open, since the OK button would
				// otherwise close it.
				this.DialogResult = DialogResult.None;
				return;
			}
			configuration.DefaultAuthor = this.txtDefaultAuthor.Text;
			configuration.DefaultDomain = this.txtDefaultDomain.Text;
			configuration.DefaultSubject = this.txtDefaultSubject.Text;
		}

		private void btnHelp_Click(object sender, System.EventArgs e) {
			RentaZo.Controls.HelpHelper.ShowHelp(RentaZo.Common.AppDefines.HelpFileName, "Translation_memory_CSV_import_.html");
		}

		/// <summary>
		/// KeyPreview lets F1 reach the form from whichever control has focus.
		/// </summary>
		private void TMCSVImportSettingsForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			if (e.KeyData == Keys.F1) {
				btnHelp_Click(null, null);
			}
		}

		/// <summary>
		/// CheckedChanged fires on the radio being unchecked as well, so only the newly checked one
		/// continues.
		/// </summary>
		private void radDel_CheckedChanged(object sender, System.EventArgs e) {
			RadioButton	rad = (RadioButton)sender;
			if (!rad.Checked) return;
			txtDelOther.Enabled = (rad == radDelOther);
			if (initializing) return;
			if (rad == radDelOther) configuration.Delimiter = txtDelOther.Text[0];
			else configuration.Delimiter = (char)(rad.Tag);
			// The preview is rebuilt without detection so the chosen delimiter is kept.
			updatePreviewAndAnalyzeHeader(false);
			if (rad == radDelOther) txtDelOther.Focus();
		}

		private void txtDelOther_TextChanged(object sender, System.EventArgs e) {
			if (initializing) return;
			// Text that isn't exactly one char, or is a newline, is reverted to the current
			// delimiter under initializing so the revert does not re-enter; the preview is rebuilt
			// either way.
			if (txtDelOther.Text.Length != 1 || txtDelOther.Text == "\n") {
				initializing = true;
				txtDelOther.Text = configuration.Delimiter.ToString();
				initializing = false;
			}
			else configuration.Delimiter = txtDelOther.Text[0];
			txtDelOther.SelectAll();
			updatePreviewAndAnalyzeHeader(false);
		}

		/// <summary>
		/// Toggling the header only swaps the first row and titles; the file is not read again.
		/// </summary>
		private void chkHeader_CheckedChanged(object sender, System.EventArgs e) {
			if (initializing) return;
			configuration.IsHeaderRow = ((CheckBox)sender).Checked;
			swapHeader();
			setColumnWidth();
		}

		/// <summary>
		/// Shows the selected field's type on the radios without writing it back, since
		/// initializing is set. With nothing selected, every option is disabled.
		/// </summary>
		private void lstFields_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (initializing) return;
			initializing = true;
			bool		somethingSelected = false;
			FieldType	selectedField;
			if (lstFields.SelectedIndex >= 0) {
				somethingSelected = true;
				selectedField = configuration.Fields[lstFields.SelectedIndex];
			}
			else selectedField = default(FieldType);
			radFieldSource.Enabled = radFieldTarget.Enabled = radFieldOther.Enabled = radFieldIgnore.Enabled = somethingSelected;
			// Cleared first so a stale type from the previous field isn't left showing.
			cmbFieldOther.SelectedItem = null;
			if (somethingSelected && selectedField.Type == ImportType.ImportAsSourceSegment) radFieldSource.Checked = true;
			if (somethingSelected && selectedField.Type == ImportType.ImportAsTargetSegment) radFieldTarget.Checked = true;
			if (somethingSelected && selectedField.Type != ImportType.DoNotImport && selectedField.Type != ImportType.ImportAsSourceSegment && selectedField.Type != ImportType.ImportAsTargetSegment) {
				radFieldOther.Checked = true;
				cmbFieldOther.Enabled = true;
				foreach (ImportTypeInstance i in cmbFieldOther.Items) {
					if (i.Type == selectedField.Type) {
						cmbFieldOther.SelectedItem = i;
						break;
					}
				}
			}
			else cmbFieldOther.Enabled = false;
			if (somethingSelected && selectedField.Type == ImportType.DoNotImport) radFieldIgnore.Checked = true;
			initializing = false;
		}

		/// <summary>
		/// Writes the type only when this radio becomes checked, for the field selected in
		/// lstFields.
		/// </summary>
		private void radFieldSource_CheckedChanged(object sender, System.EventArgs e) {
			if (initializing) return;
			if (((RadioButton)sender).Checked) configuration.Fields[lstFields.SelectedIndex].Type = ImportType.ImportAsSourceSegment;
		}

		private void radFieldTarget_CheckedChanged(object sender, System.EventArgs e) {
			if (initializing) return;
			if (((RadioButton)sender).Checked) configuration.Fields[lstFields.SelectedIndex].Type = ImportType.ImportAsTargetSegment;
		}

		/// <summary>
		/// The combo shows the field's current type when it is one of the six; the field itself
		/// only changes when an item is picked.
		/// </summary>
		private void radFieldOther_CheckedChanged(object sender, System.EventArgs e) {
			if (initializing) return;
			if (((RadioButton)sender).Checked) {
				cmbFieldOther.Enabled = true;
				ImportType	selectedType = configuration.Fields[lstFields.SelectedIndex].Type;
				foreach (ImportTypeInstance i in cmbFieldOther.Items) {
					if (i.Type == selectedType) {
						cmbFieldOther.SelectedItem = i;
						break;
					}
				}
			}
			else {
				// Cleared under initializing so cmbFieldOther_SelectedIndexChanged doesn't run
				// with no selected item.
				initializing = true;
				cmbFieldOther.SelectedIndex = -1;
				initializing = false;
				cmbFieldOther.Enabled = false;
			}
		}

		/// <summary>
		/// Marking a column as not imported stores DoNotImport, which is also the type that
		/// validate and the header guess treat as unrecognized.
		/// </summary>
		private void radFieldIgnore_CheckedChanged(object sender, System.EventArgs e) {
			if (initializing) return;
			if (!((RadioButton)sender).Checked) return;
			configuration.Fields[lstFields.SelectedIndex].Type = ImportType.DoNotImport;
		}

		/// <summary>
		/// Stores the ImportType of the chosen combo item on the field selected in lstFields.
		/// </summary>
		private void cmbFieldOther_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (initializing) return;
			configuration.Fields[lstFields.SelectedIndex].Type = ((ImportTypeInstance)cmbFieldOther.SelectedItem).Type;
		}

		/// <summary>
		/// A new encoding reads the file's bytes differently, so the delimiter is detected again.
		/// </summary>
		private void cmbEncoding_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (initializing) return;
			configuration.Encoding = ((EncodingObject)cmbEncoding.SelectedItem).Encoding;
			updatePreviewAndAnalyzeHeader(true);
		}
		#endregion


        private void lblDefaultAuthor_Click(object sender, System.EventArgs e)
        {

        }

	}
}
