using RentaZo.Common;

namespace RentaZo.Project
{
	public enum Scope
	{
		Project,
		ProjectForSelectedLanguages,
		SelectedDocuments,
		AllDocuments,
		ActiveDocument,
		Selection,
		FromCursor,
		TM,
		SpecifiedDocuments,
		OpennedDocuments,
		ProjectViews,
		SelectedNamedViews,
		SpecifiedViews,
		OpennedViews,
		/// <summary>
		/// None is the last member. It is not the default value; Project is 0.
		/// </summary>
		None
	}
}
