/*
 * A WinForms panel that edits an SRT converter configuration held in a private copy. The ViewState
 * setter copies an incoming configuration into that copy and pushes it onto the controls through
 * updateUI. Each control's change handler then writes its value back into the copy and calls
 * OnChanged. Parallel code page lists built in the constructor map list positions to code page
 * numbers for both encoding pickers. Once AddSampleFiles supplies an existing file, the Encoding
 * tab shows its text, read again whenever the input encoding choice changes.
 */
using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;

using RentaZo.Common;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.DocConverters.SRT;

namespace RentaZo.DocConverters.SRT.UI
{
	/// <summary>
	/// User interface element for the SRT Export/Import Filter
	/// </summary>
	[ControlAttribute(typeof(SRTConverterConfiguration))]
	public class SRTConfigurationControl : ParagraphBasedConfigControlBase
	{
		#region Member variables
		/// <summary>
		/// Background for the words-per-minute and characters-per-second boxes while their text is
		/// not a whole number.
		/// </summary>
		private readonly Color invalidValueBackgroundColor = Color.FromArgb(255, 182, 193);
		#region SRT settings
		/// <summary>
		/// The configuration being edited; the ViewState setter replaces it and the getter returns
		/// a copy of it.
		/// </summary>
		private SRTConverterConfiguration config = new SRTConverterConfiguration();
		#endregion
		#region Encoding settings
		/// <summary>
		/// Parallel with codePageNames: entry i there names code page codePageKeys[i]. Both
		/// encoding pickers get their items in the same order, so a picker's SelectedIndex indexes
		/// this list directly.
		/// </summary>
		List<int> codePageKeys = new List<int>();
		List<string> codePageNames = new List<string>();
		#endregion
		/// <summary>
		/// contains the file path we processed the last time
		/// </summary>
		private string filePath;
		#endregion

		#region Designer variables
		private IContainer components;
		private Label lblLengthLimit;
		private NumericUpDown numLengthLimit;
		private Label lblPreviewWpm;
		private Label lblPreviewCps;
		private Label lblPreviewBaseUrl;
		private TextBox tbPreviewWpm;
		private TextBox tbPreviewCps;
		private TextBox tbPreviewWebBaseUrl;
		private TabControl tabControl;
		private TabPage tpOptions;
		private TabPage tpEncoding;
		private GroupBox gbOutputEncoding;
		private ComboBox cobOutputEncoding;
		private CheckBox cbOutputEncoding;
		private Label labOutputEncoding;
		private GroupBox gbInputEncoding;
		private Label labInputPreview;
		private TextBox tbInputPreview;
		private ListBox lbInputEncoding;
		private CheckBox cbInputEncoding;
		private Label labInputEncoding;
		private ComboBox cobOutputBom;
		private Label lbOutputBom;
		private GroupBox gbSegmentation;
		private GroupBox gbPreview;
		private Label lblNewline;
		private ComboBox cobNewlineHandling;
		private ComboBox cobRegexSegmentation;
		private Label lblRegexSegmentation;
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public SRTConfigurationControl()
		{
			InitializeComponent();
			// These fill controls created by InitializeComponent, so they must run after it.
			InitializeSegmentationModes();
			this.InitializeEncodingList();
			InitializeOutputBomModeList();

			ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// In the designer, stop before the runtime-only limit and change-state setup.
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) return;

            // NumericUpDown defaults to a Maximum of 100, and assigning a Value above Maximum
            // throws. Raising it lets updateUI show any non-negative int limit; Minimum stays 0.
            this.numLengthLimit.Maximum = new decimal(int.MaxValue);
			this.ResetChanged();
		}

		#region Overrides of DocConverterConfigPanelBase methods
		/// <summary>
		/// Adds know, but not converted sample files to the UI. If the configuration cannot be changed, only one sample is sent.
		/// </summary>
		/// <param name="primarySample">Opened or id file. Cannot be null.</param>
		/// <param name="additionalSamples">Sample documents. May be null.</param>
		/// <param name="configModificationAllowedIfNeeded">Don't insert new samples if this is false (or create a new solution in our GUI)</param>
		public override void AddSampleFiles(string primarySample, string[] additionalSamples, bool configModificationAllowedIfNeeded)
		{
			// Null or nonexistent samples are ignored; additionalSamples and
			// configModificationAllowedIfNeeded are not used.
			if (primarySample == null || !File.Exists(primarySample))
				return;

			// Only the first existing primary sample is kept; later calls keep that path but still
			// re-read the preview.
			if (string.IsNullOrEmpty(filePath))
			{
				filePath = primarySample;
			}

			this.InitializePreview();
		}

