namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// Raised by CorpusManipulatorControl when the selected corpus row changes: the selected row, or null when none is
	/// selected. Written from that caller; no part holds it.
	/// </summary>
	public delegate void SelectedCorpusChangedEventHandler(CorpusDisplayedRecord record);
}
