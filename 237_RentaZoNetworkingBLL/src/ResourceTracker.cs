namespace RentaZo.Networking.BLL
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// The disposable resources a server manager has handed out and not yet got back (written from 237's ServerTermbaseManager,
	/// in no part: it registers each direct-edit and import handler it makes, unregisters it when the handler is disposed, and
	/// disposes those still out when the manager itself is disposed). Thread-safe.
	/// </summary>
	public class ResourceTracker
	{
		private readonly List<IDisposable> resources = new List<IDisposable>();

		public void Register(IDisposable resource)
		{
			lock (resources)
			{
				if (!resources.Contains(resource))
					resources.Add(resource);
			}
		}

		public void Unregister(IDisposable resource)
		{
			lock (resources)
			{
				resources.Remove(resource);
			}
		}

		/// <summary>
		/// Disposes every resource still registered (a copy of the list: a resource's disposal may unregister it) and forgets them.
		/// </summary>
		public void DisposeAll()
		{
			IDisposable[] toDispose;
			lock (resources)
			{
				toDispose = resources.ToArray();
				resources.Clear();
			}
			foreach (IDisposable resource in toDispose)
				resource.Dispose();
		}
	}
}
