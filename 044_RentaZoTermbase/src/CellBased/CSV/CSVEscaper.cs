/*
 * Prepares one value for a CSV cell. Line breaks become "<br/>" and tabs become spaces. A value
 * that holds the delimiter or a double quote has its quotes doubled and is wrapped in quotes.
 */
using System.Text;
using RentaZo.Termbase.Common.CellBased;

namespace RentaZo.Termbase.CellBased.CSV
{
	public static class CSVEscaper
	{
		public static string EscapeValue(string value, char delimiter)
		{
			StringBuilder stringBuilder = new StringBuilder(value);
			// The two-character pairs are replaced first so that each pair becomes one "<br/>"
			// rather than two.
			stringBuilder.Replace("\n\r", "<br/>");
			stringBuilder.Replace("\r\n", "<br/>");
			stringBuilder.Replace("\n", "<br/>");
			stringBuilder.Replace("\r", "<br/>");
			stringBuilder.Replace('\t', ' ');
			if (value.IndexOf(delimiter) != -1 || value.IndexOf("\"") != -1)
			{
				stringBuilder.Replace("\"", "\"\"");
				stringBuilder.Insert(0, "\"");
				stringBuilder.Append("\"");
			}
			return stringBuilder.ToString();
		}
	}
}
