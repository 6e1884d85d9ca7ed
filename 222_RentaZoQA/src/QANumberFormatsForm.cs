/*
 * Shows a dialog for picking, per language, the digit grouping delimiter for small and large
 * numbers and the decimal symbol. The constructor with no arguments leaves the language list
 * enabled, and choosing a language loads that language's default NumberFormatOptions into the
 * radio buttons through initializeSettings. The constructor taking NumberFormatOptions fixes and
 * locks the language, then loads the given options. After the dialog closes, callers read the
 * choices back through groupDelimiterLarge, groupDelimiterSmall, decimalSign and selectedLanguage,
 * which inspect the radio buttons directly.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Specialized;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using Language = RentaZo.Languages.Language;

namespace RentaZo.QA
{
    public partial class QANumberFormatsForm : System.Windows.Forms.Form
	{
		#region Ctor, Dtor

		/// <summary>
		/// The language list stays enabled, so the radio buttons get their values when the user
		/// picks a language and languageList_SelectedLanguageChanged loads that language's
		/// defaults.
		/// </summary>
		public QANumberFormatsForm()
		{
			InitializeComponent();

            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			this.languageList.Initialize(RentaZo.Languages.LanguageData.Languages);

			this.languageList.Enabled = true;
		}

		/// <summary>
		/// initializeSettings runs after SelectedLanguage is assigned, so the passed options
		/// overwrite any defaults the language-change handler may have loaded.
		/// </summary>
		public QANumberFormatsForm(NumberFormatOptions formatOptions)
		{
			InitializeComponent();

            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

		    this.languageList.Initialize(RentaZo.Languages.LanguageData.Languages);
			this.languageList.SelectedLanguage = new Language(formatOptions.LangCode);
            this.languageList.Enabled = false;			
		    
            initializeSettings(formatOptions);
        }

		
		/// <summary>
		/// Write-only: replaces the list's entries with the given language codes.
		/// </summary>
		public StringCollection Languages 
		{
			set 
			{
				this.languageList.Initialize(value);
			}
		}
		#endregion

		#region Public properties
		/// <summary>
		/// (char)0 stands for the "None" choice, meaning no delimiter; when no button in the group
		/// is checked, ',' is returned.
		/// </summary>
		public char groupDelimiterLarge 
		{
            get
            {
                if (this.rbGroupingLargeNone.Checked)
                {
                    return (char)0;
                }
                else if (this.rbGroupingLargePeriod.Checked)
                {
                    return '.';
                }
                else if (this.rbGroupingLargeComma.Checked)
                {
                    return ',';
                }
                else if (this.rbGroupingLargeSpace.Checked)
                {
                    return ' ';
                }
                else
                {
                    return ',';
                }
            }
		}

		public char groupDelimiterSmall 
		{
		    get
            {
                if (this.rbGroupingSmallNone.Checked)
                {
                    return (char)0;
                }
                else if (this.rbGroupingSmallPeriod.Checked)
                {
                    return '.';
                }
                else if (this.rbGroupingSmallComma.Checked)
                {
                    return ',';
                }
                else if (this.rbGroupingSmallSpace.Checked)
                {
                    return ' ';
                }
                else
                {
                    return ',';
                }
            }
		}

		/// <summary>
		/// Returns '.' when neither button is checked.
		/// </summary>
		public char decimalSign 
		{
		    get
            {
                if (this.rbDecimalComma.Checked)
                {
                    return ',';
                }
                else if (this.rbDecimalPeriod.Checked)
                {
                    return '.';
                }
                else
                {
                    return '.';
                }
            }
		}

		public Language selectedLanguage
		{
			get
			{
				return this.languageList.SelectedLanguage;
			}
		}
		#endregion

		#region Private methods

		private void languageList_Load(object sender, EventArgs e)
		{
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
            this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// One assignment per group is enough, because checking a radio button unchecks its
		/// siblings in the same group box. A character with no matching case, '-' included, leaves
		/// that group's current selection as it was.
		/// </summary>
		private void initializeSettings(NumberFormatOptions numberFormatSettings) 
		{

			switch(numberFormatSettings.DecimalSymbol) 
			{
				case '.' :
					this.rbDecimalPeriod.Checked = true;
					break;
				case ',' :
					this.rbDecimalComma.Checked = true;
					break;
			}

			switch(numberFormatSettings.GroupDelimiterLarge) 
			{
				case (char)0 :
					this.rbGroupingLargeNone.Checked = true;
					break;
				case ',' :
					this.rbGroupingLargeComma.Checked = true;
					break;
				case '-' :
					break;
				case '.' :
					this.rbGroupingLargePeriod.Checked = true;
					break;
				case ' ' :
					this.rbGroupingLargeSpace.Checked = true;
					break;
			}

			switch(numberFormatSettings.GroupDelimiterSmall) 
			{
				case (char)0 :
					this.rbGroupingSmallNone.Checked = true;
					break;
				case ',' :
					this.rbGroupingSmallComma.Checked = true;
					break;
				case '-' :
					break;
				case '.' :
					this.rbGroupingSmallPeriod.Checked = true;
					break;
				case ' ' :
					this.rbGroupingSmallSpace.Checked = true;
					break;
			}
		}
		private void languageList_SelectedLanguageChanged(object sender, Language newLanguage)
		{
			// Ignores a cleared selection, since the defaults lookup needs a LangCode.
			if (this.languageList.SelectedLanguage == null) return;
			// Any previous choices are replaced: picking a new language resets all three groups to
			// that language's defaults.
			NumberFormatOptions defaultNumberFormatOptions = NumberFormatOptions.GetDefaultNumberFormatOptions(this.languageList.SelectedLanguage.LangCode);
			this.initializeSettings(defaultNumberFormatOptions);
		}
		#endregion

	}
}
