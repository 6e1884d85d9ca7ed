using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace RentaZo.Common
{
	/// <summary>
	/// Allows the global setting and acquisition of the main window for the purposes of invoking from
	/// worker threads.
	/// </summary>
	public static class MainForm
	{
		private static Form mainForm;
		private static Form splashForm;

		/// <summary>
		/// Dialog owner: the splash while it is shown, else an open server administrator form, else
		/// the registered main window, which may be null.
		/// </summary>
		public static Form Instance
		{
			get
			{
				if(splashForm != null)
				{
					return splashForm;
				}
				// The loop works on this snapshot of the open forms rather than on the live
				// collection.
				Form[] forms = Application.OpenForms.Cast<Form>().ToArray();
				foreach(Form f in forms)
				{
					// Form.ToString gives the full type name followed by ", Text: " and the
					// caption, so a prefix match finds the form by type.
					if(f.ToString().StartsWith("RentaZo.Networking.Client.ServerAdministratorForm"))
						return f;
				}
				return mainForm;
			}
			set
			{
				using(new MainFormLocker())
				{
					mainForm = value;
				}
			}
		}

		/// <summary>
		/// Always the registered main window, ignoring splash and administrator forms.
		/// </summary>
		public static Form NotSplashNotSAAlwaysMain
		{
			get { return mainForm; }
		}

		public static void StartSplash(Form splashFrm)
		{
			using(new MainFormLocker())
			{
				splashForm = splashFrm;
			}
		}

		public static void EndSplash()
		{
			using(new MainFormLocker())
			{
				splashForm = null;
			}
		}
	}

	/// <summary>
	/// One process-wide mutex guards the main and splash window fields; the owning thread may enter
	/// it again.
	/// </summary>
	public class MainFormLocker : IDisposable
	{
		private static Mutex mut = new Mutex();

		public MainFormLocker()
		{
			mut.WaitOne();
		}

		public void Dispose()
		{
			// ReleaseMutex must run on the thread that created this locker, so dispose it there.
			mut.ReleaseMutex();
		}
	}

	/// <summary>
	/// Message box wrapper so that we can call it from asynchronous threads.
	/// </summary>
	public static class MessageBoxEx
	{
		private delegate DialogResult MessageBoxInvoker();

		public static DialogResult ShowInvoke(System.Windows.Forms.IWin32Window owner, string message, 
			string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton)
		{
			// Without a live owner the box is shown unowned on the calling thread.
			if(owner == null || (owner is Form && ((Form) owner).IsDisposed))
			{
				return MessageBox.Show(message, caption, buttons, icon, defButton);
			}
			// A non-Form owner yields null here, so the box below is shown without an owner.
			Form ownerForm = owner as Form;
			if(ownerForm != null && ownerForm.InvokeRequired)
			{
				// Runs on the owner's UI thread; the caller blocks until the user closes the box.
				return (DialogResult) ownerForm.Invoke(new MessageBoxInvoker(delegate
				{
					return MessageBox.Show(ownerForm, message, caption, buttons, icon, defButton);
				}));
			}
			else
			{
				return MessageBox.Show(ownerForm, message, caption, buttons, icon, defButton);
			}
		}

		/// <summary>
		/// Displays a modal dialog box with the given message, title, buttons and icon.
		/// </summary>
		/// <param name="owner">The window to be the owner of this dialog.</param>
		/// <param name="message">The message to be displayed.</param>
		/// <param name="caption">The caption of the dialog.</param>
		/// <param name="buttons">A <see cref="MessageBoxButtons"/> value.</param>
		public static DialogResult ShowInvoke(System.Windows.Forms.IWin32Window owner, string message, 
			string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return ShowInvoke(owner, message, caption, buttons, icon, MessageBoxDefaultButton.Button1);
		}

		public static DialogResult ShowInvoke(System.Windows.Forms.IWin32Window owner, string message, 
			string caption, MessageBoxButtons buttons)
		{
			return ShowInvoke(owner, message, caption, buttons, MessageBoxIcon.None);
		}

		public static DialogResult ShowInvoke(System.Windows.Forms.IWin32Window owner, string message, string caption)
		{
			return ShowInvoke(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
		}

		public static DialogResult ShowInvoke(System.Windows.Forms.IWin32Window owner, string message)
		{
			return ShowInvoke(owner, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.None);
		}

		public static DialogResult ShowInvokeMainForm(string message, string caption, MessageBoxButtons buttons, 
			MessageBoxIcon icon, MessageBoxDefaultButton defButton)
		{
			IWin32Window owner;
			// The lock is held only while the main window is read, not while the box is open.
			using (MainFormLocker locker = new MainFormLocker())
			{
				owner=RentaZo.Common.MainForm.Instance;
			}
			return MessageBoxEx.ShowInvoke(owner, message, caption, buttons, icon, defButton);
		}
		public static DialogResult ShowInvokeMainForm(string message, string caption, MessageBoxButtons buttons, 
			MessageBoxIcon icon)
		{
			IWin32Window owner;
			using(MainFormLocker locker = new MainFormLocker())
			{
				owner=RentaZo.Common.MainForm.Instance;
			}
			return MessageBoxEx.ShowInvoke(owner, message, caption, buttons, icon);
		}

		public static DialogResult ShowInvokeMainForm(string message, string caption, 
			MessageBoxButtons buttons)
		{
			return ShowInvokeMainForm(message, caption, buttons, MessageBoxIcon.None);
		}

		public static DialogResult ShowInvokeMainForm(string message, string caption)
		{
			return ShowInvokeMainForm(message, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
		}

		public static DialogResult ShowInvokeMainForm(string message)
		{
			return ShowInvokeMainForm(message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.None);
		}
	}
}
