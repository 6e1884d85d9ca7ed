namespace RentaZo.TEX.Gui
{
	/// <summary>
	/// Written from NewTermExtractionSessionForm's calls (in no part): which data sources the new term
	/// extraction session can draw on, and which are ticked or may be narrowed to a selection at first.
	/// </summary>
	public class NewTermExtractSessionFormGuiDefaults
	{
		public bool TranslationDocsAvailable { get; set; }
		public bool TranslationDocsSelectionAvailable { get; set; }
		public bool LiveDocsAvailable { get; set; }
		public bool LiveDocsSelected { get; set; }
		public bool LiveDocsSelectionAvailable { get; set; }
		public bool TMsAvailable { get; set; }
		public bool TMsSelected { get; set; }
		public bool TMsSelectionAvailable { get; set; }
		public bool TBsAvailable { get; set; }
	}
}
