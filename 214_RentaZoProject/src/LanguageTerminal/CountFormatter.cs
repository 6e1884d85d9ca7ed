/*
 * Turns a minute count into localized text, choosing an hours-and-minutes format or a minutes-only
 * format.
 */
using System.Text;
using RentaZo.Common;

namespace RentaZo.Project.LanguageTerminal
{
	public static class CountFormatter
	{
		public static string FormatTimeCount(decimal time)
		{
			StringBuilder timeSb = new StringBuilder();
			// Fractions are truncated, so 135.9 gives 2 hours and 15 minutes, while 59 stays
			// minutes only.
			int hours = (int) (time / 60);
			int minutes = (int) (time % 60);
			if (hours > 0)
			{
                return string.Format(RentaZoResourceManager.Instance.GetTrickyString(@"FincancesView.Counts.HoursMinutes"), hours, minutes);
			}
            return string.Format(RentaZoResourceManager.Instance.GetTrickyString(@"FincancesView.Counts.Minutes"), minutes);
		}
	}
}
