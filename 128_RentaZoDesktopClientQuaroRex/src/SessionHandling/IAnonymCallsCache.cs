namespace RentaZo.Desktop.Client.QuaroRex.SessionHandling
{
	/// <summary>
	/// Caches method signatures that can be called anonymously (without authentication).
	/// Different implementations of this interface can decide where to gather the information about this.
	/// </summary>
	public interface IAnonymCallsCache
	{
		/// <summary>
		/// Returns if the selected action can be called without authentication.
		/// </summary>
		/// <param name="context">Context object that is used to identify the action.</param>
		/// <returns>True if action can be called anonymously.</returns>
		bool IsAnonymousAction(AuthRequirementContext context);
	}
}
