/*
 * Exports every transit document of a server project into a target folder and, on request, builds
 * a package from it for forwarding. Only documents flagged as transit documents go to the server
 * export job. Each export path is rewritten to keep just the part after the package extension.
 * After the export job has run, the forwarding step needs the transitproject.zip copy kept in one
 * document's storage folder.
 */
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.Export;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ImportExport.Transit;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject.Transit
{
    public class ServerTransitPackageExportController : ImportExport.Transit.TransitPackageExportController
    {
        public static void ExecuteExportCompleteProject(ServerProjectDocument projectDoc, string targetPath, bool exportForForwarding, Form parentForm)
        {
            ServerProjectTranslationDocInfo2[] transitDocs = projectDoc.ServerProjectDetailedInfo.Documents.Where((d) => d.IsTransitDocument).ToArray();
            ServerExportController.InClient job = new ServerExportController.InClient(projectDoc, transitDocs, projectDoc.CreateExportControllerOptions(ExportUnfinishedDocumentOptions.NoChange(), null, true));

            //We do not want to open documents in a package project after export, since they are already in the same folder as the final transit project.
            job.EnableAutoOpenDocAfterExport = false;
            // Whichever of ".txf" or ".tpf" occurs later in the stored export path marks where the
            // inner path begins, and that tail is appended to targetPath. For example,
            // "C:\p\proj.txf\a\b.xml" with targetPath "D:\out" becomes "D:\out\a\b.xml". The same
            // value goes into ExportPathForChecks.
            bool prepared = job.PrepareNormalExport((tdi) => tdi.ExportPathForChecks = tdi.ExportPath = targetPath + tdi.ExportPath.Substring(Math.Max(tdi.ExportPath.LastIndexOf(".txf", StringComparison.OrdinalIgnoreCase), tdi.ExportPath.LastIndexOf(".tpf", StringComparison.OrdinalIgnoreCase)) + 4));
            // If preparation fails, nothing is exported and no package is built.
            if (!prepared) return;

            ClientJobExecuter.ExecuteWithProgressForm(job, parentForm, false, false);

            // The package is built only after the export job has returned, so the exported files
            // are already in targetPath.
            if (exportForForwarding)
            {
                //create a target language package from the project folder
                var projectPackageDoc = projectDoc.ServerProjectDetailedInfo.Documents.FirstOrDefault(d => File.Exists(Path.Combine(d.DocumentInfo.GetDocumentStorageDirectoryPath(projectDoc.ProjectDirectory), "transitproject.zip")));

                if (projectPackageDoc == null)
                {
                    throw new ApplicationException("Cannot find source documents required for export. The files must have been tampered with. Export cannot continue.");
                }

                // The first project document whose storage folder holds transitproject.zip
                // supplies the package. The document import job copies the package there under
                // that name, together with the skeletons of the first document that has them.
                createPackage(Path.Combine(projectPackageDoc.DocumentInfo.GetDocumentStorageDirectoryPath(projectDoc.ProjectDirectory), "transitproject.zip"), targetPath);
            }
        }
    }
}
