/*
 * Extracts a backup zip archive into a fresh temporary folder on a background thread while a
 * progress form shows its progress, and reports the outcome through read-only properties.
 * UnzipInBackgroundThread passes UnzipMQBKF to the base class for background execution and then
 * waits on the progress form. UnzipMQBKF recreates the temporary folder, streams each entry to
 * disk and checks a content.xml manifest for a client version newer than the running product. A
 * failure or a newer version ends with the folder deleted by RemoveTemporaryFiles, which the
 * handleCancel override also calls. The result properties are read after UnzipInBackgroundThread
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

using Bridarix.Utils;
using RentaZo.Controls.Async;
using RentaZo.Common;
using RentaZo.Project.LogicAndData;
using RentaZo.Common.Activation;
using RentaZo.Activator.Common;

namespace RentaZo.Project.RestoreFromBackupWizard
{
    ///<summary>
    /// Helper class to unzip mqbkf project to a temporary location
    ///</summary>
    public class UnzipProjectHelper : AsyncProcessingBase
    {
	    /// <summary>
	    /// Chosen once in the constructor and deleted and recreated at the start of each
	    /// extraction, so anything already in it is lost.
	    /// </summary>
	    private string temporaryLocation;
        private string mqbkfPath;
        private bool successfulUnzip;
        /// <summary>
        /// Set to true, together with the version string, only when content.xml names a newer major
        /// or minor version; it is never reset.
        /// </summary>
        private bool newerClientVersion;
        private string newerClientVersionString;

        public string TempPath { get { return temporaryLocation; } }
        public bool SuccessFulUnzip { get { return successfulUnzip; } }
        public bool NewerClientVersion { get { return newerClientVersion; } }
        public string NewerClientVersionString { get { return newerClientVersionString; } }

        /// <summary>
        /// Constructor
        /// </summary>
        public UnzipProjectHelper(Form ownerForm, string currentMqbkfPath)
            : base(ownerForm)
        {
            simpleProgressMode = false;
            this.mqbkfPath = currentMqbkfPath;
            // The folder is fixed here, so running the same helper again extracts into the same
            // folder.
            temporaryLocation = TempPathHelper.GetTempFolder();
            successfulUnzip = false;
        }

        /// <summary>
        /// Unzips the mqbkf with AsynProcessing helpers
        /// </summary>
        public void UnzipInBackgroundThread()
        {
            try
            {
                // Wraps UnzipMQBKF so the base class can run it off the UI thread with the given
                // caption.
                AsyncProcessingBase.SimpleProcessingDelegate simpleProcessingDelegate = new AsyncProcessingBase.SimpleProcessingDelegate(this.UnzipMQBKF);
                base.execInBackgroundWithProgress(simpleProcessingDelegate, RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.UnzipHelper.UnzipCaption"));
                // Waiting here keeps the caller from reading the result properties before the
                // background work has ended.
                base.waitForClosingProgressForm();
            }
            catch (Exception)
            {
                // Exceptions thrown inside UnzipMQBKF are caught there, so this handler only sees
                // failures from starting the work or from waiting on it.
                progressForm.Cancel();
                MessageBox.Show(ownerForm, RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.UnzipHelper.ProblemWithRestore"), RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.UnzipHelper.ProblemWithRestore.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                successfulUnzip = false;
            }
        }

        /// <summary>
        /// Unzips mqbkf to local temporary location.
        /// </summary>
        public void UnzipMQBKF()
        {
            try
            {
                // fileSize is the archive's length on disk, and compressedFileSize sums the
                // compressed sizes of the entries read so far; their ratio gives the progress
                // percentage.
                long fileSize = 0;
                long compressedFileSize = 0;

                progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.UnzipHelper.PFBeginText"));
                using (ZipInputStream zipInputStream = new ZipInputStream(File.OpenRead(mqbkfPath)))
                {
                    FileInfo zipFileInfo = new FileInfo(mqbkfPath);
                    fileSize = zipFileInfo.Length;

                    ZipEntry zipEntry;

                    DirectoryInfo dirInfo = new DirectoryInfo(temporaryLocation);
                    if (dirInfo.Exists)
                    {
                        // Normal attributes are set first because a recursive delete fails on
                        // read-only files.
                        IOHelper.SetFileAttributesToNormalRecursively(temporaryLocation);
                        Directory.Delete(temporaryLocation, true);
                    }
                    dirInfo.Create();

                    while ((zipEntry = zipInputStream.GetNextEntry()) != null)
                    {
                        // After a cancel the loop keeps stepping through entries without
                        // extracting them or updating progress, so it runs to the archive's end
                        // and success comes out false.
                        if (progressForm.IsCancelled)
                        {
                            continue;
                        }

                        compressedFileSize += zipEntry.CompressedSize;
                        // Example: a 2,000,000 byte archive whose entries so far have compressed
                        // sizes adding up to 500,000 gives 25.
                        int currentProgress = (int)Math.Round(((double)compressedFileSize * 100 / fileSize));

                        // Entries with empty names are skipped. Both branches build their target
                        // under temporaryLocation with ZipIOHelper.CombineWithoutParentTraversal.
                        if (zipEntry.Name != "" && zipEntry.IsDirectory)
                        {
                            Directory.CreateDirectory(global::RentaZo.Utils.Zip.ZipIOHelper.CombineWithoutParentTraversal(temporaryLocation, zipEntry.Name));
                        }
                        if (zipEntry.Name != "" && !zipEntry.IsDirectory)
                        {
                            string fileName = global::RentaZo.Utils.Zip.ZipIOHelper.CombineWithoutParentTraversal(temporaryLocation, zipEntry.Name);
                            using (FileStream sw = File.Create(fileName))
                            {
                                int count = 65536;
                                byte[] buffer = new byte[65536];
                                // Read returns only the current entry's bytes and 0 at its end, so
                                // this loop copies exactly one entry in 64 KB chunks.
                                do
                                {
                                    count = zipInputStream.Read(buffer, 0, buffer.Length);
                                    if (count > 0)
                                    {
                                        sw.Write(buffer, 0, count);
                                    }
                                } while (count > 0);
                                sw.Close();
                                FileInfo fileInfo = new FileInfo(Path.Combine(temporaryLocation, zipEntry.Name));
                                // Only an entry named exactly content.xml at the archive root is
                                // read as the manifest, and only after it has been fully written
                                // to disk.
                                if (zipEntry.Name == "content.xml")
                                {
                                    List<BackupInfo> backupInfoList = (List<BackupInfo>)SerializationHelper.DeserializeXML(typeof(List<BackupInfo>), fileInfo.FullName);
                                    if (backupInfoList != null && backupInfoList.Count > 0)
                                    {
                                        // Only the first manifest item's major and minor numbers
                                        // are compared. A 3.2 backup against a 3.1 product aborts,
                                        // while 3.1.9 against 3.1 passes because the build number
                                        // is ignored.
                                        if (backupInfoList[0].clientVersion.Major > ActivationHandler.GetMainProductVersion().Major
                                            || backupInfoList[0].clientVersion.Major == ActivationHandler.GetMainProductVersion().Major
                                               && backupInfoList[0].clientVersion.Minor > ActivationHandler.GetMainProductVersion().Minor)
                                        {
                                            // On this early return the stream is closed, the
                                            // folder is removed and success stays false. The
                                            // caller tells this case apart through
                                            // NewerClientVersion.
                                            zipInputStream.Close();
                                            successfulUnzip = false;
                                            newerClientVersionString = backupInfoList[0].clientVersion.ToString();
                                            newerClientVersion = true;
                                            RemoveTemporaryFiles(TempPath);
                                            return;
                                        }
                                    }
                                }
                                // Gives the extracted file the timestamp stored in the archive.
                                fileInfo.LastWriteTime = zipEntry.DateTime;
                            }
                        }

                        // Progress is updated once per entry, so one large entry shows no movement
                        // until it is done.
                        progressForm.SafeSetProgressesAndMaxProgress(100, currentProgress);
                    }
                    zipInputStream.Close();
                    // This is the only place success is set, and only when the run was not
                    // cancelled; every other exit leaves it false.
                    successfulUnzip = !progressForm.IsCancelled;

                    progressForm.SafeAppendLine(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.UnzipHelper.PFEndText"));
                }
            }
            catch (PathTooLongException)
            {
                // A too-long path gets its own message. Otherwise this handler follows the general
                // one below: message, then finishing and cancelling the form on its own thread,
                // then cleanup.
                progressForm.ShowMessageBoxFromBackgroungThread(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.UnzipHelper.ProblemWithRestorePathTooLong"),
                    RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.UnzipHelper.ProblemWithRestore.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The form is changed through SyncInvoke because this code runs on the background
                // thread.
                InvokeHelper.SyncInvoke(progressForm, new Action(() =>
                {
                    progressForm.Finish2(true, false, false, true);
                    progressForm.Cancel();
                }));

                RemoveTemporaryFiles(TempPath);
                successfulUnzip = false;
            }
            catch (Exception)
            {
                progressForm.ShowMessageBoxFromBackgroungThread(RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.UnzipHelper.ProblemWithRestore"),
                    RentaZoResourceManager.Instance.GetString("RestoreFromBackupWizardForm.UnzipHelper.ProblemWithRestore.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                InvokeHelper.SyncInvoke(progressForm, new Action(() =>
                {
                    progressForm.Finish2(true, false, false, true);
                    progressForm.Cancel();
                }));

                RemoveTemporaryFiles(TempPath);
                successfulUnzip = false;
            }
        }

        ///<summary>
        /// Remove the temporary folder and its files
        ///</summary>
        public static void RemoveTemporaryFiles(string pathToDelelete)
        {
            try
            {
                // A missing folder is a no-op. IO and security errors are swallowed, so deletion
                // is best effort and a locked file can leave the folder behind.
                DirectoryInfo tempDir = new DirectoryInfo(pathToDelelete);
                if (tempDir.Exists)
                {
                    IOHelper.SetFileAttributesToNormalRecursively(pathToDelelete);
                    tempDir.Delete(true);
                }
            }
            catch (IOException) { }
            catch (System.Security.SecurityException) { }
        }

        ///<summary>
        ///Removes temporary folder
        ///</summary>
        protected override void handleCancel()
        {
            // Cancelling discards whatever was already extracted.
            RemoveTemporaryFiles(TempPath);
        }

    }
}
