/*
 * Wraps any failure while reading entries from an archive, keeping the cause as the inner
 * exception.
 */
using System;

namespace RentaZo.Backup.ArchiveLib.Pipelines.ListFiles.Exceptions;

public class ListingFilesException : Exception
{
    public ListingFilesException(string message, Exception exception = null) : base(
        message, exception)
    {
    }
}
