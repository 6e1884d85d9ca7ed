/*
 * Signals bad command-line arguments; Main prints the message and the usage text.
 */
using System;

namespace FindAndReplace.Utility
{
    public class ArgumentParsingException : Exception
    {
        public ArgumentParsingException(string message) : base(message)
        {
        }
    }
}
