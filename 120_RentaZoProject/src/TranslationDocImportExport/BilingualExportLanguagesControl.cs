using System.IO;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project.TranslationDocImportExport
{
	/// <summary>
	/// Page of the bilingual export wizard that chooses how the files of several target languages are kept apart
	/// (written from its caller, BilingualExportOptionForm; no part holds it).
	/// </summary>
	public class BilingualExportLanguagesControl : UserControl
	{
		private readonly RadioButton rbAppendTargetLang = new RadioButton { Name = "rbAppendTargetLang", Text = "Append the target language to the file name", AutoSize = true, Checked = true };
		private readonly Label lblAppendTargetLangExample = new Label { Name = "lblAppendTargetLangExample", AutoSize = true, Padding = new Padding(18, 0, 0, 8) };
		private readonly RadioButton rbCreateSubfolder = new RadioButton { Name = "rbCreateSubfolder", Text = "Create a subfolder for each target language", AutoSize = true };
		private readonly Label lblCreateSubfolderExample = new Label { Name = "lblCreateSubfolderExample", AutoSize = true, Padding = new Padding(18, 0, 0, 8) };

		public BilingualExportLanguagesControl()
		{
			FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false };
			panel.Controls.AddRange(new Control[] { rbAppendTargetLang, lblAppendTargetLangExample, rbCreateSubfolder, lblCreateSubfolderExample });
			Controls.Add(panel);
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			SetExtensionInExamples("rtf");
		}

		public BilingualExportOption.FileNamingPolicies FileNamingPolicy
		{
			get { return rbCreateSubfolder.Checked ? BilingualExportOption.FileNamingPolicies.CreateSubfolder : BilingualExportOption.FileNamingPolicies.AppendTargetLang; }
		}

		/// <summary>
		/// The older wizard's (BiLingualExportOptionForm's) reading of the same choice.
		/// </summary>
		public bool CreateSubfolderForEachLang
		{
			get { return rbCreateSubfolder.Checked; }
		}

		/// <summary>
		/// Shows the file names each policy gives with the extension of the chosen format, e.g. "Document_de-DE.rtf".
		/// </summary>
		public void SetExtensionInExamples(string ext)
		{
			lblAppendTargetLangExample.Text = "Document_de-DE." + ext;
			lblCreateSubfolderExample.Text = Path.Combine("de-DE", "Document." + ext);
		}
	}
}
