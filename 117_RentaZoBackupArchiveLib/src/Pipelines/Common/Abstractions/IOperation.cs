namespace RentaZo.Backup.ArchiveLib.Pipelines.Common.Abstractions
{
    /// <summary>
    /// A definition for an operation with a generic-declared context, which stands for one operation
    /// of the application.
    /// </summary>
    /// <typeparam name="T">The generic-declared runtime context for passing it down to every
    /// <see cref="IOperation{T}"/> operation.</typeparam>
    public interface IOperation<in T>
    {
        /// <summary>
        /// <para>Exposed method for executing the given operation with type-declared actions.</para>
        /// </summary>
        /// <param name="context">The given context to execute the operation on.</param>
        void Execute(T context);
    }
}
