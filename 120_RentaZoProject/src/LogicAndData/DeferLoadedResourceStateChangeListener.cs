/*
 * Registers one listener with the deferred-resource lifetime event source. When a translation
 * memory, termbase or corpus resource is disposed, it asks the matching functions class to refresh
 * its information for that resource's Guid.
 */
using RentaZo.Common.ResFx.Heavy;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.TranslationMemory;
using RentaZo.Termbase;

namespace RentaZo.Project.LogicAndData
{
	
	internal class DeferLoadedResourceStateChangeListener : IDeferLoadedResourceLifetimeChangedListener
	{
		private static DeferLoadedResourceStateChangeListener instance;

		private DeferLoadedResourceStateChangeListener()
		{
		}

		public static void Init()
		{
			instance = new DeferLoadedResourceStateChangeListener();
			// Nothing is received until Init runs, and each call builds a new instance and
			// subscribes it again.
			DeferLoadedResourceLifetimeEventSource.Instance.Subscribe(instance);
		}

		void IDeferLoadedResourceLifetimeChangedListener.ResourceLoaded(System.Guid resourceGuid, RentaZo.Common.ResFx.Heavy.LifecycleManagedResourceTag tag)
		{
		}

		void IDeferLoadedResourceLifetimeChangedListener.ResourceDisposed(System.Guid resourceGuid, RentaZo.Common.ResFx.Heavy.LifecycleManagedResourceTag tag)
		{
			// Any other tag is ignored on disposal, and loads are ignored entirely because
			// ResourceLoaded is empty.
			if (tag == LifecycleManagedResourceTag.TMResource) 
			{
				TMFunctions.RefreshInfoFromEngineOnTMUnload(resourceGuid);
			}
			else if (tag == LifecycleManagedResourceTag.TBResource) 
			{
				TBFunctions.RefreshInfoFromEngineOnTBUnload(resourceGuid);
			}
			else if (tag == LifecycleManagedResourceTag.CorpusResource) 
			{
				RentaZo.ReferenceDocuments.CorpusManager.CorpusFunctions.RefreshInfoFromEngineOnCorpusUnload(resourceGuid);
			}
		}
	}
}
