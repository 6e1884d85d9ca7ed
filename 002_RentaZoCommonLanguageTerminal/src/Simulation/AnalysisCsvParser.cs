/*
 * Turns a semicolon-separated analysis report into one AnalyzedDocument per data row. The first
 * two lines form the header: parseHeader prefixes each second-line column with the latest
 * non-blank first-line label, giving keys such as "Total-Words". addDocument matches each field
 * against these keys, copying the totals and summing weighted counts, where each match category's
 * count is multiplied by its entry in the weights dictionary. Any exception during reading makes
 * the whole parse return null, and so does input with fewer than three lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.Common.LanguageTerminal.Simulation
{
	public class AnalysisCsvParser
	{
		/// <summary>
		/// WordCount and CharacterCount hold raw totals; the weighted fields accumulate each
		/// category's count times its weight.
		/// </summary>
		public class AnalyzedDocument
		{
			public long WordCount = 0;
			public decimal WeightedWordCount = 0.0M;
			public long CharacterCount = 0;
			public decimal WeightedCharacterCount = 0.0M;
			public string Name;
         public Guid Id;
		}

		private List<AnalyzedDocument> documents;
		/// <summary>
		/// Must contain every key addDocument looks up for the columns present (XTranslated,
		/// Context, Repetition, Exact, 95-99, 85-94, 75-84, 50-74, NoMatch); a missing key throws
		/// and ParseCsv returns null.
		/// </summary>
		private Dictionary<string, decimal> weights;

		public AnalysisCsvParser(Dictionary<string, decimal> weights)
		{
			this.weights = weights;
		}

		public List<AnalyzedDocument> ParseCsv(string csv)
		{
			// Newline count plus one; for example "a\nb\nc" gives 3, the minimum for two header
			// lines and one row. A trailing newline adds one to the count without adding a row, so
			// the capacity below is only a hint.
			int numLines = (from c in csv where (c == '\n') select c).Count () + 1;
			if (numLines < 3)
				return null;
			// Replaced on each call; addDocument appends to this field.
			documents = new List<AnalyzedDocument> (numLines - 2);
			// A bad number, GUID, file field or missing weight key in any row returns null,
			// discarding the rows already parsed.
			try
			{
				using (TextReader textReader = new StringReader(csv))
				{
					string[] header = parseHeader(textReader);
					int lineNumber = 0;
					for (string line = textReader.ReadLine(); line != null; line = textReader.ReadLine())
					{
						// No quoting is handled, so a ';' inside a value shifts later columns. An
						// empty line still adds a document with default values.
						string[] fields = line.Split(';');
                  addDocument(header, fields);
						lineNumber++;
					}
				}
			}
			catch { return null; }
			return documents;
		}//ParseCsv

		private static string[] parseHeader(TextReader textReader)
		{
			string[] firstHeaderLine = textReader.ReadLine().Split(';');
			string[] secondHeaderLine = textReader.ReadLine().Split(';');
			string firstHeaderElement = "";
			// Example: first line ";Total;" and second line "File;Words;Characters" give "File",
			// "Total-Words" and "Total-Characters", because the label carries forward until
			// another appears. Columns before the first label stay unprefixed and untrimmed.
			for (int i = 0; i < secondHeaderLine.Length; i++)
			{
				if (i < firstHeaderLine.Length && !string.IsNullOrWhiteSpace(firstHeaderLine[i]))
					firstHeaderElement = firstHeaderLine[i];
				if (!string.IsNullOrWhiteSpace(firstHeaderElement))
					secondHeaderLine[i] = firstHeaderElement + "-" + secondHeaderLine[i].Trim();
			}
         // secondHeaderLine will have items like "X-translated-Words" and "X-translated-Characters"
         return secondHeaderLine;
		}//parseHeader

     private void addDocument(string[] header, string[] fields)
		{
			AnalyzedDocument current = new AnalyzedDocument ();
			// Only columns present in both header and row are read; extra fields are ignored, and
			// unknown headers match no case.
			for (int i = 0; i < Math.Min(header.Length, fields.Length); i++)
			{
				switch (header[i])
				{
					// Drops the first 7 characters and the last one before taking the file name; a
					// field shorter than 8 characters throws.
					case "File": current.Name = Path.GetFileName (fields[i].Substring(7, fields[i].Length - 7 - 1)); break;
					// A malformed value throws FormatException and fails the whole parse.
					case "Document ID": current.Id = new Guid(fields[i]); break;

               // whole documents
					case "Total-Words":
						// The int cast truncates toward zero, so "12,7" gives 12.7 and then 12; a
						// value beyond the int range throws OverflowException.
						current.WordCount = (int)stringToDecimal (fields[i]);
						break;
					case "Total-Characters":
						current.CharacterCount = (int)stringToDecimal (fields[i]);
						break;

               // X-Translated
					case "X-translated-Words":
						// Weighted fields add instead of assign; for example, 100 words at weight
						// 0.25 add 25.
						current.WeightedWordCount += weights["XTranslated"] * stringToDecimal (fields[i]);
						break;
					case "X-translated-Characters":
						current.WeightedCharacterCount += weights["XTranslated"] * stringToDecimal (fields[i]);
						break;

               // Context
					case "101%-Words":
						current.WeightedWordCount += weights["Context"] * stringToDecimal (fields[i]);
						break;
					case "101%-Characters":
						current.WeightedCharacterCount += weights["Context"] * stringToDecimal (fields[i]);
						break;

               // Repetition
					case "Repetitions-Words":
						current.WeightedWordCount += weights["Repetition"] * stringToDecimal (fields[i]);
						break;
					case "Repetitions-Characters":
						current.WeightedCharacterCount += weights["Repetition"] * stringToDecimal (fields[i]);
						break;

               // 100%
					case "100%-Words":
						current.WeightedWordCount += weights["Exact"] * stringToDecimal (fields[i]);
						break;
					case "100%-Characters":
						current.WeightedCharacterCount += weights["Exact"] * stringToDecimal (fields[i]);
						break;

               // 95-99% Fuzzy
					case "95% - 99%-Words":
						current.WeightedWordCount += weights["95-99"] * stringToDecimal (fields[i]);
						break;
					case "95% - 99%-Characters":
						current.WeightedCharacterCount += weights["95-99"] * stringToDecimal (fields[i]);
						break;

               // 85-94% Fuzzy
					case "85% - 94%-Words":
						current.WeightedWordCount += weights["85-94"] * stringToDecimal (fields[i]);
						break;
					case "85% - 94%-Characters":
						current.WeightedCharacterCount += weights["85-94"] * stringToDecimal (fields[i]);
						break;

               // 75-84% Fuzzy
					case "75% - 84%-Words":
						current.WeightedWordCount += weights["75-84"] * stringToDecimal (fields[i]);
						break;
					case "75% - 84%-Characters":
						current.WeightedCharacterCount += weights["75-84"] * stringToDecimal (fields[i]);
						break;

               // 50-74% Fuzzy
					case "50% - 74%-Words":
						current.WeightedWordCount += weights["50-74"] * stringToDecimal (fields[i]);
						break;
					case "50% - 74%-Characters":
						current.WeightedCharacterCount += weights["50-74"] * stringToDecimal (fields[i]);
						break;

               // No match
					case "No match-Words":
						current.WeightedWordCount += weights["NoMatch"] * stringToDecimal (fields[i]);
						break;
					case "No match-Characters":
						current.WeightedCharacterCount += weights["NoMatch"] * stringToDecimal (fields[i]);
						break;
				}//switch
			}//for
			documents.Add (current);
		}//addDocument

		private decimal stringToDecimal(string str)
		{
			// Commas become dots before the invariant-culture parse, so "1,5" reads as 1.5.
			// "1,234.5" becomes "1.234.5" and throws FormatException.
			return Convert.ToDecimal(str.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
		}//stringToDecimal
	}//class AnalysisCsvParser
}//namespace RentaZo.Common.LanguageTerminal.Simulation