		/// <summary>
		/// This property is used by the Configuration Manager user control to provide the visual control the possibility to be
		/// configured, after a selection has been made.
		/// </summary>
		public override ParagraphBasedConverterConfigBase ViewState
		{
			set
			{
				// A value that is not an SRTConverterConfiguration is not rejected here; CopyData
				// receives null from the as-cast.
				if (null == value)
					throw new ArgumentException();

				this.config = new SRTConverterConfiguration();
				this.config.CopyData(value as SRTConverterConfiguration);
				// updateUI fires the controls' change handlers, which call OnChanged, so
				// ResetChanged must come after it.
				updateUI();
				ResetChanged();
			}
			get
			{
				// Hands out a new object filled by CopyData rather than the edited config itself.
				SRTConverterConfiguration rc = new SRTConverterConfiguration();
				rc.CopyData(this.config);
				return rc;
			}
		}
        #endregion
        #region Event hooks
        private void updateUI()
		{
			cbInputEncoding.Checked = config.AutoDetectImportEncoding;
			// The stored code page must be in codePageKeys, because IndexOf returns -1 otherwise
			// and the name lookup throws. Setting SelectedItem fires
			// lbInputEncoding_SelectedValueChanged, which stores the same code page and refreshes
			// the preview.
			lbInputEncoding.SelectedItem = codePageNames[codePageKeys.IndexOf(config.InputEncoding)];
			cbOutputEncoding.Checked = config.OutputEncodingSameAsInput;
			// Only disables here; re-enabling is left to cbOutputEncoding_CheckedChanged, which
			// fires when Checked actually changes.
			if (cbOutputEncoding.Checked)
			{
				cobOutputEncoding.Enabled = false;
			}
			cobOutputEncoding.SelectedItem = codePageNames[codePageKeys.IndexOf(config.OutputEncoding)];
			// The enum value is the list position, so the order in InitializeOutputBomModeList
			// must match WriteBomMode. For example, value 1 selects the Write entry.
			cobOutputBom.SelectedIndex = (int)config.WriteBom;

			numLengthLimit.Value = config.LineLengthLimit;

			if (config.PreviewWpm.HasValue)
			{
				tbPreviewWpm.Text = config.PreviewWpm.ToString();
			}
			else
			{
				tbPreviewWpm.Text = string.Empty;
			}
			if (config.PreviewCps.HasValue)
			{
				tbPreviewCps.Text = config.PreviewCps.ToString();
			}
			else
			{
				tbPreviewCps.Text = string.Empty;
			}
			tbPreviewWebBaseUrl.Text = config.PreviewWebBaseUrl;

			// Read before setting either combo: both share segmentationModeChanged, which writes
			// RegexBasedSegmentationMode from cobRegexSegmentation's current, still old, index.
			// Without this copy, setting cobNewlineHandling would overwrite the stored mode before
			// it is shown.
			RegexBasedSegmentationMode regexMode = config.RegexBasedSegmentationMode;
			cobNewlineHandling.SelectedIndex = (int)config.NewlineHandlingMode;
			cobRegexSegmentation.SelectedIndex = (int)regexMode;
		}

		private void numLengthLimit_ValueChanged(object sender, EventArgs e)
		{
            var numericUpDown = sender as NumericUpDown;
            if (numericUpDown == null)
                return;
            // The decimal is truncated to int, and Maximum was raised to int.MaxValue so the cast
            // cannot overflow.
            config.LineLengthLimit = (int)numericUpDown.Value;

            OnChanged(sender, e);
		}
		#endregion
		#region Encoding stuff

