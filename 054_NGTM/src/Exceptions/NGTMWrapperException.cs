using System;

namespace NGTM.Exceptions
{
    /// <summary>
    /// An operation of the engine wrapper failed for a translation memory. Subclasses build
    /// Message from the TM name and the engine's error text.
    /// </summary>
    public class NGTMWrapperException : Exception
    {
        protected readonly string tmName;
        protected readonly string errMsg;

        public NGTMWrapperException(string tmName, string errMsg) : base(errMsg)
        {
            this.tmName = tmName;
            this.errMsg = errMsg;
        }
    }
}
