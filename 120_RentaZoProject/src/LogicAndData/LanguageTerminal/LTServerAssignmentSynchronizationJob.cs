/*
 * Starts an LT assignment synchronization on the server for one server project and follows it as a
 * local job. The server job it returns is registered with ClientJobManager, and its status changes
 * are copied into this job's progress and error flags. DoJob blocks until the server job ends or
 * this job is cancelled.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common.ServerProject;
using System;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	public class LTServerAssignmentSynchronizationJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		private string serverAddress;

		private Guid serverProjectGuid;

		public LTServerAssignmentSynchronizationJob(Guid serverProjectGuid, string serverAddress)
		{
			this.serverProjectGuid = serverProjectGuid;
			this.serverAddress = serverAddress;
			base.JobInfo.Description = RentaZoResourceManager.Instance.GetString("ServerProject.PublishOnLT.Title");
		}
		
		public override void DoJob()
		{
			IServerProjectManager serverProjectManager = RemotingObjectFactory.GetServerProjectManager(this.serverAddress, RemotingGuiBehavior.Silent);
			Guid jobGuid = serverProjectManager.BeginLTAssignmentSynchronization(this.serverProjectGuid);
			RemotingInvocationContext remotingInvocationContext = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long);
			try
			{
				try
				{
					ClientJobManager.Instance.RegisterServerJob(this.serverAddress, jobGuid, false);
					ClientJobManager.Instance.SubsribeToJobChange(jobGuid, new ClientJobManager.JobChangedDelegate(this.JobInfo_JobStatusChanged));
					try
					{
						ClientJobManager instance = ClientJobManager.Instance;
						Guid guid = jobGuid;
						bool multipleSubscribersExpected = true;
						bool waitForStart = false;
						// The predicate lets the wait return early once this job is cancelled
						// locally.
						instance.WaitForJobToFinish(guid, multipleSubscribersExpected, waitForStart, new MQFunc<bool>(() => { return base.JobInfo.IsCancelled; }));
						// A suspended job is not cancelled on the server; only a plain cancel is
						// forwarded.
						if (base.JobInfo.IsCancelled && !base.JobInfo.IsSuspended)
						{
							ClientJobManager.Instance.CancelJob(jobGuid);
						}
						if (base.JobInfo.IsCancelled)
						{
							return;
						}
					}
					finally
					{
						// Unsubscribing and ending the server job happen only when this job was
						// not cancelled, on both normal and exceptional exits.
						if (!base.JobInfo.IsCancelled)
						{
							ClientJobManager.Instance.UnsubscribeFromJobChange(jobGuid, new ClientJobManager.JobChangedDelegate(this.JobInfo_JobStatusChanged));
							ClientJobManager.Instance.EndJob(jobGuid);
						}
					}
				}
				catch (JobDoesNotExistException)
				{
					throw;
				}
			}
			finally
			{
				((IDisposable)remotingInvocationContext).Dispose();
			}
		}

		/// <summary>
		/// Runs on each change reported for the subscribed server job.
		/// </summary>
		private void JobInfo_JobStatusChanged(JobInfo jobInfo)
		{
			base.JobInfo.UpdateProgressAndErrorFlags(jobInfo);
		}
	}
}
