/*
 * A WinForms user control that edits the number-format QA settings in two layers: four general
 * flags written straight onto qaConfiguration, and per-language options (non-standard versus
 * particular format, decimal symbol, two digit-grouping delimiters) held in a
 * QALanguageSpecificConfiguration fetched for the language picked in languageControl. The caller
 * sets qaConfiguration and language before calling Init, which fills the lists and shows the
 * current values. Every UI change raises ConfigChanged, and per-language edits also set
 * actualLangConfigHasChanged. Apply reads that flag to decide whether to write the language
 * configuration back. Apply runs when focus leaves the control, and also after a Yes answer when
 * the user switches language with unsaved edits.
 */
namespace RentaZo.QA
{
	using System;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Reflection;
	using System.Windows.Forms;
	using RentaZo.Common;
	using Language = RentaZo.Languages.Language;

	/// <summary>
	/// User control for configuring the number format checks.
	/// </summary>
	public class QAConfigNumbersControl : UserControl
	{
		/// <summary>
		/// QA configuration managing the values shown by this UC.
		/// </summary>
		public QAConfigurations qaConfiguration;

		/// <summary>
		/// Languages avaliable for selection (pairs)
		/// </summary>
		public StringCollection language;

		/// <summary>
		/// The language specific configuration that is being modified with this UC.
		/// </summary>
		private QALanguageSpecificConfiguration selectedConf;

		/// <summary>
		/// This flag indicates wheter the current language specific configuration has changed and
		/// we should save the changes with the anguage selection change.
		/// </summary>
		private bool actualLangConfigHasChanged = false;

