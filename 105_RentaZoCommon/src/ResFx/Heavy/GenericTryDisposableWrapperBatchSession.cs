/*
 * This batch session wraps an ITryDisposable object. The constructor rejects null and registers
 * the session, and Touch and LastAccessed go to the object through its ILifecycleManaged
 * interface. The base class's once-only disposal calls TryDispose.
 */
using Bridarix.Utils;
using System;

namespace RentaZo.Common.ResFx.Heavy
{
	public class GenericTryDisposableWrapperBatchSession<TTryDisposable> : BatchSessionBase where TTryDisposable : class, ITryDisposable
	{
		public readonly TTryDisposable DisposableObject;

		public GenericTryDisposableWrapperBatchSession(TTryDisposable disposableObject, HeavyResourceTypes resourceType, LifecycleManagedResourceTag tag, string relatedResourceName)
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
			((ILifecycleManaged)DisposableObject).Touch();
		}

		protected override void DoDisposeDirect()
		{
			// Reached only through the base DisposeDirect, so TryDispose is attempted at most once
			// per session.
			DisposableObject.TryDispose();
		}

		public override DateTime LastAccessed => ((ILifecycleManaged)DisposableObject).LastAccessed;
	}
}