		private void InitializeEncodingList()
		{
			// generate code page lists and pass them to the lbInputEncoding control
			List<string> names, keys;
			// Keys come back as strings; int.Parse throws if any key is not numeric.
			EncodingHelper.GenerateCodePages(out names, out keys);

			codePageNames.Clear();
			codePageNames.AddRange(names);
			codePageKeys.Clear();
			codePageKeys.AddRange(keys.ConvertAll(str => int.Parse(str)));

			// Same order into both controls, keeping list positions aligned with codePageKeys.
			for (int i = 0; i < codePageNames.Count; i++)
			{
				this.lbInputEncoding.Items.Add(codePageNames[i]);
				this.cobOutputEncoding.Items.Add(codePageNames[i]);
			}
		}
		#endregion
		/// <summary>
		/// Item order is the enum order: the handlers cast SelectedIndex to NewlineHandlingMode and
		/// RegexBasedSegmentationMode, and updateUI casts back.
		/// </summary>
		private void InitializeSegmentationModes()
		{
			cobNewlineHandling.Items.Add(RentaZoResourceManager.Instance.GetString("SRTConverter.SRTConfigurationControl.Segmentation.InlineTags"));
			cobNewlineHandling.Items.Add(RentaZoResourceManager.Instance.GetString("SRTConverter.SRTConfigurationControl.Segmentation.InlineTagsAndBreakSegment"));
			cobNewlineHandling.Items.Add(RentaZoResourceManager.Instance.GetString("SRTConverter.SRTConfigurationControl.Segmentation.BreakSegment"));
			cobRegexSegmentation.Items.Add(RentaZoResourceManager.Instance.GetString("SRTConverter.SRTConfigurationControl.Segmentation.LanguageRules"));
			cobRegexSegmentation.Items.Add(RentaZoResourceManager.Instance.GetString("SRTConverter.SRTConfigurationControl.Segmentation.DoNotSegment"));
		}

		private void InitializeOutputBomModeList()
		{
			this.cobOutputBom.Items.Add(RentaZoResourceManager.Instance.GetString("DocConverters.WriteBomMode.SameAsImport"));
			this.cobOutputBom.Items.Add(RentaZoResourceManager.Instance.GetString("DocConverters.WriteBomMode.Write"));
			this.cobOutputBom.Items.Add(RentaZoResourceManager.Instance.GetString("DocConverters.WriteBomMode.DoNotWrite"));
		}

		private void tbPreviewWpm_TextChanged(object sender, EventArgs e)
		{
			int value = 0;
			// "250" stores 250 with a normal background. An empty box or "25a" stores null and
			// turns pink. OnChanged runs in both cases.
			if (int.TryParse(tbPreviewWpm.Text, out value))
			{
				config.PreviewWpm = value;
				tbPreviewWpm.BackColor = SystemColors.Window;
			}
			else
			{
				config.PreviewWpm = null;
				tbPreviewWpm.BackColor = invalidValueBackgroundColor;
			}
			OnChanged(sender, e);
		}

		private void tbPreviewCps_TextChanged(object sender, EventArgs e)
		{
			// Same rule as the words-per-minute box: non-integer text stores null and turns pink.
			int value = 0;
			if (int.TryParse(tbPreviewCps.Text, out value))
			{
				config.PreviewCps = value;
				tbPreviewCps.BackColor = SystemColors.Window;
			}
			else
			{
				config.PreviewCps = null;
				tbPreviewCps.BackColor = invalidValueBackgroundColor;
			}
			OnChanged(sender, e);
		}

		private void tbPreviewWebBaseUrl_TextChanged(object sender, EventArgs e)
		{
			// Stored as typed without validation; the box and its label are hidden in the
			// designer.
			config.PreviewWebBaseUrl = tbPreviewWebBaseUrl.Text;
			OnChanged(sender, e);
		}

		/// <summary>
		/// Populates the initial file preview panel
		/// </summary>
		private void InitializePreview()
		{
			// No preview until AddSampleFiles has set filePath.
			if (!String.IsNullOrEmpty(filePath))
			{
				RefreshPreview(config.AutoDetectImportEncoding, config.InputEncoding);
			}
		}

		/// <summary>
		/// Reloads the file preview window
		/// </summary>
		/// <param name="auto">is automatic encoding detection on?</param>
		/// <param name="encoding">the selected input encoding</param>
		private void RefreshPreview(bool auto, int encoding)
		{
			this.tbInputPreview.Text = readFileWithEncoding(auto, encoding);
		}

