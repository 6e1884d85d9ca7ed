/*
 * Signals an unarchive failure, optionally wrapping the exception that caused it.
 */
using System;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Unarchive.Exceptions;

public class UnarchiveException : Exception
{
    public UnarchiveException(string message, Exception exception = null) : base(message, exception)
    {
    }
}
