/*
 * Operation that keeps the active row given at construction and passes it to the preview control's
 * UpdateHighlight on Execute. The control decides what changes on screen, and the operation
 * reports UpdateHighlight as its type.
 */
namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    using RentaZo.Controls;
    using RentaZo.CoreStructures;

    internal class UpdateHighlightOperation : PreviewOperationBase
    {
        private TranslationRowForPreview activeRow;

        public UpdateHighlightOperation(TranslationRowForPreview activeRow)
        {
            this.activeRow = activeRow;
        }

        public override PreviewOperationType OperationType => PreviewOperationType.UpdateHighlight;

        public override void Execute(IPreviewControl previewControl)
        {
            previewControl.UpdateHighlight(this.activeRow);
        }
    }
}
