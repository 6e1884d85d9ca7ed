/*
 * Splits a PHP script into one output string of alternating segments: code wrapped in mmqphpcode
 * CDATA tags, and the contents of string literals or heredocs wrapped in mmqphptext tags.
 * ConvertPhpScript walks the script once. It hands heredocs, arrays, quoted strings and comments
 * to helpers that return how many characters they consumed and write into the shared phpCode,
 * phpText and convertedValue builders. A quoted string becomes text only outside square brackets,
 * outside a case label, and outside round brackets unless those belong to an imported function
 * call. The static ReplacePhpTags separately rewrites PHP script tags in an HTML file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using RentaZo.Common;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.HTML
{
	internal class PHPConverter
	{
		/// <summary>
		/// Finished output, with code and text segments appended in script order.
		/// </summary>
		readonly StringBuilder convertedValue = new StringBuilder();
		/// <summary>
		/// Code characters gathered since the last flush; flushed into convertedValue as a code
		/// segment whenever a text segment starts, and once at the end.
		/// </summary>
		readonly StringBuilder phpCode = new StringBuilder();
		/// <summary>
		/// Pending text of one string literal or heredoc body; cleared right after each flush.
		/// </summary>
		readonly StringBuilder phpText = new StringBuilder();

		/// <summary>
		/// The text wrappers are readonly fields rather than constants because the constructor may
		/// extend them with a CDATA section.
		/// </summary>
		readonly string mmqPhpTextStart = "<mmqphptext>";
		readonly string mmqPhpTextEnd = "</mmqphptext>";
		const string mmqPhpCodeStart = "<mmqphpcode><![CDATA[";
		const string mmqPhpCodeEnd = "]]></mmqphpcode>";
		readonly string script;
		/// <summary>
		/// Depth of square brackets; while it is above zero, quoted strings such as array keys stay
		/// in the code.
		/// </summary>
		byte betweenBrackets = 0;
		/// <summary>
		/// Depth of round brackets; quotes inside them stay code unless functionFound is set.
		/// </summary>
		byte betweenRoundBrackets = 0;
		/// <summary>
		/// Set by the word case and cleared by the next colon, so a quoted case label stays code.
		/// </summary>
		bool inCase = false;
		/// <summary>
		/// Imported function names, sorted descending; assigned only when importFunctionStrings is
		/// true, and every use sits behind that flag.
		/// </summary>
		readonly string[] importedPhpFunctions;
		readonly bool importFunctionStrings;
		/// <summary>
		/// functionFound marks that an imported function name was just read; functionNr counts the
		/// round brackets opened since then and clears functionFound when it drops back to zero.
		/// </summary>
		bool functionFound = false;
		byte functionNr = 0;

		/// <summary>
		/// When interpretPhpTextAsHtml is false, text segments become
		/// &lt;mmqphptext&gt;&lt;![CDATA[ ... ]]&gt;&lt;/mmqphptext&gt;, so their content is kept
		/// as character data; code segments are always CDATA.
		/// </summary>
		public PHPConverter(string script, string[] importedPhpFunctions, bool importFunctionStrings, bool interpretPhpTextAsHtml)
		{
			this.script = script;
			this.importFunctionStrings = importFunctionStrings;

			if (!interpretPhpTextAsHtml)
			{
				mmqPhpTextStart += "<![CDATA[";
				mmqPhpTextEnd = "]]>" + mmqPhpTextEnd;
			}

			// Descending order places a longer name before a shorter name that is its prefix, so
			// checkPresenceOfFunction, which returns the first hit, tries the longer name first.
			if (importFunctionStrings)
				this.importedPhpFunctions = importedPhpFunctions.OrderByDescending(s => s).ToArray();
		}

		/// <summary>
		/// The builders and counters are not reset when this starts, so a second call on the same
		/// instance appends to the first result.
		/// </summary>
		public string ConvertPhpScript()
		{
			int currentIndex = 0;
			bool jumpedOverFunctionName = false;
			var phpArrayMatcHelper = new PHPArrayMatcHelper(script);
			while (currentIndex < script.Length)
			{
				// The bounds check keeps Substring from running past the end when fewer than three
				// characters remain.
				if (currentIndex + 2 < script.Length && script.Substring(currentIndex, 3).Equals("<<<"))
				{
					// Each helper here gets the script from the current index on and returns the
					// number of characters it consumed; continue skips the single-character
					// handling below.
					currentIndex += processHeredoc(script.Remove(0, currentIndex));
					continue;
				}
				// PHPArrayMatcHelper is asked at every index whether an array literal starts
				// there, and it supplies the bracket character and style for processArray.
				if (phpArrayMatcHelper.ArrayFound(currentIndex))
				{
					currentIndex += processArray(script.Remove(0, currentIndex), phpArrayMatcHelper.ArrayBracketCharValue, phpArrayMatcHelper.IsRoundBracketArray);
					continue;
				}
				if (script[currentIndex] == '\'' || script[currentIndex] == '\"')
				{
					// For example, $a["k"] and f("x") stay code, while echo "Hi" produces the text
					// segment Hi.
					if (((betweenBrackets != 0 || (betweenRoundBrackets != 0 && !functionFound)) || inCase))
						currentIndex += skipQuotedText(script.Remove(0, currentIndex));
					else
						currentIndex += processQuotedText(script.Remove(0, currentIndex));
					continue;
				}
				if (currentIndex + 1 < script.Length && script.Substring(currentIndex, 2).Equals("//") || (script[currentIndex] == '#') || (currentIndex + 1 < script.Length && script.Substring(currentIndex, 2).Equals("/*")))
				{
					currentIndex += processComment(script.Remove(0, currentIndex));
					continue;
				}
				// Bracket characters are still appended as code below; these branches only track
				// nesting.
				if (script[currentIndex] == '[')
					betweenBrackets++;
				else if (script[currentIndex] == ']')
					betweenBrackets--;
				else if (script[currentIndex] == '(')
				{
					// Only round brackets opened after an imported function name count toward
					// functionNr.
					if (functionFound)
						functionNr++;
					betweenRoundBrackets++;
				}
				else if (script[currentIndex] == ')')
				{
					if (functionFound)
					{
						functionNr--;
						if (functionNr == 0)
							functionFound = false;
					}
					betweenRoundBrackets--;
				}
				else if (script[currentIndex] == ':')
				{
					// A colon ends a case label; the word case, matched next in any
					// capitalization, sets inCase.
					if (inCase)
						inCase = false;
				}
				else if (currentIndex + 3 < script.Length && script.Substring(currentIndex, 4).ToLower(CultureInfo.InvariantCulture).Equals("case"))
					inCase = true;
				else if (importFunctionStrings)
					currentIndex += processFunction(script, currentIndex, ref jumpedOverFunctionName);

				// processFunction leaves currentIndex on the last character of the name it already
				// appended, so that character is skipped once and the flag is reset;
				// currentIndex++ then moves past the name.
				if (!jumpedOverFunctionName)
					phpCode.Append(script[currentIndex]);
				else
					jumpedOverFunctionName = false;
				currentIndex++;
			}
			// Flushes any trailing code; an empty remainder adds no segment.
			if (phpCode.Length != 0)
				convertedValue.Append(mmqPhpCodeStart + phpCode + mmqPhpCodeEnd);

			return convertedValue.ToString();
		}

		/// <summary>
		/// Looks for an imported function name at the script start, after a whitespace character or
		/// after -&gt;, and counts it only when optional whitespace and ( follow. On a hit it
		/// appends the prefix and the name to phpCode. It returns an offset that leaves the caller
		/// on the name's last character. For example, whitespace at index 5 followed by echo(
		/// appends " echo" and returns 4 - 1 + 1 = 4, so the loop lands on index 9, skips it and
		/// continues at 10.
		/// </summary>
		int processFunction(string script, int indexCurrentPos, ref bool jumpedOverFunctionName)
		{
			int addNoOfCharactersToIndex = 0;
			int nr = -1;
			if (indexCurrentPos == 0)
				nr = checkPresenceOfFunction(script, 0);
			else if (Char.IsWhiteSpace(script[indexCurrentPos]))
			{
				nr = checkPresenceOfFunction(script, indexCurrentPos + 1);
				addNoOfCharactersToIndex = 1;
			}
			else if (indexCurrentPos + 1 < script.Length && script.Substring(indexCurrentPos, 2).Equals("->"))
			{
				nr = checkPresenceOfFunction(script, indexCurrentPos + 2);
				addNoOfCharactersToIndex = 2;
			}

			if (nr != -1)
			{
				functionFound = true;
				phpCode.Append(script.Substring(indexCurrentPos, addNoOfCharactersToIndex + this.importedPhpFunctions[nr].Length));
				jumpedOverFunctionName = true;
				return this.importedPhpFunctions[nr].Length - 1 + addNoOfCharactersToIndex;
			}
			return 0;
		}

		/// <summary>
		/// Returns the position in importedPhpFunctions of the first name found at index, or -1.
		/// The script text is lowercased with the invariant culture while stored names are compared
		/// as they are, so names stored with capital letters cannot match. Any whitespace, line
		/// breaks included, may sit between the name and the bracket.
		/// </summary>
		int checkPresenceOfFunction(string text, int index)
		{
			for (int i = 0; i < importedPhpFunctions.Length; i++)
			{
				int functionLength = importedPhpFunctions[i].Length;
				if (index + functionLength - 1 < text.Length && text.Substring(index, functionLength).ToLower(CultureInfo.InvariantCulture).Equals(importedPhpFunctions[i]))
				{
					int nextIndex = index + functionLength;
					while (nextIndex < text.Length && Regex.Match(text[nextIndex].ToString(), @"\s").Success)
						nextIndex++;

					if (nextIndex < text.Length && text[nextIndex] == '(')
						return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Copies the opening line, &lt;&lt;&lt; plus its line break, into phpCode. It derives the
		/// closing identifier by dropping the line break, leading spaces or tabs, and surrounding
		/// quotes. For example, "&lt;&lt;&lt;  'EOT'\n" gives EOT and consumes 11 characters before
		/// the body. If there is no line break, Remove yields an empty string and Substring(3)
		/// throws, which is reported as a syntax problem.
		/// </summary>
		int processHeredoc(string heredocString)
		{
			try
			{
				int currentIndex = 0;
				string beginningOfHeredoc = heredocString.Remove(heredocString.IndexOf('\n') + 1);
				phpCode.Append(beginningOfHeredoc);
				string heredocIdentifier = beginningOfHeredoc.Substring(3);
				currentIndex += heredocIdentifier.Length + 3;

				if (heredocIdentifier.EndsWith("\r\n"))
					heredocIdentifier = heredocIdentifier.Remove(heredocIdentifier.Length - 2);
				else if (heredocIdentifier.EndsWith("\n"))
					heredocIdentifier = heredocIdentifier.Remove(heredocIdentifier.Length - 1);

				int leftTrim = firstNonSpaceOrTabCharacter(heredocIdentifier);
				if (leftTrim != 0)
					heredocIdentifier = heredocIdentifier.Remove(0, leftTrim);

				if ((heredocIdentifier.StartsWith("'") && heredocIdentifier.EndsWith("'")) ||
				    (heredocIdentifier.StartsWith("\"") && heredocIdentifier.EndsWith("\"")))
					heredocIdentifier = heredocIdentifier.Substring(1, heredocIdentifier.Length - 2);

				currentIndex += processHeredocText(heredocString.Substring(currentIndex), heredocIdentifier);
				return currentIndex;
			}
			catch (ArgumentOutOfRangeException)
			{
				throw new Exception("Problem with heredoc/nowdoc syntax!");
			}
		}

		/// <summary>
		/// Reads the body line by line into phpText until a line that starts with the identifier
		/// followed by a semicolon and a line break, so the closing line must carry both. It then
		/// flushes the gathered code, including the opening line, as one code segment and the body
		/// as one text segment. The closing line starts the next phpCode. The returned count covers
		/// every body line and the closing line.
		/// </summary>
		int processHeredocText(string heredocText, string identifier)
		{
			int currentIndex = 0;
			string beginningOfHeredocText = heredocText.Substring(0, heredocText.IndexOf('\n') + 1);
			heredocText = heredocText.Remove(0, beginningOfHeredocText.Length);
			currentIndex += beginningOfHeredocText.Length;

			while (!(beginningOfHeredocText.StartsWith(identifier + ";\r\n") || beginningOfHeredocText.StartsWith(identifier + ";\n")))
			{
				// When no line break remains, Substring takes zero characters, so an empty line
				// here means the input ended without a closing identifier.
				if (beginningOfHeredocText.Length == 0)
					throw new Exception("Heredoc/nowdoc closing identifier missing!");

				phpText.Append(beginningOfHeredocText);

				beginningOfHeredocText = heredocText.Substring(0, heredocText.IndexOf('\n') + 1);
				heredocText = heredocText.Remove(0, beginningOfHeredocText.Length);
				currentIndex += beginningOfHeredocText.Length;
			}

			// A heredoc with no body lines still produces an empty text segment.
			convertedValue.Append(mmqPhpCodeStart + phpCode + mmqPhpCodeEnd);
			phpCode.Length = 0;
			convertedValue.Append(mmqPhpTextStart + phpText + mmqPhpTextEnd);
			phpText.Length = 0;
			phpCode.Append(beginningOfHeredocText);
			return currentIndex;
		}

		/// <summary>
		/// Counts leading spaces and tabs; an identifier that is empty or made only of them runs
		/// off the end and is reported as missing.
		/// </summary>
		int firstNonSpaceOrTabCharacter(string text)
		{
			try
			{
				int currentIndex = 0;
				while (text[currentIndex] == ' ' || text[currentIndex] == '\t')
					currentIndex++;

				return currentIndex;
			}
			catch (IndexOutOfRangeException)
			{
				throw new Exception("Heredoc/nowdoc syntax identifier missing!");
			}
		}

		/// <summary>
		/// Copies the opener up to and including the first bracket character, such as array( or [,
		/// as code, then lets processArrayText handle the elements; the return value covers both
		/// parts. An opener with nothing after its bracket is rejected.
		/// </summary>
		int processArray(string arrayString, char arrayBracketValue, bool isRoundBracketArray) 
		{
			int currentIndex = 0;
			string beginningOfArrayText = arrayString.Remove(0, arrayString.IndexOf(arrayBracketValue) + 1);

			if (!String.IsNullOrEmpty(beginningOfArrayText))
			{
				phpCode.Append(arrayString.Substring(0, arrayString.IndexOf(arrayBracketValue) + 1));

				currentIndex += arrayString.Substring(0, arrayString.IndexOf(arrayBracketValue) + 1).Length;
				currentIndex += processArrayText(beginningOfArrayText, isRoundBracketArray);
			}
			else
				throw new Exception("Problem with array() / [] values!");


			return currentIndex;
		}

		/// <summary>
		/// Walks the elements of one array up to its closing bracket, collecting characters in a
		/// PHPArrayValueStore. The stored characters go to phpCode and convertedValue at each
		/// unquoted =&gt;, comma, closing bracket or comment, and at quotes that IsQuotePartOfValue
		/// rejects. Nested arrays recurse through processArray after the pending characters go to
		/// phpCode. The count includes the closing bracket; running out of input first throws.
		/// </summary>
		int processArrayText(string arrayString, bool isRoundBracketArray)
		{
			int currentIndex = 0;
			var phpArrayValueStore = new PHPArrayValueStore(arrayString, mmqPhpCodeStart, mmqPhpCodeEnd, mmqPhpTextStart, mmqPhpTextEnd);
			while (currentIndex < arrayString.Length && phpArrayValueStore.ClosingBracketFound == false)
			{
				if (phpArrayValueStore.ArrayFound(currentIndex))
				{
					phpArrayValueStore.AddBeforeQuoteToStringBuilderAndResetIt(phpCode);
					currentIndex += processArray(arrayString.Substring(currentIndex), phpArrayValueStore.ArrayBracketCharValue, phpArrayValueStore.IsRoundBracketArray);
					continue;
				}
				if (arrayString[currentIndex] == '\'' || arrayString[currentIndex] == '\"')
				{
					if (!phpArrayValueStore.IsQuotePartOfValue(arrayString[currentIndex]))
					{
						phpArrayValueStore.AddStoreValuesToStringBuilders(phpCode, convertedValue);
					}
					phpArrayValueStore.ProcessQuote(arrayString[currentIndex]);
					currentIndex++;
					continue;
				}

				if (currentIndex + 1 < arrayString.Length && arrayString.Substring(currentIndex, 2).Equals("=>") && phpArrayValueStore.BetweenQuotes == false)
				{
					phpArrayValueStore.AddCharacterToStore(arrayString[currentIndex]);
					phpArrayValueStore.AddCharacterToStore(arrayString[currentIndex + 1]);
					phpArrayValueStore.AddStoreValuesToStringBuilders(phpCode, convertedValue);
					// KeyValuePairOperatorFound stays true from => until the next comma, closing
					// bracket or comment.
					phpArrayValueStore.KeyValuePairOperatorFound = true;
					currentIndex += 2;
					continue;
				}

				if (arrayString[currentIndex] == ',' && phpArrayValueStore.BetweenQuotes == false)
				{
					phpArrayValueStore.AddCharacterToStore(arrayString[currentIndex]);
					phpArrayValueStore.AddStoreValuesToStringBuilders(phpCode, convertedValue);
					phpArrayValueStore.KeyValuePairOperatorFound = false;
					currentIndex++;
					continue;
				}

				// A round-bracket array closes at ) and a square-bracket array at ]; either one
				// counts only outside quotes.
				if ((arrayString[currentIndex] == ')' & isRoundBracketArray && phpArrayValueStore.BetweenQuotes == false) ||
				    (arrayString[currentIndex] == ']' && !isRoundBracketArray && phpArrayValueStore.BetweenQuotes == false))
				{
					phpArrayValueStore.AddCharacterToStore(arrayString[currentIndex]);
					phpArrayValueStore.AddStoreValuesToStringBuilders(phpCode, convertedValue);
					phpArrayValueStore.ClosingBracketFound = true;
					phpArrayValueStore.KeyValuePairOperatorFound = false;
					currentIndex++;
					continue;
				}

				if (phpArrayValueStore.BetweenQuotes == false && ((currentIndex + 1 < arrayString.Length && arrayString.Substring(currentIndex, 2).Equals("//")) || (arrayString[currentIndex] == '#') || (currentIndex + 1 < arrayString.Length && arrayString.Substring(currentIndex, 2).Equals("/*"))))
				{
					phpArrayValueStore.AddStoreValuesToStringBuilders(phpCode, convertedValue);
					currentIndex += processComment(arrayString.Remove(0, currentIndex));
					phpArrayValueStore.KeyValuePairOperatorFound = false;
					continue;
				}

				phpArrayValueStore.AddCharacterToStore(arrayString[currentIndex]);
				currentIndex++;
			}

			if (!phpArrayValueStore.ClosingBracketFound)
				throw new Exception("Closing bracket for array() / [] not found.");

			return currentIndex;
		}

		/// <summary>
		/// Copies a quoted string, both quotes included, into phpCode unchanged and returns its
		/// full length. For 'abc' the remainder abc' has its closing quote at 3, giving 1 + 3 + 1 =
		/// 5. A missing closing quote throws.
		/// </summary>
		int skipQuotedText(string quotedString)
		{
			char quote = quotedString[0];
			int currentIndex = 1;

			phpCode.Append(quote);
			quotedString = quotedString.Remove(0, 1);

			bool lastQuoteFound = false;
			int lastQuoteIndex = findNextQuote(ref lastQuoteFound, quotedString, quote);

			if (lastQuoteFound)
				phpCode.Append(quotedString.Substring(0, lastQuoteIndex + 1));
			else
				throw new Exception("Key value not enclosed betweem quotes. ( ex: var[\"name\"] )");

			currentIndex += lastQuoteIndex + 1;
			return currentIndex;
		}

		/// <summary>
		/// Returns the index of the first quote character not directly preceded by a backslash and
		/// sets lastQuoteFound; for ab\'c' with quote ' that index is 5. Without such a quote it
		/// returns the last index and leaves the flag false, so callers check the flag before using
		/// the index.
		/// </summary>
		int findNextQuote(ref bool lastQuoteFound, string quotedText, char quote)
		{
			for (int currentIndex = 0; !lastQuoteFound && currentIndex < quotedText.Length; currentIndex++)
			{
				if (quotedText[currentIndex] == quote)
				{
					if (currentIndex != 0)
					{
						if (quotedText[currentIndex - 1] != '\\')
						{
							lastQuoteFound = true;
							return currentIndex;
						}
					}
					else
					{
						lastQuoteFound = true;
						return currentIndex;
					}
				}
			}
			return quotedText.Length - 1;
		}

		/// <summary>
		/// Turns one string literal into a text segment. For echo "Hi"; the code segment is echo ",
		/// the text is Hi, and phpCode then holds the closing " before the loop continues at ;.
		/// Backslash-escaped quotes stay in the text as written. An empty literal "" yields an
		/// empty text segment, and a quote as the script's last character throws.
		/// </summary>
		int processQuotedText(string quotedString)
		{
			char quote = quotedString[0];
			int currentIndex = 1;

			phpCode.Append(quote);
			quotedString = quotedString.Remove(0, 1);
			if (quotedString.Length != 0)
			{
				bool lastQuoteFound = false;
				int lastQuoteIndex = findNextQuote(ref lastQuoteFound, quotedString, quote);

				if (lastQuoteFound)
				{
					convertedValue.Append(mmqPhpCodeStart + phpCode + mmqPhpCodeEnd);
					phpCode.Length = 0;
					phpText.Append(quotedString.Substring(0, lastQuoteIndex));
					convertedValue.Append(mmqPhpTextStart + phpText + mmqPhpTextEnd);

					phpText.Length = 0;
					phpCode.Append(quote);
					currentIndex += lastQuoteIndex + 1;
				}
				else
					throw new Exception("End quote missing from text!");
			}
			else
				throw new Exception("End quote missing from text!");

			return currentIndex;
		}

		/// <summary>
		/// Either way the comment goes to phpCode as code and the consumed length is returned.
		/// </summary>
		int processComment(string commentString)
		{
			int currentIndex = 0;
			if (commentString.StartsWith("/*"))
				currentIndex += processMultiLineComment(commentString);
			else
				currentIndex += processSingleLineComment(commentString);

			return currentIndex;
		}

		/// <summary>
		/// Takes the comment up to, but not including, the next line break, which is left for the
		/// caller's loop. When no line break follows, the comment must end with ?&gt; or %&gt;, and
		/// those two characters are left unconsumed; otherwise it throws.
		/// </summary>
		int processSingleLineComment(string commentString)
		{
			string singleLinceComment = commentString.Contains('\n') ? commentString.Remove(commentString.IndexOf('\n')) : String.Empty;
			if (singleLinceComment.Length == 0)
			{
				if (commentString.EndsWith("?>") || commentString.EndsWith("%>"))
					singleLinceComment = commentString.Substring(0, commentString.Length - 2);
				else
					throw new Exception("Problem with single line comment!");
			}

			phpCode.Append(singleLinceComment);
			return singleLinceComment.Length;
		}

		int processMultiLineComment(string commentString)
		{
			int currentIndex = 0;
			string commentRow = commentString.Remove(commentString.IndexOf('\n') + 1);

			if (commentRow.Length == 0)
			{
				if (!commentString.Contains("*/"))
					throw new Exception(" /* comment not closed! ( */ missing)");

				commentRow = commentString;
			}

			while (!commentRow.Contains("*/"))
			{
				currentIndex += commentRow.Length;
				phpCode.Append(commentRow);
				commentString = commentString.Remove(0, commentRow.Length);
				commentRow = commentString.Remove(commentString.IndexOf('\n') + 1);
				if (commentRow.Length == 0)
				{
					if (!commentString.Contains("*/"))
						throw new Exception(" /* comment not closed! ( */ missing)");

					commentRow = commentString;
				}
			}

			phpCode.Append(commentRow.Remove(commentRow.IndexOf("*/")));
			currentIndex += commentRow.Remove(commentRow.IndexOf("*/")).Length;
			return currentIndex;
		}

		/// <summary>
		/// Copies an HTML file event by event through RentaZoXmlReader into a new file in the given
		/// code page. An opening script tag whose language attribute is php, in any capitalization,
		/// becomes &lt;?php_repl, and the matching closing tag becomes php_repl?&gt;.
		/// numberOfScriptTags counts every script tag, so the closing marker is written only when
		/// the outermost script closes. All other events are written back unchanged from FullValue.
		/// </summary>
		public static bool ReplacePhpTags(string filePath, string phpFileModifiedPath, int usedImportCodePage) // Returns true if file contained php  
		{
			IFileSystem fs = DocConverterFileSystem.Default;
			bool containsPhp = false;
			bool phpScriptInThisScript = false;
			byte numberOfScriptTags = 0;

			using (Stream streamXmlSource = fs.File.OpenRead(filePath))
			using (StreamReader srawhtml = new StreamReader(streamXmlSource))
			using (Stream streamXml = fs.File.Create(phpFileModifiedPath))
			using (StreamWriter swraw = new StreamWriter(streamXml, Encoding.GetEncoding(usedImportCodePage)))
			using (RentaZoXmlReader xreader = new RentaZoXmlReader(srawhtml))
			{
				while (!xreader.EOF)
				{
					xreader.Read();
					string txt = xreader.FullValue; // Valid both for text and tag events
					if (xreader.State == RentaZoXmlReaderStates.stag)
						if (xreader.Tag.Name.ToLower(CultureInfo.InvariantCulture) == "script")
						{
							if (xreader.Tag.Type == RentaZoXmlITagType.Opening)
							{
								numberOfScriptTags++;
								#region Checking if script uses php
								foreach (var attr in xreader.Tag.Attributes)
									if (attr.Name.ToLower(CultureInfo.InvariantCulture) == "language" && attr.Value.ToLower(CultureInfo.InvariantCulture) == "php")
									{
										phpScriptInThisScript = true;
										txt = "<?php_repl ";
										containsPhp = true;
										break;
									}
								#endregion
							}
							else if (xreader.Tag.Type == RentaZoXmlITagType.Closing)
							{
								numberOfScriptTags--;
								if (numberOfScriptTags == 0 && phpScriptInThisScript)
								{
									txt = " php_repl?>";
									phpScriptInThisScript = false; 
								}
							}
						}
					swraw.Write(txt);
				}
			}
			return containsPhp;
		}
	}
}
