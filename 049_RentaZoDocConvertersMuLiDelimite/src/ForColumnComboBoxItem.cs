/*
 * Builds the text shown for a column choice from the column-meaning code. Codes 2 and 3 give the
 * header or the all-columns label. Code 5 requires a header. Code 7 requires a header and wraps it
 * in a localized format when IsForAll is set.
 */
using System;
using RentaZo.Common;

namespace RentaZo.DocConverters.MuLiDelimited;

internal class ForColumnComboBoxItem
{
	public string ColumnHeader { get; set; }

	public string AlternativeColumnHeader { get; set; }

	public ushort ColumnMeaning { get; set; }

	public bool IsForAll { get; set; }

	public string ComboBoxValue
	{
		get
		{
			switch (ColumnMeaning)
			{
			case 2:
			case 3:
				return createStandardComboBoxValue();
			case 5:
				return createTranslationComboBoxValue();
			case 7:
				return createLengthLimitComboBoxValue();
			default:
				// Any other meaning code throws.
				throw new ArgumentOutOfRangeException();
			}
		}
	}

	private string createLengthLimitComboBoxValue()
	{
		if (string.IsNullOrEmpty(ColumnHeader))
		{
			throw new InvalidOperationException("Column header cannot be null for translation columns.");
		}
		if (IsForAll)
		{
			string text = RentaZoResourceManager.Instance.GetString("MuLiDelimited.ForColumnComboBoxItem.LengthLimit.AllTranslations");
			return string.Format(text, getColumnHeaderToUse());
		}
		return getColumnHeaderToUse();
	}

	private string createStandardComboBoxValue()
	{
		if (IsForAll)
		{
			return LocalizedStrings.AllColumns;
		}
		return getColumnHeaderToUse();
	}

	private string createTranslationComboBoxValue()
	{
		if (string.IsNullOrEmpty(ColumnHeader))
		{
			throw new InvalidOperationException("Column header cannot be null for translation columns.");
		}
		return getColumnHeaderToUse();
	}

	/// <summary>
	/// The item has no header, so only codes 2 and 3 give a value, while 5 and 7 throw.
	/// </summary>
	public static ForColumnComboBoxItem CreateAllColumns(ushort meaning)
	{
		return new ForColumnComboBoxItem
		{
			ColumnMeaning = meaning,
			IsForAll = true
		};
	}

	/// <summary>
	/// A non-empty alternative header takes precedence over ColumnHeader.
	/// </summary>
	private string getColumnHeaderToUse()
	{
		if (!string.IsNullOrEmpty(AlternativeColumnHeader))
		{
			return AlternativeColumnHeader;
		}
		return ColumnHeader;
	}
}
