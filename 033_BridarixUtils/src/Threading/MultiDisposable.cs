using System;
using System.Collections.Generic;

namespace Bridarix.Utils.Threading
{
	/// <summary>
	/// Holds several disposables and disposes them all, in reverse order, when it is disposed.
	/// </summary>
	public sealed class MultiDisposable : IDisposable
	{
		private readonly List<IDisposable> m_Items;

		public MultiDisposable(IEnumerable<IDisposable> items)
		{
			m_Items = new List<IDisposable>(items);
		}

		public void Dispose()
		{
			for (int i = m_Items.Count - 1; i >= 0; i--)
				m_Items[i].Dispose();
			m_Items.Clear();
		}
	}
}
