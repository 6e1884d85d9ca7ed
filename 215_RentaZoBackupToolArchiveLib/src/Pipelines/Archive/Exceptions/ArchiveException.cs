/*
 * Exception for archive pipeline failures that carries a message and an optional inner exception,
 * with the protected constructor that serializable exceptions use.
 */
using RentaZo.Backup.Tool.Common.Pipelines;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Exceptions
{
    [Serializable]
    public class ArchiveException : Exception
    {
        public ArchiveException(string message, Exception exception = null)
            : base(message, exception)
        {
        }

        protected ArchiveException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
