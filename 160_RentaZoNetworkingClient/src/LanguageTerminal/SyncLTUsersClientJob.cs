/*
 * Starts a manual user synchronization on the server through the LT manager at serverUrl. It hands
 * the returned job Guid to the ClientJobMonitoringServerJob base, which follows the server job's
 * progress from there.
 */
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.LanguageTerminal;
using System;

namespace RentaZo.Networking.Client.LanguageTerminal
{
    public class SyncLTUsersClientJob : ClientJobMonitoringServerJob<IGuiContextProgressForm>
    {
        public SyncLTUsersClientJob(string serverUrl, bool updateGlobalProgress = true)
            : base(serverUrl, updateGlobalProgress)
        {
        }

        protected override Guid startServerJob()
        {
            return RemotingObjectFactory.GetServerLTManager(serverUrl).BeginManualSynchronization(
                new BeginManualSynchronizationRequest(SyncType.SyncUser));
        }
    }
}
