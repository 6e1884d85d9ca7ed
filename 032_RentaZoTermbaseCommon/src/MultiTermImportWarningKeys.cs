/*
 * String keys for MultiTerm import warnings, each value equal to its member name. Only the string
 * leaves the code, so renaming a member keeps the key, while editing a string changes it.
 */
namespace RentaZo.Termbase.Common;

public static class MultiTermImportWarningKeys
{
	public const string CannotFindFile = "CannotFindFile";
	public const string InvalidValue = "InvalidValue";
	public const string LangDuplication = "LangDuplication";
	public const string LangDuplicationInXdt = "LangDuplicationInXdt";
	public const string LangMissingFromXdt = "LangMissingFromXdt";
	public const string LargeValue = "LargeValue";
	public const string MetaDuplication = "MetaDuplication";
	public const string MetaNotFound = "MetaNotFound";
	public const string NewLanguage = "NewLanguage";
	public const string OnlyOneImage = "OnlyOneImage";
	/// <summary>
	/// The value is spelled exactly like the member, ToManyTerms, so a key compared against it must
	/// use that spelling.
	/// </summary>
	public const string ToManyTerms = "ToManyTerms";
	public const string UnknownLangCode = "UnknownLangCode";
	public const string ValueAddedToPicklist = "ValueAddedToPicklist";
}
