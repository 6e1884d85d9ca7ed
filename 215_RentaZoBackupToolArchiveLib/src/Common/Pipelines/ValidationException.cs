using System;

namespace RentaZo.Backup.Tool.Common.Pipelines;

/// <summary>
/// Raised when a pipeline's input fails validation; the message holds one problem per line.
/// </summary>
public class ValidationException : Exception
{
    public ValidationException(string message) : base(message)
    {
    }
}
