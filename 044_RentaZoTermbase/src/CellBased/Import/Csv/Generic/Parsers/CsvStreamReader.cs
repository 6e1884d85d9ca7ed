/*
 * Wraps a StreamReader that decodes the given stream with the given encoding, and remembers three
 * characters as nullable ints: the last one read, the one read before it, and the last one peeked.
 * -1 marks end of stream, as with StreamReader. Read moves the current character into the previous
 * slot and clears the peeked slot, while Peek only refreshes the peeked slot, so NextChar is null
 * after any Read until Peek is called again.
 */
using System.IO;
using System.Text;

namespace RentaZo.Termbase.CellBased.Import.Csv.Generic.Parsers
{
    class CsvStreamReader
    {
        private StreamReader streamReader = null;

        private int? actChar = null;
        public int? ActualChar
        {
            get { return actChar; }
        }

        private int? prevChar = null;
        public int? PreviousChar
        {
            get { return prevChar; }
        }

        private int? nextChar = null;
        public int? NextChar
        {
            get { return nextChar; }
        }

        public CsvStreamReader(Stream stream, Encoding encoding)
        {
            streamReader = new StreamReader(stream, encoding);
        }

        public int Read()
        {
            prevChar = actChar;
            nextChar = null;

            actChar = streamReader.Read();
            return actChar.Value;
        }

        public int Peek()
        {
            nextChar = streamReader.Peek();
            return nextChar.Value;
        }

        public void Dispose()
        {
            streamReader.Dispose();
            streamReader = null;
        }
    }
}
