/*
 * Exception for a failed TM migration, whose message shows the TM name with the error text in
 * brackets.
 */
namespace NGTM.Exceptions
{
    public class TMMigrateFailedException : NGTMWrapperException
    {
        public TMMigrateFailedException(string tmName, string errMsg) : base(tmName, errMsg)
        {
        }

        public override string Message => $"TM migrate failed for {tmName} ({errMsg}).";
    }
}
