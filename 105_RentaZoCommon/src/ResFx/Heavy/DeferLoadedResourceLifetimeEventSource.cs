/*
 * A process-wide singleton forwards resource-loaded and resource-disposed notifications to at most
 * one subscriber. With no subscriber the calls do nothing, and any exception the listener throws
 * is logged and not passed to the caller.
 */
using Bridarix.Utils;
using System;

namespace RentaZo.Common.ResFx.Heavy
{
	public class DeferLoadedResourceLifetimeEventSource : IDeferLoadedResourceLifetimeChangedListener
	{
		public static readonly DeferLoadedResourceLifetimeEventSource Instance = new DeferLoadedResourceLifetimeEventSource();

		private IDeferLoadedResourceLifetimeChangedListener listener;

		public void Subscribe(IDeferLoadedResourceLifetimeChangedListener listener)
		{
			// A second subscription throws. Subscribing null leaves the slot empty, so a later
			// call can still subscribe.
			if (this.listener != null)
			{
				throw new Exception("Only one subscriber is supported.");
			}
			this.listener = listener;
		}

		public void ResourceLoaded(Guid resourceGuid, LifecycleManagedResourceTag tag)
		{
			try
			{
				listener?.ResourceLoaded(resourceGuid, tag);
			}
			catch (Exception ex)
			{
				Log.WriteError(ex.ToString());
			}
		}

		public void ResourceDisposed(Guid resourceGuid, LifecycleManagedResourceTag tag)
		{
			try
			{
				listener?.ResourceDisposed(resourceGuid, tag);
			}
			catch (Exception ex)
			{
				Log.WriteError(ex.ToString());
			}
		}
	}
}
