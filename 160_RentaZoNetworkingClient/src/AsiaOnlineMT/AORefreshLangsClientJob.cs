using System;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;

namespace RentaZo.Networking.Client.AsiaOnlineMT
{
    /// <summary>
    /// Asks the server to refresh the Asia Online languages and domains (IServerAsiaOnlineManager.BeginRefreshLanguages)
    /// and follows the server job it starts until it ends. Written from its caller (AsiaOnlineConfigPage); no part holds it.
    /// </summary>
    class AORefreshLangsClientJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        readonly string serverUrl;

        public AORefreshLangsClientJob(string serverUrl)
        {
            this.serverUrl = serverUrl;
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("AsiaOnline.AsiaOnlineConfigPage.RefreshLanguages.Caption");
        }

        public override void DoJob()
        {
            Guid jobId = RemotingObjectFactory.GetAsiaOnlineManager(serverUrl).BeginRefreshLanguages();
            Result = ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, jobId, false, true, false);
        }
    }
}
