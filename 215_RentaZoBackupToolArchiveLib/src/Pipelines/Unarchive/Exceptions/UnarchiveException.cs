/*
 * Exception type for unarchive failures, with an optional inner exception and the serialization
 * constructor of Exception.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Unarchive.Exceptions;

[Serializable]
public class UnarchiveException : Exception
{
    public UnarchiveException(string message, Exception? exception = null) : base(message, exception)
    {
    }

    protected UnarchiveException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
