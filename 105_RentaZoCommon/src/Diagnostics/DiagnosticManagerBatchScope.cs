using System;
using System.Collections.Generic;

namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// The diagnostic scope of the batch operation running on this thread: its manager and one
	/// item per batch position. Current is null outside a scope.
	/// </summary>
	public static class DiagnosticManagerBatchScope<TResult, TScopeItem>
	{
		[ThreadStatic]
		private static Scope<TResult, TScopeItem> current;

		public static Scope<TResult, TScopeItem> Current => current;

		/// <summary>
		/// Made, it becomes the thread's current scope until disposed.
		/// </summary>
		public class Scope<TRes, TItem> : IDisposable
		{
			public DiagnosticManager<TRes> DiagnosticManager { get; }
			public IList<TItem> ScopeItems { get; }

			public Scope(DiagnosticManager<TRes> diagnosticManager, IList<TItem> scopeItems)
			{
				DiagnosticManager = diagnosticManager;
				ScopeItems = scopeItems;
				current = this as Scope<TResult, TScopeItem>;
			}

			public void Dispose()
			{
				if ((object)current == this)
					current = null;
			}
		}
	}
}