		/// <summary>
		/// Event fired when the user changes anything on the UI.
		/// </summary>
		public event QAConfig_ConfigControlChangedDelegate ConfigChanged;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public QAConfigNumbersControl()
		{
			// Controls are created first so the localizer call below has child controls to set
			// texts on.
			this.InitializeComponent();

			RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Initializes the NumberFormatChecker user interfacea.
		/// </summary>
		public void Init()
		{
			// Sets the enabled state from the designer defaults: the general box starts unchecked
			// and the particular-format radio unselected, so the dependent checkboxes and all
			// three lists start disabled.
			UpdateLayout();

			// Fills the language picker with the pairs from the public language field, which must
			// be set before Init.
			this.languageControl.Initialize(this.language);

			String charSpace = RentaZoResourceManager.Instance.GetString(
				Assembly.GetExecutingAssembly(), "QANumberFormatChecker.Space");
			String charComma = RentaZoResourceManager.Instance.GetString(
				Assembly.GetExecutingAssembly(), "QANumberFormatChecker.Comma");
			String charPeriod = RentaZoResourceManager.Instance.GetString(
				Assembly.GetExecutingAssembly(), "QANumberFormatChecker.Period");
			String charNothing = RentaZoResourceManager.Instance.GetString(
				Assembly.GetExecutingAssembly(), "QANumberFormatChecker.Nothing");

			// The item order matters: a list's SelectedIndex is cast straight to the configuration
			// enums in UpdateShownValues and Apply, so the positions must match the enums' numeric
			// values.
			this.listDelimiterGrater.Items.AddRange(
				new object[] {
                             charSpace,
                             charComma,
                             charPeriod,
                             charNothing});
			this.listDelimiterLess.Items.AddRange(
				new object[] {
                             charSpace,
                             charComma,
                             charPeriod,
                             charNothing});
			// The decimal list has only two entries, so index 0 is comma and index 1 is period
			// when cast to QANumberDecimalDelimiter.
			this.listDecimal.Items.AddRange(
				new object[] {
                             charComma,
                             charPeriod});

			UpdateShownValues();
		}

		/// <summary>
		/// Updates the enable/disable status of controls.
		/// </summary>
		private void UpdateLayout()
		{
			// The master checkbox gates the three general sub-options; their checked state is
			// kept, only disabled.
			bool generalCheckRequired = cbCheckNumberFormats.Checked;
			cbCheckForMismatched.Enabled = generalCheckRequired;
			cbCheckSource.Enabled = generalCheckRequired;
			cbCheckTarget.Enabled = generalCheckRequired;

			// The three lists are editable only in particular-format mode, since Apply ignores
			// them otherwise.
			bool matchException = rbCheckForParticularFormat.Checked;
			listDecimal.Enabled = matchException;
			listDelimiterGrater.Enabled = matchException;
			listDelimiterLess.Enabled = matchException;
		}

		private void languageControl_SelectedLanguageChanged(object sender, Language newLanguage)
		{
			// Unsaved per-language edits are offered for saving before selectedConf is replaced;
			// answering No drops them because the old configuration object is no longer
			// referenced.
			if (this.selectedConf != null && this.actualLangConfigHasChanged)
			{
				string captionQaOptions = RentaZoResourceManager.Instance.GetString(
					Assembly.GetExecutingAssembly(), "QAOptions.Caption");
				string messageSaveNewConfig = RentaZoResourceManager.Instance.GetString(
					Assembly.GetExecutingAssembly(), "QAOptions.SaveNewConfig");

				if (MessageBox.Show(messageSaveNewConfig, captionQaOptions,
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question) == DialogResult.Yes)
				{
					Apply();
				}
			}

			if (newLanguage != null)
			{
				this.panelLangSpec.Enabled = true;

				// Replaces the edited object with the stored configuration for the newly picked
				// language code.
				this.selectedConf = this.qaConfiguration.GetLanguageConfiguration(newLanguage.LangCode);
				UpdateShownValues();
				// Setting list indexes in UpdateShownValues raises SelectedIndexChanged, which
				// calls LangConfigChanged; without this reset every language switch would look
				// like a user edit and prompt on the next switch.
				this.actualLangConfigHasChanged = false;
			}
			else
			{
				// With no language picked there is nothing to edit, so the whole per-language
				// panel is disabled.
				this.selectedConf = null;
				this.panelLangSpec.Enabled = false;
			}
		}

		///<summary>
		/// Updates the configuration interface based on given configuration.
		///</summary>
		private void UpdateShownValues()
		{
			if (this.qaConfiguration != null)
			{
				this.cbCheckNumberFormats.Checked = this.qaConfiguration.CheckForNumberFormats;
				this.cbCheckSource.Checked = this.qaConfiguration.StrictNumbersSource;
				this.cbCheckTarget.Checked = this.qaConfiguration.StrictNumbersTarget;
				this.cbCheckForMismatched.Checked = this.qaConfiguration.CheckForMismatchedNumbers;
			}

			if (this.selectedConf != null)
			{
				// Both radios are set explicitly so the pair always mirrors the stored boolean.
				this.rbCheckForNonStandardFormat.Checked = this.selectedConf.CheckForNonStandardNumbering;
				this.rbCheckForParticularFormat.Checked = !this.selectedConf.CheckForNonStandardNumbering;

				// The stored enum value becomes the list position, e.g. a decimal symbol whose
				// numeric value is 1 selects the second item, period.
				this.listDecimal.SelectedIndex = (int)this.selectedConf.DecimalSymbol;
				this.listDelimiterGrater.SelectedIndex = (int)this.selectedConf.DigitGroupingForGrater;
				this.listDelimiterLess.SelectedIndex = (int)this.selectedConf.DigitGroupingForLess;
			}

			// Explicit call because the CheckedChanged handlers only refresh the layout when a
			// value actually changes.
			this.UpdateLayout();
		}

		///<summary>
		///Applies the currently set in UI settings.
		///</summary>
		public void Apply()
		{
			// The general flags are copied on every Apply, with no change flag needed.
			if (this.qaConfiguration != null)
			{
				this.qaConfiguration.CheckForNumberFormats = this.cbCheckNumberFormats.Checked;
				this.qaConfiguration.CheckForMismatchedNumbers = this.cbCheckForMismatched.Checked;
				this.qaConfiguration.StrictNumbersSource = this.cbCheckSource.Checked;
				this.qaConfiguration.StrictNumbersTarget = this.cbCheckTarget.Checked;
			}

			// Check if the configuration has changed, too, and not only the flags.
			if (this.selectedConf != null && this.actualLangConfigHasChanged)
			{
				this.selectedConf.CheckForNonStandardNumbering = this.rbCheckForNonStandardFormat.Checked;

				// In non-standard mode only the mode flag is saved, and the previously stored
				// delimiter values are left as they were.
				if (this.rbCheckForParticularFormat.Checked)
				{
					this.selectedConf.DigitGroupingForLess = (QALanguageSpecificConfiguration.QANumberDigitGrouping)
						this.listDelimiterLess.SelectedIndex;
					this.selectedConf.DigitGroupingForGrater = (QALanguageSpecificConfiguration.QANumberDigitGrouping)
						this.listDelimiterGrater.SelectedIndex;
					this.selectedConf.DecimalSymbol = (QALanguageSpecificConfiguration.QANumberDecimalDelimiter)
						this.listDecimal.SelectedIndex;
				}

				this.qaConfiguration.SetLanguageConfiguration(this.selectedConf);
				// Clearing the flag stops a later Apply, such as the one on Leave, from writing
				// the same configuration again.
				this.actualLangConfigHasChanged = false;
			}
		}

		/// <summary>
		/// Switching radios raises CheckedChanged on both buttons, so the change is recorded twice;
		/// the layout refresh enables or disables the lists.
		/// </summary>
		private void rbCheckForParticularFormat_CheckedChanged(object sender, EventArgs e)
		{
			this.LangConfigChanged();
			this.UpdateLayout();
		}

		/// <summary>
		/// Leaving the control commits the UI state without an explicit save action.
		/// </summary>
		private void QAConfigNumbersControl_Leave(object sender, System.EventArgs e)
		{
			this.Apply();
		}

		/// <summary>
		/// General flag changes only notify; they do not set the per-language flag because Apply
		/// always writes them.
		/// </summary>
		private void cbCheckNumberFormats_CheckedChanged(object sender, System.EventArgs e)
		{
			this.UpdateLayout();
			this.NotifyChanged();
		}

		private void NotifyChanged()
		{
			// The event is null when nobody has subscribed; handlers receive null event arguments.
			if (this.ConfigChanged != null)
				this.ConfigChanged(this, null);
		}

		private void LangConfigChanged()
		{
			// Marks the per-language configuration dirty so Apply and the language-switch prompt
			// will act on it.
			this.actualLangConfigHasChanged = true;
			this.NotifyChanged();
		}

		private void cbCheckSource_CheckedChanged(object sender, System.EventArgs e)
		{
			this.NotifyChanged();
		}

		private void cbCheckTarget_CheckedChanged(object sender, System.EventArgs e)
		{
			this.NotifyChanged();
		}

		private void cbCheckForMismatched_CheckedChanged(object sender, System.EventArgs e)
		{
			this.NotifyChanged();
		}

		private void rbCheckForNonStandardFormat_CheckedChanged(object sender, System.EventArgs e)
		{
			this.LangConfigChanged();
		}

		private void listDelimiterLess_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.LangConfigChanged();
		}