		/// <summary>
		/// Attempt to read a file using a specific encoding
		/// </summary>
		/// <param name="auto">is automatic encoding detection on?</param>
		/// <param name="encoding">the selected input encoding</param>
		private string readFileWithEncoding(bool auto, int encoding)
		{
			// Takes the BOM path only when auto detection is on and a BOM is found. There `auto`
			// is true, so StreamReader detects the encoding from the BOM. Otherwise the chosen
			// code page is used with BOM detection off, and GetEncoding throws for an unsupported
			// number.
			string result = string.Empty;
		  
			using (Stream fileStrm = File.OpenRead(filePath))
			{
				//try retrieving the encoding from the bytes
				if (auto && RentaZoXmlReader.DetermineEncodingByBOM(filePath) != null)
				{
					using (StreamReader sr = new StreamReader(fileStrm, auto))
					{
						result = sr.ReadToEnd();
					}
				}
				else
				{
					using (StreamReader sr = new StreamReader(fileStrm, System.Text.Encoding.GetEncoding(encoding), false))
					{
						result = sr.ReadToEnd();
					}
				}
			}
			// in many cases, the input will use newlines other than the Windows '\r\n'
			return Regex.Replace(result, @"\r?\n", Environment.NewLine);  
		}

		private void cbInputEncoding_CheckedChanged(object sender, EventArgs e)
		{
			config.AutoDetectImportEncoding = cbInputEncoding.Checked;
			// Re-reads the file so the preview matches the new detection setting.
			InitializePreview();
			OnChanged(sender, e);
		}

		private void lbInputEncoding_SelectedValueChanged(object sender, EventArgs e)
		{
			// The list position indexes codePageKeys directly; a SelectedIndex of -1 would throw
			// here.
			config.InputEncoding = codePageKeys[lbInputEncoding.SelectedIndex];
			InitializePreview();
			OnChanged(sender, e);
		}

		private void cbOutputEncoding_CheckedChanged(object sender, EventArgs e)
		{
			// The chosen output code page stays in config while the combo is disabled.
			config.OutputEncodingSameAsInput = cbOutputEncoding.Checked;
			if (cbOutputEncoding.Checked)
			{
				cobOutputEncoding.Enabled = false;
			}
			else
			{
				cobOutputEncoding.Enabled = true;
			}
			OnChanged(sender, e);
		}

		private void cobOutputEncoding_SelectedValueChanged(object sender, EventArgs e)
		{
			config.OutputEncoding = codePageKeys[cobOutputEncoding.SelectedIndex];
			OnChanged(sender, e);
		}

		private void cbOutputBom_SelectedValueChanged(object sender, EventArgs e)
		{
			config.WriteBom = (WriteBomMode)this.cobOutputBom.SelectedIndex;
			OnChanged(sender, e);
		}

