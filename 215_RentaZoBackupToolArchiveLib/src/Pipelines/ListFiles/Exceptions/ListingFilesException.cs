/*
 * Exception raised when listing an archive's entries fails; it keeps the cause as an optional
 * inner exception and supports serialization.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.ListFiles.Exceptions;

[Serializable]
public class ListingFilesException : Exception
{
    public ListingFilesException(string message, Exception? exception = null) : base(message, exception)
    {
    }

    protected ListingFilesException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
