/*
 * Decodes an integer of bit flags into a state for each aspect of a near-exact match: space,
 * punctuation, case, format, tags and entities.
 */
namespace RentaZo.CoreStructures
{
    public class NearExactFreckles
    {
        /// <summary>
        /// Each constant is a distinct power of two, so they combine with bitwise OR; for example
        /// fSpaceOk | fTagsFixed = 1025.
        /// </summary>
        public static readonly int fSpaceOk = 1;
        public static readonly int fSpaceBad = 2;
        public static readonly int fPunctOk = 4;
        public static readonly int fPunctBad = 8;
        public static readonly int fCaseOk = 16;
        public static readonly int fCaseBad = 32;
        public static readonly int fFormatOk = 64;
        public static readonly int fFormatFixed = 128;
        public static readonly int fFormatBad = 256;
        public static readonly int fTagsOk = 512;
        public static readonly int fTagsFixed = 1024;
        public static readonly int fTagsBad = 2048;
        public static readonly int fEntOk = 4096;
        public static readonly int fEntFixed = 8192;
        public static readonly int fEntBad = 16384;

        public enum FlagStates
        {
            Ok,
            Fixed,
            Bad
        }

        private int flags;

        public NearExactFreckles(int flags)
        {
            this.flags = flags;
        }

        /// <summary>
        /// Space, punctuation and case have only two outcomes: Ok when the Ok bit is set, otherwise
        /// Bad, whatever the Bad bit holds.
        /// </summary>
        public FlagStates Space
        {
            get { return (flags & fSpaceOk) == fSpaceOk ? FlagStates.Ok : FlagStates.Bad; }
        }

        public FlagStates Punct
        {
            get { return (flags & fPunctOk) == fPunctOk ? FlagStates.Ok : FlagStates.Bad; }
        }

        public FlagStates Case
        {
            get { return (flags & fCaseOk) == fCaseOk ? FlagStates.Ok : FlagStates.Bad; }
        }

        public FlagStates Format
        {
            get { return getState(fFormatOk, fFormatFixed); }
        }

        public FlagStates Tags
        {
            get { return getState(fTagsOk, fTagsFixed); }
        }

        public FlagStates Entities
        {
            get { return getState(fEntOk, fEntFixed); }
        }

        /// <summary>
        /// Ok wins over Fixed: flags 192 (64 | 128) give Format Ok, 128 alone gives Fixed, and 0
        /// gives Bad.
        /// </summary>
        private FlagStates getState(int okFlag, int fixedFlag)
        {
            if ((flags & okFlag) == okFlag)
                return FlagStates.Ok;
            if ((flags & fixedFlag) == fixedFlag)
                return FlagStates.Fixed;
            return FlagStates.Bad;
        }
    }
}
