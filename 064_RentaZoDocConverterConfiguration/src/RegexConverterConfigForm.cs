using System;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.Controls;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// The regex tagger's configuration dialog for tagging the open document on the fly: the tagger's own
	/// configuration control (as DocConverterConfigForm shows it for "RentaZo.DocConverters.RegexTagger.RegexConverter"),
	/// started from the converter's default configuration, with the document's example text and the same rows
	/// with their existing tagger tags as text as the samples. On OK, Config holds the edited configuration
	/// (the tagger is Config.Config as ISegmentTagger). Written from its caller (022 TranslationControl).
	/// </summary>
	public class RegexConverterConfigForm : Form
	{
		private const string RegexConverterName = "RentaZo.DocConverters.RegexTagger.RegexConverter";

		private readonly IConfigurabelFilterObjectControl configControl;

		public RegexConverterConfigForm(string exampleText, string[] otherExamples)
		{
			IDocumentConverter converter = DocumentConverterFactory.GetConverterByFilterName(RegexConverterName);
			DocumentConverterConfigurationBase config = converter.GetDefaultConfiguration();
			configControl = new DocumentConverterControlFactoryWrapper().GetControlForConfiguration(config);

			DialogButtons.Add(this, (Control)configControl).Click += btnOK_Click;
			Name = "RegexConverterConfigForm";
			Text = RentaZoResourceManager.Instance.GetString("DocConverters." + RegexConverterName) ?? RegexConverterName;
			ClientSize = new System.Drawing.Size(640, 480);
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;

			// The state goes in once the control is on the form; the samples may then adjust the configuration.
			configControl.ConfigurableObjectState = config;
			configControl.AddSampleFiles(exampleText, otherExamples, true);
		}

		/// <summary>The edited configuration, once the dialog was closed with OK.</summary>
		public ImportConfigContainer Config { get; private set; }

		private void btnOK_Click(object sender, EventArgs e)
		{
			// As in DocConverterConfigForm: the dialog stays open while the editor rejects its content.
			if (configControl is ConverterConfiguratorControlBase editor && !editor.ValidateContent())
			{
				DialogResult = DialogResult.None;
				return;
			}
			Config = new ImportConfigContainer { Config = (DocumentConverterConfigurationBase)configControl.ConfigurableObjectState };
		}
	}
}
