using RentaZo.Common;
using RentaZo.Termbase.Common.Server.CsvImport;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace RentaZo.Termbase.CellBased.Import.Csv.Generic.Parsers
{
    public class GeneralCsvParser : IDisposable
    {
        public int RowIndex { get; private set; }

        public CsvParserSettings Settings { get; private set; }

        private bool isDisposed = false;

        private readonly string filePath;
        private readonly IProgressContext progressContext;
        private FileStream fs;

        private CsvStreamReader reader;
        private bool initialilzed = false;

        private readonly FileRowCounter rowCounter;

        public GeneralCsvParser(string filePath, CsvParserSettings settings, IProgressContext progressContext, FileRowCounter rowCounter)
        {
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentException("filePath cannot be null or empty.");
            this.filePath = filePath;
            this.Settings = settings ?? throw new ArgumentException("settings cannot be null");
            this.progressContext = progressContext;
            this.rowCounter = rowCounter;
            rowCounter.RowNum = 0;

            if (progressContext != null)
            {
                progressContext.MaxGlobalProgress = 1; // We don't want to overshoot the progress after the 1st relevant progress - the progress length plugin will reset the progress after this 1st relevant progress
                progressContext.CurrentGlobalProgress = 1;
                progressContext.MaxProgress = 100;
                progressContext.CurrentProgress = 0;
            }
        }

        public GeneralCsvParser(string filePath, CsvParserSettings settings)
            : this(filePath, settings, null, new FileRowCounter())
        {

        }

        private readonly object syncRoot = new Object();

        /// <summary>
        /// Reads one row of the csv file and fills up the fields array
        /// </summary>
        public bool ReadNextRow(out string[] fields)
        {
            // The file is opened lazily on the first read and then kept open until Dispose, which
            // closes it through the reader.
            if (!initialilzed)
            {
                Encoding encoding = Encoding.GetEncoding(Settings.EncodingCodePage);
                fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                reader = new CsvStreamReader(fs, encoding);
                initialilzed = true;
            }

            // Blank and whitespace-only lines before a row are consumed here and counted in
            // RowIndex, so RowIndex follows physical lines rather than data rows.
            SkipEmptyRows();
            bool hasRow = PeekNextChar() != -1;
            List<string> fieldsList = new List<string>();
            string actField;
            int intChar;
            char actChar;
            do
            {
                actField = ReadNextField();
                fieldsList.Add(actField);
                intChar = ReadNextChar();
                actChar = (char)intChar;
            } while (intChar != -1 && actChar != '\n');
            RowIndex++;

            // The first row fixes the expected width. Shorter later rows are padded with empty
            // strings, for example 3 fields against a first row of 5 gets 2 added. Longer rows are
            // left as they are.
            if (firstRowFieldCount == -1)
                firstRowFieldCount = fieldsList.Count;
            else if (addMissingEndingCells && fieldsList.Count < firstRowFieldCount)
                for (int fieldsToAdd = fieldsList.Count, blank = 0; blank < firstRowFieldCount - fieldsToAdd; blank++)
                    fieldsList.Add("");

            fields = fieldsList.ToArray();

            if (progressContext != null)
                progressContext.CurrentProgress = (int)((float)fs.Position / (float)fs.Length * 100.0f);

            // False means no row was left to read; the last row of a file that does not end in a
            // newline still returns true.
            return hasRow;
        }

        private int? preReadChar = null;
        private int firstRowFieldCount = -1;
        readonly bool addMissingEndingCells = true;

        /// <summary>
        /// Reads one character from the stream
        /// </summary>
        /// <returns>The unicode code of the character, -1 if end of stream</returns>
        private int ReadNextChar()
        {
            int actChar;
            if (preReadChar.HasValue)
            {
                actChar = preReadChar.Value;
                preReadChar = null;
            }
            else
            {
                actChar = reader.Read();
            }
            // The first character read moves the counter from 0 to 1, so a file with content
            // counts as starting on row 1.
            if (rowCounter.RowNum == 0)
                rowCounter.RowNum = 1; // We suppose that an empty line at the start of the file will not be abundant noise, thus it is not an actual excel row

            /*
             * We need to handle the following cases:
             * 1. CR LF: this is the preferred line terminator by the csv format
             * 2.    CR: in some cases this can occur that a row ends with only the CR
             * 3.    LF: we already handle this case...
             * ... and NO new line character of any kind at the end of the document
             */
            if (actChar == 13) // CR
            {
                // CR LF and a lone CR are both turned into a single LF, so the callers only ever
                // see '\n' as the line terminator.
                if (reader.Peek() == 10)
                    reader.Read();
                actChar = 10; // It will be read either in the case above (CR+LF) or it will not be read at all in the 2nd lonley CR case
            }
            if (actChar == 10 /* LF */)
                rowCounter.RowNum++;

            return actChar;
        }

        /// <summary>
        /// Peeks the next character form the stream
        /// </summary>
        /// <returns>The unicode code of the character, -1 if end of stream</returns>
        private int PeekNextChar()
        {
            if (preReadChar.HasValue)
                return preReadChar.Value;
            int retInt = reader.Peek();
            // The CR is consumed during the peek and an LF is stored in preReadChar. The next
            // ReadNextChar then returns that LF without touching the stream again, which keeps
            // peek and read in agreement.
            if (retInt == 13)
            {
                reader.Read();
                if (reader.Peek() == 10)
                    reader.Read();
                preReadChar = 10;
                retInt = 10;
            }
            return retInt;
        }

        /// <summary>
        /// Reads the next field (together with its whitespaces if quoted)
        /// </summary>
        /// <returns>Read field</returns>
        private string ReadNextField()
        {
            string retField;
            StringBuilder fieldStr = new StringBuilder();
            StringBuilder whiteSpacesStr = new StringBuilder();

            int intChar = PeekNextChar();
            char actChar = (char)intChar;
            // Leading whitespace is skipped, but not a delimiter that is itself whitespace such as
            // a tab, and not a newline, so empty fields are still detected.
            while (intChar >= 0 && char.IsWhiteSpace(actChar) && !IsSeparator(actChar))
            {
                ReadNextChar();
                intChar = PeekNextChar();
                actChar = (char)intChar;
            }
            if (intChar < 0 || IsSeparator(actChar))
                return "";

            if (actChar == '"')
            {
                ReadNextChar();
                while (PeekNextChar() >= 0)
                {
                    intChar = ReadNextChar();
                    actChar = (char)intChar;
                    if (actChar == '"')
                    {
                        intChar = PeekNextChar();
                        // A doubled quote inside a quoted field stands for one literal quote. A
                        // single quote closes the field.
                        if (intChar >= 0 && (char)intChar == '"') // "" -> "
                            ReadNextChar();
                        else
                            break;
                    }
                    fieldStr.Append(actChar);
                }
                whiteSpacesStr.Length = 0;
                // Any text after the closing quote up to the separator is kept, with its trailing
                // whitespace trimmed. So "ab"  c gives ab  c.
                while ((intChar = PeekNextChar()) >= 0 && !IsSeparator((char)intChar))
                    whiteSpacesStr.Append((char)ReadNextChar());
                retField = fieldStr.Append(whiteSpacesStr.ToString().TrimEnd()).ToString();
            }
            else
            {
                while ((intChar = PeekNextChar()) >= 0 && !IsSeparator((char)intChar))
                    fieldStr.Append((char)ReadNextChar());
                retField = fieldStr.ToString().TrimEnd();
            }

            // The literal <br/> marker becomes CRLF in both quoted and unquoted fields.
            return retField.Replace("<br/>", "\r\n");
        }

        /// <summary>
        /// Checks whether a character is a separator or not
        /// </summary>
        /// <param name="ch">The character to check</param>
        /// <returns>True if it is a separator</returns>
        private bool IsSeparator(char ch)
        {
            return ch == Settings.Delimiter || ch == '\n';
        }

        private void SkipEmptyRows()
        {
            int intChar;
            while ((intChar = PeekNextChar()) != -1)
            {
                char actChar = (char)intChar;
                // A delimiter counts as content here, so a line such as ",," is read as a row of
                // empty fields and not skipped.
                if (actChar == '\n' || (char.IsWhiteSpace(actChar) && !IsSeparator(actChar)))
                {
                    if (ReadNextChar() == 10)
                        RowIndex++;
                }
                else
                    break;
            }
        }

        public void Dispose()
        {
            if (!isDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// A double-checked lock around the reader so that concurrent Dispose calls close the
        /// stream only once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                try
                {
                    if (disposing)
                    {
                        if (reader != null)
                        {
                            lock (syncRoot)
                            {
                                if (reader != null)
                                {
                                    reader.Dispose();
                                    reader = null;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    isDisposed = true;
                }
            }
        }
    }
}
