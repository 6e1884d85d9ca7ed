using RentaZo.DocConverterFramework;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// Known issues that an import task can have when executing or after execution.
	/// </summary>
	public enum ImportTaskKnownIssues
	{
			/// <summary>
			/// No issues.
			/// </summary>
			None,
			/// <summary>
			/// The document's identifier clashes with an existing one.
			/// </summary>
			DocumentGuidClashError,
			/// <summary>
			/// Language mismatch error.
			/// </summary>
			LangMismatchError,
			/// <summary>
			/// Language mismatch warning.
			/// </summary>
			LangMismatchWarning,
			/// <summary>
			/// The file format is not supported here.
			/// </summary>
			FileFormatNotSupportedHere,
			/// <summary>
			/// Only local import is allowed.
			/// </summary>
			OnlyLocalImportAllowedError,
			/// <summary>
			/// The configuration was changed for remote import.
			/// </summary>
			ConfigChangedForRemoteImportWarning,
	}
}
