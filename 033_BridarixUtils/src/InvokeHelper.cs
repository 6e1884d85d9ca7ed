using System;
using System.Windows.Forms;
using System.Windows.Threading;

namespace Bridarix.Utils
{
	/// <summary>
	/// Runs work on the thread that owns a control (or a WPF dispatcher): at once when the caller is
	/// already on it, else marshalled there. The Sync methods answer false when the control is gone.
	/// SyncInvoke and AsyncInvoke are also called as extensions of a control (form.SyncInvoke(...)).
	/// </summary>
	public static class InvokeHelper
	{
		public static bool SyncInvoke(this Control control, Action action)
		{
			return SyncInvoke(control, (Delegate)action);
		}

		public static bool SyncInvoke(Control control, Delegate method)
		{
			if (control != null && control.InvokeRequired)
			{
				if (control.IsDisposed || control.Disposing)
					return false;
				control.Invoke(method);
			}
			else if (method is Action action)
				action();
			else if (method is MethodInvoker invoker)
				invoker();
			else
				method.DynamicInvoke();
			return true;
		}

		/// <summary>
		/// Off the control's thread: runs action there and answers true. On it: answers false, and the
		/// caller goes on itself.
		/// </summary>
		public static bool SyncInvokeIfRequiredAndReturnTrueIfDone(Control control, Action action)
		{
			if (control == null || !control.InvokeRequired)
				return false;
			SyncInvoke(control, action);
			return true;
		}

		/// <summary>Queues action on the control's thread; without a window handle it runs at once.</summary>
		public static void AsyncInvoke(this Control control, Action action)
		{
			if (control == null || !control.IsHandleCreated)
				action();
			else if (!control.IsDisposed && !control.Disposing)
				control.BeginInvoke(action);
		}

		public static bool SyncInvokeWPF(Dispatcher dispatcher, Action action)
		{
			if (dispatcher == null || dispatcher.CheckAccess())
				action();
			else if (dispatcher.HasShutdownStarted)
				return false;
			else
				dispatcher.Invoke(action);
			return true;
		}

		public static void AsyncInvokeWPF(Dispatcher dispatcher, Action action)
		{
			if (dispatcher == null)
				action();
			else
				dispatcher.BeginInvoke(action);
		}
	}
}
