using RentaZo.Common;
using RentaZo.Security;

namespace RentaZo.Controls.Job
{
	/// <summary>
	/// Extensions methods related to server jobs that the user can minimize and close, while it
	/// continues in the background on the server.
	/// Only supported with sufficiently high server version.
	/// </summary>
	public static class HideableServerJobsHelper
    {
		/// <summary>
		/// If the GuiContext contains a progress form and the server supports PM job multitasking,
		/// this method changes the progress form so that it can be hidden while running.
		/// The progress form needs to use the client job UI, of course.
		/// </summary>
		/// <param name="GuiContext">Jobs execution context with GUI for progress.</param>
		/// <param name="urlOfServer">URL of the server.</param>
		public static void MakeProgressFormHideableIfServerSupportsQueuing(this IGuiContextProgressForm GuiContext, string urlOfServer) {
            // A null context is allowed and simply leaves nothing to change; the form is also left
            // as is when the server is older than the multitasking minimum version.
            if (GuiContext != null && ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.ServerPMMultiTasking, urlOfServer)) {
				GuiContext.MakeProgressFormHideable();
			}
		}
    }
}
