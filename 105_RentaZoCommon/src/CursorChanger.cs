using System;
using System.Windows.Forms;

namespace RentaZo.Common
{
	/// <summary>
	/// Shows the given cursor for as long as the instance lives; use it in a using block so the
	/// previous cursor comes back on Dispose.
	/// </summary>
	public class CursorChanger : IDisposable
	{
		private readonly Cursor previous;

		public CursorChanger(Cursor cursor)
		{
			previous = Cursor.Current;
			Cursor.Current = cursor;
		}

		public void Dispose()
		{
			Cursor.Current = previous;
		}
	}
}
