using System.Collections.Generic;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.Application.UserSettings
{
	/// <summary>
	/// The dashboard's per-user state (layout, sorting, filters, alert toggles); part of UserApplicationData.
	/// Enum values (layout, panel, sort direction) are kept as bytes.
	/// </summary>
	public class DashboardPreferences
	{
		public bool ShowTProDashboard { get; set; } = true;
		public bool HideBeginnersControlsOnDashboard { get; set; }
		public byte ProjectListLayout { get; set; }
		public List<GridViewColumnSettings> ProjectListColumnSettings { get; set; }
		public byte ShownPanel { get; set; }
		public byte SortDirection { get; set; }
		public string SortPropertyName { get; set; }
		public byte SortDirectionForOnlineProjects { get; set; }
		public string SortPropertyNameForOnlineProjects { get; set; }
		public string CommonFilter { get; set; }
		public string CommonFilterForOnlineProjects { get; set; }
		public bool ShowErrorAlerts { get; set; } = true;
		public bool ShowWarningAlerts { get; set; } = true;
		public bool ShowInformationAlerts { get; set; } = true;
	}
}
