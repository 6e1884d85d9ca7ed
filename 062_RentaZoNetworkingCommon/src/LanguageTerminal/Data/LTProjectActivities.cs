namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	/// <summary>
	/// Project activities from the work in progress report.
	/// </summary>
	public enum LTProjectActivities
	{
		/// <summary>
		/// Explicit values; keep them stable.
		/// </summary>
		Review1		= 0,
		Review2		= 1,
		Translation = 2,
	}
}
