/*
 * Exception raised when registering a TM fails because its location already belongs to a different
 * TM.
 */
namespace NGTM.Exceptions
{
    public class TMAlreadyRegisteredWithLocationException : NGTMWrapperException
    {
        private readonly string tmPath;

        public TMAlreadyRegisteredWithLocationException(string tmName, string tmPath) : base(tmName, "")
        {
            this.tmPath = tmPath;
        }

        /// <summary>
        /// The message names the TM and the clashing path, and leaves out the base error text.
        /// </summary>
        public override string Message => $"Registering TM failed for {tmName} because its location ({tmPath}) has been already registered for a different TM.";
    }
}
