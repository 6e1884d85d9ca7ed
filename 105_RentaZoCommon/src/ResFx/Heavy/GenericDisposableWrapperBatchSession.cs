/*
 * This batch session wraps a lifecycle-managed disposable object. The constructor rejects null and
 * registers the session with the global lifecycle manager. Touch and LastAccessed pass straight
 * through to the wrapped object, and the base class's once-only disposal disposes it.
 */
using Bridarix.Utils;
using System;

namespace RentaZo.Common.ResFx.Heavy
{
	public class GenericDisposableWrapperBatchSession<TDisposable> : BatchSessionBase where TDisposable : class, ILifecycleManaged, IDisposable
	{
		public readonly TDisposable DisposableObject;

		public GenericDisposableWrapperBatchSession(TDisposable disposableObject, HeavyResourceTypes resourceType, LifecycleManagedResourceTag tag, string relatedResourceName)
		{
			if (disposableObject == null)
			{
				throw new ArgumentNullException("disposableObject");
			}
			DisposableObject = disposableObject;
			Register(resourceType, tag, relatedResourceName);
		}

		public override void Touch()
		{
			DisposableObject.Touch();
		}

		protected override void DoDisposeDirect()
		{
			DisposableObject.Dispose();
		}

		public override DateTime LastAccessed => DisposableObject.LastAccessed;
	}
}
