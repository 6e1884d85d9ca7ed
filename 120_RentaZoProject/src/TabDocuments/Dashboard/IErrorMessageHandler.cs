namespace RentaZo.Project
{
	/// <summary>
	/// Shows a dashboard list's error in place of the list (PMDashboardViewModel,
	/// ProjectArchivesViewModel): the project list manager and the dashboard functions set the
	/// message when listing fails (null clears it).
	/// </summary>
	public interface IErrorMessageHandler
	{
		string ErrorMessage { get; set; }

		/// <summary>
		/// Shows the message and disables the navigation bar until a later successful listing (for
		/// example when the server's version is not compatible).
		/// </summary>
		void IndicateFatalError(string errorMessage);
	}
}
