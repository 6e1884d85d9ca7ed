using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Project.ServerProject
{
    /// <summary>
    /// Creates the image localization pack of a server project's image documents: the server builds the pack of
    /// one target language and the client downloads it (one zip a language, as the local pack export names them).
    /// (In no part of the first commit; written from its caller, the server translations list, after LocalImageLocalizationPackExportJob.)
    /// </summary>
    internal class ServerImageLocalizationPackExportJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        private readonly Guid projectGuid;
        private readonly CreateImageLocalizationPackRequest request;
        private readonly string targetFilePath;

        private ServerImageLocalizationPackExportJob(string serverUrl, Guid projectGuid, CreateImageLocalizationPackRequest request, string targetFilePath)
            : base(serverUrl, false)
        {
            this.projectGuid = projectGuid;
            this.request = request;
            this.targetFilePath = targetFilePath;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.JobInfo.CreatePack.Description");
        }

        /// <summary>
        /// Asks where the pack goes (a zip for one target language, a folder for several), then creates and
        /// downloads the pack of each language.
        /// </summary>
        public static void CreateLocalizationPackage(List<DocumentInfo> documents, string projectName, string serverUrl, Guid projectGuid, Form parentForm)
        {
            List<string> langCodes = documents.Select(d => d.TargetLangCode).Distinct().ToList();
            if (langCodes.Count == 0)
                return;

            string exportPath;
            if (langCodes.Count == 1)
            {
                using (SaveFileDialog fileName = new SaveFileDialog())
                {
                    fileName.DefaultExt = ".zip";
                    fileName.Filter = @"*.zip|*.zip";
                    fileName.FileName = projectName + ".zip";
                    if (fileName.ShowDialog(parentForm) != DialogResult.OK)
                        return;
                    exportPath = fileName.FileName;
                }
            }
            else
            {
                using (OpenFolderDialog fileName = new OpenFolderDialog())
                {
                    string message = RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.JobInfo.FolderBrowser.Message");
                    if (fileName.ShowDialog(parentForm, message) != DialogResult.OK)
                        return;
                    exportPath = fileName.SelectedPath;
                }
                if (langCodes.Any(l => File.Exists(Path.Combine(exportPath, string.Format("{0}_{1}{2}", projectName, l, ".zip")))))
                {
                    string message = RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.JobInfo.FileExists.Message");
                    string caption = RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.JobInfo.FileExists.Caption");
                    if (MessageBox.Show(parentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                        return;
                }
            }

            foreach (string langCode in langCodes)
            {
                CreateImageLocalizationPackRequest request = new CreateImageLocalizationPackRequest
                {
                    DocumentGuids = documents.Where(d => d.TargetLangCode == langCode).Select(d => d.DocumentGuid).ToArray(),
                    TargetLanguageCodes = new[] { langCode }
                };
                string targetFilePath = langCodes.Count == 1
                    ? exportPath
                    : Path.Combine(exportPath, string.Format("{0}_{1}{2}", projectName, langCode, ".zip"));
                ServerImageLocalizationPackExportJob job = new ServerImageLocalizationPackExportJob(serverUrl, projectGuid, request, targetFilePath);
                ClientJobExecuter.ExecuteWithProgressForm(job, parentForm, false, false);
                if (job.JobInfo.IsCancelled)
                    return;
            }
        }

        protected override Guid startServerJob()
        {
            return RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.DialogBoxes).BeginCreateImageLocalizationPack(projectGuid, request);
        }

        /// <summary>Downloads the pack the server job made (skipped when cancelled).</summary>
        protected override void onFinished()
        {
            if (JobInfo.IsCancelled)
                return;
            ClientUploaderDownloader.DownloadFile(serverUrl, serverJobId, targetFilePath, JobInfo, false);
        }
    }
}
