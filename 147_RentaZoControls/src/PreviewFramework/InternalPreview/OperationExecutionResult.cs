using System;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    /// <summary>
    /// Class that holds information about the result of an operation.
    /// </summary>
    public class OperationExecutionResult
    {
        /// <summary>
        /// Constructs a new instance of <see cref="OperationExecutionResult"/>.
        /// </summary>
        /// <param name="operation">The operation used in the constructed execute operation.</param>
        /// <param name="documentGuid">The executed operation will be targeting this document.</param>
        /// <param name="exception">The exception thrown while executing the operation.</param>
        public OperationExecutionResult(PreviewOperationBase operation, Guid documentGuid, Exception exception)
        {
            // A null exception means success; see Success.
            this.DocumentGuid = documentGuid;
            this.Operation = operation;
            this.Exception = exception;
        }

        /// <summary>
        /// Gets the operation used to create this instance.
        /// </summary>
        public readonly PreviewOperationBase Operation;

        /// <summary>
        /// Gets the document GUID of the operation used to create this instance.
        /// </summary>
        public readonly Guid DocumentGuid;

        /// <summary>
        /// Gets the exception thrown while executing the operation, null if there was no exception thrown therefore execution succeeded without exceptions.
        /// </summary>
        public readonly Exception Exception;

        /// <summary>
        /// Gets a value indicating whether the operation was executed successfully, meaning no exception was thrown.
        /// </summary>
        public bool Success => this.Exception == null;
    }
}
