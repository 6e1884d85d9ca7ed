namespace RentaZo.Common
{
	/// <summary>
	/// The open project document, as the application's current project (120's ProjectDocument).
	/// </summary>
	public interface IProjectDocument
	{
		/// <summary>
		/// The target language in use; null when none is chosen.
		/// </summary>
		RentaZo.Languages.Language CurrentTargetLang { get; }
	}
}
