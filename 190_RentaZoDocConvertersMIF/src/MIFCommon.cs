// Written from its callers (no part holds it): the MIF filter's shared constants.
namespace RentaZo.DocConverters.MIF
{
    internal static class MIFCommon
    {
        /// <summary>A MIF hard (non-breaking) hyphen, as TagReverser writes it back (U+2011).</summary>
        public const char HardHyphenChar = '\u2011';
    }
}
