/*
 * Pairs a termbase entry with a flag recording that parsing hit no error. Both constructors set
 * the flag to true.
 */
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.CellBased.Import.Csv.Generic.Parsers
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
