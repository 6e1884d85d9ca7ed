namespace RentaZo.Controls.WPF.Common
{
	/// <summary>
	/// How a search property's value is edited in the search-expression grid (in no part of the first commit;
	/// written from its callers: PropertyDefiniton/ReferenceCollection, both EditSearchExpressionForms and the
	/// search parsers of 120 and 136). Each name the callers use is its own kind.
	/// </summary>
	public enum EditGridCellTypeEnum
	{
		None,
		Default,
		Text,
		String,
		Double,
		Combo,
		Singlelist,
		Date,
		DateTime,
		Boolean,
		BooleanWithGui,
		CheckBox
	}
}
