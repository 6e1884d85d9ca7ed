/*
 * Shows message boxes owned by a form, from any thread. Each ShowInvoke overload fills in defaults
 * and ends in the six-argument one. That one shows an unowned box when there is no live Form
 * owner, and otherwise calls Invoke when running off the form's thread. ShowInvokeMainForm takes
 * its owner from MainFormForClientSessionManager.Instance, so an open splash form is used in place
 * of the main form.
 */
#region using

using System.Windows.Forms;
using RentaZo.Common;

#endregion using

namespace RentaZo.Security.Client
{
	public static class MessageBoxExForClientSessionManager
	{
		/// <summary>
		/// A typed delegate, so that the anonymous method can be passed to Control.Invoke and its
		/// DialogResult handed back.
		/// </summary>
		delegate DialogResult MessageBoxInvoker(); 
			
		public static DialogResult ShowInvoke(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton)
		{
			// && binds tighter than ||, so a null owner, or a Form that is already disposed, gets
			// an ownerless box instead of using its dead handle.
			if (owner == null || owner is Form && ((Form)owner).IsDisposed)
				return MessageBox.Show(message, caption, buttons, icon, defButton);
			Form ownerForm = owner as Form;
			if (ownerForm != null && ownerForm.InvokeRequired)
			{
				// Invoke blocks the calling thread until the box closes on the UI thread, and it
				// returns the result as object, hence the cast.
				return (DialogResult)ownerForm.Invoke((MessageBoxInvoker)delegate
					{
						return MessageBox.Show(ownerForm, message, caption, buttons, icon, defButton);
					});
			}
			else
				return MessageBox.Show(ownerForm, message, caption, buttons, icon, defButton);
		}
		/// <summary>
		/// The shorter overloads chain down, defaulting to Button1, no icon, OK and the AppName
		/// caption.
		/// </summary>
		public static DialogResult ShowInvoke(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return ShowInvoke(owner, message, caption, buttons, icon, MessageBoxDefaultButton.Button1);
		}
		public static DialogResult ShowInvoke(IWin32Window owner, string message, string caption, MessageBoxButtons buttons)
		{
			return ShowInvoke(owner, message, caption, buttons, MessageBoxIcon.None);
		}
		public static DialogResult ShowInvoke(IWin32Window owner, string message, string caption)
		{
			return ShowInvoke(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
		}
		public static DialogResult ShowInvoke(IWin32Window owner, string message)
		{
			return ShowInvoke(owner, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.None);
		}
		public static DialogResult ShowInvokeMainForm(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton)
		{
			// The lock is held only while the main form is read, not while the box is open.
			IWin32Window mainForm;
			using (new MainFormLocker())
			{
				mainForm = MainFormForClientSessionManager.Instance;
			}
			return ShowInvoke(mainForm, message, caption, buttons, icon, defButton);
		}
		public static DialogResult ShowInvokeMainForm(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			IWin32Window mainForm;
			using (new MainFormLocker())
			{
				mainForm = MainFormForClientSessionManager.Instance;
			}
			return ShowInvoke(mainForm, message, caption, buttons, icon);
		}
		public static DialogResult ShowInvokeMainForm(string message, string caption, MessageBoxButtons buttons)
		{
			return ShowInvokeMainForm(message, caption, buttons, MessageBoxIcon.None);
		}
		public static DialogResult ShowInvokeMainForm(string message, string caption)
		{
			return ShowInvokeMainForm(message, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
		}
		public static DialogResult ShowInvokeMainForm(string message)
		{
			return ShowInvokeMainForm(message, RentaZo.Common.AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.None);
		}
	} 
}
