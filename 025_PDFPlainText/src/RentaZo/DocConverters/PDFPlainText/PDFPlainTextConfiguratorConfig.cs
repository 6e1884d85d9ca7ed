/*
 * Lets the user edit a PDFPlainTextConverter's settings, with a DOCX configurator embedded on the
 * second tab. The constructor builds and localizes the designer controls, attaches the DOCX
 * control, then copies the converter's current values into the controls. Each event handler writes
 * its control's value straight into the converter and raises OnChanged. The import-type radio
 * buttons go through updateImportType, and showSelectedControls then shows or hides the conversion
 * groups and the DOCX tab. The Configuration setter copies incoming data into the converter and
 * reloads the UI the same way.
 */
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.DocConverters.PlainText;
using RentaZo.DocConverters.DOCX;
using RentaZo.DocConverters.DOCX.UI;
using DOCXConverterConfig = RentaZo.DocConverters.DOCX.DOCXConverterConfiguration;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using System;
using System.Globalization;
using static Bridarix.Utils.GUI.ControlLocalizerBase;

namespace RentaZo.DocConverters.PDFPlainText.Legacy {
	/// <summary>
	/// Summary description for ConfiguratorConfig.
	/// </summary>
	public partial class PDFPlainTextConfiguratorConfig : ConverterConfiguratorControlBase {
		#region Members

		/// <summary>
		/// The converter is the live settings store: handlers write into it directly, and the
		/// Configuration getter returns its configuration object.
		/// </summary>
		private PDFPlainTextConverter converter;
		protected DOCXConfiguratorControl docxConfigControl;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the ConfiguratorConfig control -- creator version.
		/// </summary>
		public PDFPlainTextConfiguratorConfig(PDFPlainTextConverter converter) {
			InitializeComponent();

            // This runs after InitializeComponent, so every designer control already exists when
            // its text is set.
            ControlLocalizer.SetAllTexts(
                System.Reflection.Assembly.GetExecutingAssembly(),
               this
            );
			this.converter = converter;

			// This must come before updateFromConfigObject, which calls
			// docxConfigControl.LoadOptionsFromConfiguration and would hit a null field otherwise.
			createDOCXcontrol();

			updateFromConfigObject(converter);
            // Loading values sets Checked and Text properties, which fire handlers that call
            // OnChanged, so the change flag is cleared afterwards.
            this.ResetChanged();
        }

		private void createDOCXcontrol() {
			// The DOCX control is bound to the converter's nested DOCXConfiguration object, so its
			// edits land in the same configuration.
			this.docxConfigControl = new DOCXConfiguratorControl(((PDFPlainTextConverterConfig)this.converter.Configuration).DOCXConfiguration);
			this.docxConfigControl.Visible = true;
			this.docxConfigControl.Top = 8;
			this.docxConfigControl.Left = 0;
			this.docxConfigControl.Width = this.tbDocx.Width;
			this.docxConfigControl.LoadOptionsFromConfiguration();

			this.docxConfigControl.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;

			this.tbDocx.Controls.Add(docxConfigControl);
        }
		#endregion

		#region Configuration property

        /// <summary>
        /// Gets the configuration object associated with this control.
        /// </summary>
        public override DocumentConverterConfigurationBase Configuration {
            get { return this.converter.Configuration; }
            set {
				// The value must be a PDFPlainTextConverterConfig, or the cast throws.
				this.converter.Configuration.CopyData( (PDFPlainTextConverterConfig) value );
				this.updateFromConfigObject( this.converter );
                this.ResetChanged();
            }
        }

		/// <summary>
		/// Updates the UI of the form from a PDFPlainTextConverter instance passed in.
		/// </summary>
		/// <param name="sourceConverter">The converter to load settings from.</param>
		private void updateFromConfigObject(PDFPlainTextConverter sourceConverter) {
			// When this option is "true", the DOCX button is forced on and TransPDF is disabled.
			// For example, with the option set and ImportType TransPDF, rbImportThroughTransPDF
			// ends up unchecked and rbImportAsDocx checked.
			bool disableTransPDF = base.GetConfigOption(FilterConfigOptions.DisableTransPDF) == "true";

			rbImportThroughTransPDF.Enabled = !disableTransPDF;

			rbImportAsPlainText.Checked = this.converter.ImportType == PdfImportType.PlainText;
			rbImportAsDocx.Checked = disableTransPDF || this.converter.ImportType == PdfImportType.DOCX;
			rbImportThroughTransPDF.Checked = !disableTransPDF && this.converter.ImportType == PdfImportType.TransPDF;

			this.rbTextFlowConversion.Checked = this.converter.ConversionType == PdfConversionType.TextFlow;
			this.rbKeepFormatting.Checked = this.converter.ConversionType == PdfConversionType.KeepFormatting;

			this.cbSetProximity.Checked = this.converter.ProximityIsSet;
			this.tbProximity.Enabled = this.converter.ProximityIsSet;
			// The invariant culture writes '.' as the decimal separator, which matches the
			// KeyPress filter and the parse in tbProximity_TextChanged.
			this.tbProximity.Text = this.converter.RelativeHorizontalProximity.ToString(NumberFormatInfo.InvariantInfo);
			
			this.cbBulletSigns.Checked = this.converter.RecognizeBullets;

			( ( this.converter.Configuration as PDFPlainTextConverterConfig ).DOCXConfiguration as DOCXConverterConfig ).CopyData( 
				( ( sourceConverter.Configuration as PDFPlainTextConverterConfig ).DOCXConfiguration as DOCXConverterConfig ) );
			// This reloads the embedded DOCX control after its configuration data has been copied.
			this.docxConfigControl.LoadOptionsFromConfiguration();

			showSelectedControls();
		}
		#endregion

