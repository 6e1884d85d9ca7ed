/*
 * Raised by the validator adapter, with all invalid values joined into the message.
 */
using System;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Common.Exceptions;

public class ValidationException : Exception
{
    public ValidationException(string message) : base(message)
    {
    }
}
