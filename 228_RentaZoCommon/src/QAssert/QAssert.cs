/*
 * A singleton trace listener that shows failed assertions in one reused form and breaks into the
 * debugger when the form requests it.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace RentaZo.Common.QAssert
{
	public class QAssert : DefaultTraceListener
	{
		static QAssertForm form = null;

		public static readonly QAssert Instance = new QAssert();

		public static void Setup()
		{
		}

		public static void Destroy()
		{
		}

		private QAssert()
		{
		}

		[System.Diagnostics.DebuggerHidden]
		public override void Fail(string message, string detailMessage)
		{
			if (form == null) form = new QAssertForm();
			// A failure arriving while the form is visible is ignored.
			if (form.Visible) return;

			form.Fail(message, detailMessage);
			if (form.Break)
			{
				form.Break = false;
				System.Diagnostics.Debugger.Break();
			}
		}
	}
}
