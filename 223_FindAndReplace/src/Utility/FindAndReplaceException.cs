/*
 * Signals expected failures, which are logged by message only, without a stack trace.
 */
using System;

namespace FindAndReplace.Utility
{
    public class FindAndReplaceException : Exception
    {
        public FindAndReplaceException(string message) : base(message)
        {
        }
    }
}
