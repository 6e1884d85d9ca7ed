using System.Collections.Generic;

namespace RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions
{
    /// <summary>
    /// A definition for a validator with a type-declared validatable argument, which ensures
    /// that the operation won't break in runtime anymore.
    /// </summary>
    /// <typeparam name="T">The type-declared argument to ensure the correctness of it.</typeparam>
    public interface IValidator<in T>
    {
        /// <summary>
        /// An exposed method for validating an argument.
        /// </summary>
        /// <param name="context">Generic-declared context to validate.</param>
        /// <returns>Errors if found during the validation. If the collection is empty,
        /// that means the validation has passed.</returns>
        IReadOnlyCollection<string> Validate(T context);
    }
}
