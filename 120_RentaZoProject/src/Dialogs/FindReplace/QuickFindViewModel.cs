namespace RentaZo.Project.Dialogs.FindReplace
{
	/// <summary>
	/// Written from its callers (no part holds it): the view model of the quick find panel.
	/// </summary>
	public class QuickFindViewModel : FindReplaceViewModelBase
	{
		/// <param name="changingBetweenAdvancedQuick">True when the panel opens because the user switched
		/// from the advanced view to the quick one (not by a find/replace command).</param>
		public QuickFindViewModel(bool changingBetweenAdvancedQuick = false)
		{
			ChangingBetweenAdvancedQuick = changingBetweenAdvancedQuick;
		}

		public bool ChangingBetweenAdvancedQuick { get; }
	}
}
