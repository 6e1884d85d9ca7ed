using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.TTX
{
	/// <summary>
	/// Base class for TTXLogic
	/// </summary>
	internal class TTXLogicBase
	{
		#region Constants
		// consts that are referenced in interface, don't change them without checking/changing ifaces!
		protected const string sklFileName = "doc.ttx";
		protected const string sklLangsFileName = "langs.txt";
		protected const string sklUnitsFileName = "units.txt";
		#endregion

		#region Regular Expressions
		/// <summary>
		/// Proper regex to search for segment targets in the returned text.
		/// </summary>
		protected readonly Regex reTuvTarget = new Regex(@"#￼([0-9]+)￼#");

		/// <summary>
		/// Proper regex to search for Tu tags in the returned text.
		/// </summary>
		protected readonly Regex reTuMQ = new Regex(@"<Tu mqid=""([0-9]+)"">");
		#endregion

		#region Protected methods
		/// <summary>
		/// Gets the file encoding.
		/// </summary>
		/// <param name="filePath">Path of the file.</param>
		/// <returns>File encoding.</returns>
		protected static Encoding getEncoding(string filePath)
		{
			var fileSystem = DocConverterFileSystem.Default;
			Encoding enc = null;

			using (var fs = fileSystem.File.OpenRead(filePath))
			{
				using (var textReader = new XmlTextReader(fs))
				{
					// Reads until the reader reports an encoding, which normally happens at the
					// first node, so the whole file is not parsed.
					while (!textReader.EOF)
					{
						textReader.Read();
						if (textReader.Encoding != null)
						{
							enc = textReader.Encoding;
							break;
						}
					}
				}
			}

			// An empty file or one with no detected encoding is treated as UTF-8.
			if (enc == null)
			{
				enc = Encoding.UTF8;
			}

			// A big-endian UTF-16 encoding is replaced with MyUtf16BE before it is returned.
			if (enc.HeaderName == "unicodeFFFE")
			{
				enc = new MyUtf16BE();
			}

			return enc;
		}

		/// <summary>
		/// Creates the Tu tag. In RentaZo the XTranslate matches have 100-101 percents.
		/// </summary>
		/// <param name="matchRate">Match value.</param>
		/// <param name="translationState">Translation segment status.</param>
		/// <param name="locked">True if the segment is locked.</param>
		/// <returns>The tag.</returns>
		protected static string createTuTag(int matchRate, ushort translationState, bool locked)
		{
			int mr = matchRate;

			// Values above 100 are written as 100, so a 101 match appears as "100" in
			// MatchPercent.
			if (mr > 100)
			{
				mr = 100;
			}

			// calc format
			string or = " Origin=\"undefined\"";

			if (translationState == (ushort)MqSegmentState.ReadyToDeliever || translationState == (ushort)MqSegmentState.Finished)
			{
				// The check uses the unclamped matchRate, so only an exact 101 on a locked segment
				// counts as "xtranslate". Both operands of the single & are always evaluated.
				if (matchRate == 101 & locked)
				{
					or = " Origin=\"xtranslate\"";
				}
				else
				{
					or = " Origin=\"manual\"";
				}
			}
			else if (translationState == (ushort)MqSegmentState.Untranslated)
			{
				// Untranslated segments get no Origin attribute at all. States that are neither
				// finished nor untranslated keep "undefined".
				or = string.Empty;
			}

			string tuTag = "<Tu" + or + " MatchPercent=\"" + mr.ToString() + "\">";
			return tuTag;
		}

		/// <summary>
		/// Creates the content of Tuv tags in MQ20 export.
		/// </summary>
		/// <param name="sb">StringBuilder.</param>
		/// <param name="stext">SectionText.</param>
		/// <param name="start">Start index.</param>
		/// <param name="length">Length of the tag.</param>
		protected static void createTuvContent(StringBuilder sb, SectionText stext, int start, int length)
		{
			// The loop stops when i equals start + length, so length must not be negative, and
			// start + length must not pass the end of Chars.
			for (int i = start; i != start + length; i++)
			{
				SectionChar sch = stext.Chars[i];

				if (sch.Char.HasValue)
				{
					sb.Append(escapeXml(sch.Char.Value, false));
				}
				else
				{
					if (!sch.IsStructuralTag)
					{
						// For "mq:ch" the value is URI-decoded and then escaped. A "tw:it" value
						// is appended raw, so it must already be valid markup.
						if (sch.ITag.Name == "mq:ch")
						{
							// This match on "val" is case-sensitive, while the "tw:it" branch
							// matches its name through eq, ignoring case.
							SectionAttribute ctype = sch.ITag.Attributes.Find(delegate(SectionAttribute x) { return x.Name == "val"; });

							if (ctype != null)
							{
								sb.Append(escapeXml(Uri.UnescapeDataString(ctype.Value), false));
							}
						}

						if (sch.ITag.Name == "tw:it")
						{
							SectionAttribute val = null;
							foreach (SectionAttribute attr in sch.ITag.Attributes)
							{
								if (eq(attr.Name, "val"))
								{
									val = attr;
									break;
								}
							}

							if (val != null)
							{
								sb.Append(val.Value);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Checks if a string equals with an other ignoring case.
		/// </summary>
		/// <param name="a">String A.</param>
		/// <param name="b">String B.</param>
		/// <returns>True if a equals with b, otherwise false.</returns>
		protected static bool eq(string a, string b)
		{
			return a.Equals(b, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Creates XML escaped character.
		/// </summary>
		/// <param name="c">Character.</param>
		/// <param name="escapteQuotes">Escapte quotes.</param>
		/// <returns>Escaped character.</returns>
		protected static string escapeXml(char c, bool escapteQuotes)
		{
			if (c == '&')
			{
				return "&amp;";
			}

			if (c == '<')
			{
				return "&lt;";
			}

			if (c == '>')
			{
				return "&gt;";
			}

			if (escapteQuotes)
			{
				if (c == '\'')
				{
					return "&apos;";
				}

				if (c == '"')
				{
					return "&quot;";
				}
			}

			return new string(c, 1);
		}

		/// <summary>
		/// Creates XML escaped string.
		/// </summary>
		/// <param name="str">String.</param>
		/// <param name="escapeQuotes">Escape quotes.</param>
		/// <returns>Escaped string.</returns>
		protected static string escapeXml(string str, bool escapeQuotes)
		{
			// The ampersand must be replaced first. Otherwise the ampersands in the entities added
			// later would be escaped again, for example "<" would become "&amp;lt;".
			str = str.Replace("&", "&amp;");
			str = str.Replace("<", "&lt;");
			str = str.Replace(">", "&gt;");

			if (escapeQuotes)
			{
				str = str.Replace("'", "&apos;");
				str = str.Replace("\"", "&quot;");
			}

			return str;
		}
		#endregion
	}
}
