/*
 * Pairs a termbase entry with a flag that starts true and is cleared when parsing or checks find a
 * problem.
 */
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.CSV
{
    public class ParsedTBEntry
    {
        public ParsedTBEntry()
        {
            Entry = new TBEntry();
            NoParsingError = true;
        }

        public ParsedTBEntry(TBEntry entry)
        {
            Entry = entry;
            NoParsingError = true;
        }

        public TBEntry Entry { get; set; }
        public bool NoParsingError { get; set; }
    }
}
