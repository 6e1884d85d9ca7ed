/*
 * Turns a preview value shaped like a cell reference, such as Sheet1!B3 or B3, into that cell's
 * plain text from the workbook cache; other values pass through unchanged.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace RentaZo.DocConverters.MuLiDelimited;

static class ExternalPreviewHelper
{
	public static string GetPreviewUrl(string previewUrl, WorkBookCellInfoCache cache)
	{
		if (string.IsNullOrEmpty(previewUrl))
		{
			return previewUrl;
		}
		string pattern = "^((?<sheetname>(\\w[^!]*)|('[^']+)')!)?(?<cellindex>([a-z]|[A-Z])+(\\d)+)$";
		Match match = Regex.Match(previewUrl, pattern);
		if (cache != null && match.Success)
		{
			string groupSheetName = match.Groups["sheetname"].Value;
			if (string.IsNullOrEmpty(groupSheetName))
			{
				// Unqualified references read the first sheet.
				groupSheetName = cache.SheetNames.First();
			}
			return cache.GetCell(groupSheetName, match.Groups["cellindex"].Value)?.Text.PlainText;
		}
		return previewUrl;
	}
}
