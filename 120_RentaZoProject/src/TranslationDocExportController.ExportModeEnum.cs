namespace RentaZo.Project
{
	/// <summary>
	/// The export modes of TranslationDocExportController (the enum is in no part): the modes BiLingualExportOption
	/// and its factories name, written from those callers; the controller's own file (src/TranslationDocExportController.cs,
	/// the other half of this partial class) names its older modes by these, and adds TXT (plain text).
	/// </summary>
	public partial class TranslationDocExportController
	{
		public enum ExportModeEnum
		{
			Normal,
			RentaZoBilingual,
			XLIFF,
			BilingualRTF,
			TwoColumnRTF,
			TXT
		}
	}
}
