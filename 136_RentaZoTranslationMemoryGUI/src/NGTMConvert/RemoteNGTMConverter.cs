/*
 * Converts a server-hosted TM by asking its server to start the conversion and waiting for that
 * server job to end. DoJob checks the user's permission first, then starts the server job. It
 * marks the TM as in heavy use while waiting and finally advances the global progress by one
 * stage.
 */
using System;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Security;
using RentaZo.Security;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.NGTMConvert;
using SecurityHelper = RentaZo.Controls.Security.SecurityHelper;



namespace RentaZo.TranslationMemory.GUI.NGTMConvert
{
    public class RemoteNGTMConverter : NGTMConverterBase<IGuiContextProgressForm>
    {
        public RemoteNGTMConverter(TMGlobalInfo info) : base(info)
        {
        }               
        
        public override void DoJob()
        {
            JobInfo.HasNonGradualGlobalProgress = true;
            JobInfo.MaxGlobalProgress = 3; // 3 stages: sending command + waiting for job to finish client-side + waiting for job to finish server-side - due to ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish explicitly waiting for server job finish
            JobInfo.CurrentGlobalProgress = 0;

            try
            {
                SecurityHelper.AssertGlobalRightOrAdminRole(info.Url, info.Guid, TranslationMemoryPCR.Permissions.ConvertTMToNGTM);
            }
            catch (UnAuthorizedAccessException ex)
            {
                string msg = RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.NGTMConverter.Failed.NoPermission");
                msg += " " + ex.Message;
                JobInfo.LogError(msg);
                JobInfo.HasExpectedError = true;
                JobInfo.IsFinishedsuccessfully = false;
                return;
            }

            IServerTranslationMemoryManager serverTranslationMemoryManager = RemotingObjectFactory.GetServerTranslationMemoryManager(info.Url);
            IServerJobManager serverJobManager = ServerJobManagerFactory.GetServerJobManager(info.Url);

            // The server starts the conversion and returns its job's Guid, which the wait below
            // tracks.
            Guid serverJobId = serverTranslationMemoryManager.BeginNGTMConvert(info.Guid);
            ///// wait for server to finish the conversion  ///////////

            HeavyResourceUsageStatus.Instance.ReportResourceUse(info.Guid, true);
            try 
            {
                ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, info.Url, serverJobId);
            }
            finally 
            {
                HeavyResourceUsageStatus.Instance.ReportResourceUse(info.Guid, false);                
            }
            // A cancelled job returns without advancing the global progress.
            if (JobInfo.IsCancelled)
                return;

            JobInfo.CurrentProgress = 0;
            this.jobInfo.CurrentGlobalProgress++;
        }
    }
}
