/*
 * Shows a wait cursor on the first open form for the lifetime of the object, and Dispose sets it
 * back to Default.
 */
using System;
using System.Windows.Forms;

namespace RentaZo.CP.Client
{
	public class LoadingController : IDisposable
	{
		private Form mainForm
		{
			get
			{
				return Application.OpenForms[0];
			}
		}

		public LoadingController()
		{
			mainForm.Cursor = Cursors.WaitCursor;
		}

		#region IDisposable Members

		public void Dispose()
		{
			mainForm.Cursor = Cursors.Default;
		}

		#endregion
	}
}
