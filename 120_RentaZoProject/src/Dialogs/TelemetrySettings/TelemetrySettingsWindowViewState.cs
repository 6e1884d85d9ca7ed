namespace RentaZo.Project.Dialogs.TelemetrySettings
{
	/// <summary>
	/// The screen the telemetry settings window shows: the welcome (opt-in) screen, the demography questions, then thanks
	/// (in no part; written from TelemetrySettingsWindowView's and its view model's switches).
	/// </summary>
	public enum TelemetrySettingsWindowViewState
	{
		Welcome,
		Demoghraphy,
		ThankYou
	}
}
