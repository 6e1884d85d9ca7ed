/*
 * Holds seven scope names as camelCase string constants, one of them an explicit value for no
 * scope.
 */
namespace RentaZo.Common.Telemetry.Measurements {
	public static class PreTranslateScope {
		public const string Project = "project";
		public const string SelectedDocuments = "selectedDocuments";
		public const string OpenDocuments = "openDocuments";
		public const string ActiveDocuments = "activeDocuments";
		public const string FromCursor = "fromCursor";
		public const string Selection = "selection";
		/// <summary>
		/// None is the literal text "none", so it is neither null nor empty.
		/// </summary>
		public const string None = "none";
	}
}
