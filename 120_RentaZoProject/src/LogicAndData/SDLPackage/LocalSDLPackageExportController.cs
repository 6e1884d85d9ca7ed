/*
 * Exports project documents back into SDL return packages. ExportPackage settles the package
 * paths, either grouped per package or a single path chosen by the caller or a save dialog, stores
 * them in targetPaths and runs the job under a progress form. DoJob then calls Export once per
 * path. Export redirects each document's export into a scoped temp folder, merges it with any
 * existing return package and runs a LocalExportController. It then writes the project files and
 * zips the folder to the package path. getRows supplies rows to the base class and loads mappings
 * first.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.ImportExport;
using RentaZo.Project.ImportExport.SDLPackage;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.Translation;
using RentaZo.Utils.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Project.ImportExport.SDLPackage.Resources;
using RentaZo.DocConverterFramework;
using RentaZo.Common.ResFx;
using RentaZo.Controls;

namespace RentaZo.Project.LogicAndData.SDLPackage
{
	public class LocalSDLPackageExportController : SDLPackageExportController<IGuiContextProgressForm>
	{
		private readonly ProjectDocument projectDoc;
		private ExportUnfinishedDocumentOptions unfinishedDocumentOptions;
		/// <summary>
		/// Throws on an empty document list. A given targetPath becomes the only entry of
		/// targetPaths; ExportPackage passes none and assigns targetPaths itself later.
		/// </summary>
		public LocalSDLPackageExportController(ProjectDocument projectDoc, Guid[] documentsToExport, ExportUnfinishedDocumentOptions unfinishedDocumentOptions, string targetPath = null)
		{
			if (documentsToExport.Length == 0)
			{
				throw new ArgumentException("No documents to export.");
			}

			this.projectDoc = projectDoc;
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.SDLStudioPackage.ExportJob");
			this.unfinishedDocumentOptions = unfinishedDocumentOptions;

			if (targetPath != null)
			{
				this.targetPaths.Add(targetPath, documentsToExport);
			}
		}

		public static void ExportPackage(ProjectDocument projectDoc, Guid[] documentsToExport, ExportUnfinishedDocumentOptions unfinishedDocumentOptions, string targetPath = null)
		{
			var job = new LocalSDLPackageExportController(projectDoc, documentsToExport, unfinishedDocumentOptions);
			Dictionary<string, Guid[]> exportPaths;
			string existingPath = null;

			if (targetPath == null)
			{
				// When GetExportPaths cannot resolve the paths, the user has already been shown a
				// message and nothing is exported.
				if (!GetExportPaths(projectDoc, documentsToExport, out exportPaths))
				{
					return;
				}
			}
			else
			{
				exportPaths = new Dictionary<string, Guid[]>();
				existingPath = targetPath;
				exportPaths[existingPath] = documentsToExport;
			}

			// With one path, the out value of DirectoryExists becomes the package path when it
			// returns true; otherwise a save dialog picks it, and cancelling ends without
			// exporting. The dictionary is then rebuilt so that single entry holds all documents.
			if (exportPaths.Count == 1)
			{
				if (!DirectoryExists(exportPaths.Keys.Single(), projectDoc.Name, out existingPath))
				{
					using (var saveFileDialog = new SaveFileDialog())
					{
						saveFileDialog.DefaultExt = defaultExtension;
						saveFileDialog.Filter = extensionFilter;
						saveFileDialog.FileName = projectDoc.Name + defaultExtension;

						if (saveFileDialog.ShowDialog() != DialogResult.OK)
						{
							return;
						}

						existingPath = saveFileDialog.FileName;
					}
				}

				exportPaths = new Dictionary<string, Guid[]>();
				exportPaths[existingPath] = documentsToExport;
			}
			else
			{
				foreach (var newPath in exportPaths.Keys)
				{
					EnsureDirectoryExists(newPath, projectDoc.Name, out existingPath);
				}
			}

			job.targetPaths = exportPaths;

			ClientJobExecuter.ExecuteWithProgressForm(job, ThreadParentFormHelper.CurrentThreadsParentForm, false);
		}

		private static bool GetExportPaths(ProjectDocument project,  Guid[] documentsToExport, out Dictionary<string, Guid[]> exportPaths)
		{
			exportPaths = GetExportPaths(
				docGuid => project.TranslationInfos[docGuid].PackageId,
				docGuid => GetExportPath(project, docGuid),
				documentsToExport);

			if (exportPaths == null)
			{
				MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.ExportPathProblemForm.ProblemsCanNotBeResolved"), AppDefines.AppName);
				return false;
			}

			return true;
		}
		
		public static string GetExportPath(ProjectDocument projectDocument, Guid documentGuid)
		{
			return GetExportPath(() => projectDocument.TranslationInfos[documentGuid].ExportPath);
		}


		/// <summary>
		/// Progress counts packages, not documents. Cancellation is checked only between packages,
		/// so a running Export finishes first.
		/// </summary>
		public override void DoJob()
		{
			JobInfo.MaxGlobalProgress = targetPaths.Count;
			JobInfo.CurrentGlobalProgress = 0;

			foreach (var pathKvp in targetPaths)
			{
				var targetPath = pathKvp.Key;
				var documentsToExport = pathKvp.Value;

				Export(targetPath, documentsToExport);

				JobInfo.CurrentGlobalProgress++;

				if (JobInfo.IsCancelled)
				{
					return;
				}
			}
		}

		private void Export(string targetPath, Guid[] documentsToExport)
		{
			string tempFolder;
			using (TempPathHelper.GetTempFolderForScope(out tempFolder))
			{
				JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("SdlPackageExport.JobInfo.Export"));

				var docs = documentsToExport.Select(docGuid => projectDoc.TranslationInfos[docGuid]).ToList();

				var exportController = new LocalExportController(projectDoc, docs.ToArray(), projectDoc.CreateExportControllerOptions(unfinishedDocumentOptions))
				{
					EnableAutoOpenDocAfterExport = false,
				};

				var exportedDocs = new List<string>();
				// The callback maps each document to its place inside the package, taking the part
				// after .sdlppx and one separator: C:\in\job.sdlppx\de-DE\a.sdlxliff becomes
				// de-DE\a.sdlxliff under the temp folder. These paths are collected to verify the
				// export later. If preparation fails, nothing is packaged.
				if (!exportController.PrepareNormalExport(tdi =>
				{
					var path = tdi.DocumentInfo.SourceFilePath;
					var tempFilePath = path.Substring(path.LastIndexOf(".sdlppx", StringComparison.InvariantCultureIgnoreCase) + 8);
					tdi.ExportPath = Path.Combine(tempFolder, tempFilePath);
					exportedDocs.Add(tdi.ExportPath);
				}))
				{
					return;
				}

				// Any existing return package is unpacked into the temp folder first. Its copies of
				// the documents being exported are removed, so that only the new exports fill
				// those paths.
				this.extraxtExistingReturnPackage(tempFolder, targetPath);
				foreach (var exportedDoc in exportedDocs.Where(File.Exists))
				{
					File.Delete(exportedDoc);
				}

				if (JobInfo.IsCancelled)
				{
					return;
				}

				ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, exportController, true, false, false);

				// A missing expected file means the export did not complete, so no package is
				// written for this path.
				if (exportedDocs.Any(d => !File.Exists(d)))
				{
					JobInfo.LogErrorLocalized(ExceptionMessageSources.User, "SdlPackageExport.JobInfo.ExportFailed");
					return;
				}

				// The studio project data file is read only from the first document's storage
				// directory.
				var sdlprojDirPath = Path.Combine(projectDoc.TranslationInfos[documentsToExport.First()].DocumentInfo.GetDocumentStorageDirectoryPath(projectDoc.ProjectDirectory), "sdlstudioproject.dat");

				this.createProjectFiles(sdlprojDirPath, tempFolder, docs.Select(d => d.DocumentInfo).ToList());

				if (JobInfo.IsCancelled)
				{
					return;
				}

				// Compressing comes last, so the package file is written only after export and
				// project files succeeded and no cancellation occurred.
				ZipIOHelper.CompressDirectory(tempFolder, targetPath);
			}
		}

		/// <summary>
		/// The document is opened only for this call. Mappings from its storage directory are
		/// loaded first, and its rows are copied into a list before the scope is disposed.
		/// </summary>
		protected override List<TranslationRowImpl> getRows(DocumentInfo docInfo)
		{
			using (var scopedDoc = new TranslationDocumentScope(projectDoc.TranslationInfos[docInfo.DocumentGuid], projectDoc, false))
			{
				this.getMappings(scopedDoc.Document.DocumentInfo.GetDocumentStorageDirectoryPath(projectDoc.ProjectDirectory));
				return scopedDoc.Document.AsReadonlyDocument().Rows.ToList();
			}
		}
	}
}
