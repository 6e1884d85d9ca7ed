/*
 * String keys for TBX import warnings. Most values equal their member names, but three put a dot
 * between a base warning and a qualifier, so keys must be compared by string and not derived from
 * member names.
 */
namespace RentaZo.Termbase.Common;

public static class TBXImportWarningKeys
{
	public const string BuiltInMetaNameCollision = "BuiltInMetaNameCollision";
	public const string InvalidBoolFormat = "InvalidBoolFormat";
	public const string InvalidDateFormat = "InvalidDateFormat";
	public const string InvalidFloatFormat = "InvalidFloatFormat";
	public const string InvalidIntegerFormat = "InvalidIntegerFormat";
	public const string InvalidIntegerVectorFormat = "InvalidIntegerVectorFormat";
	/// <summary>
	/// The value has a dot that the member name lacks: the warning, then how the value was
	/// imported.
	/// </summary>
	public const string InvalidPicklistValueImportedAsString = "InvalidPicklistValue.ImportedAsString";
	public const string LongFieldValue = "LongFieldValue";
	public const string LongTermValue = "LongTermValue";
	public const string MetaNameCollision = "MetaNameCollision";
	public const string MissingDescripLevel = "MissingDescripLevel";
	public const string MissingImageFile = "MissingImageFile";
	public const string MissingLanguage = "MissingLanguage";
	public const string MissingTargetAttribute = "MissingTargetAttribute";
	public const string MissingXCSDefinition = "MissingXCSDefinition";
	/// <summary>
	/// Both MultipleValues keys share the text before the dot, so they can be grouped by that
	/// prefix.
	/// </summary>
	public const string MultipleValuesDifferentXCSDef = "MultipleValues.DifferentXCSDef";
	public const string MultipleValuesMissingXCSDefinition = "MultipleValues.MissingXCSDefinition";
	/// <summary>
	/// Same name as a TBXImportResultType member, but this is a separate string warning key, not
	/// that result code.
	/// </summary>
	public const string TBXDTDError = "TBXDTDError";
	public const string TBXValidationError = "TBXValidationError";
	public const string TooManyTerms = "TooManyTerms";
	public const string UndefinedPicklistValue = "UndefinedPicklistValue";
	public const string UnknownLanguage = "UnknownLanguage";
	public const string XCSDTDError = "XCSDTDError";
	public const string XCSValidationError = "XCSValidationError";
	public const string XSDError = "XSDError";
	public const string XSDValidationError = "XSDValidationError";
}