		#region Event handlers
		private void rbImportAsDocx_CheckedChanged( object sender, System.EventArgs e ) {
			updateImportType( sender, e );
		}

		private void rbImportAsPlainText_CheckedChanged( object sender, System.EventArgs e ) {
			updateImportType( sender, e );
		}

		private void rbImportThroughTransPDF_CheckedChanged(object sender, EventArgs e) {
			updateImportType(sender, e);
		}

		/// <summary>
		/// Only this radio button has a handler; unchecking it when rbKeepFormatting is chosen also
		/// fires it, so the else branch covers KeepFormatting.
		/// </summary>
		private void rbTextFlowConversion_CheckedChanged( object sender, System.EventArgs e ) {
			if ( this.rbTextFlowConversion.Checked )
				this.converter.ConversionType = PdfConversionType.TextFlow;
			else
				this.converter.ConversionType = PdfConversionType.KeepFormatting;
			this.OnChanged( sender, e );
		}
		#endregion

		#region UI
		/// <summary>
		/// The conversion groups appear only for DOCX import; plain text and TransPDF show the
		/// explanatory label instead.
		/// </summary>
		private void showSelectedControls() {
			bool isPlainText = this.converter.ImportType == PdfImportType.PlainText;
			bool isTransPDF = this.converter.ImportType == PdfImportType.TransPDF;
			this.gbConversionOptions.Visible = this.gbConversionType.Visible = !isPlainText && !isTransPDF;
			this.lblNoFurtherOptions.Visible = isPlainText || isTransPDF; // but one of them

			this.tbDocx.Visible = !isPlainText;
			if ( isPlainText )
				this.lblNoFurtherOptions.Text = RentaZoResourceManager.Instance.GetString("DocConverters.PDF.PlainText.NoFurtherOptions");
			else if (isTransPDF)
				this.lblNoFurtherOptions.Text = RentaZoResourceManager.Instance.GetString("DocConverters.PDF.TransPDF.NoFurtherOptions");

			// The DOCX tab is hidden by removing it from the TabControl. It is re-added only when
			// a single page remains, so it is never added twice.
			if ( isPlainText || isTransPDF ) {
				this.tabControl1.TabPages.Remove(this.tbDocx);
			} else {
				// ugly, but works
				if (this.tabControl1.TabPages.Count == 1)
					this.tabControl1.TabPages.Add(this.tbDocx);
			}
		}
		#endregion

		#region Conversion

		/// <summary>
		/// The checks run in a fixed order: TransPDF first, then plain text, and anything else
		/// counts as DOCX.
		/// </summary>
		private void updateImportType(object sender, EventArgs e) {
			if (this.rbImportThroughTransPDF.Checked)
				this.converter.ImportType = PdfImportType.TransPDF;
			else if (this.rbImportAsPlainText.Checked)
				this.converter.ImportType = PdfImportType.PlainText;
			else
				this.converter.ImportType = PdfImportType.DOCX;

			this.showSelectedControls();

			OnChanged(sender, e);
        }

		#endregion

		
		/// <summary>
		/// Toggling the checkbox also enables or disables the proximity text box to match.
		/// </summary>
		private void cbSetProximity_CheckedChanged(object sender, System.EventArgs e) {
			this.converter.ProximityIsSet = this.cbSetProximity.Checked;
			this.tbProximity.Enabled = this.converter.ProximityIsSet;
			this.OnChanged(sender, e);
		}

		private void cbBulletSigns_CheckedChanged(object sender, System.EventArgs e) {
			this.converter.RecognizeBullets = this.cbBulletSigns.Checked;
			this.OnChanged(sender, e);
		}

		/// <summary>
		/// If the text does not parse, for example when it is empty or a lone ".", the exception is
		/// swallowed. The converter then keeps its last valid value and OnChanged is not raised.
		/// The 0 to 1 range is not checked here.
		/// </summary>
		private void tbProximity_TextChanged(object sender, System.EventArgs e) {
			try
			{
				this.converter.RelativeHorizontalProximity = float.Parse(this.tbProximity.Text, NumberFormatInfo.InvariantInfo);
                this.OnChanged(sender, e);
            }
			catch
			{}
		}

		/// <summary>
		/// Typed input is limited to control keys, digits and a single '.'. For example, after
		/// "0.5" a further '.' is rejected.
		/// </summary>
		private void tbProximity_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
			if(!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.'))
				e.Handled = true;

			if(e.KeyChar == '.' )
			{
				// do not allow to insert 2 '.' in a textbox!!!
				if((sender as TextBox).Text.IndexOf('.') > -1)
					e.Handled = true;
			}
		}


		/// <summary>
		/// Changes made in the embedded DOCX control count as changes of this control.
		/// </summary>
		public override bool HasChanges => base.HasChanges || this.docxConfigControl.HasChanges;
	}
}
