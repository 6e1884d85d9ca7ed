using System;

namespace RentaZo.Project
{
	/// <summary>
	/// The panel shown beside the dashboard's project list (ProjectListWithPanelsView). The value is
	/// kept in the user's dashboard preferences (DashboardPreferences.ShownPanel, a byte), so the
	/// values must stay as they are.
	/// </summary>
	public enum SidePanel : byte
	{
		None,
		Details,
		Alerts
	}

	/// <summary>
	/// Sent when the dashboard's navigation bar or functions ask for another side panel.
	/// </summary>
	public class PanelChangedEventArgs : EventArgs
	{
		public SidePanel PanelToShow { get; set; }
	}
}
