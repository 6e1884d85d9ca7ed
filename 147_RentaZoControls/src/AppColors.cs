using System.Drawing;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Controls
{
	/// <summary>
	/// Colours the program's pages share (in no part of the first commit; its callers are 120's
	/// ProjectOverviewControl and 108's TabControlEx, which 147 builds).
	/// </summary>
	public static class AppColors
	{
		/// <summary>The user's page background colour.</summary>
		public static Color CustomBackColor => UserApplicationData.CustomBackColor;
	}
}
