/*
 * Exception for a failed TM rename that keeps the new name and path, while the old name and error
 * text go to the base class.
 */
namespace NGTM.Exceptions
{
    public class TMRenameFailedException : NGTMWrapperException
    {
        protected readonly string tmNewName;
        protected readonly string tmNewPath;

        public TMRenameFailedException(string tmOldName, string tmNewName, string tmNewPath, string errMsg) : base(tmOldName, errMsg)
        {
            this.tmNewName = tmNewName;
            this.tmNewPath = tmNewPath;
        }

        /// <summary>
        /// Example: old "A", new "B", path "p" and error "e" give "TM rename from A to B at p
        /// failed (e).".
        /// </summary>
        public override string Message => $"TM rename from {tmName} to {tmNewName} at {tmNewPath} failed ({errMsg}).";
    }
}
