/*
 * Operation that stores a row when created and passes it to the preview control's Init on Execute.
 * Its OperationType is Init, which tells it apart from other operations.
 */
namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    using RentaZo.Controls;
    using RentaZo.CoreStructures;

    internal class InitOperation : PreviewOperationBase
    {
        private TranslationRowForPreview activeRow;

        public InitOperation(TranslationRowForPreview activeRow)
        {
            this.activeRow = activeRow;
        }

        public override PreviewOperationType OperationType => PreviewOperationType.Init;

        public override void Execute(IPreviewControl previewControl)
        {
            previewControl.Init(this.activeRow);
        }
    }
}
