namespace RentaZo.ApplicationFramework.Controls.WinForms.Tabs.MainTab
{
	/// <summary>Tells the main tab whether the user chose to hide the beginners' controls on the dashboard.</summary>
	public interface IHideBeginnerControlsInfoSource
	{
		bool HideBeginnersControlsOnDashboard { get; }
	}
}