		/// <summary>
		/// Both combos route here, so a change to either writes both fields from the current
		/// indices.
		/// </summary>
		private void segmentationModeChanged(object sender, EventArgs e)
		{
			NewlineHandlingMode newlines = 
				(NewlineHandlingMode) cobNewlineHandling.SelectedIndex;
			RegexBasedSegmentationMode regex = 
				(RegexBasedSegmentationMode) cobRegexSegmentation.SelectedIndex;
			config.NewlineHandlingMode = newlines;
			config.RegexBasedSegmentationMode = regex;
			OnChanged(sender, e);
		}
		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Components are disposed only on an explicit Dispose, not from a finalizer.
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Both encoding checkboxes start checked, and Checked is set before their CheckedChanged
		/// handlers are attached, so these defaults run no handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblLengthLimit = new Label();
			this.numLengthLimit = new NumericUpDown();
			this.tabControl = new TabControl();
			this.tpOptions = new TabPage();
			this.gbSegmentation = new GroupBox();
			this.cobRegexSegmentation = new ComboBox();
			this.lblRegexSegmentation = new Label();
			this.lblNewline = new Label();
			this.cobNewlineHandling = new ComboBox();
			this.gbPreview = new GroupBox();
			this.lblPreviewWpm = new Label();
			this.tbPreviewWpm = new TextBox();
			this.lblPreviewCps = new Label();
			this.tbPreviewCps = new TextBox();
			this.lblPreviewBaseUrl = new Label();
			this.tbPreviewWebBaseUrl = new TextBox();
			this.tpEncoding = new TabPage();
			this.gbOutputEncoding = new GroupBox();
			this.cobOutputBom = new ComboBox();
			this.lbOutputBom = new Label();
			this.cobOutputEncoding = new ComboBox();
			this.cbOutputEncoding = new CheckBox();
			this.labOutputEncoding = new Label();
			this.gbInputEncoding = new GroupBox();
			this.labInputPreview = new Label();
			this.tbInputPreview = new TextBox();
			this.lbInputEncoding = new ListBox();
			this.cbInputEncoding = new CheckBox();
			this.labInputEncoding = new Label();
			((ISupportInitialize)(this.numLengthLimit)).BeginInit();
			this.tabControl.SuspendLayout();
			this.tpOptions.SuspendLayout();
			this.gbSegmentation.SuspendLayout();
			this.gbPreview.SuspendLayout();
			this.tpEncoding.SuspendLayout();
			this.gbOutputEncoding.SuspendLayout();
			this.gbInputEncoding.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblLengthLimit
			// 
			this.lblLengthLimit.Location = new Point(8, 24);
			this.lblLengthLimit.Name = "lblLengthLimit";
			this.lblLengthLimit.Size = new Size(200, 20);
			this.lblLengthLimit.TabIndex = 0;
			this.lblLengthLimit.Text = "&Line length limit (characters)";
			// 
			// numLengthLimit
			// 
			this.numLengthLimit.Location = new Point(214, 22);
			this.numLengthLimit.Name = "numLengthLimit";
			this.numLengthLimit.Size = new Size(60, 20);
			this.numLengthLimit.TabIndex = 1;
			this.numLengthLimit.TextAlign = HorizontalAlignment.Right;
			this.numLengthLimit.ValueChanged += new EventHandler(this.numLengthLimit_ValueChanged);
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tpOptions);
			this.tabControl.Controls.Add(this.tpEncoding);
			this.tabControl.Dock = DockStyle.Fill;
			this.tabControl.Location = new Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new Size(504, 581);
			this.tabControl.TabIndex = 2;
			// 
			// tpOptions
			// 
			this.tpOptions.Controls.Add(this.gbSegmentation);
			this.tpOptions.Controls.Add(this.gbPreview);
			this.tpOptions.Location = new Point(4, 22);
			this.tpOptions.Name = "tpOptions";
			this.tpOptions.Padding = new Padding(3);
			this.tpOptions.Size = new Size(496, 555);
			this.tpOptions.TabIndex = 0;
			this.tpOptions.Text = "Options";
			this.tpOptions.UseVisualStyleBackColor = true;
			// 
			// gbSegmentation
			// 
			this.gbSegmentation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.gbSegmentation.Controls.Add(this.cobRegexSegmentation);
			this.gbSegmentation.Controls.Add(this.lblRegexSegmentation);
			this.gbSegmentation.Controls.Add(this.lblNewline);
			this.gbSegmentation.Controls.Add(this.cobNewlineHandling);
			this.gbSegmentation.Location = new Point(6, 115);
			this.gbSegmentation.Name = "gbSegmentation";
			this.gbSegmentation.Size = new Size(484, 84);
			this.gbSegmentation.TabIndex = 3;
			this.gbSegmentation.TabStop = false;
			this.gbSegmentation.Text = "Segmentation";
			// 
			// cobRegexSegmentation
			// 
			this.cobRegexSegmentation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cobRegexSegmentation.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cobRegexSegmentation.FormattingEnabled = true;
			this.cobRegexSegmentation.Location = new Point(214, 48);
			this.cobRegexSegmentation.Name = "cobRegexSegmentation";
			this.cobRegexSegmentation.Size = new Size(264, 21);
			this.cobRegexSegmentation.TabIndex = 3;
			this.cobRegexSegmentation.SelectedValueChanged += new EventHandler(this.segmentationModeChanged);
			// 
			// lblRegexSegmentation
			// 
			this.lblRegexSegmentation.Location = new Point(8, 51);
			this.lblRegexSegmentation.Name = "lblRegexSegmentation";
			this.lblRegexSegmentation.Size = new Size(200, 20);
			this.lblRegexSegmentation.TabIndex = 2;
			this.lblRegexSegmentation.Text = "Regex-based segmentation";
			// 
			// lblNewline
			// 
			this.lblNewline.Location = new Point(8, 24);
			this.lblNewline.Name = "lblNewline";
			this.lblNewline.Size = new Size(200, 20);
			this.lblNewline.TabIndex = 1;
			this.lblNewline.Text = "Newline handling";
			// 
			// cobNewlineHandling
			// 
			this.cobNewlineHandling.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cobNewlineHandling.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cobNewlineHandling.FormattingEnabled = true;
			this.cobNewlineHandling.Location = new Point(214, 21);
			this.cobNewlineHandling.Name = "cobNewlineHandling";
			this.cobNewlineHandling.Size = new Size(264, 21);
			this.cobNewlineHandling.TabIndex = 0;
			this.cobNewlineHandling.SelectedValueChanged += new EventHandler(this.segmentationModeChanged);
			// 
			// gbPreview
			// 
			this.gbPreview.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.gbPreview.Controls.Add(this.lblLengthLimit);
			this.gbPreview.Controls.Add(this.numLengthLimit);
			this.gbPreview.Controls.Add(this.lblPreviewWpm);
			this.gbPreview.Controls.Add(this.tbPreviewWpm);
			this.gbPreview.Controls.Add(this.lblPreviewCps);
			this.gbPreview.Controls.Add(this.tbPreviewCps);
			this.gbPreview.Controls.Add(this.lblPreviewBaseUrl);
			this.gbPreview.Controls.Add(this.tbPreviewWebBaseUrl);
			this.gbPreview.Location = new Point(6, 8);
			this.gbPreview.Name = "gbPreview";
			this.gbPreview.Size = new Size(484, 101);
			this.gbPreview.TabIndex = 2;
			this.gbPreview.TabStop = false;
			this.gbPreview.Text = "Preview";
			// 
			// lblPreviewWpm
			// 
			this.lblPreviewWpm.Location = new Point(8, 50);
			this.lblPreviewWpm.Name = "lblPreviewWpm";
			this.lblPreviewWpm.Size = new Size(200, 20);
			this.lblPreviewWpm.TabIndex = 2;
			this.lblPreviewWpm.Text = "&Words per minute";
			// 
			// tbPreviewWpm
			// 
			this.tbPreviewWpm.Location = new Point(214, 47);
			this.tbPreviewWpm.Name = "tbPreviewWpm";
			this.tbPreviewWpm.Size = new Size(60, 20);
			this.tbPreviewWpm.TabIndex = 3;
			this.tbPreviewWpm.TextChanged += new EventHandler(this.tbPreviewWpm_TextChanged);
			// 
			// lblPreviewCps
			// 
			this.lblPreviewCps.Location = new Point(8, 74);
			this.lblPreviewCps.Name = "lblPreviewCps";
			this.lblPreviewCps.Size = new Size(200, 20);
			this.lblPreviewCps.TabIndex = 4;
			this.lblPreviewCps.Text = "Characters per &second";
			// 
			// tbPreviewCps
			// 
			this.tbPreviewCps.Location = new Point(214, 71);
			this.tbPreviewCps.Name = "tbPreviewCps";
			this.tbPreviewCps.Size = new Size(60, 20);
			this.tbPreviewCps.TabIndex = 5;
			this.tbPreviewCps.TextChanged += new EventHandler(this.tbPreviewCps_TextChanged);
			// 
			// lblPreviewBaseUrl
			// 
			this.lblPreviewBaseUrl.Location = new Point(8, 98);
			this.lblPreviewBaseUrl.Name = "lblPreviewBaseUrl";
			this.lblPreviewBaseUrl.Size = new Size(200, 20);
			this.lblPreviewBaseUrl.TabIndex = 6;
			this.lblPreviewBaseUrl.Text = "Base &URL for preview";
			this.lblPreviewBaseUrl.Visible = false;
			// 
			// tbPreviewWebBaseUrl
			// 
			this.tbPreviewWebBaseUrl.Location = new Point(214, 95);
			this.tbPreviewWebBaseUrl.Name = "tbPreviewWebBaseUrl";
			this.tbPreviewWebBaseUrl.Size = new Size(222, 20);
			this.tbPreviewWebBaseUrl.TabIndex = 7;
			this.tbPreviewWebBaseUrl.Visible = false;
			this.tbPreviewWebBaseUrl.TextChanged += new EventHandler(this.tbPreviewWebBaseUrl_TextChanged);
			// 
			// tpEncoding
			// 
			this.tpEncoding.Controls.Add(this.gbOutputEncoding);
			this.tpEncoding.Controls.Add(this.gbInputEncoding);
			this.tpEncoding.Location = new Point(4, 22);
			this.tpEncoding.Name = "tpEncoding";
			this.tpEncoding.Padding = new Padding(3);
			this.tpEncoding.Size = new Size(496, 555);
			this.tpEncoding.TabIndex = 1;
			this.tpEncoding.Text = "Encoding";
			this.tpEncoding.UseVisualStyleBackColor = true;
			// 
			// gbOutputEncoding
			// 
			this.gbOutputEncoding.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.gbOutputEncoding.BackColor = Color.Transparent;
			this.gbOutputEncoding.Controls.Add(this.cobOutputBom);
			this.gbOutputEncoding.Controls.Add(this.lbOutputBom);
			this.gbOutputEncoding.Controls.Add(this.cobOutputEncoding);
			this.gbOutputEncoding.Controls.Add(this.cbOutputEncoding);
			this.gbOutputEncoding.Controls.Add(this.labOutputEncoding);
			this.gbOutputEncoding.Location = new Point(7, 444);
			this.gbOutputEncoding.Name = "gbOutputEncoding";
			this.gbOutputEncoding.Size = new Size(483, 102);
			this.gbOutputEncoding.TabIndex = 9;
			this.gbOutputEncoding.TabStop = false;
			this.gbOutputEncoding.Text = "Output encoding";
			// 
			// cobOutputBom
			// 
			this.cobOutputBom.AllowDrop = true;
			this.cobOutputBom.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cobOutputBom.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cobOutputBom.FormattingEnabled = true;
			this.cobOutputBom.Location = new Point(285, 75);
			this.cobOutputBom.Name = "cobOutputBom";
			this.cobOutputBom.Size = new Size(192, 21);
			this.cobOutputBom.TabIndex = 12;
			this.cobOutputBom.SelectedValueChanged += new EventHandler(this.cbOutputBom_SelectedValueChanged);
			// 
			// lbOutputBom
			// 
			this.lbOutputBom.Location = new Point(8, 78);
			this.lbOutputBom.Name = "lbOutputBom";
			this.lbOutputBom.Size = new Size(300, 16);
			this.lbOutputBom.TabIndex = 11;
			this.lbOutputBom.Text = "Write BOM to Unicode-encoded files on export";
			// 
			// cobOutputEncoding
			// 
			this.cobOutputEncoding.AllowDrop = true;
			this.cobOutputEncoding.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cobOutputEncoding.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cobOutputEncoding.FormattingEnabled = true;
			this.cobOutputEncoding.Location = new Point(174, 48);
			this.cobOutputEncoding.Name = "cobOutputEncoding";
			this.cobOutputEncoding.Size = new Size(303, 21);
			this.cobOutputEncoding.TabIndex = 10;
			this.cobOutputEncoding.SelectedValueChanged += new EventHandler(this.cobOutputEncoding_SelectedValueChanged);
			// 
			// cbOutputEncoding
			// 
			this.cbOutputEncoding.Checked = true;
			this.cbOutputEncoding.CheckState = CheckState.Checked;
			this.cbOutputEncoding.Location = new Point(8, 24);
			this.cbOutputEncoding.Name = "cbOutputEncoding";
			this.cbOutputEncoding.Size = new Size(458, 18);
			this.cbOutputEncoding.TabIndex = 8;
			this.cbOutputEncoding.Text = "&Same as input";
			this.cbOutputEncoding.UseVisualStyleBackColor = true;
			this.cbOutputEncoding.CheckedChanged += new EventHandler(this.cbOutputEncoding_CheckedChanged);
			// 
			// labOutputEncoding
			// 
			this.labOutputEncoding.Location = new Point(8, 51);
			this.labOutputEncoding.Name = "labOutputEncoding";
			this.labOutputEncoding.Size = new Size(160, 16);
			this.labOutputEncoding.TabIndex = 9;
			this.labOutputEncoding.Text = "Select output encoding";
			// 
			// gbInputEncoding
			// 
			this.gbInputEncoding.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.gbInputEncoding.BackColor = Color.Transparent;
			this.gbInputEncoding.Controls.Add(this.labInputPreview);
			this.gbInputEncoding.Controls.Add(this.tbInputPreview);
			this.gbInputEncoding.Controls.Add(this.lbInputEncoding);
			this.gbInputEncoding.Controls.Add(this.cbInputEncoding);
			this.gbInputEncoding.Controls.Add(this.labInputEncoding);
			this.gbInputEncoding.Location = new Point(7, 9);
			this.gbInputEncoding.Name = "gbInputEncoding";
			this.gbInputEncoding.Size = new Size(483, 429);
			this.gbInputEncoding.TabIndex = 8;
			this.gbInputEncoding.TabStop = false;
			this.gbInputEncoding.Text = "Input encoding";
			// 
			// labInputPreview
			// 
			this.labInputPreview.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.labInputPreview.Location = new Point(176, 44);
			this.labInputPreview.Name = "labInputPreview";
			this.labInputPreview.Size = new Size(296, 16);
			this.labInputPreview.TabIndex = 5;
			this.labInputPreview.Text = "Preview";
			// 
			// tbInputPreview
			// 
			this.tbInputPreview.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tbInputPreview.BackColor = SystemColors.Window;
			this.tbInputPreview.Location = new Point(176, 64);
			this.tbInputPreview.Multiline = true;
			this.tbInputPreview.Name = "tbInputPreview";
			this.tbInputPreview.ReadOnly = true;
			this.tbInputPreview.ScrollBars = ScrollBars.Both;
			this.tbInputPreview.Size = new Size(301, 354);
			this.tbInputPreview.TabIndex = 6;
			// 
			// lbInputEncoding
			// 
			this.lbInputEncoding.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.lbInputEncoding.FormattingEnabled = true;
			this.lbInputEncoding.Location = new Point(8, 64);
			this.lbInputEncoding.Name = "lbInputEncoding";
			this.lbInputEncoding.Size = new Size(162, 355);
			this.lbInputEncoding.TabIndex = 4;
			this.lbInputEncoding.SelectedValueChanged += new EventHandler(this.lbInputEncoding_SelectedValueChanged);
			// 
			// cbInputEncoding
			// 
			this.cbInputEncoding.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cbInputEncoding.Checked = true;
			this.cbInputEncoding.CheckState = CheckState.Checked;
			this.cbInputEncoding.Location = new Point(8, 24);
			this.cbInputEncoding.Name = "cbInputEncoding";
			this.cbInputEncoding.Size = new Size(469, 17);
			this.cbInputEncoding.TabIndex = 2;
			this.cbInputEncoding.Text = "&Automatically detect input encoding if possible";
			this.cbInputEncoding.UseVisualStyleBackColor = true;
			this.cbInputEncoding.CheckedChanged += new EventHandler(this.cbInputEncoding_CheckedChanged);
			// 
			// labInputEncoding
			// 
			this.labInputEncoding.Location = new Point(8, 44);
			this.labInputEncoding.Name = "labInputEncoding";
			this.labInputEncoding.Size = new Size(160, 16);
			this.labInputEncoding.TabIndex = 3;
			this.labInputEncoding.Text = "Select input encoding";
			// 
			// SRTConfigurationControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.tabControl);
			this.Name = "SRTConfigurationControl";
			this.Size = new Size(504, 581);
			((ISupportInitialize)(this.numLengthLimit)).EndInit();
			this.tabControl.ResumeLayout(false);
			this.tpOptions.ResumeLayout(false);
			this.gbSegmentation.ResumeLayout(false);
			this.gbPreview.ResumeLayout(false);
			this.gbPreview.PerformLayout();
			this.tpEncoding.ResumeLayout(false);
			this.gbOutputEncoding.ResumeLayout(false);
			this.gbInputEncoding.ResumeLayout(false);
			this.gbInputEncoding.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
