/*
 * Queues resource requests keyed by Guid and serves them newest first on the worker loop of
 * AsyncLookupHandlerBase. RequestResource moves a Guid to the front of the list and signals that
 * data is available. onProcessData takes the front entry under syncRoot, fetches the resource from
 * the export handler outside the lock, raises ResourceLoaded with the caller's tag, and then drops
 * any leftover entry for that Guid. All list access locks syncRoot, which SynchRoot exposes.
 */
using System;
using Bridarix.Utils;
using System.Collections.Generic;
using RentaZo.Termbase;
using RentaZo.TranslationEnvironment;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
	public class AsyncResourceLoader : RentaZo.TranslationEnvironment.AsyncLookupHandlerBase
	{
		public class ResourceLoadedEventArgs
		{
			// simple container for some data
			public Guid Guid;
			public ITBSatelliteResource Data;
			public object Tag;

			public ResourceLoadedEventArgs(Guid guid, ITBSatelliteResource data, object tag)
			{
				Guid = guid;
				Data = data;
				Tag = tag;
			}
		}

		public delegate void ResourceLoadedHandler(ResourceLoadedEventArgs args);
		public event ResourceLoadedHandler ResourceLoaded;

		private LinkedList<KeyValuePair<Guid, object>> requests = new LinkedList<KeyValuePair<Guid, object>>();

		public object SynchRoot { get { return syncRoot; } }

		private ITBExportHandler handler;

		public AsyncResourceLoader(ITBExportHandler handler)
			: base("TBDirectEditHandler.AsyncResourceLoader")
		{
			this.handler = handler;
		}

		/// <summary>
		/// Removes only the first matching entry and signals consumption whenever the list ends up
		/// empty; callers already hold syncRoot, and re-entering the lock is allowed.
		/// </summary>
		private void RemoveGuid(Guid guid)
		{
			lock (syncRoot)
			{
				foreach (KeyValuePair<Guid, object> kvp in requests)
				{
					if (kvp.Key == guid)
					{
						requests.Remove(kvp);
						break;
					}
				}

				if (requests.Count == 0)
					signalDataConsumed();
			}
		}

		public void RequestResource(Guid guid, object tag)
		{
			lock (syncRoot)
			{
				// Re-requesting a Guid drops its older entry so it is loaded once and jumps ahead:
				// requesting A, then B, then A again gives the order A, B.
				RemoveGuid(guid);

				requests.AddFirst(new KeyValuePair<Guid, object>(guid, tag));
				signalDataAvailable();
			}
		}

		public void UnrequestResource(Guid guid)
		{
			lock (syncRoot)
			{
				RemoveGuid(guid);
			}
		}

		public void Stop()
		{
			lock (syncRoot)
			{
				requests.Clear();
				signalDataConsumed();
				base.Stop();
			}
		}

		protected override void onProcessData(out int lsi)
		{
			lsi = -1;

			// get a request
			Guid guid;
			object tag;
			lock (syncRoot)
			{
				if (requests.First == null)
				{
					signalDataConsumed();
					return;
				}

				guid = requests.First.Value.Key;
				tag = requests.First.Value.Value;

				requests.RemoveFirst();
			}

			//"load" the resource
			ITBSatelliteResource resource = handler.GetSatelliteResource(guid);
			if (ResourceLoaded != null)
				ResourceLoaded(new ResourceLoadedEventArgs(guid, resource, tag));

			// see if we have other requests later, too (should not normally happen)
			RemoveGuid(guid);
		}
	}
}
