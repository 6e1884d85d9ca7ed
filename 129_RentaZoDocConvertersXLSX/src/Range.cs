/*
 * Parses a sheet-qualified A1-style range into sheet, left and right column letters and top and
 * bottom row digits, ordering the corners whatever order the definition gives them. Whole-column
 * and whole-row forms are widened into cell ranges before the main check, and a single cell
 * becomes a one-cell range. SaveDataContent writes the two-corner text from ToString and
 * LoadDataContent passes it back through the constructor; Contains tests a cell against the stored
 * bounds. Equality and hashing compare the five stored strings, not the cells they cover.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;

namespace RentaZo.DocConverters.XLSX
{
    [Serializable]
    internal class Range
    {
        internal const string Tag_Range = "Range";
        const string Att_Definition = "definition";

        internal string Worksheet { get { return this.workseet; } }

        internal string LeftColumn { get { return this.leftColumn; } }

        internal string RightColumn { get { return this.rightColumn; } }

        internal string TopRow { get { return this.topRow; } }

        internal string BottomRow { get { return this.bottomRow; } }

        /// <summary>
        /// Accepts Sheet!A1:B2 or Sheet!A1 with upper-case column letters; only the first form lets
        /// the sheet part contain line feeds, and references with $ do not match.
        /// </summary>
        private static readonly Regex RangeDefinitionValidator = new Regex("((.|\\u000A)+![A-Z]+[0-9]+:[A-Z]+[0-9]+)|(.+![A-Z]+[0-9]+)");

        /// <summary>
        /// Whole-column form such as Sheet1!A:C.
        /// </summary>
        private static readonly Regex RangeFullColumnDefinitionValidator = new Regex("((.|\\u000A)+![A-Z]+:[A-Z]+)");

        /// <summary>
        /// Whole-row form such as Sheet1!2:5.
        /// </summary>
        private static readonly Regex RangeFullRowDefinitionValidator = new Regex("((.|\\u000A)+![0-9]+:[0-9]+)");

        private string workseet = "";

        private string leftColumn = "";

        private string rightColumn = "";

        private string topRow = "";

        private string bottomRow = "";

        /// <summary>
        /// Used only by Clone, which copies the fields without parsing again.
        /// </summary>
        private Range() { }

        public Range(string definition)
        {
            // validate definition string first
            if (IsPerfectMach(definition, RangeFullColumnDefinitionValidator))
            {
                // Example: Sheet1!A:C becomes Sheet1!A1:C and then Sheet1!A1:C1048576, spanning
                // row 1 to row 1048576.
                definition = definition.Insert(definition.LastIndexOf(':'), "1");
                definition += "1048576";
            }
            else if (IsPerfectMach(definition, RangeFullRowDefinitionValidator))
            {
                // Example: Sheet1!2:5 becomes Sheet1!A2:5, then the letters that Base26Extension
                // gives for 16384 go after the colon, so the range runs from column A to that
                // column.
                definition = definition.Insert(definition.LastIndexOf('!') + 1, "A");
                definition = definition.Insert(definition.LastIndexOf(':') + 1, Base26Extension.ToString(16384L));
            }
            // Every form, the widened ones included, must now match the cell-range pattern as a
            // whole, or an ApplicationException is thrown.
            if (!IsPerfectMach(definition))
            {
                throw new ApplicationException("Not valid range definition string.");
            }

            // 1. worksheet
            this.workseet = definition.Substring(0, definition.LastIndexOf('!'));
            // The sheet is everything before the last '!', so sheet names containing '!' stay
            // whole; removing the sheet prefix leaves only the cells, e.g. A1:C5.
            definition = definition.Replace(this.workseet + "!", "");

            // Fix single cell range definition that in some file (two.Three.xlsx) appear without single 
            // comma format as Sheet1!C1 instead of Sheet1!C1:C1                     
            if (!definition.Contains(":"))
            {
                // Sheet1!C1 is handled as C1:C1, so both corners always exist below.
                definition = definition + ":" + definition;
            }
            // 2. top left
            string tl = definition.Substring(0, definition.IndexOf(':'));
            // What remains after the first corner and its colon is the second corner.
            definition = definition.Replace(tl + ":", "");
            // 3. the rest
            string br = definition;
            string tlCol = string.Empty;
            string tlRow = string.Empty;
            string brRow = string.Empty;
            string brCol = string.Empty;
            // split on characters and digits | split on digits
            foreach (char ch in tl)
            {
                // Digits go to the row and every other character to the column, so C12 splits into
                // C and 12.
                if (char.IsDigit(ch))
                {
                    tlRow += ch.ToString();
                }
                else
                {
                    tlCol += ch.ToString();
                }
            }
            foreach (char ch in br)
            {
                if (char.IsDigit(ch))
                {
                    brRow += ch.ToString();
                }
                else
                {
                    brCol += ch.ToString();
                }
            }
            // to which corner belong
            if (Base26Extension.Parse(tlCol) < Base26Extension.Parse(brCol))
            {
                // Whichever column has the smaller Base26Extension.Parse value becomes left; on a
                // tie the else branch stores the same letters either way.
                this.leftColumn = tlCol;
                this.rightColumn = brCol;
            }
            else
            {
                this.leftColumn = brCol;
                this.rightColumn = tlCol;
            }

            if (int.Parse(tlRow) < int.Parse(brRow))
            {
                // Rows are compared as integers, so C10:A2 gives top 2 and bottom 10, not a string
                // ordering.
                this.topRow = tlRow;
                this.bottomRow = brRow;
            }
            else
            {
                this.topRow = brRow;
                this.bottomRow = tlRow;
            }
        }

        public override string ToString()
        {
            // Always the two-corner form, e.g. Sheet1!A2:C10, even when the definition was a
            // single cell or a whole column.
            return this.workseet + "!" +
                   this.leftColumn + this.topRow + ":" +
                   this.rightColumn + this.bottomRow;
        }

        internal Range Clone()
        {
            Range ret = new Range()
            {
                bottomRow = this.bottomRow,
                topRow = this.topRow,
                leftColumn = this.leftColumn,
                rightColumn = this.rightColumn,
                workseet = this.workseet
            };
            return ret;
        }

        /// <summary>
        /// Ordinal, case-sensitive comparison of the stored strings, so ranges whose row texts are
        /// 01 and 1 are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Range objConvRange))
            {
                return false;
            }

            if (objConvRange.leftColumn == this.leftColumn &&
                objConvRange.rightColumn == this.rightColumn &&
                objConvRange.topRow == this.topRow &&
                objConvRange.bottomRow == this.bottomRow &&
                objConvRange.workseet == this.workseet)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Built from the same five fields that Equals compares, so equal ranges hash alike.
            return (this.workseet + this.topRow + this.bottomRow + this.leftColumn + this.rightColumn).GetHashCode();
        }

        internal static bool IsPerfectMach(string definition)
        {
            return IsPerfectMach(definition, RangeDefinitionValidator);
        }
        internal static bool IsPerfectMach(string definition, Regex validator)
        {
            // Requiring one match equal to the whole string acts as anchoring: Sheet1!A1:B2x only
            // matches Sheet1!A1:B2 and is rejected.
            MatchCollection matches = validator.Matches(definition);
            if (matches.Count != 1)
            {
                return false;
            }
            if (matches[0].Value != definition)
            {
                return false;
            }
            return true;
        }

        internal void SaveDataContent(XmlTextWriter writer)
        {
            // Writes an empty Range element whose definition attribute holds the ToString text,
            // which the constructor accepts again on load.
            writer.WriteStartElement(Tag_Range);
            writer.WriteAttributeString(Att_Definition, this.ToString());
            writer.WriteEndElement();
        }

        internal static Range LoadDataContent(XmlTextReader reader)
        {
            // The reader must sit on a Range start element with a definition attribute, otherwise
            // ApplicationException is thrown; a malformed definition throws from the constructor.
            if (reader.Name != Tag_Range || reader.NodeType != XmlNodeType.Element)
            {
                throw new ApplicationException();
            }

            if (!reader.MoveToAttribute(Att_Definition))
            {
                throw new ApplicationException();
            }

            Range ret = new Range(reader.Value);

            return ret;
        }

        /// <summary>
        /// Every bound is inclusive; the sheet name must match exactly, columns are compared by
        /// Base26Extension.Parse and rows as longs. Example: Sheet1!B2:D4 contains rows 2 and 4 of
        /// column B but not row 5.
        /// </summary>
        internal bool Contains(string worksheetname, long row, string column)
        {
            if (this.workseet != worksheetname)
            {
                return false;
            }

            if (Base26Extension.Parse(leftColumn) > Base26Extension.Parse(column))
            {
                return false;
            }

            if (Base26Extension.Parse(rightColumn) < Base26Extension.Parse(column))
            {
                return false;
            }

            if (long.Parse(topRow) > row)
            {
                return false;
            }

            if (long.Parse(bottomRow) < row)
            {
                return false;
            }
            return true;
        }
    }
}
