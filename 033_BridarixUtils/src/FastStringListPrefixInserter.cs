/*
 * Puts a base folder in front of known relative file names that follow a double quote in HTML-like
 * text. The constructor takes the folder of the given file and files each name under a key built
 * from its first two characters. ResolveRelativeFileNames quotes bare href values in the header,
 * decodes percent escapes inside quotes, then scans with two characters of lookahead to prefix
 * each match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security;
using System.IO;

namespace Bridarix.Utils
{
	public class FastStringListPrefixInserter
	{
		private string baseDirectory;

		/// <summary>
		/// Names grouped by the key of their first two characters, so a quote is only compared with
		/// names sharing those two characters.
		/// </summary>
		private Dictionary<UInt32,List<string>> fileNameTable;

		public FastStringListPrefixInserter(string aFileinBaseDir, List<string> stringsToReplace)
		{
			// The added slash ends the folder, e.g. "docs/page.htm" gives "docs/".
			this.baseDirectory = Path.GetDirectoryName(aFileinBaseDir) + @"/";
			this.fileNameTable = new Dictionary<UInt32, List<string>>();

			foreach (string sslash in stringsToReplace) {
				addItemToTable(this.fileNameTable, sslash);
			}
		}

		/// <summary>
		/// resolves relative file names, e.g.
		///     "src=\"/y/1530626.files/image015.gif\"" -> "D:\Trados_TMs_xml_html\"
		/// </summary>
		public string ResolveRelativeFileNames(string text)
		{
			if (this.fileNameTable.Keys.Count == 0) {
				return text;
			}

			text = addMissingAttrQuotesInHeader(text);
			text = resolvePercentageEscapes(text);

			StringBuilder buffer = new StringBuilder();

			char thisPlus1Char = ' ';
			char thisChar = ' ';
			int i = 0; // index into text

			// thisChar trails the loop character by two places, so when it is a quote the next two
			// characters form the lookup key and i indexes the third.
			foreach (char thisPlus2Char in text) {
				++i;
				buffer.Append(thisChar);

				if (thisChar == '"') {
					UInt32 baseDirKey = getKeyForTable(thisPlus1Char, thisPlus2Char);
					if (this.fileNameTable.ContainsKey(baseDirKey)) {
						foreach (string fileName in this.fileNameTable[baseDirKey]) {
							bool match = true;
							// Characters from index 2 on are compared with the text after the key
							// pair; text past the name is not checked, so this is a prefix match.
							for (int nameIndex = 2; nameIndex < fileName.Length; ++nameIndex) {
								if (i + nameIndex - 2 >= text.Length || fileName[nameIndex] != text[i + nameIndex - 2]) {
									match = false;
									break;
								}
							}

							// The first matching entry appends the folder, and only once.
							if (match) {
								// With folder "docs/" and name "img/a.gif", src="img/a.gif"
								// becomes src="docs/img/a.gif".
								buffer.Append(this.baseDirectory);
								break;
							}
						}
					}
				}

				thisChar = thisPlus1Char;
				thisPlus1Char = thisPlus2Char;
			}
			// Flushes the two lagging characters; the two placeholder characters at the start of
			// the buffer are dropped on return.
			buffer.Append(thisChar);
			buffer.Append(thisPlus1Char);

			return buffer.ToString(2, buffer.Length - 2);
		}

		private static string resolvePercentageEscapes(string text)
		{
			if (text.Length < 6) {
				return text; // text too short to have percentage escapes
			}

			// Quote state flips on every double quote; inside quotes a percent sign plus two hex
			// digits becomes that byte's character, e.g. "a%20b" becomes "a b".
			var lres = new StringBuilder();
			bool isInQuotes = false;

			for (int i = 0; i < text.Length; ++i) {
				char c = text[i];

				if (c == '\"') {
					isInQuotes = !isInQuotes;
					lres.Append(c);
				} else if (isInQuotes && c == '%' && i + 2 < text.Length) {
					char leh = text[i + 1];
					char neh = text[i + 2];

					if (Uri.IsHexDigit(leh) && Uri.IsHexDigit(neh)) {
						string hexDigit = leh.ToString() + neh.ToString();
						i += 2;
						char result = (char)(Convert.ToByte(hexDigit, 16));
						lres.Append(result);
					} else {
						lres.Append(c);
					}
				} else {
					lres.Append(c);
				}

			}

			return lres.ToString();
		}

		private static string addMissingAttrQuotesInHeader(string text)
		{
			if (text.Length < 6) {
				return text; // text too short to have href attributes
			}

			var lres = new StringBuilder();

			// If neither "</head>" nor "<body>" occurs, headEnd is -1 and the loop exits at once,
			// leaving the text unchanged.
			int headEnd = text.IndexOf("</head>");
			if (headEnd < 0) {
				headEnd = text.IndexOf("<body>");
			}

			int startIndex = 0,
				resultStringStart = 0;

			// Each search starts at startIndex + 1, so an href= at index 0 is skipped.
			while (true) {
				// GIVEN <link rel=stylesheet type=text/css href=xxph0007-cssfoo-StyleSheet0001.css>
				// WANT  <link rel=stylesheet type=text/css href="xxph0007-cssfoo-StyleSheet0001.css">

				startIndex = text.IndexOf("href=", startIndex + 1);

				if (startIndex == -1 ||
					startIndex > headEnd) {
					break;
				}

				if (text[startIndex + 5] != '\"') {
					// print href=
					lres.Append(text.Substring(resultStringStart, startIndex - resultStringStart + 5));
					lres.Append('\"');

					// go forward
					startIndex = startIndex + 5;

					// print until '>'
					char t;
					while ((t = text[startIndex++]) != '>') {
						lres.Append(t);
					}
					lres.Append('\"');

					// resultStringStart points at the '>', so the bracket is copied with the next
					// chunk.
					resultStringStart = startIndex - 1;
				}
			}
			lres.Append(text.Substring(resultStringStart, text.Length - resultStringStart));

			return lres.ToString();
		}

		private static void addItemToTable(Dictionary<uint, List<string>> fileNameTable, string s)
		{
			UInt32 key = getKeyForTable(s);

			if (!fileNameTable.Keys.Contains(key)) {
				fileNameTable.Add(key, new List<string>());
			}

			fileNameTable[key].Add(s);
		}

		private static UInt32 getKeyForTable(string str)
		{
			if (str.Length == 0) {
				return 0;
			}

			if (str.Length == 1) {
				return str[0];
			}

			// First character fills the high 16 bits, second the low: "im" gives 0x0069006D, the
			// same as getKeyForTable('i', 'm').
			return (((UInt32)str[0]) << 16) + str[1];
		}

		private static UInt32 getKeyForTable(char c1, char c2)
		{
			return (((UInt32)c1) << 16) + c2;
		}

	}
}
