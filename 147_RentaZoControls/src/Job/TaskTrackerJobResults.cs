using System;
using System.Collections.Generic;

namespace RentaZo.Controls.Job
{
	/// <summary>
	/// The results of finished Task Tracker jobs, by job id, kept so they can be shown later and persisted.
	/// </summary>
	public class TaskTrackerJobResults
	{
		private readonly Dictionary<Guid, object> results = new Dictionary<Guid, object>();

		public void Store(Guid jobId, object jobResult)
		{
			lock (results)
				results[jobId] = jobResult;
		}

		public void Remove(Guid jobId)
		{
			lock (results)
				results.Remove(jobId);
		}

		public bool TryGet(Guid jobId, out object jobResult)
		{
			lock (results)
				return results.TryGetValue(jobId, out jobResult);
		}
	}
}
