/*
 * Exception for archive pipeline failures, carrying a message and an optional inner exception.
 */
using System;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Exceptions
{
    public class ArchiveException : Exception
    {
        public ArchiveException(string message, Exception exception = null) : base(message, exception)
        {
        }
    }
}
