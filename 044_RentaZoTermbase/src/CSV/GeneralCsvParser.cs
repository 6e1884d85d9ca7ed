using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RentaZo.Common;
using RentaZo.Termbase.Common.Server.CsvImport;

namespace RentaZo.Termbase.CSV
{
    /// <summary>
    /// Reads delimited text row by row, handling quoted fields, doubled quotes, CRLF, CR or LF line
    /// ends, and short rows padded to the width of the first row.
    /// </summary>
    public class GeneralCsvParser : IDisposable
    {
        private bool isDisposed;

        /// <summary>
        /// The path of the file being parsed.
        /// </summary>
        public string FilePath { get; private set; }
        /// <summary>
        /// The parser settings.
        /// </summary>
        public CsvParserSettings Settings { get; private set; }
        /// <summary>
        /// An <see cref="IProgressContext"/> object
        /// </summary>
        public IProgressContext ProgressContext { get; private set; }

        // The number of fields in the first row of the file
        private int firstRowFieldCount = -1;
        // If a row has fewer fields than the first row, it adds the missing number of fields at the end of the row
        private bool addMissingEndingCells = true;
        // lock object
        private Object syncRoot = new Object();

        public GeneralCsvParser(string filePath, CsvParserSettings settings, IProgressContext progressContext, FileRowCounter rowCounter, bool addMissingEndingCells = true)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentException("filePath cannot be null or empty.");
            }
            if (settings == null)
            {
                throw new ArgumentException("settings cannot be null");
            }

