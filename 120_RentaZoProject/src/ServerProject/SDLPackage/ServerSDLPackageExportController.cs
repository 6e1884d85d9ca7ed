/*
 * Exports server project documents as SDL return packages, one ZIP per target path. ExportPackage
 * resolves each document's export path, asks for a file name when a single path does not point to
 * an existing directory, stores the path-to-documents map in targetPaths and runs the job with a
 * progress form. DoJob then calls Export for each path. Export unpacks the existing return package
 * into a temp folder, overwrites the documents with fresh exports, adds project files and zips the
 * folder to the target.
 */
using RentaZo.CoreStructures;
using RentaZo.Project.ImportExport.SDLPackage;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Logic;
using RentaZo.Utils.Zip;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject.SDLPackage
{
	public class ServerSDLPackageExportController : SDLPackageExportController<IGuiContextProgressForm>
	{
		ServerProjectDocument projectDoc;
		ExportUnfinishedDocumentOptions unfinishedExportOptions;
		/// <summary>
		/// Set by Export from the export controller and read by getRows, so getRows only works
		/// after an Export call has reached that point.
		/// </summary>
		List<RentaZo.Translation.ReadOnlyDocumentCore> exportedDocuments;

        public ServerSDLPackageExportController(ServerProjectDocument projectDoc, Guid[] documentsToExport,
					ExportUnfinishedDocumentOptions unfinishedExportOptions)
		{
			// The array itself is not kept; the documents per package reach the job later through
			// targetPaths.
			if (documentsToExport.Length == 0) { throw new ArgumentException("No documents to export."); }
			this.projectDoc = projectDoc;
			this.unfinishedExportOptions = unfinishedExportOptions;
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.SDLStudioPackage.ExportJob");
		}

		public static void ExportPackage(ServerProjectDocument projectDocument, Guid[] documentsToExport, ExportUnfinishedDocumentOptions unfinishedExportOptions, Form ParentForm)
		{
			// The job is created with the caller's unfinished-document options.
			ServerSDLPackageExportController job = new ServerSDLPackageExportController(projectDocument, documentsToExport, unfinishedExportOptions);
			Dictionary<string, Guid[]> exportPaths;
			// A false result means the paths could not be resolved and the user has already been
			// told, so nothing is exported.
			if (!GetExportPaths(projectDocument, documentsToExport, out exportPaths))
			{
				return;
			}
			// With a single target, the dialog's chosen path replaces the computed key. Every
			// document is then mapped to that one path.
			if (exportPaths.Count == 1)
			{
				string path;
				if (!DirectoryExists(exportPaths.Keys.Single(), projectDocument.Name, out path))
				{
					using (var saveFileDialog = new SaveFileDialog())
					{
						saveFileDialog.DefaultExt = defaultExtension;
						saveFileDialog.Filter = extensionFilter;
						saveFileDialog.FileName = projectDocument.Name + defaultExtension;
						if (saveFileDialog.ShowDialog() == DialogResult.OK)
						{
							path = saveFileDialog.FileName;
						}
						else
						{
							// Cancelling the dialog abandons the export before the job runs.
							return;
						}
					}
				}
				exportPaths.Clear();
				exportPaths.Add(path, documentsToExport);
			}
			else
			{
				foreach (string targetPath in exportPaths.Keys)
				{
					string realPath = null;
					EnsureDirectoryExists(targetPath, projectDocument.Name, out realPath);
				}
			}
			// targetPaths must be set before execution, because DoJob iterates it.
			job.targetPaths = exportPaths;
			ClientJobExecuter.ExecuteWithProgressForm(job, ParentForm, false, false);
		}

		private static bool GetExportPaths(ServerProjectDocument project, Guid[] documentsToExport, out Dictionary<string, Guid[]> exportPaths)
		{
			// Documents are grouped by their package id, and each group gets the export path of
			// its documents; a null result signals paths that cannot be resolved.
			exportPaths = GetExportPaths(
				docGuid => project.ServerProjectDetailedInfo.Documents[docGuid].PackageId,
				docGuid => GetExportPath(project, docGuid),
				documentsToExport);
			if (exportPaths == null)
			{
				MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.ExportPathProblemForm.ProblemsCanNotBeResolved"), AppDefines.AppName);
				return false;
			}
			return true;
		}

		public static string GetExportPath(ServerProjectDocument projectDocument, Guid documentGuid)
		{
			return GetExportPath(() => projectDocument.ServerProjectDetailedInfo.Documents[documentGuid].ExportPath);
		}

		public override void DoJob()
		{
			// Progress counts whole packages, so two target paths give a maximum of 2.
			JobInfo.MaxGlobalProgress = targetPaths.Count;
			JobInfo.CurrentGlobalProgress = 0;
			foreach (KeyValuePair<string, Guid[]> pair in targetPaths)
			{
				string targetPath = pair.Key;
				var documentsToExport = pair.Value;
				Export(targetPath, documentsToExport);
				JobInfo.CurrentGlobalProgress++;

				// Cancellation is checked only after a package finishes, so the current package is
				// always completed first.
				if (JobInfo.IsCancelled) return;
			}
		}

		private void Export(string targetPath, Guid[] documentsToExport)
		{
			string tempFolder;
			this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("SdlPackageExport.JobInfo.Export"));
			// The temp folder lives only for this scope, so each package is assembled in a fresh
			// directory.
			using (TempPathHelper.GetTempFolderForScope(out tempFolder))
			{
				extraxtExistingReturnPackage(tempFolder, targetPath);
				if (JobInfo.IsCancelled) return;
				
				var serverProjectTranslationDocInfos = documentsToExport.Select(
					docGuid => this.projectDoc.ServerProjectDetailedInfo.Documents[docGuid]).ToList();

				ServerExportController.InClient exportController = new ServerExportController.InClient(
					this.projectDoc,
					serverProjectTranslationDocInfos.ToArray(),
					this.projectDoc.CreateExportControllerOptions(this.unfinishedExportOptions, null, true))
				{
					EnableAutoOpenDocAfterExport = false
				};

				var exportedDocs = new List<string>();
				if (!exportController.PrepareNormalExport(
					tdi =>
					{
						string tmpPath = tdi.DocumentInfo.SourceFilePath;
						// Keeps the path after the ".sdlppx" segment; the extra 8 skips those 7
						// characters plus the separator. For example, "C:\p\a.sdlppx\de-DE\f.xml"
						// becomes "de-DE\f.xml", which is then placed inside the unpacked package.
						string relativePath = tmpPath.Substring(tmpPath.LastIndexOf(".sdlppx", StringComparison.InvariantCultureIgnoreCase) + 8);
						tdi.ExportPath = Path.Combine(tempFolder, relativePath);
						exportedDocs.Add(tdi.ExportPath);
					}))
				{
					// If preparation fails, the method returns before anything is downloaded or
					// zipped.
					return;
				}

				// The unpacked package's copies of the documents being exported are removed, so
				// that only the new exports fill those paths.
				foreach (var exportedDoc in exportedDocs.Where(File.Exists))
				{
					File.Delete(exportedDoc);
				}

				exportController.SetGuiContext(GuiContext);

				JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("SdlPackageExport.JobInfo.DownloadingDocuments"));
				ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, exportController);

				// Any missing expected file counts as a failed export, and no ZIP is written.
				if (exportedDocs.Any(d => !File.Exists(d)))
				{
                    JobInfo.LogErrorLocalized(ExceptionMessageSources.RuleErrorMessage, "SdlPackageExport.JobInfo.ExportFailed");
					return;
				}

				if (JobInfo.IsCancelled) return;

				this.exportedDocuments = exportController.ExportedDocuments;

				// Note: in case of multi doc treminology export all doccuments are in the same folder
				// that's why first is ok.
				// By copying the first document's terminology to the project root dir, and assuming it works for all of them
				string sourceTerminologyPath = Path.Combine(
					projectDoc.ServerProjectDetailedInfo.Documents[documentsToExport.First()].DocumentInfo
						.GetDocumentStorageDirectoryPath(projectDoc.ProjectDirectory),
					"sdlstudioproject.dat");

				createProjectFiles(
					sourceTerminologyPath,
					tempFolder,
					serverProjectTranslationDocInfos.Select(d => d.DocumentInfo).ToList());

				if (JobInfo.IsCancelled) return;
				// The target ZIP is written only after every earlier step succeeded and the job
				// was not cancelled.
				ZipIOHelper.CompressDirectory(tempFolder, targetPath);
			}
		}

		protected override List<TranslationRowImpl> getRows(DocumentInfo docInfo)
		{
			// Load the mapping file for this document - do it again, because exporting overwrote it
			getMappings(docInfo.GetDocumentStorageDirectoryPath(projectDoc.ProjectDirectory));
			// First throws if the document was not among the exported ones.
			return exportedDocuments.First(d => d.DocumentGuid == docInfo.DocumentGuid).Rows.ToList();
		}
	}
}
