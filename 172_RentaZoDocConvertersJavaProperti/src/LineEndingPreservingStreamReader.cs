/*
 * Reads one line from a StreamReader together with the exact terminator that ended it ("\r", "\n"
 * or "\r\n") and returns both as a ReadLineResult, so repeated calls walk through the stream.
 */
using System.IO;
using System.Text;

namespace RentaZo.DocConverters.JavaProperties
{
    public static class LineEndingPreservingStreamReader
    {
        public static ReadLineResult ReadLine(StreamReader streamReader)
        {
            var lineBuilder = new StringBuilder();
            var lineEndingBuilder = new StringBuilder();
            while (streamReader.Peek() != -1)
            {
                var current = (char)streamReader.Read();
                if (current == '\r' || current == '\n')
                {
                    lineEndingBuilder.Append(current);

                    // Only a '\n' directly after '\r' joins it, so "a\r\nb" yields "a" with "\r\n"
                    // rather than an extra empty line.
                    if (current == '\r' && streamReader.Peek() != -1 && (ushort)streamReader.Peek() == '\n')
                        lineEndingBuilder.Append((char)streamReader.Read());

                    break;
                }

                lineBuilder.Append(current);
            }

            // LineEnding is empty when the stream ended before any terminator, and both strings
            // are empty at end of stream.
            return new ReadLineResult(lineBuilder.ToString(), lineEndingBuilder.ToString());
        }
    }

    public class ReadLineResult
    {
        public ReadLineResult(string line, string lineEnding)
        {
            Line = line;
            LineEnding = lineEnding;
        }

        public string Line { get; private set; }

        public string LineEnding { get; private set; }
    }
}
