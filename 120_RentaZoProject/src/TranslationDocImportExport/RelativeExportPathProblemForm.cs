using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common.Interfaces;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.DocConverterFramework.Sdk.Export;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Project.TranslationDocImportExport
{
	/// <summary>
	/// Lists the export paths that are not rooted and lets the user pick the folder they are resolved against
	/// (written from its callers, ProjectExportControllerBase; no part holds it). Invalid paths cannot be resolved.
	/// </summary>
	public class RelativeExportPathProblemForm : Form
	{
		private readonly List<ImportedFileForExportPathCheck> checks;
		private readonly TextBox tbFolder = new TextBox { Name = "tbFolder", Dock = DockStyle.Fill };

		public RelativeExportPathProblemForm(IExportPathProvider[] exportPathProviders, string projectDirectory, bool bilingualExport)
		{
			checks = exportPathProviders.Select(epp => new ImportedFileForExportPathCheck(epp, bilingualExport)).ToList();
			ImportedFileForExportPathCheck.CheckFiles(checks, ExportPathProblems.InvalidPath | ExportPathProblems.RelativePath, false);

			Name = "RelativeExportPathProblemForm";
			Text = "Relative export paths";
			FormBorderStyle = FormBorderStyle.Sizable;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(600, 360);

			ListView lvProblems = ExportPathProblemList.Create(checks.Where(c => c.Problem != ExportPathProblems.None));
			Button btnBrowse = new Button { Name = "btnBrowse", Text = "Browse...", Dock = DockStyle.Right };
			btnBrowse.Click += (s, e) => browse();
			tbFolder.Text = UserApplicationData.Instance.DocumentPath;
			Panel folderRow = new Panel { Dock = DockStyle.Bottom, Height = 28 };
			folderRow.Controls.Add(tbFolder);
			folderRow.Controls.Add(btnBrowse);
			folderRow.Controls.Add(new Label { Name = "lblFolder", Text = "Export relative paths into:", Dock = DockStyle.Left, AutoSize = true });
			Panel content = new Panel();
			content.Controls.Add(lvProblems);
			content.Controls.Add(folderRow);
			DialogButtons.Add(this, content);
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// The older export dialogs' form: each document's export path in the given folder (see
		/// ExportableDocumentExportTarget); an empty folder keeps each document's stored export path.
		/// </summary>
		public RelativeExportPathProblemForm(IExportableDocumentInfo[] docInfos, TranslationDocExportController.ExportModeEnum exportMode, string folder)
			: this(ExportableDocumentExportTarget.Create(docInfos, exportMode, docInfos.Select(d => folder).ToArray()), null, exportMode != TranslationDocExportController.ExportModeEnum.Normal)
		{
		}

		/// <summary>
		/// As above with a folder for each document (one subfolder for each target language).
		/// </summary>
		public RelativeExportPathProblemForm(IExportableDocumentInfo[] docInfos, TranslationDocExportController.ExportModeEnum exportMode, string[] folders, bool subfolderForEachLang)
			: this(ExportableDocumentExportTarget.Create(docInfos, exportMode, folders), null, exportMode != TranslationDocExportController.ExportModeEnum.Normal)
		{
		}

		/// <summary>
		/// For the older overloads: resolves the relative paths (when any) and gives the documents whose resulting
		/// file neither exists nor clashes (FileAlreadyExistsForm gives those), each with its path at the same index;
		/// with excludeErrors a document whose path is still invalid or relative is left out.
		/// </summary>
		public IExportableDocumentInfo[] GetResultingDocInfos(out string[] filePaths, bool excludeErrors)
		{
			if (HasRelativePathProblems)
				TryFixProblems();
			ImportedFileForExportPathCheck.CheckFiles(checks, ExportPathProblems.InvalidPath | ExportPathProblems.RelativePath | ExportPathProblems.Exists | ExportPathProblems.Clash, false);
			List<ExportableDocumentExportTarget> result = checks
				.Where(c => (c.Problem & (ExportPathProblems.Exists | ExportPathProblems.Clash)) == 0)
				.Where(c => !excludeErrors || (c.Problem & (ExportPathProblems.InvalidPath | ExportPathProblems.RelativePath)) == 0)
				.Select(c => (ExportableDocumentExportTarget)c.DocInfo).ToList();
			filePaths = result.Select(t => t.ExportPath).ToArray();
			return result.Select(t => t.Document).ToArray();
		}

		public bool HasRelativePathProblems
		{
			get { return checks.Any(c => (c.Problem & ExportPathProblems.RelativePath) != 0); }
		}

		public bool HasUnresolvableProblems
		{
			get { return checks.Any(c => (c.Problem & ExportPathProblems.InvalidPath) != 0); }
		}

		/// <summary>
		/// Resolves every relative export path against the chosen folder; false if that folder is not an absolute
		/// path or a path still has a problem.
		/// </summary>
		public bool TryFixProblems()
		{
			string folder = tbFolder.Text.Trim();
			if (folder.Length == 0 || !Path.IsPathRooted(folder))
				return false;

			foreach (ImportedFileForExportPathCheck check in checks.Where(c => (c.Problem & ExportPathProblems.RelativePath) != 0))
			{
				string path = Path.Combine(folder, check.ExportPath.TrimStart('\\', '/'));
				check.DocInfo.ExportPath = path;
				check.DocInfo.ExportPathForChecks = path;
				check.ExportPath = path;
			}
			return ImportedFileForExportPathCheck.CheckFiles(checks, ExportPathProblems.InvalidPath | ExportPathProblems.RelativePath, false).Count == 0;
		}

		private void browse()
		{
			using (OpenFolderDialog dlg = new OpenFolderDialog())
			{
				dlg.InitialFolder = tbFolder.Text;
				if (dlg.ShowDialog() == DialogResult.OK)
					tbFolder.Text = dlg.SelectedPath;
			}
		}
	}

	/// <summary>
	/// The document list of the export path problem dialogs.
	/// </summary>
	internal static class ExportPathProblemList
	{
		public static ListView Create(IEnumerable<ImportedFileForExportPathCheck> problems)
		{
			ListView lv = new ListView { Name = "lvProblems", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
			lv.Columns.Add("Document", 150);
			lv.Columns.Add("Language", 60);
			lv.Columns.Add("Export path", 260);
			lv.Columns.Add("Problem", 110);
			foreach (ImportedFileForExportPathCheck p in problems)
				lv.Items.Add(new ListViewItem(new[] { p.DocInfo.DocumentInfo.Name, p.TargetLangCode, p.ExportPathForDisplay ?? p.ExportPath, p.ProblemAsText }));
			return lv;
		}
	}

	/// <summary>
	/// A document of the older export dialogs with the path it is exported to: a bilingual export goes to
	/// "name_targetlang.ext" in the chosen folder (the name the bilingual wizard proposes for one file); an empty
	/// folder keeps the document's stored export path.
	/// </summary>
	internal class ExportableDocumentExportTarget : IExportPathProvider
	{
		public IExportableDocumentInfo Document { get; private set; }
		public RentaZo.CoreStructures.DocumentInfo DocumentInfo { get { return Document.DocumentInfo; } }
		public string ExportPath { get; set; }
		public string ExportPathForChecks { get; set; }

		public static IExportPathProvider[] Create(IExportableDocumentInfo[] docInfos, TranslationDocExportController.ExportModeEnum exportMode, string[] folders)
		{
			string ext = TranslationDocExportController.GetExtensionForBilingual(new BiLingualExportOption(exportMode));
			IExportPathProvider[] result = new IExportPathProvider[docInfos.Length];
			for (int i = 0; i < docInfos.Length; i++)
			{
				string path = string.IsNullOrEmpty(folders[i])
					? docInfos[i].ExportPath
					: Path.Combine(folders[i], docInfos[i].Name + "_" + docInfos[i].TargetLangCode + (ext.Length > 0 ? "." + ext : ""));
				result[i] = new ExportableDocumentExportTarget { Document = docInfos[i], ExportPath = path, ExportPathForChecks = path };
			}
			return result;
		}
	}
}
