using System.IO;
using System;
using System.Text;
using System.Globalization;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// Base class for CSV parsers.
	/// </summary>
	public abstract class CsvParserBase
	{
		/// <summary>
		/// Fallback formats for parseDate, read with the current culture because null is passed as
		/// the provider.
		/// </summary>
		protected static string[] dateFormats = new string[] 
		{ 
			"G",		// 3/12/2009 12:22:13 PM	
			"g",		// 3/12/2009 12:22 PM
			"s",		// 2009-03-12T12:22:13
			"U",		// Thursday, 12 March 2009 13:22:13
			"u",		// 2009-03-12 12:22:13Z
			"F",		// Wednesday, 11 March 2009 4:42:43 PM
			"f",		// Wednesday, 11 March 2009 4:42 PM
			"D",		// Thursday, 12 March 2009
			"d",		// 3/12/2009
			"R",		// Thu, 12 Mar 2009 12:22:13 GMT
			"r"			// Thu, 12 Mar 2009 12:22:13 GMT
		};

		// Some help formatting dates, parsing is hard
		protected static CultureInfo cultureEnUs = new CultureInfo("en-US");

		protected string sourceFile;
		protected Stream sourceStream;
		protected TextReader sr;

		// Read State
		protected int linesRead = 0;
		StringBuilder term = new StringBuilder();
		protected char closingChar;
		StringBuilder end = new StringBuilder();
		protected long position = 0;

		// When set to nonnegative, will stop parsing when given number of characters has been read from the source.
		protected long maxChars = -1;

		// number of lines to check during filetype autodetection
		protected int sampleLines = 256;

		protected int allEntryCount = 0;
		protected int importedEntryCount = 0;

		protected bool errorParseDate = false;

		/// <summary>
		/// The class inheriting this should define what the separator characters are.
		/// </summary>
		protected abstract bool isSep(char ch);

		public CsvParserBase(string sourceFile)
		{
			this.sourceFile = sourceFile;
		}

		public string SourceFile
		{
			get { return this.sourceFile; }
		}

		/// <summary>
		/// A maxChars of 0 makes the stream look finished without reading from it; a negative value
		/// means no limit.
		/// </summary>
		protected int peek()
		{
			if (maxChars == 0)
				return -1;
			return this.sr.Peek();
		}

		// Every character read from our stream should go through here, so we can do things like count lines we read
		protected char nextChar()
		{
			char nextChar = (char)sr.Read();
			if (nextChar == '\n')
				linesRead++;
			position++;
			// The budget counts down only while it is positive, so -1 stays unlimited and 0 stops
			// further reads through peek.
			if (this.maxChars > 0)
				this.maxChars--;
			return nextChar;
		}

		/// <summary>
		/// Reads one field and leaves the separator that ended it in closingChar; at end of input
		/// closingChar is '\n'.
		/// </summary>
		protected string nextTerm()
		{
			string result = String.Empty;
			term.Length = 0;
			this.closingChar = '\n';

			// Leading whitespace is skipped unless it is itself a separator, so a tab delimiter
			// still ends an empty field.
			while (char.IsWhiteSpace((char)peek()) && !isSep((char)peek()))
				nextChar();

			int nextSymbol = peek();
			if (nextSymbol < 0)
				return term.ToString();
			if ((char)nextSymbol == '"')
			{
				nextChar(); // The opening quotation mark

				// We have to deal with two things here:
				// a) SDL Trados' Multiterm exporter generates entries such as the following:
				//		"- <b>voltage:</b> CZ, DLF; - <b>current:</b> CZ, DLF; - 
				//			<b>power consumption:</b> CZ, DLF"
				//    We have to make sure to swiftly skip line-breaks.
				// b) Apparently, Excel adds extra spaces after the ending quotation marks. We have to skip them.

				while ((nextSymbol = peek()) >= 0)
				{
                    // A CRLF inside a quoted field ends the field before the '\n', and the '\r' is
                    // dropped from the text.
                    if (nextSymbol == '\n' && term.Length > 0 && term[term.Length - 1] == '\r')
                    {
                        term.Remove(term.Length - 1, 1);
                        break;
                    }

					char c = nextChar();

					// A doubled quote ("") adds one literal quote; a single quote closes the
					// field.
					if (c == '"')
					{
						nextSymbol = peek();
						if (nextSymbol < 0 || (char)nextSymbol != '"')
							break;
						nextChar();
					}
					term.Append(c);
				}

				end.Length = 0;
				// Text after the closing quote, up to the separator, is appended to the value with
				// trailing spaces trimmed.
				while (peek() >= 0 && !isSep((char)peek()))
					end.Append(nextChar());
				this.closingChar = peek() < 0 ? '\n' : nextChar();
				result = term.Append(end.ToString().TrimEnd()).ToString();
			}
			else
			{
				while (peek() >= 0 && !isSep((char)peek()))
					term.Append(nextChar());
				this.closingChar = peek() < 0 ? '\n' : nextChar();
				result = term.ToString().TrimEnd();
			}
            // The literal tag <br/> becomes CRLF, in both quoted and unquoted fields.
            result = result.Replace("<br/>", "\r\n");
            return result;
		}

		/// <summary>
		/// Parses dates that are of any known format. If the string cannot be parsed,
		/// errorParseDate is set and the default date is returned.
		/// </summary>
		protected DateTime parseDate(string dateString, DateTime defaultDate)
		{
			// The flag is reset on every call, so it only reports the result of the most recent
			// parse.
			errorParseDate = false;

			try
			{
				try
				{
					// Dates such as 12/01/2009 04:22:58 PM (note the am/pm part of it)
					// are parsed wrong on some machines, so this format is tried first.
	                return DateTime.SpecifyKind(DateTime.ParseExact(dateString, "M/d/yyyy h:mm:ss tt", cultureEnUs, System.Globalization.DateTimeStyles.None), DateTimeKind.Utc);
				}
				catch
				{
					try
					{
						// fall-back to the most general format as well
	                    return DateTime.SpecifyKind(DateTime.Parse(dateString), DateTimeKind.Utc);
					}
					catch
					{
						// This last attempt does not set a Kind, so the result is left
						// Unspecified, unlike the two attempts above.
						return DateTime.ParseExact(dateString, dateFormats, null, DateTimeStyles.AllowWhiteSpaces);
					}
				}
			}
			catch
			{
				this.errorParseDate = true;
				return defaultDate;
			}
		}

        /// <summary>
        /// Open file using Encoding object
        /// and detect actual delimiters
        /// </summary>
        public char DetectDelimiter(Encoding encoding)
        {
            // Points the shared reader field at this file, because peek and nextChar read through
            // this.sr rather than the local variable.
            using (TextReader sr = this.sr = new StreamReader(this.sourceFile, encoding))
            {
                return DetectDelimiter(sr);
            }
        }

        /* Note on the implementation of this function:
           -We have a sample of first N lines of the file that we try to parse with csv logic that ignores quoted text
           -For each of three delimiters (tab, comma and semicolon), the score S[dlm] stays positive only if all
                non-empty lines of the sample have the same amount of that delimiter in them. If some line has a
                different count than the first non-empty line, S[dlm] becomes -1.
           -Lines containing only whitespace are skipped.

           The function chooses the first delimiter with a positive score in the order of precedence:
           tab is most preferred, comma second, semicolon lowest of three. If none qualifies, or the file is empty,
           this returns '\t'.
        */
        /// <summary>
        /// Try to detect delimiters based on following logic:
        /// -Consume first set amount of lines
        /// -For each line, count delimiters and compare with the count in the first non-empty line
        /// -Choose tab, comma or semicolon, in this order, whose count is the same on every line
        /// </summary>
        public char DetectDelimiter(TextReader sr)
        {
            // The sample ends after sampleLines newlines, at end of input, or once all three
            // scores are -1.
            this.sr = sr;
            linesRead = 0;
            char c;
            int tabS = 1, commaS = 1, semicolonS = 1;
            int tabC = 0, commaC = 0, semicolonC = 0;

            bool skipEmpty = true;
            bool inQuote = false;
            bool inValue = true;
            // A separator inside quotes is not counted; a quoted value can span several lines.
            while (linesRead < sampleLines && peek() >= 0 && (tabS > 0 || commaS > 0 || semicolonS > 0))
            {
                c = this.nextChar();
                if (inQuote)
                {
                    if (c == '"') inQuote = false;
                }
                else
                {
                    if (inValue && !char.IsWhiteSpace(c))
                        inValue = false;
                    switch (c)
                    {
                        case '"': inQuote = true; break;
                        case '\t': tabC++; break;
                        case ',': commaC++; break;
                        case ';': semicolonC++; break;
                        case '\n':
                            // Line counts are taken from the first line that has any
                            // non-whitespace character, and later lines must match them exactly.
                            if (skipEmpty)
                            {
                                if (!inValue)
                                {
                                    skipEmpty = false;
                                    // A zero count gives a score of 0, so that delimiter can never
                                    // win.
                                    tabS = tabC;
                                    commaS = commaC;
                                    semicolonS = semicolonC;
                                }
                            }
                            else if (!inValue)
                            {
                                if (tabS != tabC)
                                    tabS = -1;
                                if (commaS != commaC)
                                    commaS = -1;
                                if (semicolonS != semicolonC)
                                    semicolonS = -1;
                            }
                            tabC = commaC = semicolonC = 0;
                            inValue = true;
                            break;
                    }
                }
            }

            // The last line is never checked unless it ends with '\n'.
            if (tabS > 0) return '\t';
            else if (commaS > 0) return ',';
            else if (semicolonS > 0) return ';';
            else return '\t';
        }


    }
}
