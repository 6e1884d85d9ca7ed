/*
 * Reads the converter's user-visible labels from the resource manager once, on first use of the
 * class, and keeps them in static read-only fields.
 */
using RentaZo.Common;

namespace RentaZo.DocConverters.MuLiDelimited;

internal class LocalizedStrings
{
	/// <summary>
	/// Position matters: element 0 is the NotImported label and element 9 is the SubtitleEnd label,
	/// so inserting or reordering entries shifts what each index returns.
	/// </summary>
	public static readonly string[] ColumnMeaningStrings = new string[10]
	{
		RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.NotImported"),
		RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.Context"),
		RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.Comment"),
		RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.Condition"),
		RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.SourceText"),
		RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.Translation"),
		RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.InPlaceTranslation"),
		RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.LengthLimit"),
		RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.SubtitleStart"),
		RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.SubtitleEnd")
	};

	/// <summary>
	/// ForColumnComboBoxItem shows this label for an all-columns item of a standard meaning.
	/// </summary>
	public static readonly string AllColumns = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.ForColumn.All");

	/// <summary>
	/// Like the fields above, these are read once during type initialization and are not refreshed
	/// afterwards.
	/// </summary>
	public static readonly string CommentForColumn = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.CommentForColumn");

	public static readonly string ConditionForColumn = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.ConditionForColumn");

	public static readonly string TranslationForColumnInLang = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.TranslationForColumnInLang");

	public static readonly string LengthLimitForColumn = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.LengthLimitForColumn");

	public static readonly string AllTranslations = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.AllTranslations");
}
