using System.Collections.Generic;

namespace RentaZo.Backup.Tool.Common.Operations.Abstractions;

/// <summary>
/// Checks a context and returns every problem found as a message; an empty list means valid.
/// </summary>
public interface IValidator<in T>
{
    IList<string> Validate(T context);
}
