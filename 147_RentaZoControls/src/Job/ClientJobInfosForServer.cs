/*
 * Groups the client's jobs for one server, keyed and ordered by job ID, and lazily creates that
 * server's job manager. AddJob rejects null and duplicate IDs; RemoveJob disposes the job before
 * removing it. Enumeration yields jobs in ID order.
 */
#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;

namespace RentaZo.Controls.Job
{
	/// <summary>
	/// A set of jobs for a single server.
	/// All the jobs are sorted by their ID.
	/// </summary>
	public class ClientJobInfosForServer : IEnumerable<ClientJobInfo>
	{
		public string? ServerURL { get; private set; }
		public bool IsLocalJobs
		{
			// Local jobs are those whose URL equals the local marker; a null URL counts as not
			// local.
			get { return ServerURL == ClientJobInfo.ServerUrlForMyComputer; }
		}

		public SortedList<Guid, ClientJobInfo> Jobs = new SortedList<Guid, ClientJobInfo>();

		private IServerJobManager? serverJobManager;

		public ClientJobInfosForServer(string? serverUrl)
		{
			ServerURL = serverUrl;
		}

		public IServerJobManager ServerJobManager
		{
			get
			{
				// Created on first access, then cached, so later reads reuse one manager for this
				// URL.
				if (serverJobManager == null)
					serverJobManager = ServerJobManagerFactory.GetServerJobManager(ServerURL, RemotingGuiBehavior.Default);
				return serverJobManager;
			}
		}

		public void AddJob(ClientJobInfo? clientJobInfo)
		{
			if (clientJobInfo == null)
				throw new ArgumentNullException("clientJobInfo");

			if (Jobs.ContainsKey(clientJobInfo.JobId))
				throw new ArgumentException("The jobs collection already contains a job with the same id.");

			Jobs.Add(clientJobInfo.JobId, clientJobInfo);
		}

		public void RemoveJob(Guid jobId)
		{
			if(!Jobs.ContainsKey(jobId))
				throw new ArgumentException("The jobs collection does not contain a a job with the given id.");
			// Disposing first clears the job's changed and finished delegates, so removed jobs
			// notify nobody.
			Jobs[jobId].Dispose();
			Jobs.Remove(jobId);
		}

		public IEnumerator<ClientJobInfo> GetEnumerator()
		{
			return Jobs.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return Jobs.Values.GetEnumerator();
		}
	}
}
