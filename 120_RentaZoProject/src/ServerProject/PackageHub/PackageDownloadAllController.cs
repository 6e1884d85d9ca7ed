/*
 * Downloads every handoff package of a project into a folder the user picks, one file per package.
 * Execute shows the folder dialog and runs the controller as a progress-form job. DoJob lists the
 * known packages, asks the server to prepare packages for a download-all request and waits for
 * that server job. It then streams each returned package to disk chunk by chunk and reports each
 * finished one back with HandoffPackageDownloaded. Metadata for the file names comes from the list
 * fetched before preparation, with a per-package server lookup as fallback.
 */
using System;
using RemotingObjectFactory = RentaZo.Controls.RemotingObjectFactory;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls.Job;
using static RentaZo.Controls.RemotingObjectFactory;
using RentaZo.Controls.Utils;
using RentaZo.DocConverterFramework;
using RentaZo.Networking.Common.ServerProject;
using Bridarix.Utils.Delegates;
using Bridarix.Utils.Utils;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Project.ServerProject.PackageHub
{
    class PackageDownloadAllController : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        public static void Execute(Guid projectGuid, String serverUrl, Form ownerForm)
        {
            using (OpenFolderDialog fb = new OpenFolderDialog())
            {
                fb.InitialFolder = UserApplicationData.Instance.DocumentPath;

                // When the dialog is cancelled nothing runs, and the caller gets no signal of it.
                if (fb.ShowDialog(ownerForm) == DialogResult.OK)
                {
                    PackageDownloadAllController parent = new PackageDownloadAllController(projectGuid, serverUrl, fb.SelectedPath);
                    ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(parent, ownerForm);
                }
            }
        }

        private readonly string serverUrl;
        private readonly Guid projectGuid;
        private readonly string targetFolderPath;

        public PackageDownloadAllController(Guid projectGuid, String serverUrl, string downloadFolderPath)
        {
            this.serverUrl = serverUrl;
            this.projectGuid = projectGuid;
            this.targetFolderPath = downloadFolderPath;

            JobInfo.Description = RentaZoResourceManager.Instance.GetString("PackageDownloadController.Description");
            // Only the preparation step and each package increment the global counter; the
            // maximum is raised once the number of packages is known.
            JobInfo.MaxGlobalProgress = 2;
        }

        public override void DoJob()
        {
            // One remote manager is used for every call of the job, including the calls made
            // inside the download callback.
            IServerProjectManager serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl);

            string projectName = serverProjectManager.GetServerProjectInfo(projectGuid).Name;

            JobInfo.StatusNewPhase(
                RentaZoResourceManager.Instance.GetString("PackageDownloadController.PreparingPackageOnServer"));
            JobInfo.LogInfo(CommonProgressTexts.Numbering);

            // Fetched before preparation and used only to look up the user name and version for
            // file names.
            var packageInfo = serverProjectManager.ListHandoffPackages(projectGuid, null);

            Guid beginGuid = serverProjectManager.BeginPrepareHandoffPackages(
                PrepareHandoffPackagesRequest.CreateForDownloadAll(projectGuid));

            PrepareHandoffPackagesResult result = (PrepareHandoffPackagesResult)
                ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(
                        this, serverUrl,
                        beginGuid,
                        false, false, false);

            // One step for preparation plus one per package. With 3 packages the maximum becomes
            // 4, the next line gives 1 of 4, and each finished package adds one up to 4 of 4. With
            // no packages the maximum is 1 and the loop does nothing.
            JobInfo.MaxGlobalProgress = 1 + result.PackageGuids.Count();
            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfo(CommonProgressTexts.Done);

            JobInfo.StatusNewPhase(
                RentaZoResourceManager.Instance.GetString("PackageDownloadController.DownloadingPackage"));
            JobInfo.LogInfo(CommonProgressTexts.Numbering);

            // re-create download folder if it was deleted
            if (!Directory.Exists(targetFolderPath))
            {
                Directory.CreateDirectory(targetFolderPath);
            }

            foreach (var packageId in result.PackageGuids)
            {
                // A package the server prepared but that is absent from the earlier list is
                // fetched on its own, so naming still has a user name and version.
                var reqPacket = packageInfo.FirstOrDefault(x => x.PackageId == packageId);
                if (reqPacket == null)
                    reqPacket = serverProjectManager.GetHandoffPackageInfo(projectGuid,packageId);

                // The placeholders reorder the values: project "Alpha", user "Ann" and Version 0
                // give "Alpha Ann - Package 1" followed by the MQOUT extension, so the shown
                // number is Version plus one.
                string downloadPath = Path.Combine(targetFolderPath,
                    string.Format("{3} {0} - Package {1}{2}", reqPacket.UserName, reqPacket.Version + 1, FileTypeHelper.MQOUT,
                    projectName));

                using (FileStream stream = new FileStream(downloadPath, FileMode.Create, FileAccess.Write))
                {
                    // Each call of this callback fetches the chunk of the current package at
                    // offset, with buffer and fileSize replaced through the out arguments. It
                    // writes that chunk at the same position and returns its byte count. The
                    // second delegate is the stop check, based on JobInfo.IsCancelled.
                    UploaderDownloader.Download((byte[] buffer, int getBytesSize, long fileSize, long offset) =>
                        {

                            int bufferSize = serverProjectManager.GetHandoffPackageBytes(
                                this.projectGuid, packageId,
                                out buffer, out fileSize, offset);

                            stream.Seek(offset, SeekOrigin.Begin);
                            stream.Write(buffer, 0, bufferSize);
                            // Per-file progress starts over for each package: the maximum is the
                            // file size and the current value is the offset of the chunk just
                            // written.
                            JobInfo.MaxProgress = (int)fileSize;
                            JobInfo.CurrentProgress = (int)offset;
                            return bufferSize;
                        },
                        delegate { return JobInfo.IsCancelled; }
                    );
                }

                // Cancelling ends Download without an exception, so stop here before reporting
                // a package that may be incomplete.
                if (JobInfo.IsCancelled)
                    return;

                // Sent only after the package's file stream has been closed.
                serverProjectManager.HandoffPackageDownloaded(projectGuid,packageId);

                JobInfo.CurrentGlobalProgress++;
            }

            JobInfo.LogInfo(CommonProgressTexts.Done);
        }
    }
}
