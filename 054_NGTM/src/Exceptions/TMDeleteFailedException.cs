/*
 * Exception for a failed TM deletion, whose message shows the TM name with the error text in
 * brackets.
 */
namespace NGTM.Exceptions
{
    public class TMDeleteFailedException : NGTMWrapperException
    {
        public TMDeleteFailedException(string tmName, string errMsg) : base(tmName, errMsg)
        {
        }

        public override string Message => $"TM deletion failed for {tmName} ({errMsg}).";
    }
}
