/*
 * Exception for a failed TM registration, whose message shows the TM name with the error text in
 * brackets.
 */
namespace NGTM.Exceptions
{
    public class TMRegisterFailedException : NGTMWrapperException
    {
        public TMRegisterFailedException(string tmName, string errMsg) : base(tmName, errMsg)
        {
        }

        public override string Message => $"Registering TM failed for {tmName} ({errMsg}).";
    }
}