		private void listDelimiterGrater_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.LangConfigChanged();
		}

		private void listDecimal_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.LangConfigChanged();
		}

		private void label6_Click(object sender, EventArgs e)
		{

		}
		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// panelLangSpec holds every per-language control, so enabling or disabling it switches
		/// them all together; the designer defaults are non-standard format, target check on and
		/// mismatched check on.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.cbCheckSource = new System.Windows.Forms.CheckBox();
			this.listDecimal = new System.Windows.Forms.ComboBox();
			this.listDelimiterGrater = new System.Windows.Forms.ComboBox();
			this.listDelimiterLess = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.rbCheckForParticularFormat = new System.Windows.Forms.RadioButton();
			this.rbCheckForNonStandardFormat = new System.Windows.Forms.RadioButton();
			this.cbCheckTarget = new System.Windows.Forms.CheckBox();
			this.languageControl = new RentaZo.Common.LanguageControl();
			this.cbCheckNumberFormats = new System.Windows.Forms.CheckBox();
			this.cbCheckForMismatched = new System.Windows.Forms.CheckBox();
			this.gbGeneral = new System.Windows.Forms.GroupBox();
			this.gbLangSpec = new System.Windows.Forms.GroupBox();
			this.panelLangSpec = new System.Windows.Forms.Panel();
			this.gbGeneral.SuspendLayout();
			this.gbLangSpec.SuspendLayout();
			this.panelLangSpec.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(55, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Language";
			// 
			// cbCheckSource
			// 
			this.cbCheckSource.AutoSize = true;
			this.cbCheckSource.Location = new System.Drawing.Point(24, 41);
			this.cbCheckSource.Name = "cbCheckSource";
			this.cbCheckSource.Size = new System.Drawing.Size(232, 17);
			this.cbCheckSource.TabIndex = 6;
			this.cbCheckSource.Text = "Check for number format on the source side";
			this.cbCheckSource.UseVisualStyleBackColor = true;
			this.cbCheckSource.CheckedChanged += new System.EventHandler(this.cbCheckSource_CheckedChanged);
			// 
			// listDecimal
			// 
			this.listDecimal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.listDecimal.FormattingEnabled = true;
			this.listDecimal.Location = new System.Drawing.Point(332, 108);
			this.listDecimal.Name = "listDecimal";
			this.listDecimal.Size = new System.Drawing.Size(56, 21);
			this.listDecimal.TabIndex = 16;
			this.listDecimal.SelectedIndexChanged += new System.EventHandler(this.listDecimal_SelectedIndexChanged);
			// 
			// listDelimiterGrater
			// 
			this.listDelimiterGrater.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.listDelimiterGrater.FormattingEnabled = true;
			this.listDelimiterGrater.Location = new System.Drawing.Point(332, 80);
			this.listDelimiterGrater.Name = "listDelimiterGrater";
			this.listDelimiterGrater.Size = new System.Drawing.Size(56, 21);
			this.listDelimiterGrater.TabIndex = 15;
			this.listDelimiterGrater.SelectedIndexChanged += new System.EventHandler(this.listDelimiterGrater_SelectedIndexChanged);
			// 
			// listDelimiterLess
			// 
			this.listDelimiterLess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.listDelimiterLess.FormattingEnabled = true;
			this.listDelimiterLess.Location = new System.Drawing.Point(332, 52);
			this.listDelimiterLess.Name = "listDelimiterLess";
			this.listDelimiterLess.Size = new System.Drawing.Size(56, 21);
			this.listDelimiterLess.TabIndex = 14;
			this.listDelimiterLess.SelectedIndexChanged += new System.EventHandler(this.listDelimiterLess_SelectedIndexChanged);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(24, 84);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(220, 13);
			this.label5.TabIndex = 13;
			this.label5.Text = "Digit grouping delimiter with numbers > 10000";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(24, 112);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(80, 13);
			this.label6.TabIndex = 12;
			this.label6.Text = "Decimal symbol";
			this.label6.Click += new System.EventHandler(this.label6_Click);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(24, 56);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(220, 13);
			this.label7.TabIndex = 11;
			this.label7.Text = "Digit grouping delimiter with numbers < 10000";
			// 
			// rbCheckForParticularFormat
			// 
			this.rbCheckForParticularFormat.AutoSize = true;
			this.rbCheckForParticularFormat.Location = new System.Drawing.Point(8, 32);
			this.rbCheckForParticularFormat.Name = "rbCheckForParticularFormat";
			this.rbCheckForParticularFormat.Size = new System.Drawing.Size(187, 17);
			this.rbCheckForParticularFormat.TabIndex = 10;
			this.rbCheckForParticularFormat.TabStop = true;
			this.rbCheckForParticularFormat.Text = "Check for particular number format";
			this.rbCheckForParticularFormat.UseVisualStyleBackColor = true;
			this.rbCheckForParticularFormat.CheckedChanged += new System.EventHandler(this.rbCheckForParticularFormat_CheckedChanged);
			// 
			// rbCheckForNonStandardFormat
			// 
			this.rbCheckForNonStandardFormat.AutoSize = true;
			this.rbCheckForNonStandardFormat.Checked = true;
			this.rbCheckForNonStandardFormat.Location = new System.Drawing.Point(8, 6);
			this.rbCheckForNonStandardFormat.Name = "rbCheckForNonStandardFormat";
			this.rbCheckForNonStandardFormat.Size = new System.Drawing.Size(206, 17);
			this.rbCheckForNonStandardFormat.TabIndex = 9;
			this.rbCheckForNonStandardFormat.TabStop = true;
			this.rbCheckForNonStandardFormat.Text = "Check for non-standard number format";
			this.rbCheckForNonStandardFormat.UseVisualStyleBackColor = true;
			this.rbCheckForNonStandardFormat.CheckedChanged += new System.EventHandler(this.rbCheckForNonStandardFormat_CheckedChanged);
			// 
			// cbCheckTarget
			// 
			this.cbCheckTarget.AutoSize = true;
			this.cbCheckTarget.Checked = true;
			this.cbCheckTarget.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbCheckTarget.Location = new System.Drawing.Point(24, 64);
			this.cbCheckTarget.Name = "cbCheckTarget";
			this.cbCheckTarget.Size = new System.Drawing.Size(227, 17);
			this.cbCheckTarget.TabIndex = 17;
			this.cbCheckTarget.Text = "Check for number format on the target side";
			this.cbCheckTarget.UseVisualStyleBackColor = true;
			this.cbCheckTarget.CheckedChanged += new System.EventHandler(this.cbCheckTarget_CheckedChanged);
			// 
			// languageControl
			// 
			this.languageControl.Location = new System.Drawing.Point(104, 20);
			this.languageControl.Name = "languageControl";
			this.languageControl.Size = new System.Drawing.Size(184, 24);
			this.languageControl.TabIndex = 31;
			this.languageControl.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.languageControl_SelectedLanguageChanged);
			// 
			// cbCheckNumberFormats
			// 
			this.cbCheckNumberFormats.AutoSize = true;
			this.cbCheckNumberFormats.Location = new System.Drawing.Point(8, 20);
			this.cbCheckNumberFormats.Name = "cbCheckNumberFormats";
			this.cbCheckNumberFormats.Size = new System.Drawing.Size(142, 17);
			this.cbCheckNumberFormats.TabIndex = 32;
			this.cbCheckNumberFormats.Text = "Check for number format";
			this.cbCheckNumberFormats.UseVisualStyleBackColor = true;
			this.cbCheckNumberFormats.CheckedChanged += new System.EventHandler(this.cbCheckNumberFormats_CheckedChanged);
			// 
			// cbCheckForMismatched
			// 
			this.cbCheckForMismatched.AutoSize = true;
			this.cbCheckForMismatched.Checked = true;
			this.cbCheckForMismatched.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbCheckForMismatched.Location = new System.Drawing.Point(24, 87);
			this.cbCheckForMismatched.Name = "cbCheckForMismatched";
			this.cbCheckForMismatched.Size = new System.Drawing.Size(174, 17);
			this.cbCheckForMismatched.TabIndex = 33;
			this.cbCheckForMismatched.Text = "Check for mismatched numbers";
			this.cbCheckForMismatched.UseVisualStyleBackColor = true;
			this.cbCheckForMismatched.CheckedChanged += new System.EventHandler(this.cbCheckForMismatched_CheckedChanged);
			// 
			// gbGeneral
			// 
			this.gbGeneral.Controls.Add(this.cbCheckNumberFormats);
			this.gbGeneral.Controls.Add(this.cbCheckSource);
			this.gbGeneral.Controls.Add(this.cbCheckForMismatched);
			this.gbGeneral.Controls.Add(this.cbCheckTarget);
			this.gbGeneral.Location = new System.Drawing.Point(4, 4);
			this.gbGeneral.Name = "gbGeneral";
			this.gbGeneral.Size = new System.Drawing.Size(400, 112);
			this.gbGeneral.TabIndex = 34;
			this.gbGeneral.TabStop = false;
			this.gbGeneral.Text = "General checks";
			// 
			// gbLangSpec
			// 
			this.gbLangSpec.Controls.Add(this.panelLangSpec);
			this.gbLangSpec.Controls.Add(this.label1);
			this.gbLangSpec.Controls.Add(this.languageControl);
			this.gbLangSpec.Location = new System.Drawing.Point(4, 124);
			this.gbLangSpec.Name = "gbLangSpec";
			this.gbLangSpec.Size = new System.Drawing.Size(400, 192);
			this.gbLangSpec.TabIndex = 35;
			this.gbLangSpec.TabStop = false;
			this.gbLangSpec.Text = "Language-specific checks";
			// 
			// panelLangSpec
			// 
			this.panelLangSpec.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelLangSpec.Controls.Add(this.rbCheckForParticularFormat);
			this.panelLangSpec.Controls.Add(this.label7);
			this.panelLangSpec.Controls.Add(this.listDelimiterLess);
			this.panelLangSpec.Controls.Add(this.rbCheckForNonStandardFormat);
			this.panelLangSpec.Controls.Add(this.label6);
			this.panelLangSpec.Controls.Add(this.listDecimal);
			this.panelLangSpec.Controls.Add(this.listDelimiterGrater);
			this.panelLangSpec.Controls.Add(this.label5);
			this.panelLangSpec.Location = new System.Drawing.Point(4, 44);
			this.panelLangSpec.Name = "panelLangSpec";
			this.panelLangSpec.Size = new System.Drawing.Size(392, 144);
			this.panelLangSpec.TabIndex = 32;
			// 
			// QAConfigNumbersControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gbLangSpec);
			this.Controls.Add(this.gbGeneral);
			this.Name = "QAConfigNumbersControl";
			this.Size = new System.Drawing.Size(700, 319);
			this.Leave += new System.EventHandler(this.QAConfigNumbersControl_Leave);
			this.gbGeneral.ResumeLayout(false);
			this.gbGeneral.PerformLayout();
			this.gbLangSpec.ResumeLayout(false);
			this.gbLangSpec.PerformLayout();
			this.panelLangSpec.ResumeLayout(false);
			this.panelLangSpec.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private Label label1;
		private CheckBox cbCheckSource;
		private ComboBox listDecimal;
		private ComboBox listDelimiterGrater;
		private ComboBox listDelimiterLess;
		private Label label5;
		private Label label6;
		private Label label7;
		private RadioButton rbCheckForParticularFormat;
		private RadioButton rbCheckForNonStandardFormat;
		private CheckBox cbCheckTarget;
		private LanguageControl languageControl;
		private CheckBox cbCheckNumberFormats;
		private CheckBox cbCheckForMismatched;
		private GroupBox gbGeneral;
		private GroupBox gbLangSpec;
		private Panel panelLangSpec;

	}
}
