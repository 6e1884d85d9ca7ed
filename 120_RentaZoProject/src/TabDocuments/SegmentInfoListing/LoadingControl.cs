using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Project.TranslationsTab.Details;

namespace RentaZo.Project.TabDocuments.SegmentInfoListing
{
	/// <summary>
	/// Written from its callers (no part holds it; SegmentInfoListingControlEx): a "Loading" label laid over a
	/// control while its content is being filled. A load counts as running (isCurrentlyShown) only while the label
	/// covers a control whose window exists; the label a constructor lays over a control not yet shown starts no load.
	/// </summary>
	internal static class LoadingControl
	{
		private static readonly Dictionary<Control, Label> overlays = new Dictionary<Control, Label>();
		private static bool loadRunning;

		public static void DisplayLoading(Control host)
		{
			Label overlay;
			if (!overlays.TryGetValue(host, out overlay))
			{
				overlay = new Label();
				overlay.Text = LocalizedStrings.Loading;
				overlay.TextAlign = ContentAlignment.MiddleCenter;
				overlay.Dock = DockStyle.Fill;
				overlay.BackColor = SystemColors.Window;
				overlays[host] = overlay;
				host.Controls.Add(overlay);
			}
			overlay.Visible = true;
			overlay.BringToFront();
			if (host.IsHandleCreated)
			{
				loadRunning = true;
				overlay.Refresh();
			}
		}

		public static bool isCurrentlyShown()
		{
			return loadRunning;
		}

		public static void HideLoading(Control host)
		{
			Label overlay;
			if (overlays.TryGetValue(host, out overlay))
			{
				overlays.Remove(host);
				host.Controls.Remove(overlay);
				overlay.Dispose();
			}
			loadRunning = false;
		}
	}
}
