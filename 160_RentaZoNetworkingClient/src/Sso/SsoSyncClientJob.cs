/*
 * Starts a forced SSO synchronization on the server through the remoting SsoManager, then follows
 * the resulting server job from the client. DoJob registers the returned job id with
 * ClientJobManager and subscribes serverJobProgressChanged so server updates reach this job's
 * JobInfo. It then waits for the job to finish. Cleanup always unsubscribes, then cancels or ends
 * the server job depending on the local cancel flag.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.Sso;

namespace RentaZo.Networking.Client.Sso
{
	/// <summary>
	/// A job that will sync all users from the sso provider to the rentaZo server
	/// 
	/// Creates a job on the server directly behind the scenes
	/// </summary>
	internal class SsoSyncClientJob : JobWithProgressFormBaseOld
	{
		private string urlOfServer;
		private ISsoManager ssoManager;

		public SsoSyncClientJob (Form ownerForm, string serverAddress)
			: base (ownerForm, null)
		{
			this.urlOfServer = serverAddress;
			this.ssoManager = RemotingObjectFactory.GetSsoManager (serverAddress);

			// Failing here means no job object ever exists without a manager.
			if (this.ssoManager == null)
			{
				throw new Exception ("Cannot obtain SsoManager.");
			}
		}

		public override void DoJob ()
		{
			Guid jobId = this.ssoManager.BeginForcedSynchronization ();

			using (RemotingInvocationContext ric = new RemotingInvocationContext (RemotingInvocationContext.TimeOutEnum.Long))
			{
				// An empty id is treated as a refusal: the message is shown, the progress form
				// stays open and the local job is cancelled instead of waiting.
				if (jobId == Guid.Empty)
				{
					Action callback = () => 
					{
						this.progressForm.AppendLine (RentaZoResourceManager.Instance.GetString ("SsoSyncJob.SyncAlreadyRunning"));
						this.progressForm.AppendLine (string.Empty);
						this.progressForm.CloseOnFinish = false;
						this.Cancel ();
					};

					// BeginInvoke needs a window handle; without one the callback runs directly on
					// this thread.
					if (this.progressForm.IsHandleCreated)
					{
						this.progressForm.BeginInvoke (callback);
					}
					else
					{
						callback ();
					}

					return;
				}

				try 
                {
					ClientJobManager.Instance.RegisterServerJob(
						this.urlOfServer,
						jobId,
						false);
					ClientJobManager.Instance.SubsribeToJobChange(
						jobId,
						new ClientJobManager.JobChangedDelegate (this.serverJobProgressChanged));
					try 
                    {
						// The predicate reads the local cancel flag so the wait can take user
						// cancellation into account.
						JobInfo jobInfo = ClientJobManager.Instance.WaitForJobToFinish (
							jobId,
							true,
							false,
							() => { return this.JobInfo.IsCancelled; });
					} 
                    finally 
                    {
						// A new delegate over the same method and target compares equal to the
						// subscribed one, so it removes that subscription.
						ClientJobManager.Instance.UnsubscribeFromJobChange(
							jobId,
							new ClientJobManager.JobChangedDelegate(this.serverJobProgressChanged));

						if (this.JobInfo.IsCancelled)
						{
							ClientJobManager.Instance.CancelJob (jobId);
						}
						else
						{
							ClientJobManager.Instance.EndJob (jobId);
						}
					}
				}
				catch (JobDoesNotExistException)
				{
					throw;
				}
			}
		}

		public override void UpdateResourceLastUsedTime ()
		{
		}

		private void serverJobProgressChanged (JobInfo jobInfo)
		{
			this.JobInfo.UpdateProgressAndErrorFlags (jobInfo);
		}
	}

}
