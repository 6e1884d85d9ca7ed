namespace RentaZo.Controls
{
	/// <summary>
	/// An entry of the QA list was double-clicked (rowIndex: its grid row, which is its index in the list's data source).
	/// Declared beside 147's older copy of ErrorsWarningsListControl, which stays out.
	/// </summary>
	public delegate void ResolveErrorsWarnigsList_DblClickEventHandler(object sender, int rowIndex);
}
