/*
 * Reads delimited text one character at a time from a TextReader: nextTerm splits it into terms,
 * DetectDelimiter guesses the delimiter from a sample, and parseDate parses dates leniently.
 * Derived importers supply isSep, and sr must be set before peek, nextChar or nextTerm are used;
 * DetectDelimiter sets it itself. nextChar keeps linesRead, position and the optional maxChars
 * budget up to date. nextTerm leaves in closingChar the separator it consumed, or '\n' at end of
 * input.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;
using System.Windows.Forms;

namespace RentaZo.Common
{
	public abstract class CSVImporterBase
	{
		protected static string[] dateFormats = { "G", "g", "s", "U", "u", "F", "f", "D", "d", "R", "r" };
		protected static CultureInfo cultureEnUs = new CultureInfo("en-US");

		protected string sourceFile;
		protected Stream sourceStream;
		protected TextReader sr;
		protected int linesRead;
		protected char closingChar;
		protected long position;
		protected int allEntryCount;
		protected int importedEntryCount;
		protected bool errorParseDate;

		/// <summary>
		/// -1 means no limit: nextChar only counts down a positive budget, and peek reports end of
		/// input (-1) once the budget reaches 0.
		/// </summary>
		protected long maxChars = -1;
		/// <summary>
		/// DetectDelimiter stops after this many line feeds.
		/// </summary>
		protected int sampleLines = 256;
		protected abstract bool isSep(char ch);

		public CSVImporterBase(string sourceFile)
		{
			this.sourceFile = sourceFile;
		}

		protected int peek()
		{
			if (maxChars == 0)
				return -1;
			return sr.Peek();
		}

		protected char nextChar()
		{
			char res = (char)sr.Read();
			if (res == '\n')
				linesRead++;
			position++;
			if (maxChars > 0)
				--maxChars;
			return res;
		}

		StringBuilder term = new StringBuilder();
		StringBuilder end = new StringBuilder();

		/// <summary>
		/// Leading whitespace that is not a separator is skipped. A term starting with '"' runs to
		/// the next lone quote, with "" giving one quote, and any text after that quote up to the
		/// separator is appended with its trailing whitespace trimmed; so "a""b" x; yields a"b x.
		/// Other terms run to the separator and are trimmed at the end. Returns "" at end of input.
		/// </summary>
		protected string nextTerm()
		{
			string res = "";
			term.Length = 0;
			closingChar = '\n';
			while (peek() >= 0 && char.IsWhiteSpace((char)peek()) && !isSep((char)peek()))
				nextChar();
			if (peek() < 0)
				return term.ToString();
			if (peek() == '"')
			{
				nextChar();
				while (peek() >= 0)
				{
					char ch = nextChar();
					if (ch == '"')
					{
						if (peek() == '"')
							nextChar();
						else
							break;
					}
					term.Append(ch);
				}

				end.Length = 0;
				while (peek() >= 0 && !isSep((char)peek()))
					end.Append(nextChar());
				closingChar = peek() >= 0 ? nextChar() : '\n';
				res = term.Append(end.ToString().TrimEnd()).ToString();
			}
			else
			{
				while (peek() >= 0 && !isSep((char)peek()))
					term.Append(nextChar());
				closingChar = peek() >= 0 ? nextChar() : '\n';
				res = term.ToString().TrimEnd();
			}
			// Each literal <br/> becomes a CRLF line break.
			return res.Replace("<br/>", "\r\n");
		}

		/// <summary>
		/// Tries the en-US general format (month/day/year with long time), then the current
		/// culture's free-form parser, then the standard format list with the current culture.
		/// errorParseDate is set only when all three fail, and then defaultDate is returned.
		/// </summary>
		protected DateTime parseDate(string dateString, DateTime defaultDate)
		{
			errorParseDate = false;
			try
			{
				// try to parse this date in standard en-US format:
				return DateTime.ParseExact(dateString, "G", cultureEnUs, DateTimeStyles.AllowWhiteSpaces);
			}
			catch
			{ }

			try
			{
				// try to parse with what ever parser the OS uses:
				return DateTime.Parse(dateString);
			}
			catch
			{ }
			try
			{
				// try to parse in differenctly formatted date strings:
				return DateTime.ParseExact(dateString, dateFormats, null, DateTimeStyles.AllowWhiteSpaces);
			}
			catch // conversion to datetime failed
			{
				errorParseDate = true;
				return defaultDate;
			}
		}

		public char DetectDelimiter(Encoding encoding)
		{
			// The reader is disposed when detection returns.
			using (sr = new StreamReader(sourceFile, encoding))
				return DetectDelimiter(sr);
		}

		/// <summary>
		/// Counts tabs, commas and semicolons outside double quotes on each line. The first
		/// non-empty line fixes the expected count of each, and a later non-empty line with a
		/// different count marks that candidate -1. Scanning ends after sampleLines lines, at end
		/// of input, or once no candidate has a positive count. For "a;b\n1;2,5\n" semicolon stays
		/// 1 while comma drops to -1, so ';' is returned. Tab wins over comma and comma over
		/// semicolon, and tab is also the fallback.
		/// </summary>
		public char DetectDelimiter(TextReader sr)
		{
			this.sr = sr;
			linesRead = 0;
			char ch;
			// Starting at 1 only lets the loop run until the first line sets the real counts.
			int tab = 1, comma = 1, semicolon = 1;
			int currentTab = 0, currentComma = 0, currentSemicolon = 0;
			bool first = true;
			bool inQuot = false;
			bool empty = true;
			while (linesRead < sampleLines && peek() >= 0 && (tab > 0 || comma > 0 || semicolon > 0))
			{
				ch = nextChar();
				if (inQuot)
				{
					if (ch == '"')
						inQuot = false;
					continue;
				}
				if (empty && !char.IsWhiteSpace(ch))
					empty = false;
				switch (ch)
				{
					case '\t':
						currentTab++;
						break;
					case ',':
						currentComma++;
						break;
					case ';':
						currentSemicolon++;
						break;
					case '"':
						inQuot = true;
						break;
					// Only a line feed ends a line, so a final line without one is never compared.
					case '\n':
						if (first) // first line is not empty
						{
							if (!empty)
							{
								first = false;
								tab = currentTab;
								comma = currentComma;
								semicolon = currentSemicolon;
							}
						}
						else if (!empty)
						{
							if (tab != currentTab)
								tab = -1;
							if (comma != currentComma)
								comma = -1;
							if (semicolon != currentSemicolon)
								semicolon = -1;
						}
						currentSemicolon = currentComma = currentTab = 0;
						empty = true;
						break;
				}
			}
			if (tab > 0)
				return '\t';
			if (comma > 0)
				return ',';
			if (semicolon > 0)
				return ';';
			return '\t';
		}

		private OpenFileDialog ofd = null;
		/// <summary>
		/// The dialog is built once and reused. On OK the chosen file's folder is stored as the
		/// user's document path and the file path is returned; otherwise the result is null.
		/// </summary>
		public string SelectSourceFile()
		{
			if (ofd == null)
			{
				ofd = new OpenFileDialog();
				ofd.Title = RentaZoResourceManager.Instance.GetString("CSVImportFileDialog.Title");
				ofd.InitialDirectory = Application.UserApplicationData.Instance.DocumentPath;
				ofd.RestoreDirectory = true;
				string filter = RentaZoResourceManager.Instance.GetString("CSVExportFileDialog.Filter1");
				filter += " (*.csv)|*.csv|";
				filter += RentaZoResourceManager.Instance.GetString("CSVExportFileDialog.Filter2");
				filter += " (*.txt)|*.txt";
				ofd.Filter = filter;
			}

			if (ofd.ShowDialog() == DialogResult.OK)
			{
				Application.UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName(ofd.FileName);
				return ofd.FileName;
			}
			else
				return null;
		}
	}
}
