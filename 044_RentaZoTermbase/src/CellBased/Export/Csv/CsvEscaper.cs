/*
 * Fits one value into a delimited cell: line breaks become <br/>, tabs become spaces, and a value
 * holding the delimiter or a quote is wrapped in quotes with its inner quotes doubled.
 */
using System.Text;

namespace RentaZo.Termbase.CellBased.Export.Csv
{
	public static class CsvEscaper
	{
		public static string EscapeValue(string value, char delimiter)
		{
			StringBuilder stringBuilder = new StringBuilder(value);
			// The two-character breaks are replaced first, so "a\r\nb" gives "a<br/>b" and not two
			// breaks.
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
