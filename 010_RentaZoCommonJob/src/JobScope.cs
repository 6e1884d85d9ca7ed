/*
 * Keeps a per-thread current job scope for as long as a JobScope object lives. The constructor
 * stores the job and its flag in the ThreadStatic Current field, and Dispose clears it. Scopes do
 * not nest: an inner JobScope replaces Current, and its Dispose sets Current to null instead of
 * restoring the outer scope.
 */
using System;

namespace RentaZo.Common.Job
{
	// https://stackoverflow.com/questions/125291/is-there-an-easy-way-to-store-retrieve-information-from-thread-local-storage
	public class JobScope : IDisposable
	{
		public class Scope
		{
			public readonly IJob Job;
			public readonly bool EmbeddedJobUpdateGlobalProgress;

			public Scope(IJob job, bool embeddedJobUpdateGlobalProgress)
			{
				Job = job;
				EmbeddedJobUpdateGlobalProgress = embeddedJobUpdateGlobalProgress;
			}
		}

		/// <summary>
		/// ThreadStatic gives every thread its own value, so code on another thread sees null.
		/// </summary>
		[ThreadStatic]
		public static Scope Current;

		public JobScope(IJob job, bool embeddedJobUpdateGlobalProgress)
		{
			Current = new Scope(job, embeddedJobUpdateGlobalProgress);
		}

		public void Dispose()
		{
			Current = null;
		}
	}
}
