/*
 * Models a rectangular block of worksheet cells, parsed from absolute references such as
 * $A$1:$C$5, whole columns or whole rows, along with an optional comment cell and context cell
 * written in A1 notation with optional '$' anchors. Column letters and numbers convert through
 * Col2Num and Num2Col, which together cover one- and two-letter columns. For any cell inside the
 * block, GetCommentForCell and GetContextForCell shift the relative parts of those anchors by the
 * cell's offset from the block's top-left corner. Ranges round-trip through XML as a Range element
 * whose text is the ToString3 form and whose attributes hold the anchors. IsIncludedInAnyRange
 * finds the first stored range that wholly contains a given block.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Xml;
using System.Linq;
using System.Globalization;

namespace RentaZo.DocConverters.MSExcel
{
    /// <summary>
    /// Linearization options
    /// </summary>
    public enum LinearizationDirOptions
    {
        /// <summary>
        /// Linearize contents: left to right, then top to bottom
        /// </summary>
        LRTD,

        /// <summary>
        /// Linearize contents: right to left, then top to bottom
        /// </summary>
        RLTD,

        /// <summary>
        /// Linearize contents: top to bottom, then left to right
        /// </summary>
        TDLR,

        /// <summary>
        /// Linearize contents: top to bottom, then right to left
        /// </summary>
        TDRL
    }

    /// <summary>
    /// Every field is a string, int or bool, so instances serialize with no extra setup.
    /// </summary>
    [Serializable]
    public class MyRange
    {
        /// <summary>
        /// Set only when AddCommentCell parses a valid cell, and cleared at the start of every
        /// parse, so a failed parse also drops a previously valid comment anchor.
        /// </summary>
        public bool hasComment = false;
        /// <summary>
        /// Comment anchor as column letters plus row number; each relative flag is true when that
        /// part had no '$', and only relative parts shift per cell in GetCommentForCell.
        /// </summary>
        private string commentColumn;
        private bool isCommentColumnRelative;
        private int commentRow;
        private bool isCommentRowRelative;

        /// <summary>
        /// Context anchor, kept in the same scheme as the comment anchor and filled by
        /// AddContextCell.
        /// </summary>
        public bool hasContext = false;
        private string contextColumn;
        private bool isContextColumnRelative;
        private int contextRow;
        private bool isContextRowRelative;

        /// <summary>
        /// Inclusive block bounds; rows are 1-based and columns are letters.
        /// </summary>
        private int startRow;
        private int endRow;
        private string startColumn;
        private string endColumn;
        private string worksheet;

        /// <summary>
        /// XML attribute names written by SaveToXml; LoadFromXml reads the same names as literal
        /// strings.
        /// </summary>
        private const string Att_Comment = "Comment";
        private const string Att_Context = "Context";

        public const string Tag_Range = "Range";
        private const string Val_Yes = "yes";
        private const string Val_No = "no";
        private const string Val_Context = "Context";
        private const string Val_Comment = "Comment";

        /// <summary>
        /// Expects each endpoint in the absolute form that ToString3 writes: $col$row, $col for a
        /// whole column, or $row for a whole row, optionally followed by ':' and an end point. The
        /// worksheet name is stored as given.
        /// </summary>
        public MyRange(string position, string worksheet)
        {
            this.worksheet = worksheet;
            string[] tmp = position.Split(':');
            // Splitting "$B$3" on '$' gives "", "B" and "3", while "$B" or "$3" gives only two
            // parts, which is how the whole-column and whole-row cases are told apart.
            string[] tmpStart = tmp[0].Split('$');
            if (tmpStart.Length == 2)
            {
                // Digits sort below 'A', so a leading letter means a whole column that starts at
                // row 1, and a leading digit means a whole row that starts at column A.
                if (tmpStart[1][0] >= 'A')
                {
                    startColumn = tmpStart[1];
                    startRow = 1;
                }
                else
                {
                    startColumn = "A";
                    startRow = int.Parse(tmpStart[1]);
                }
            }
            else
            {
                startColumn = tmpStart[1];
                startRow = int.Parse(tmpStart[2]);
            }

            // A single reference makes a one-cell block whose end equals its start.
            if (tmp.Length == 1)		// single cell
            {
                endColumn = startColumn;
                EndRow = startRow;
                return;
            }

            tmpStart = tmp[1].Split('$');
            if (tmpStart.Length == 2)
            {
                // An open-ended whole column runs to row 65535, and an open-ended whole row ends
                // at column IV, which is number 256.
                if (tmpStart[1][0] >= 'A')
                {
                    endColumn = tmpStart[1];
                    EndRow = 65535;
                }
                else
                {
                    endColumn = "IV";
                    EndRow = int.Parse(tmpStart[1]);
                }
            }
            else
            {
                endColumn = tmpStart[1];
                EndRow = int.Parse(tmpStart[2]);
            }
        }

        #region properties
        public int StartRow
        {
            get
            {
                return startRow;
            }
            set
            {
                startRow = value;
            }
        }

        public int EndRow
        {
            get
            {
                return endRow;
            }
            set
            {
                endRow = value;
            }
        }

        public string StartColumn
        {
            get
            {
                return startColumn;
            }
            set
            {
                startColumn = value;
            }
        }

        public string EndColumn
        {
            get
            {
                return endColumn;
            }
            set
            {
                endColumn = value;
            }
        }

        public string WorkSheet
        {
            get
            {
                return worksheet;
            }
            set
            {
                worksheet = value;
            }
        }
        #endregion

        public static int Col2Num(string col)
        {
            col = col.ToUpper(CultureInfo.InvariantCulture);
            int x = (int)col[0] - (int)'A';
            x++;
            if (col.Length == 1)
            {
                return x;
            }
            x *= 26;
            x += col[1] - 'A';
            x++;
            return x;
        }

        /// <summary>
        /// Inverse of Col2Num for 1 through 702 ("ZZ"). It shifts to 0-based, takes the last letter
        /// from the remainder and the leading letter from the quotient. For 27: 26 % 26 gives A and
        /// 26 / 26 - 1 gives A, so the result is "AA".
        /// </summary>
        public static string Num2Col(int i)
        {
            i--;
            char c = (char)(i % 26 + (int)'A');
            string result = c.ToString();
            if (i < 26)
            {
                return result;
            }
            c = (char)(i / 26 - 1 + (int)'A');
            return c.ToString() + result;
        }

        public static Color ColorOK
        {
            get
            {
                return System.Drawing.Color.White;
            }
        }

        public static Color ColorBad
        {
            get
            {
                return System.Drawing.Color.Pink;
            }
        }

        /// <summary>
        /// Gives the ToString2 form, with each set anchor appended after a tab, for example
        /// Sheet1!A1:C5 followed by (comment: $D1).
        /// </summary>
        public override string ToString()
        {
            StringBuilder x = new StringBuilder();
            x.Append(this.ToString2());
            if (hasComment)
            {
                x.Append("\t(comment: " + GetCommentCell() + ")");
            }
            if (hasContext)
            {
                x.Append("\t(context: " + GetContextCell() + ")");
            }
            return x.ToString();
        }

        /// <summary>
        /// Parse a comment cell string like: $A1, A$1, A1 or $A$1 into
        /// commentColumn, commentRow and their relativity flags.
        /// </summary>
        /// <param name="cellString">Cell string, like: $A1, A$1, A1 or $A$1</param>
        /// <returns>true if a valid comment cell is added</returns>
        public bool AddCommentCell(string cellString)
        {
            // Flags are reset first, so any early return below leaves hasComment false and both
            // parts marked relative.
            hasComment = false;
            isCommentColumnRelative = true;
            isCommentRowRelative = true;

            // Upper-casing lets "b3" parse the same as "B3".
            cellString = cellString.ToUpper(CultureInfo.InvariantCulture);
            int x = 0;

            if (cellString.Length == x)
            {
                return false;
            }

            if (cellString[x] == '$')
            {
                isCommentColumnRelative = false;
                x++;  // a '$'
            }  // if not relative, leave as is

            this.commentColumn = "";
            // Collects letters up to the first non-letter. The checks below then allow one or two
            // letters no higher than IV, so "IW" or "ABC" return false.
            for (; cellString.Length > x; x++)
            {
                char c = cellString[x];
                if (c < 'A' || c > 'Z')
                {
                    break;
                }
                this.commentColumn += cellString[x].ToString();
            }  // get 1 or 2 letters

            if (commentColumn.Length == 0)
            {
                return false;
            }
            if (commentColumn.Length > 2)
            {
                return false;
            }
            if (commentColumn.Length == 2)
            {
                if (commentColumn[0] > 'I')
                {
                    return false;
                }
                if (commentColumn[0] == 'I' && commentColumn[1] > 'V')
                {
                    return false;
                }
            }

            // Letters with no row part, such as "B" or "$B", fail here.
            if (cellString.Length == x)
            {
                return false;
            }

            if (cellString[x] == '$')
            {
                isCommentRowRelative = false;
                x++;  // a '$'
            }  // if not relative, leave as is

            // The text after the optional row '$' must parse as an integer, so "B$" or "B3X"
            // throws and returns false.
            try
            {
                commentRow = int.Parse(cellString.Substring(x));
            }
            catch
            {
                return false;
            }

            // Rows are limited to 1 through 65535, the same bound the constructor uses for an
            // open-ended column.
            if (commentRow < 1 || commentRow > 65535)
            {
                return false;
            }

            hasComment = true;
            return true;
        }

        /// <summary>
        /// Parse a context cell string like: $A1, A$1, A1 or $A$1 into
        /// contextColumn, contextRow and their relativity flags.
        /// </summary>
        /// <param name="cellString">Cell string, like: $A1, A$1, A1 or $A$1</param>
        /// <returns>true if a valid context cell is added</returns>
        public bool AddContextCell(string cellString)
        {
            // Follows exactly the same parsing rules as AddCommentCell, but writes the context
            // fields and hasContext.
            hasContext = false;
            isContextColumnRelative = true;
            isContextRowRelative = true;

            cellString = cellString.ToUpper(CultureInfo.InvariantCulture);
            int x = 0;

            if (cellString.Length == x)
            {
                return false;
            }

            if (cellString[x] == '$')
            {
                isContextColumnRelative = false;
                x++;  // a '$'
            }  // if not relative, leave as is

            this.contextColumn = "";
            for (; cellString.Length > x; x++)
            {
                char c = cellString[x];
                if (c < 'A' || c > 'Z')
                {
                    break;
                }
                this.contextColumn += cellString[x].ToString();
            }  // get 1 or 2 letters

            if (contextColumn.Length == 0)
            {
                return false;
            }
            if (contextColumn.Length > 2)
            {
                return false;
            }
            if (contextColumn.Length == 2)
            {
                if (contextColumn[0] > 'I')
                {
                    return false;
                }
                if (contextColumn[0] == 'I' && contextColumn[1] > 'V')
                {
                    return false;
                }
            }

            if (cellString.Length == x)
            {
                return false;
            }

            if (cellString[x] == '$')
            {
                isContextRowRelative = false;
                x++;  // a '$'
            }  // if not relative, leave as is

            try
            {
                contextRow = int.Parse(cellString.Substring(x));
            }
            catch
            {
                return false;
            }

            if (contextRow < 1 || contextRow > 65535)
            {
                return false;
            }

            this.hasContext = true;
            return true;
        }

        /// <summary>
        /// Plain A1 form without '$', for example "B3".
        /// </summary>
        public string GetStartCell()
        {
            return this.startColumn + this.StartRow.ToString();
        }

        public string GetEndCell()
        {
            return this.endColumn + this.EndRow.ToString();
        }

        /// <summary>
        /// Rebuilds the anchor in a form AddCommentCell accepts, with '$' before each absolute
        /// part. For example, a parsed "$d3" comes back as "$D3".
        /// </summary>
        public string GetCommentCell()
        {
            StringBuilder x = new StringBuilder();
            if (!isCommentColumnRelative)
            {
                x.Append("$");
            }
            x.Append(commentColumn);
            if (!isCommentRowRelative)
            {
                x.Append("$");
            }
            x.Append(commentRow.ToString());
            return x.ToString();
        }

        /// <summary>
        /// Sheet-qualified block without '$', for example "Sheet1!A1:C5". A single cell still shows
        /// both ends, as in "Sheet1!B3:B3".
        /// </summary>
        public string ToString2()
        {
            StringBuilder x = new StringBuilder();
            x.Append(worksheet + "!");
            x.Append(this.startColumn + this.startRow.ToString() + ":");
            x.Append(this.endColumn + this.endRow.ToString());
            return x.ToString();
        }

        /// <summary>
        /// Fully absolute form such as "Sheet1!$A$1:$C$5". The constructor can parse it back once
        /// LoadFromXml has split off the sheet name, and whole-column or whole-row blocks come back
        /// as explicit bounds.
        /// </summary>
        public string ToString3()
        {
            StringBuilder x = new StringBuilder();
            x.Append(worksheet + "!");
            x.Append("$" + this.startColumn + "$" + this.startRow.ToString() + ":");
            x.Append("$" + this.endColumn + "$" + this.endRow.ToString());
            return x.ToString();
        }

        /// <summary>
        /// Maps the comment anchor to the cell that a given cell in the block should use. Relative
        /// parts move by the cell's offset from the block's top-left corner, and absolute parts
        /// stay fixed. Example: block starting at B1, relative anchor "D1", cell C4. Column is 3 -
        /// 2 + 4 = 5, giving "E"; row is 4 - 1 + 1 = 4; the result is "E4". Only the cell's start
        /// corner is used, and the result never carries '$'.
        /// </summary>
        public string GetCommentForCell(MyRange cell)
        {
            string result = "";

            // Null only while no AddCommentCell call has got past its empty-string check.
            if (commentColumn == null)
            {
                return null;
            }

            if (this.isCommentColumnRelative)
            {
                int i = Col2Num(cell.startColumn) - Col2Num(this.startColumn);
                i += Col2Num(commentColumn);
                result = Num2Col(i);
            }
            else
            {
                result = commentColumn;
            }
            if (this.isCommentRowRelative)
            {
                int i = cell.startRow - this.startRow;
                i += commentRow;
                result += i.ToString();
            }
            else
            {
                result += commentRow.ToString();
            }
            return result;
        }

        public string GetContextCell()
        {
            StringBuilder x = new StringBuilder();
            if (!isContextColumnRelative)
            {
                x.Append("$");
            }
            x.Append(contextColumn);
            if (!isContextRowRelative)
            {
                x.Append("$");
            }
            x.Append(contextRow.ToString());
            return x.ToString();
        }

        /// <summary>
        /// Applies the same offset mapping as GetCommentForCell to the context anchor.
        /// </summary>
        public string GetContextForCell(MyRange cell)
        {
            string result = "";

            if (contextColumn == null)
            {
                return null;
            }

            if (this.isContextColumnRelative)
            {
                int i = Col2Num(cell.startColumn) - Col2Num(this.startColumn);
                i += Col2Num(contextColumn);
                result = Num2Col(i);
            }
            else
            {
                result = contextColumn;
            }
            if (this.isContextRowRelative)
            {
                int i = cell.startRow - this.startRow;
                i += contextRow;
                result += i.ToString();
            }
            else
            {
                result += contextRow.ToString();
            }
            return result;
        }

        #region serialize/deserialize methods
        /// <summary>
        /// Writes a Context attribute and a Comment attribute for whichever cells are set.
        /// </summary>
        public void SaveToXml(XmlTextWriter config)
        {
            // Produces an element like <Range Context="A1" Comment="$D1">Sheet1!$A$1:$C$5</Range>,
            // omitting the attribute for any anchor that is not set.
            config.WriteStartElement(Tag_Range);
            if (this.hasContext)
            {
                config.WriteAttributeString(Att_Context, this.GetContextCell());
            }
            if (this.hasComment)
            {
                config.WriteAttributeString(Att_Comment, this.GetCommentCell());
            }
            config.WriteString(this.ToString3());
            config.WriteEndElement();
        }

        /// <summary>
        /// The caller must position the reader on a Range start element. Attributes are read before
        /// the content because ReadElementContentAsString moves the reader past the end element.
        /// </summary>
        public static MyRange LoadFromXml(XmlTextReader config)
        {
            // we know we are at the start tag
            string strColumn = config.GetAttribute("Comment");
            string strCoLumn = config.GetAttribute("Context");
            string s = config.ReadElementContentAsString();
            // Exactly one '!' is required, so text without one, or a sheet name that contains '!',
            // yields null.
            string[] x = s.Split(new char[] { '!' });
            if (x.Length == 2)
            {
                MyRange r = new MyRange(x[1], x[0]);
                // The Add results are not checked, so an unparsable attribute simply leaves that
                // anchor unset on the returned range.
                if (strColumn != null)
                {
                    r.AddCommentCell(strColumn);
                }
                if (strCoLumn != null)
                {
                    r.AddContextCell(strCoLumn);
                }
                return r;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Returns the first range, in list order, that is on the same worksheet (case-sensitive
        /// name comparison) and fully contains the cell's block, or null if there is none. Cast
        /// throws if any element examined is not a MyRange. Example: B3:B3 lies inside Sheet1!A1:C5
        /// because column 2 is within 1..3 and row 3 is within 1..5.
        /// </summary>
        public static MyRange IsIncludedInAnyRange(ArrayList rangeList, MyRange cell)
        {
            int left, right, top, bottom;
            left = MyRange.Col2Num(cell.StartColumn);
            right = MyRange.Col2Num(cell.EndColumn);
            top = cell.StartRow;
            bottom = cell.EndRow;

            return rangeList.Cast<MyRange>().FirstOrDefault(
                r =>
                    r.WorkSheet == cell.WorkSheet
                    && top >= r.StartRow && bottom <= r.EndRow
                 && left >= MyRange.Col2Num(r.StartColumn) && right <= MyRange.Col2Num(r.EndColumn)
                );
        }
    }
}
