/*
 * Retrains a muse in one job. RetrainMuseJob holds the target muse and the parameters, and its
 * train method runs a disposable training session on a local muse from a data file. Its own DoJob
 * does nothing. ServerRetrainMuseJob creates a temporary local muse and has the server collect
 * training data, which it downloads. It then trains the temporary muse, exports it to a zip and
 * imports that zip into the server muse. Cancellation is checked between steps, and the temporary
 * muse is deleted in a finally block whatever happens.
 */
namespace RentaZo.Muse.GUI.Retrain
{
    using RentaZo.Common;
    using RentaZo.Common.Model;
    using RentaZo.Common.ResFx.Heavy;
    using RentaZo.Controls;
    using RentaZo.Controls.Job;
    using RentaZo.Controls.Utils;
    using RentaZo.Muse.Common;
    using RentaZo.Muse.Common.Retrain;
    using RentaZo.Muse.Common.Server;
    using RentaZo.Muse.Lifecycle;
    using RentaZo.Utils.Zip;
    using System;

    internal class RetrainMuseJob : SimpleClientJobBase
    {
        protected RetrainParams retrainParams;
        protected readonly MuseInfo museInfo;

        public RetrainMuseJob(MuseInfo museInfo, RetrainParams myParams) 
        {
            this.museInfo = museInfo ?? throw new ArgumentNullException(nameof(museInfo));
            retrainParams = myParams;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Muse.Train.Title");
            // Two units by default; the server job overrides this with its own count.
            JobInfo.MaxGlobalProgress = 2;
            JobInfo.HasNonGradualGlobalProgress = true;
        }


        protected void train(string tempFilePath, Guid museToTrain)
        {
            JobInfo.LogInfoLocalized(ExceptionMessageSources.Unknown, "Muse.Train.Training");
            // This value is passed to the Dice comparator; with Precision 4 it is 4 * 3 + 8 = 20.
            int num = retrainParams.Precision * 3 + 8;
            using (Muse.TrainingSession trainingSession = MuseManager.Instance.GetMuse(museToTrain).GetTrainingSession())
            {
                trainingSession.Train(new TrainingOptions
                {
                    diffFreq = 3,
                    freqWordVolCutPercent = 15,
                    keyWordVolCutPercent = 85,
                    segPairProcessingLimit = -1,
                    filterCutFrequencyRatio = 3,
                    comparator = ComparatorFactory.CreateDice(num),
                    expressionCutFreq = retrainParams.MinSupportLevel,
                    minimumSupportForCorrelation = retrainParams.MinSupportLevel * 7 / 10,
                    createDumpFiles = false
                }, tempFilePath, JobInfo);
                // The session is still open here, so its statistics reflect the training just
                // finished.
                JobInfo.CurrentGlobalProgress++;
                JobInfo.LogInfo(trainingSession.GetStatisticsString());
            }
        }

        public override void DoJob()
        {
        }
    }

    internal class ServerRetrainMuseJob : RetrainMuseJob
    {
        public ServerRetrainMuseJob(MuseInfo museInfo, RetrainParams myParams) : base(museInfo, myParams) { }

        protected void collectData(string tempFilePath)
        {
            IServerMuseManager serverMuseManager = RemotingObjectFactory.GetServerMuseManager(museInfo.ServerUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.Quiet);
            JobInfo.LogInfoLocalized(ExceptionMessageSources.Unknown, "Muse.ServerRetrainJob.Collect");
            // The returned id names the server-side job. It is used both to wait for that job and
            // to download the file it produced.
            Guid museServerTempId = serverMuseManager.BeginTrainMuse(museInfo.Guid, retrainParams);
            // Blocks until the server job ends. The job stays out of the listing and is removed
            // when finished, and it does not touch this job's global progress.
            ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, museInfo.ServerUrl, museServerTempId, includeInListing: false, removeJobWhenFinished: true, updateGlobalProgress: false);
            JobInfo.CurrentGlobalProgress++;
            if (JobInfo.IsCancelled)
            {
                return;
            }
            JobInfo.LogInfoLocalized(ExceptionMessageSources.Unknown, "Muse.Downloading");
            // The downloaded zip lives only in this scoped temp file. Only its single entry is
            // kept, extracted into tempFilePath.
            using (Bridarix.Utils.TempPathHelper.GetTempFileForScope(out string outFile))
            {
                ClientUploaderDownloader.DownloadFile(museInfo.ServerUrl, museServerTempId, outFile, JobInfo);
                if (JobInfo.IsCancelled)
                {
                    return;
                }
                ZipIOHelper.ExtractSingleEntryFromZip(outFile, tempFilePath);
            }
            JobInfo.CurrentGlobalProgress++;
        }

