/*
 * Per-thread flag that tells code whether UI is disabled on the current thread. Enter and TurnOff
 * set it and return a handle that restores the earlier value, so nested scopes unwind correctly
 * when they are disposed in reverse order on the same thread.
 */
using System;

namespace RentaZo.Security.Client
{
	public class DisableThreadUIScope
	{
		[ThreadStatic]
		private static bool isInDisableThreadUIScope;

		public static IDisposable Enter()
		{
			var prevValue = isInDisableThreadUIScope;
			isInDisableThreadUIScope = true;
			return new Disposable(() => isInDisableThreadUIScope = prevValue);
		}

		public static IDisposable TurnOff()
		{
			var prevValue = isInDisableThreadUIScope;
			isInDisableThreadUIScope = false;
			return new Disposable(() => isInDisableThreadUIScope = prevValue);
		}

		public static bool IsInDisableThreadUIScope
		{
			get { return isInDisableThreadUIScope; }
		}

		private class Disposable : IDisposable
		{
			private readonly Action disposeAction;

			public Disposable(Action disposeAction)
			{
				this.disposeAction = disposeAction;
			}

			public void Dispose()
			{
				disposeAction.Invoke();
			}
		}
	}
}
