namespace RentaZo.Project
{
	/// <summary>
	/// Dialog: asks for the scope in which FindAbbreviationsController looks for abbreviation
	/// candidates; the same scope dialog as the resolve-errors command's. Written from its caller
	/// (FindAbbreviationsController); no part holds it.
	/// </summary>
	public class FindAbbrCandidatesScopeForm : ResolveErrorsWarningsScopeForm
	{
		public FindAbbrCandidatesScopeForm()
		{
			base.Name = "FindAbbrCandidatesScopeForm";
			this.Text = "Find abbreviations";
		}
	}
}
