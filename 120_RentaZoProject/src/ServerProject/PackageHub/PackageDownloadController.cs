/*
 * Downloads one handoff package of a project to a file the user names and reports the outcome as a
 * PackageDownloadResult. Execute fills a save dialog with a name suggested from the request, runs
 * the controller as a progress-form job and returns the Result that DoJob set. The constructor is
 * private, so Execute is the only way to start it. DoJob asks the server to prepare packages for a
 * new checkout by the given user and checks that the requested package is among them. It then
 * streams the package to the chosen path and tells the server it was downloaded, and each of its
 * return paths sets Result.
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
using RentaZo.Networking.Common.PackageHub;
using Bridarix.Utils.Delegates;
using Bridarix.Utils.Utils;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project.ServerProject.PackageHub
{
    class PackageDownloadController : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        /// <summary>
        /// UserName and PackageVersion only shape the suggested file name; the other fields are
        /// passed to the controller.
        /// </summary>
        public class PackageDownloadRequest
        {
            public String ServerUrl;
            public Guid ProjectGuid;
            public Guid UserGuid;
            public String UserName;
            public Guid PackageId;
            public Int32 PackageVersion;
        }

        /// <summary>
        /// Combinations in use: a cancelled dialog sets only Cancelled, a missing package leaves
        /// all three false, cancelling after preparation or during download sets Cancelled and
        /// PackageExists, and completion sets PackageExists and Success.
        /// </summary>
        public class PackageDownloadResult
        {
            public bool Cancelled;
            public bool PackageExists;
            public bool Success;
        }

        public static PackageDownloadResult Execute(PackageDownloadRequest request, String projectName, Form ownerForm)
        {
            using(var fsd = new SaveFileDialog() )
            {
                fsd.AddExtension = true;
                fsd.DefaultExt = FileTypeHelper.MQOUT;
                fsd.Filter = String.Format("{0} (*{1})|*{1}",
                    RentaZoResourceManager.Instance.GetString("PackageHub.HandoffPackage.FileTypeString"),
                    FileTypeHelper.MQOUT);
                fsd.InitialDirectory = UserApplicationData.Instance.DocumentPath;
                fsd.OverwritePrompt = true;
                // Example: user "Ann", PackageVersion 2 and project "Alpha" give "Alpha Ann -
                // Package 3"; AddExtension and DefaultExt then supply the MQOUT extension.
                fsd.FileName = String.Format("{2} {0} - Package {1}", request.UserName, request.PackageVersion + 1, projectName);

                if(fsd.ShowDialog(ownerForm) == DialogResult.OK )
                {

                    PackageDownloadController controller = new PackageDownloadController(
                        request.ServerUrl,
                        request.ProjectGuid,
                        request.UserGuid,
                        request.PackageId,
                        fsd.FileName);
                    ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(controller, ownerForm);

                    // Casts the Result that DoJob assigned on whichever return path it took.
                    return (PackageDownloadResult)controller.Result;
                }
                else return new PackageDownloadResult()
                {
                    Cancelled = true,
                    PackageExists = false,
                    Success = false,
                };
            }
        }

        private readonly String serverUrl;
        private readonly Guid projectGuid;
        private readonly Guid userGuid;
        private readonly Guid packageId;
        private readonly string path;

        private PackageDownloadController(String serverUrl, Guid projectGuid, Guid userGuid, Guid packageId, string path)
        {
            this.serverUrl = serverUrl;
            this.userGuid = userGuid;
            this.projectGuid = projectGuid;
            this.packageId = packageId;
            this.path = path;

            JobInfo.Description = RentaZoResourceManager.Instance.GetString("PackageDownloadController.Description");
            // Preparation and download each add one; an early return leaves the counter where it
            // stopped.
            JobInfo.MaxGlobalProgress = 2;
        }

        public override void DoJob()
        {
            IServerProjectManager serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl);

            JobInfo.StatusNewPhase(
                RentaZoResourceManager.Instance.GetString("PackageDownloadController.PreparingPackageOnServer"));
            JobInfo.LogInfo(CommonProgressTexts.Numbering);

            // The request is tied to userGuid, and only the package Guids it returns count as
            // still available.
            Guid beginGuid = serverProjectManager.BeginPrepareHandoffPackages(
                PrepareHandoffPackagesRequest.CreateForNewCheckout(projectGuid, userGuid));

            PrepareHandoffPackagesResult result = (PrepareHandoffPackagesResult)
                ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(
                        this, serverUrl,
                        beginGuid,
                        false, false, false);

            // If the server did not prepare the requested package, the job stops before any file
            // is touched and without advancing progress.
            if (!result.PackageGuids.Any(g => g.Equals(packageId)))
            {
                JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("PackageDownloadController.PackageDoesNotExistAnymore"));
                Result = new PackageDownloadResult()
                {
                    PackageExists = false,
                    Success = false
                };
                return;                              
            }
            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfo(CommonProgressTexts.Done);

            // Checked once between the phases, before the target file is created, so cancelling
            // here leaves nothing on disk.
            if (JobInfo.IsCancelled)
            {
                Result = new PackageDownloadResult()
                {
                    Cancelled = true,
                    PackageExists = true,
                    Success = false
                };
                return;
            }

            JobInfo.StatusNewPhase(
                RentaZoResourceManager.Instance.GetString("PackageDownloadController.DownloadingPackage"));
            JobInfo.LogInfo(CommonProgressTexts.Numbering);

            // re-create download folder if it was deleted
            if(!Directory.Exists(Path.GetDirectoryName(path)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }

            // FileMode.Create truncates any file already at path; the save dialog asked about
            // overwriting beforehand.
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                // Each call fetches the chunk of this package at offset, with buffer and fileSize
                // replaced through the out arguments. It writes the chunk at that offset and
                // returns the byte count. The second delegate lets Download stop once
                // JobInfo.IsCancelled is true.
                UploaderDownloader.Download((byte[] buffer, int getBytesSize, long fileSize, long offset) =>
                                            {
                                                int bufferSize = serverProjectManager.GetHandoffPackageBytes(
                                                    this.projectGuid, this.packageId,
                                                    out buffer, out fileSize, offset);

                                                stream.Seek(offset, SeekOrigin.Begin);
                                                stream.Write(buffer, 0, bufferSize);
                                                // Progress in this phase follows the byte position:
                                                // the maximum is the file size and the current value
                                                // is the offset of the chunk being written.
                                                JobInfo.MaxProgress = (int) fileSize;
                                                JobInfo.CurrentProgress = (int) offset;
                                                return bufferSize;
                                            },
                                            delegate { return JobInfo.IsCancelled; }
                    );
            }

            // A cancelled transfer leaves an incomplete file, which is removed.
            if (JobInfo.IsCancelled)
            {
                File.Delete(path);
                Result = new PackageDownloadResult()
                {
                    Cancelled = true,
                    PackageExists = true,
                    Success = false
                };
                return;
            }

            // Runs after the stream is closed, only for a completed transfer.
            serverProjectManager.HandoffPackageDownloaded(projectGuid,packageId);

            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfo(CommonProgressTexts.Done);

            // Sets PackageExists and Success to true, while Cancelled keeps its default of false.
            Result = new PackageDownloadResult()
            {
                PackageExists = true,
                Success = true
            };
        }
    }
}
