using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.ApplicationFramework.Controls.Delayer
{
	/// <summary>
	/// Coalesces a burst of calls: Delay runs the action once, on the control's thread, when the
	/// delay has passed. Calls are told apart by name; with restartOnRepeatedCall a new call of the
	/// same name starts the wait again, else the pending run keeps its time and takes the newest action.
	/// </summary>
	public class RepeatedCallDelayer : IDisposable
	{
		private readonly int delayMilliseconds;
		private readonly bool restartOnRepeatedCall;
		private readonly Dictionary<string, System.Threading.Timer> timers = new Dictionary<string, System.Threading.Timer>();
		private readonly Dictionary<string, Action> actions = new Dictionary<string, Action>();
		private bool disposed;

		public RepeatedCallDelayer(int delayMilliseconds, bool restartOnRepeatedCall)
		{
			this.delayMilliseconds = delayMilliseconds;
			this.restartOnRepeatedCall = restartOnRepeatedCall;
		}

		public void Delay(Control control, Action action, [CallerMemberName] string name = "")
		{
			lock (timers)
			{
				if (disposed)
					return;
				actions[name] = () => { if (!control.IsDisposed) action(); };
				System.Threading.Timer timer;
				if (!timers.TryGetValue(name, out timer))
					timers[name] = new System.Threading.Timer(_ => fire(control, name), null, delayMilliseconds, Timeout.Infinite);
				else if (restartOnRepeatedCall)
					timer.Change(delayMilliseconds, Timeout.Infinite);
			}
		}

		private void fire(Control control, string name)
		{
			Action action;
			lock (timers)
			{
				if (disposed || !actions.TryGetValue(name, out action))
					return;
				timers[name].Dispose();
				timers.Remove(name);
				actions.Remove(name);
			}
			if (!control.IsDisposed)
				InvokeHelper.AsyncInvoke(control, action);
		}

		public void Dispose()
		{
			lock (timers)
			{
				disposed = true;
				foreach (var timer in timers.Values)
					timer.Dispose();
				timers.Clear();
				actions.Clear();
			}
		}
	}
}
