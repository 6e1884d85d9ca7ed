/*
 * When the source and target languages differ in direction, flips an HTML preview to the target's
 * direction: it sets the <html> tag's dir attribute, then swaps quoted rtl/ltr values and
 * text-align values by literal replacement; matching directions return the string unchanged.
 */
using System;
using System.Globalization;

namespace Bridarix.Utils.Utils
{
	public class HtmlPreviewBidiHelper
	{
		public static string InvertDirectionAttributesInPreviewHtml(string htmlStr, bool sourceLangRightToLeft, bool targetLangRightToLeft)
		{
			if (sourceLangRightToLeft && !targetLangRightToLeft)
			{
				htmlStr = setDirForHTMLElement(htmlStr, "ltr");
				// Replace is case-sensitive here, so only all-lowercase and all-uppercase quoted
				// values change; a value such as "Rtl" is left alone.
				htmlStr = htmlStr.Replace("\"rtl\"", "\"ltr\"");
				htmlStr = htmlStr.Replace("\"RTL\"", "\"ltr\"");
				htmlStr = htmlStr.Replace("'rtl'", "'ltr'");
				htmlStr = htmlStr.Replace("'RTL'", "'ltr'");
				htmlStr = htmlStr.Replace("text-align:right", "text-align:left");
			}
			else if (!sourceLangRightToLeft & targetLangRightToLeft)
			{
				htmlStr = setDirForHTMLElement(htmlStr, "rtl");
				htmlStr = htmlStr.Replace("\"ltr\"", "\"rtl\"");
				htmlStr = htmlStr.Replace("\"LTR\"", "\"rtl\"");
				htmlStr = htmlStr.Replace("'ltr'", "'rtl'");
				htmlStr = htmlStr.Replace("'LTR'", "'rtl'");
				htmlStr = htmlStr.Replace("text-align:left", "text-align:right");
			}
			return htmlStr;
		}

		private static string setDirForHTMLElement(string s, string dir)
		{
			int htmlIndex = s.ToLower(CultureInfo.InvariantCulture).IndexOf("<html");
			if (htmlIndex == -1)
			{
				return s;
			}
			int i = htmlIndex;
			// Leaves i one past the first '>', so the substring taken below includes the closing
			// bracket.
			while (s[i++] != '>')
			{
			}
			string fixedHtmlElement = setDirElementFromString(s.Substring(htmlIndex, i - htmlIndex), dir);
			return s.Substring(0, htmlIndex) + fixedHtmlElement + s.Substring(i);
		}

		private static string setDirElementFromString(string s, string dir)
		{
			int dirIndex = s.ToLower(CultureInfo.InvariantCulture).IndexOf("dir=");
			if (dirIndex > -1)
			{
				int index = dirIndex + 4;
				// The value ends at a space or '>'; for <html dir="rtl"> the five characters
				// "rtl", quotes included, are replaced.
				while ((s[index] != ' ') && (s[index] != '>'))
				{
					index++;
					if (index >= s.Length)
					{
						break;
					}
				}
				dirIndex += 4;
				index -= dirIndex;
				s = s.Remove(dirIndex, index).Insert(dirIndex, "\"" + dir + "\"");
			}
			else
			{
				// Offset 5 is just after "<html", so <html> becomes <html dir="ltr">.
				s = s.Insert(5, " dir=\"" + dir + "\"");
			}
			return s;
		}
	}
}
