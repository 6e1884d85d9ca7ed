namespace RentaZo.Project
{
	/// <summary>
	/// The export modes of TranslationDocExportController (its file, src/TranslationDocExportController.cs, is
	/// left out; the enum is in no part): the modes BiLingualExportOption and its factories name, written from
	/// those callers. The controller's own file joins this class (marked partial) when it is built.
	/// </summary>
	public partial class TranslationDocExportController
	{
		public enum ExportModeEnum
		{
			Normal,
			RentaZoBilingual,
			XLIFF,
			BilingualRTF,
			TwoColumnRTF
		}
	}
}
