using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.Project.Dialogs.FindReplace.Telemetry
{
	/// <summary>
	/// Written from its callers (no part holds it): a find/replace event that reports the mode
	/// (quick pane or advanced) its window was last opened in.
	/// </summary>
	public interface ITelemetryEventWithLastOpenedModeName : ITelemetryEvent
	{
		string LastOpenedModeName { get; set; }
	}

	/// <summary>
	/// Written from its callers (no part holds it): a find/replace event that reports whether
	/// replacing keeps the formatting.
	/// </summary>
	public interface ITelemetryEventWithReplaceFormattedEnabled : ITelemetryEvent
	{
		string ReplaceFormattedEnabled { get; set; }
	}
}
