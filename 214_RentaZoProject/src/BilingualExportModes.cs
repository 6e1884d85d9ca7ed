using RentaZo.Addins.Common.Utils;
using RentaZo.Common;
using RentaZo.MTInterfaces;

namespace RentaZo.Project
{
	/// <summary>
	/// Extended export modes for bilingual document exports.
	/// </summary>
	public enum BilingualExportModes
	{
		/// <summary>
		/// The values match the first four members of ExportModes.
		/// </summary>
		BilingualRTF,
		XLIFF,
		TwoColumnRTF,
		TableDocx
	}
}
