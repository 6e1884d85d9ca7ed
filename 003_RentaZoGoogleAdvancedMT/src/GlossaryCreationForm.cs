using System;
using System.Linq;
using System.Windows.Forms;
using Google.Api.Gax.ResourceNames;
using Google.Cloud.Translate.V3;

namespace RentaZo.GoogleAdvancedMT
{
	/// <summary>
	/// Creates a glossary resource in the project and region from a glossary file in Cloud Storage
	/// (gsutil URI): unidirectional (source and target language) or an equivalent term set (both
	/// languages). Closes with OK once the service has created it; on failure it says so and stays open.
	/// </summary>
	public class GlossaryCreationForm : Form
	{
		private readonly TranslationServiceClient client;
		private readonly string projectId;
		private readonly string regionId;
		private readonly TextBox glossaryIdTb = new TextBox { Width = 300 };
		private readonly TextBox glossaryUriTb = new TextBox { Width = 300, Text = "gs://" };
		private readonly RadioButton unidirectionalRbtn = new RadioButton { AutoSize = true, Checked = true };
		private readonly RadioButton multiDirectionalRbtn = new RadioButton { AutoSize = true };
		private readonly ComboBox srcLangCbx = new ComboBox { Width = 300 };
		private readonly ComboBox trgLangCbx = new ComboBox { Width = 300 };
		private readonly Button createBtn = new Button();

		public GlossaryCreationForm(TranslationServiceClient client, string projectId, string regionId)
		{
			this.client = client;
			this.projectId = projectId;
			this.regionId = regionId;
			Func<string, string> text = key => GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("GlossaryCreationForm." + key);
			Text = text("formTitle");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			srcLangCbx.Text = text("srcLangCbx");
			trgLangCbx.Text = text("trgLangCbx");
			unidirectionalRbtn.Text = text("unidirectionalRbtn");
			multiDirectionalRbtn.Text = text("multiDirectionallRbtn");
			createBtn.Text = text("createBtn");
			createBtn.Click += createBtn_Click;
			var cancelBtn = new Button { Text = text("cancelBtn"), DialogResult = DialogResult.Cancel };
			var helpBtn = new Button { Text = text("helpBtn") };
			helpBtn.Click += (s, e) => RentaZo.Common.Application.HelpHelperService.ShowHelp("googleadvancedmt-settings.html");
			// The languages the service offers, when it can be reached; codes may also be typed.
			try
			{
				var codes = client.GetSupportedLanguages(new GetSupportedLanguagesRequest { ParentAsLocationName = new LocationName(projectId, regionId) })
					.Languages.Select(l => (object)l.LanguageCode).ToArray();
				srcLangCbx.Items.AddRange(codes);
				trgLangCbx.Items.AddRange(codes);
			}
			catch (Exception) { }

			var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Padding = new Padding(12) };
			Action<string, Control> row = (label, control) =>
			{
				layout.Controls.Add(new Label { Text = label == null ? "" : text(label), AutoSize = true, Anchor = AnchorStyles.Left });
				layout.Controls.Add(control);
			};
			row("linkDescriptionLbl", new Label { AutoSize = true });
			row("projectIdLbl", new Label { Text = projectId, AutoSize = true });
			row("glossaryIdLbl", glossaryIdTb);
			row("GlossaryUriLbl", glossaryUriTb);
			row("glossaryTypeLbl", unidirectionalRbtn);
			row(null, multiDirectionalRbtn);
			row("SrcLanguageLbl", srcLangCbx);
			row("TrgLanguageLbl", trgLangCbx);
			var buttons = new FlowLayoutPanel { AutoSize = true };
			buttons.Controls.AddRange(new Control[] { createBtn, cancelBtn, helpBtn });
			row(null, buttons);
			Controls.Add(layout);
			CancelButton = cancelBtn;
		}

		private async void createBtn_Click(object sender, EventArgs e)
		{
			var glossary = new Glossary
			{
				GlossaryName = new GlossaryName(projectId, regionId, glossaryIdTb.Text.Trim()),
				InputConfig = new GlossaryInputConfig { GcsSource = new GcsSource { InputUri = glossaryUriTb.Text.Trim() } },
			};
			if (unidirectionalRbtn.Checked)
				glossary.LanguagePair = new Glossary.Types.LanguageCodePair { SourceLanguageCode = srcLangCbx.Text.Trim(), TargetLanguageCode = trgLangCbx.Text.Trim() };
			else
			{
				glossary.LanguageCodesSet = new Glossary.Types.LanguageCodesSet();
				glossary.LanguageCodesSet.LanguageCodes.Add(srcLangCbx.Text.Trim());
				glossary.LanguageCodesSet.LanguageCodes.Add(trgLangCbx.Text.Trim());
			}
			createBtn.Enabled = false;
			try
			{
				await client.CreateGlossaryAsync(new CreateGlossaryRequest { ParentAsLocationName = new LocationName(projectId, regionId), Glossary = glossary });
				DialogResult = DialogResult.OK;
			}
			catch (Exception)
			{
				var helper = GoogleAdvancedMTLocalizationHelper.Instance;
				using (var errorForm = new ErrorForm(helper.GetResourceString("GlossaryCreationForm.errorMessagePart1") + Environment.NewLine
					+ helper.GetResourceString("GlossaryCreationForm.errorMessagePart2")))
					errorForm.ShowDialog(this);
			}
			finally
			{
				createBtn.Enabled = true;
			}
		}
	}
}
