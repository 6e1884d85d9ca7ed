namespace Bridarix.Utils.Application.ErrorHandling
{
	/// <summary>
	/// How serious an exception is; Unknown when no registered handler rated it.
	/// </summary>
	public enum ErrorSeverity
	{
		Unknown,
		Ignore,
		Info,
		Normal,
		Warning,
		Interrupt,
		SeriousError,
		Severe,
		Critical,
		Fatal
	}
}
