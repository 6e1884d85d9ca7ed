namespace Bridarix.Utils
{
    /// <summary>
    /// Tests of single bits in a flag word (062's user flags).
    /// </summary>
    public static class BitFlagTool
    {
        public static bool IsFlagSet(short flags, short flag) => (flags & flag) == flag;

        public static bool IsFlagNotSet(short flags, short flag) => !IsFlagSet(flags, flag);
    }
}
