/*
 * Turns a semicolon-separated analysis report into TestDocument objects with word, character and
 * weighted counts. The first two lines form the header: parseHeader joins category names that span
 * columns with the Words or Characters label below them into keys such as 100%-Words. Each later
 * line becomes one document, whose weighted counts sum each category's count times that category's
 * weight. Input under three lines, or any parsing error, makes ParseCsv return null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.Common.LanguageTerminal.TestData
{
    class AnalysisCsvParser
    {
        /// <summary>
        /// Each weight key that a present column needs must be in the dictionary: XTranslated,
        /// Context, Repetition, Exact, 95-99, 85-94, 75-84, 50-74 and NoMatch. A missing key throws
        /// inside ParseCsv, which then returns null.
        /// </summary>
        public AnalysisCsvParser(Dictionary<string, decimal> weights)
        {
            this.weights = weights;
        }

        /// <summary>
        /// Each call replaces the documents field, and the list returned is that field.
        /// </summary>
        public List<TestDocument> ParseCsv(string csv)
        {
            
            // Rows are counted as line feeds plus one, so "h1\nh2\n" counts 3 and passes, then
            // yields an empty list because no data line follows the header.
            int rowCount = csv.Count(c => c == '\n') + 1;
            if(rowCount < 3)
                return null;

            documents = new List<TestDocument>(rowCount - 2);
            
            try
            {
                using(TextReader textReader = new StringReader(csv))
                {
                    // Consumes the first two lines; every later line becomes one document.
                    string[] header = parseHeader(textReader);
                    int lineCounter = 0;
                    string line = textReader.ReadLine();
                    while(line != null)
                    {
                        // Fields are matched to header keys purely by position.
                        string[] fields = line.Split(delimiter);
                        addDocument(header, fields);
                        line = textReader.ReadLine();
                        lineCounter++;
                    }
                }
            }
            catch 
            {
                // Any exception, such as a missing weight, a bad Guid, an unparsable number or a
                // too-short File cell, discards all rows parsed so far.
                return null;
            }
            return documents;
        }

        #region Private properties and methods

        private const char delimiter = ';';
        private List<TestDocument> documents;
        private Dictionary<string, decimal> weights;

        /// <summary>
        /// Example: the first row ";;100%;;No match;" and the second row "File;Document
        /// ID;Words;Characters;Words;Characters" give File, Document ID, 100%-Words,
        /// 100%-Characters, No match-Words, No match-Characters. A category carries forward over
        /// blank cells until the next one appears. Labels before the first category stay unprefixed
        /// and untrimmed.
        /// </summary>
        private static string[] parseHeader(TextReader textReader)
        {
            string headerLine = textReader.ReadLine();
            string[] countCategories = headerLine.Split(delimiter);
            headerLine = textReader.ReadLine();
            string[] wordsOrChars = headerLine.Split(delimiter);
            string currentCountCategory = "";
            // The loop is driven by the second row; first-row cells beyond its length are ignored.
            for(int i = 0; i < wordsOrChars.Length; i++)
            {
                if(i < countCategories.Length && !string.IsNullOrWhiteSpace(countCategories[i]))
                    currentCountCategory = countCategories[i];
                if(!string.IsNullOrWhiteSpace(currentCountCategory))
                    wordsOrChars[i] = currentCountCategory + '-' + wordsOrChars[i].Trim();
            }
            return wordsOrChars;
        }

        private void addDocument(string[] header, string[] fields)
        {
            TestDocument testDocument = new TestDocument();
            // Columns beyond the shorter of header and row are skipped, and unknown header keys
            // are ignored.
            int length = Math.Min(header.Length, fields.Length);
            for(int i = 0; i < length; i++)
            {
                switch(header[i])
                {
                    case "File":
                        // Drops the first seven characters and the last character of the cell,
                        // then keeps the file name part; a cell shorter than eight characters
                        // throws.
                        testDocument.Name = 
                            Path.GetFileName(fields[i].Substring(7, fields[i].Length - 8));
                        break;
                    case "Document ID":
                        testDocument.Id = new Guid(fields[i]);
                        break;
                    case "X-translated-Words":
                        // Weighted counts accumulate: with an XTranslated weight of 0.25 and a
                        // cell of 120, 30 is added to the running total.
                        testDocument.WeightedWordCount += 
                            weights["XTranslated"] * stringToDecimal(fields[i]);
                        break;
                    case "X-translated-Characters":
                        testDocument.WeightedCharacterCount += 
                            weights["XTranslated"] * stringToDecimal(fields[i]);
                        break;
                    case "101%-Words":
                        testDocument.WeightedWordCount +=
                            weights["Context"] * stringToDecimal(fields[i]);
                        break;
                    case "101%-Characters":
                        testDocument.WeightedCharacterCount +=
                            weights["Context"] * stringToDecimal(fields[i]);
                        break;
                    case "Repetitions-Words":
                        testDocument.WeightedWordCount +=
                            weights["Repetition"] * stringToDecimal(fields[i]);
                        break;
                    case "Repetitions-Characters":
                        testDocument.WeightedCharacterCount +=
                            weights["Repetition"] * stringToDecimal(fields[i]);
                        break;
                    case "100%-Words":
                        testDocument.WeightedWordCount +=
                            weights["Exact"] * stringToDecimal(fields[i]);
                        break;
                    case "100%-Characters":
                        testDocument.WeightedCharacterCount +=
                            weights["Exact"] * stringToDecimal(fields[i]);
                        break;
                    case "95% - 99%-Words":
                        testDocument.WeightedWordCount +=
                            weights["95-99"] * stringToDecimal(fields[i]);
                        break;
                    case "95% - 99%-Characters":
                        testDocument.WeightedCharacterCount +=
                            weights["95-99"] * stringToDecimal(fields[i]);
                        break;
                    case "85% - 94%-Words":
                        testDocument.WeightedWordCount +=
                            weights["85-94"] * stringToDecimal(fields[i]);
                        break;
                    case "85% - 94%-Characters":
                        testDocument.WeightedCharacterCount +=
                            weights["85-94"] * stringToDecimal(fields[i]);
                        break;
                    case "75% - 84%-Words":
                        testDocument.WeightedWordCount +=
                            weights["75-84"] * stringToDecimal(fields[i]);
                        break;
                    case "75% - 84%-Characters":
                        testDocument.WeightedCharacterCount +=
                            weights["75-84"] * stringToDecimal(fields[i]);
                        break;
                    case "50% - 74%-Words":
                        testDocument.WeightedWordCount +=
                            weights["50-74"] * stringToDecimal(fields[i]);
                        break;
                    case "50% - 74%-Characters":
                        testDocument.WeightedCharacterCount +=
                            weights["50-74"] * stringToDecimal(fields[i]);
                        break;
                    case "No match-Words":
                        testDocument.WeightedWordCount +=
                            weights["NoMatch"] * stringToDecimal(fields[i]);
                        break;
                    case "No match-Characters":
                        testDocument.WeightedCharacterCount +=
                            weights["NoMatch"] * stringToDecimal(fields[i]);
                        break;
                    case "Total-Words":
                        // The decimal is cast to int, truncating toward zero, so 12,7 becomes 12;
                        // values beyond the int range throw.
                        testDocument.WordCount = (int)stringToDecimal(fields[i]);
                        break;
                    case "Total-Characters":
                        testDocument.CharacterCount = (int)stringToDecimal(fields[i]);
                        break;
                }
            }
            // A row is added even when none of its columns match a known key.
            documents.Add(testDocument);
        }

        private decimal stringToDecimal(string str)
        {
            // Commas become periods before invariant parsing, so "1,5" and "1.5" both give 1.5; an
            // empty cell throws.
            return Convert.ToDecimal(str.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
