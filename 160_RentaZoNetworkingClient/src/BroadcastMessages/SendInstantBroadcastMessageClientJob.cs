/*
 * Runs as a background job that creates a broadcast message on the server at serverUrl. If the
 * server starts a job for it, the job waits for that job to finish, and for instant messages it
 * shows the delivered-user count in a message box. When an existing message id was given, that
 * message is deleted afterwards, so an edit works as create-new then delete-old.
 */
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.BroadcastMessages;
using System;
using System.Text;
using System.Windows.Forms;

namespace RentaZo.Networking.Client.BroadcastMessages
{
    class SendInstantBroadcastMessageClientJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        readonly NewMessage newMessage;
        readonly string serverUrl;
        readonly int? editMessageId;

        public SendInstantBroadcastMessageClientJob(string serverUrl, NewMessage newMsg, int? editMessageId)
        {
            if (newMsg == null)
            {
                throw new ArgumentNullException(nameof(newMsg));
            }
            newMessage = newMsg;
            this.serverUrl = serverUrl;
            this.editMessageId = editMessageId;
            // The same caption is reused as the message box title in DoJob.
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.BroadcastMessages.Broadcast.Caption");
        }

		public override void DoJob()
		{
			var mgr = RentaZo.Controls.RemotingObjectFactory.GetServerMainConfigManager(serverUrl);
			var result = mgr.BeginCreateNewBroadcastMessage(newMessage);
			// Without a server job id this immediate result stays in Result; otherwise the waited
			// result replaces it.
			Result = result;
			if (result.JobIdIfAny.HasValue)
			{
				Result = ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, result.JobIdIfAny.Value, false, true, false);
				if (newMessage.Instant)
				{
					string title = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.BroadcastMessages.Broadcast.Caption");
					// BroadcastResult casts the Result assigned just above, after waiting for the
					// server job.
					string message = string.Format(RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.BroadcastMessages.Broadcast.Success"), BroadcastResult.DeliveredToNUsers);
					GuiContextHelper.ShowMessageBoxFromBackgroundThread(
						GuiContext, message, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			// The delete runs whether or not a server job id was returned.
			if (editMessageId != null)
			{
				mgr.DeleteBroadcastMessage(editMessageId.Value);
			}
		}

		/// <summary>
		/// Casts whatever DoJob last stored in Result.
		/// </summary>
		public NewBroadcastMessageResult BroadcastResult => (NewBroadcastMessageResult)Result;
    }
}
