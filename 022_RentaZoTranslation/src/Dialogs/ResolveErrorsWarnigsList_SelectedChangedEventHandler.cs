using RentaZo.CoreStructures;

namespace RentaZo.Controls
{
	/// <summary>
	/// The QA list's selection settled on an entry (null when nothing is selected). Declared beside 147's older copy
	/// of ErrorsWarningsListControl, which stays out; written for 022's copy and 120's resolve lists.
	/// </summary>
	public delegate void ResolveErrorsWarnigsList_SelectedChangedEventHandler(object sender, SegmentCheckInfo i);
}
