using System.IO;
using System.Text;

namespace RentaZo.Termbase.CSV
{
    class CsvTBStreamReader
    {
        private StreamReader streamReader;

        private int? actChar;
        private int? prevChar;
        private int? nextChar;

        /// <summary>
        /// Wraps a StreamReader and remembers the current, previous and last peeked character.
        /// </summary>
        public CsvTBStreamReader(Stream stream, Encoding encoding)
        {
            streamReader = new StreamReader(stream, encoding);
        }

        /// <summary>
        /// Actual char
        /// </summary>
        public int? ActualChar { get { return actChar; } }
        /// <summary>
        /// Previous char (read by the last Read() method call)
        /// </summary>
        public int? PreviousChar { get { return prevChar; } }
        /// <summary>
        /// Next character (read by the las Peek() method call)
        /// </summary>
        public int? NextChar { get { return nextChar; } }


        /// <summary>
        /// Returns -1 at end of stream, as StreamReader.Read does; the previous current character
        /// moves to PreviousChar and NextChar is cleared.
        /// </summary>
        public int Read()
        {
            prevChar = actChar;
            nextChar = null;
            actChar = streamReader.Read();
            return actChar.Value;
        }

        public int Peek()
        {
            // Peeking does not consume the character; it is kept in NextChar until the next Read.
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
