using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common.Interfaces;
using RentaZo.Controls;
using RentaZo.DocConverterFramework.Sdk.Export;

namespace RentaZo.Project.TranslationDocImportExport
{
	/// <summary>
	/// Lists the export paths whose file already exists (or that another document of the same export also uses) and
	/// asks whether to overwrite, rename with a number, or skip those documents; a skipped document gets an empty
	/// export path, which the callers drop (written from its callers, ProjectExportControllerBase; no part holds it).
	/// </summary>
	public class FileAlreadyExistsForm : Form
	{
		private readonly List<ImportedFileForExportPathCheck> checks;
		private readonly RadioButton rbOverwrite = new RadioButton { Name = "rbOverwrite", Text = "Overwrite the existing files", AutoSize = true, Checked = true };
		private readonly RadioButton rbRename = new RadioButton { Name = "rbRename", Text = "Add a number to the new file names", AutoSize = true };
		private readonly RadioButton rbSkip = new RadioButton { Name = "rbSkip", Text = "Do not export these documents", AutoSize = true };

		public FileAlreadyExistsForm(IExportPathProvider[] exportPathProviders, string projectDirectory, bool bilingualExport)
		{
			checks = exportPathProviders.Select(epp => new ImportedFileForExportPathCheck(epp, bilingualExport)).ToList();
			ImportedFileForExportPathCheck.CheckFiles(checks, ExportPathProblems.InvalidPath | ExportPathProblems.Exists | ExportPathProblems.Clash, false);

			Name = "FileAlreadyExistsForm";
			Text = "Files already exist";
			FormBorderStyle = FormBorderStyle.Sizable;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(600, 380);

			FlowLayoutPanel choices = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.TopDown, Height = 76 };
			choices.Controls.AddRange(new Control[] { rbOverwrite, rbRename, rbSkip });
			Panel content = new Panel();
			content.Controls.Add(ExportPathProblemList.Create(checks.Where(c => c.Problem != ExportPathProblems.None)));
			content.Controls.Add(choices);
			DialogButtons.Add(this, content);
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// The older export dialogs' form: each document's export path in the given folder (see
		/// ExportableDocumentExportTarget); an empty folder keeps each document's stored export path.
		/// </summary>
		public FileAlreadyExistsForm(IExportableDocumentInfo[] docInfos, TranslationDocExportController.ExportModeEnum exportMode, string folder)
			: this(ExportableDocumentExportTarget.Create(docInfos, exportMode, docInfos.Select(d => folder).ToArray()), null, exportMode != TranslationDocExportController.ExportModeEnum.Normal)
		{
		}

		/// <summary>
		/// As above with a folder for each document (one subfolder for each target language).
		/// </summary>
		public FileAlreadyExistsForm(IExportableDocumentInfo[] docInfos, TranslationDocExportController.ExportModeEnum exportMode, string[] folders, bool subfolderForEachLang)
			: this(ExportableDocumentExportTarget.Create(docInfos, exportMode, folders), null, exportMode != TranslationDocExportController.ExportModeEnum.Normal)
		{
		}

		public bool OverwriteChecked
		{
			get { return rbOverwrite.Checked; }
		}

		/// <summary>
		/// For the older overloads: applies the chosen way out and gives the documents whose file already existed
		/// (or clashed) and that are still exported, each with its resulting path at the same index.
		/// </summary>
		public IExportableDocumentInfo[] GetResultingDocInfos(out string[] filePaths)
		{
			List<ImportedFileForExportPathCheck> problems = checks.Where(c => (c.Problem & (ExportPathProblems.Exists | ExportPathProblems.Clash)) != 0).ToList();
			TryFixProblems();
			List<ExportableDocumentExportTarget> result = problems.Select(c => (ExportableDocumentExportTarget)c.DocInfo).Where(t => t.ExportPath.Length > 0).ToList();
			filePaths = result.Select(t => t.ExportPath).ToArray();
			return result.Select(t => t.Document).ToArray();
		}

		public bool HasAlreadyExistsProblems
		{
			get { return checks.Any(c => (c.Problem & (ExportPathProblems.Exists | ExportPathProblems.Clash)) != 0); }
		}

		public bool HasUnresolvableProblems
		{
			get { return checks.Any(c => (c.Problem & ExportPathProblems.InvalidPath) != 0); }
		}

		/// <summary>
		/// Applies the chosen way out. Overwriting cannot help when two documents of this export share a path: false then.
		/// </summary>
		public bool TryFixProblems()
		{
			List<ImportedFileForExportPathCheck> problems = checks.Where(c => (c.Problem & (ExportPathProblems.Exists | ExportPathProblems.Clash)) != 0).ToList();
			if (rbOverwrite.Checked)
				return !problems.Any(c => (c.Problem & ExportPathProblems.Clash) != 0);

			HashSet<string> used = new HashSet<string>(checks.Except(problems).Select(c => c.ExportPath), System.StringComparer.InvariantCultureIgnoreCase);
			foreach (ImportedFileForExportPathCheck check in problems)
			{
				string path = string.Empty;
				if (rbRename.Checked)
				{
					string directory = Path.GetDirectoryName(check.ExportPath);
					string baseName = Path.GetFileNameWithoutExtension(check.ExportPath);
					string extension = Path.GetExtension(check.ExportPath);
					int i = 0;
					do
					{
						path = Path.Combine(directory, baseName + (i == 0 ? "" : i.ToString()) + extension);
						++i;
					} while (File.Exists(path) || !used.Add(path));
				}
				check.DocInfo.ExportPath = path;
				check.DocInfo.ExportPathForChecks = path;
			}
			return true;
		}
	}
}
