using RentaZo.Security.Client;
using System.Windows.Forms;

namespace RentaZo.Controls.DisableUI
{
	/// <summary>
	/// Handles DisableThreadUIScope on the thread it is registered from.
	/// </summary>
	public class DisableUIMessageFilter : IMessageFilter
	{
		/// <summary>
		/// One shared filter instance, so UnRegisterCurrentThread removes exactly the object that
		/// RegisterCurrentThread added.
		/// </summary>
		private static IMessageFilter instance = new DisableUIMessageFilter();

		// constants are copied from winuser.h
		private const int WM_MOUSEFIRST = 0x0200;
		private const int WM_MOUSELAST = 0x020A;

		private const int WM_KEYFIRST = 0x0100;
		private const int WM_KEYLAST = 0x0109;

		private const int WM_NCLBUTTONDOWN = 0x00A1;

		private const int WM_SYSCOMMAND = 0x0112;

		private const int SC_CLOSE = 0xF060;

		/// <summary>
		/// Message filters apply only to the calling thread's message loop, so each UI thread must
		/// register itself.
		/// </summary>
		public static void RegisterCurrentThread()
		{
			System.Windows.Forms.Application.AddMessageFilter(instance);
		}

		public static void UnRegisterCurrentThread()
		{
			System.Windows.Forms.Application.RemoveMessageFilter(instance);
		}

		/// <summary>
		/// Returning true swallows the message before any control sees it; false lets it through
		/// unchanged.
		/// </summary>
		public bool PreFilterMessage(ref Message m)
		{
			// We quickly check whether we are in a disable scope - this is supposed to be a quick method.
			if (!IsUIDisabled())
			{
				return false;
			}

			int msg = m.Msg;
			// Covers mouse moves, button clicks and the wheel, plus key down, key up and character
			// messages.
			if ((msg >= WM_MOUSEFIRST && msg <= WM_MOUSELAST) || (msg >= WM_KEYFIRST && msg <= WM_KEYLAST))
			{
				return true;
			}

			switch (msg)
			{
				// Blocks title-bar clicks and system-menu commands, so the window cannot be
				// dragged or closed by the user.
				case WM_NCLBUTTONDOWN:
				case WM_SYSCOMMAND:
					return true;
			}
			return false;
		}

		private bool IsUIDisabled()
		{
			return DisableThreadUIScope.IsInDisableThreadUIScope;
		}
	}
}