            FilePath = filePath;
            Settings = settings;
            ProgressContext = progressContext;
            this.rowCounter = rowCounter;
            this.addMissingEndingCells = addMissingEndingCells;
            // Row numbers restart at 0 and are set to 1 on the first character read.
            rowCounter.RowNum = 0;
            if (progressContext != null)
            {
                progressContext.MaxGlobalProgress = 1;
                progressContext.CurrentGlobalProgress = 1;
                progressContext.MaxProgress = 100;
                progressContext.CurrentProgress = 0;
            }
        }

        public GeneralCsvParser(string filePath, CsvParserSettings settings) : this(filePath, settings, null, new FileRowCounter(), true) { }
                       
        // Passes back a CSV file line by line: reads the next row in the CSV (reads the next element of field table to 'fields')
        public bool ReadNextRow(out string[] fields)
        {
            //initializing stream
            if (!initialilzed)
            {
                // The file is opened lazily on the first read; FileShare.Read lets other readers
                // open it at the same time.
                Encoding encoding = Encoding.GetEncoding(Settings.EncodingCodePage);
                fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                reader = new CsvTBStreamReader(fs, encoding);
                initialilzed = true;
            }

            // Blank lines before a row are skipped and yield no empty rows.
            skipEmptyRows();
            bool hasRow = (peekNextChar() != -1);
            List<string> fieldList = new List<string>();
            string field;
            int ch;
            char c;
            
            do    //end of line or end of file
            {
                field = readNextField();
                fieldList.Add(field);
                
                ch = readNextChar();
                c = (char)ch;
            } while ((ch != -1) && (c != '\n'));

            if (firstRowFieldCount == -1)  // in first row the first that was read from file
            {
                // The first row read sets the expected width; if it is the header, data rows are
                // padded to the header width.
                firstRowFieldCount = fieldList.Count;
            } 
            else if (addMissingEndingCells && (fieldList.Count < firstRowFieldCount)) // otherwise
            {   // Adding empty cells at the end of a row to match the number of cells to the first row's
                int countPrev = fieldList.Count;
                for (int i = 0; i < firstRowFieldCount - countPrev; i++ )
                {
                    fieldList.Add("");
                }
            }

            fields = fieldList.ToArray();

            if (ProgressContext != null) // if there exists a progress context in order to write out the progress
                ProgressContext.CurrentProgress = (int)((float)fs.Position / (float)fs.Length * 100);
            // Returns false only when no row was left to read; the last row of a file that does
            // not end in a newline still returns true.
            return hasRow;
        }
                
        private CsvTBStreamReader reader;
        private bool initialilzed = false;
        public FileRowCounter rowCounter;

        //-------------------------------
        // char reading
        //-------------------------------
        // peakNextChar() gives back the next char without upping the file pointer, readNextChar() gets the next char

        private int? preReadChar = null;

        // reads next char from file
        private int readNextChar()
        {
            int ch;
            if (preReadChar != null)
            {
                ch = preReadChar.Value;
                preReadChar = null;
            }
            else
            {
                ch = reader.Read();
            }
            // RowNum becomes 1 on the first character, and each newline then adds one, so it gives
            // the current 1-based line.
            if (rowCounter.RowNum == 0) rowCounter.RowNum = 1;
            if (ch == '\r')
            {
                // CRLF and a lone CR are both turned into a single '\n', so the rest of the parser
                // only checks for '\n'.
                if (reader.Peek() == '\n')
                {
                    reader.Read();
                }
                ch = '\n';
            }
            if (ch == '\n')
            {
                rowCounter.RowNum++;
            }
            return ch;
        }

        // next char, without upping pointer
        private int peekNextChar()
        {
            if (preReadChar != null)
            {
                return preReadChar.Value;
            }
            else
            {
                // A CR found by peeking has to be consumed to look past it, so the normalised '\n'
                // is held in preReadChar for the next read.
                int ch = reader.Peek();
                if (ch == '\r')
                {
                    reader.Read();
                    if (reader.Peek() == '\n')
                    {
                        reader.Read();
                    }
                    preReadChar = '\n';
                    ch = '\n';
                }
                return ch;
            }
        }

        //-------------------------------
        // skip
        //-------------------------------
        // parsing methods

        //reads next field from file (pointed)
        string readNextField()
        {   //skipping unnecessary chars
            field.Length = 0;
            int i = peekNextChar();
            char ch = (char)i;
            // Leading whitespace is skipped, but not the delimiter itself, so a tab delimiter
            // still separates fields.
            while ((i >= 0) && char.IsWhiteSpace(ch) && !isSeparator(ch))
            {
                readNextChar();
                i = peekNextChar();
                ch = (char)i;
            }
            // end of row or end of file, return empty string
            if ((i < 0) || isSeparator(ch))
                return "";

            if (ch == '\"') // field value is in between of quotes
            {
                readNextChar();
                while ((i = peekNextChar()) >= 0)
                {
                    i = readNextChar();
                    ch = (char)i;

                    if (ch == '\"') //end of field
                    {
                        i = peekNextChar();

                        // A quote followed by another quote is an escaped quote and only one is
                        // kept; any other quote ends the quoted part.
                        if ((i < 0) || ('\"' != (char)i))
                        {
                            break;
                        }
                        readNextChar();
                    }
                    field.Append(ch);
                }

                fieldEnd.Length = 0;
                //whitespace filtering
                while (((i = peekNextChar()) >= 0) && !isSeparator((char)i))
                {
                    fieldEnd.Append((char)readNextChar());
                }

                // The literal "<br/>" in a field becomes CRLF.
                return (field.Append(fieldEnd.ToString().TrimEnd())).ToString().Replace("<br/>", "\r\n");
            }
            else
            {
                while (((i = peekNextChar()) >= 0) && !isSeparator((char)i))
                {
                    field.Append((char)readNextChar());
                }
                return field.ToString().TrimEnd().Replace("<br/>", "\r\n");
            }


        }

        //returns with the value whether the given char is separator or not
        bool isSeparator(char ch)
        {
            // A newline always acts as a separator, so fields never run across lines unless they
            // are quoted.
            return (ch == Settings.Delimiter) || (ch == '\n');
        }

        //skips empty rows before content rows
        void skipEmptyRows()
        {
            int i;
            while ((i = peekNextChar()) != -1)
            {
                char ch = (char)i;
                // Whitespace lines are skipped too, but a line starting with the delimiter is a
                // row of empty fields and is kept.
                if ((ch == '\n') || (char.IsWhiteSpace(ch) && !isSeparator(ch)))
                {
                    readNextChar();
                }
                else
                {
                    return;
                }
            }
        }
        //-------------------------------------------------------------- skipping methods end


        FileStream fs;
        /// <summary>
        /// For <see cref="StringBuilder">building</see> the <see cref="field"/> value.
        /// </summary>
        StringBuilder field = new StringBuilder();
        StringBuilder fieldEnd = new StringBuilder();

        #region IDisposable Members
        public void Dispose()
        {
            if (!isDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                try
                {
                    // Only the reader is disposed; it owns the stream wrapping the FileStream.
                    if (disposing && null != reader)
                    {
                        lock (syncRoot)
                        {
                            if (null != reader)
                            {
                                reader.Dispose();
                                reader = null;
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
        #endregion
    }
}
