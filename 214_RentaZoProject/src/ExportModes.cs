using RentaZo.Addins.Common.Utils;
using RentaZo.Common;
using RentaZo.MTInterfaces;

namespace RentaZo.Project
{
	/// <summary>
	/// Extended export modes for language analysis report.
	/// </summary>
	public enum ExportModes
	{
		/// <summary>
		/// The first four names match BilingualExportModes.
		/// </summary>
		BilingualRTF,
		XLIFF,
		TwoColumnRTF,
		TableDocx,
		Normal,
		PlainText,

		// The names the export path check and the automated export use: an XLIFF (bilingual) and a clean export.
		Bilingual = XLIFF,
		Clean = Normal
	}
}