        public override void DoJob()
        {
            // Five units: collectData adds two (after the server job and after the download), and
            // train, the export and the import add one each.
            JobInfo.MaxGlobalProgress = 5;
            // Starts as null so that the finally block deletes a muse only if creation succeeded.
            MuseInfo tempMuse = null;
            try
            {
                tempMuse = createTempMuse();
                if (JobInfo.IsCancelled)
                {
                    return;
                }
                using (Bridarix.Utils.TempPathHelper.GetTempFileForScope(out string outFile))
                {
                    // The first temp file receives the collected training data and the second the
                    // exported zip. Disposing the scopes on leaving, including early returns,
                    // removes both.
                    using (Bridarix.Utils.TempPathHelper.GetTempFileForScope(out string outFile2))
                    {
                        collectData(outFile);
                        if (JobInfo.IsCancelled)
                        {
                            return;
                        }
                        retrainTempMuse(outFile, tempMuse);
                        if (JobInfo.IsCancelled)
                        {
                            return;
                        }
                        exportLocally(tempMuse, outFile2);
                        if (JobInfo.IsCancelled)
                        {
                            return;
                        }
                        importDataBaseOnServer(outFile2);
                        return;
                    }
                }
            }
            finally
            {
                if (tempMuse != null)
                {
                    MuseManager.Instance.Delete(tempMuse.Guid);
                }
            }
        }

        private MuseInfo createTempMuse()
        {
            // The temporary muse takes a fresh GUID string as its name and copies the server
            // muse's description, author, client, project, domain, subject and language pair.
            MuseCreateInfo createInfo = new MuseCreateInfo(Guid.NewGuid().ToString(), museInfo.Description, museInfo.AuthorInfo, museInfo.ClientID, museInfo.ProjectID, museInfo.DefaultDomain, museInfo.DefaultSubject, museInfo.LangCodePair);
            return MuseManager.Instance.Create(createInfo);
        }

        private void retrainTempMuse(string tempFilePath, MuseInfo tempMuse)
        {
            train(tempFilePath, tempMuse.Guid);
            // After training, the properties are rewritten so that the temporary muse carries the
            // retrain parameters used.
            MuseUpdateInfo updateInfo = new MuseUpdateInfo(tempMuse.Name, tempMuse.Description, tempMuse.ClientID, tempMuse.ProjectID, tempMuse.DefaultDomain, tempMuse.DefaultSubject, retrainParams);
            MuseFunctions.UpdateProperties(tempMuse.Guid, tempMuse.ServerUrl, updateInfo);
        }

        private void exportLocally(MuseInfo tempMuse, string exportedMuseTempPath)
        {
            MuseBinaryExporterToZip<IGuiContextProgressForm> clientJob = new MuseBinaryExporterToZip<IGuiContextProgressForm>(tempMuse.Guid, exportedMuseTempPath);
            // Runs the export as a child job and waits for it, so the zip is complete before the
            // import reads it.
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, clientJob, interaction: true, updateGlobalProgress: false, freeLibrariesWithEmbedded: true);
            JobInfo.CurrentGlobalProgress++;
        }

        private void importDataBaseOnServer(string exportedMuseTempPath)
        {
            // Sends the zip to the server muse identified by museInfo.Guid, not to the temporary
            // muse.
            RemoteMuseBinaryImporterFromZip clientJob = new RemoteMuseBinaryImporterFromZip(exportedMuseTempPath, museInfo.ServerUrl, museInfo.Guid);
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, clientJob, interaction: true, updateGlobalProgress: false, freeLibrariesWithEmbedded: true);
            JobInfo.CurrentGlobalProgress++;
        }
    }
}
