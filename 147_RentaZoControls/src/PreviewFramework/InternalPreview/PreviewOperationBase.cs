namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    using RentaZo.Controls;
    using RentaZo.CoreStructures;

    /// <summary>
    /// Base class for my custom operations for preview control.
    /// </summary>
    public abstract class PreviewOperationBase
    {
        /// <summary>
        /// Gets the operation type of the instance.
        /// </summary>
        public abstract PreviewOperationType OperationType { get; }

        /// <summary>
        /// Executes this preview operation on specified preview control.
        /// </summary>
        /// <param name="previewControl">The target preview control of the operation.</param>
        public abstract void Execute(IPreviewControl previewControl);
    }
}
