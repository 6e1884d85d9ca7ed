namespace NGTM.Exceptions
{
    /// <summary>
    /// The engine refused to write to a translation memory that is set read-only.
    /// </summary>
    public class ReadOnlyTMException : NGTMWrapperException
    {
        public ReadOnlyTMException(string tmName, string errMsg) : base(tmName, errMsg)
        {
        }

        /// <summary>
        /// The supplied error text appears in parentheses after the TM name.
        /// </summary>
        public override string Message => $"TM {tmName} is read-only ({errMsg}).";
    }
}
