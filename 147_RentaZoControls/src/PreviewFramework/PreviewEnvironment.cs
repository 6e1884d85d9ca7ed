/*
 * Bundles the preview control, its data provider and its operation executer so they are passed
 * around as one object. All three fields are readonly and are fixed once the constructor runs.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Controls.PreviewFramework
{
    namespace InternalPreview
    {
        internal class PreviewEnvironment
        {
            public readonly IPreviewControl PreviewControl;
            public readonly DocumentPreviewDataProvider DataProvider;
            public readonly IPreviewOperationExecuter OperationExecuter;

            public PreviewEnvironment(IPreviewControl previewControl, DocumentPreviewDataProvider dataProvider,
                IPreviewOperationExecuter operationExecuter)
            {
                this.PreviewControl = previewControl;
                this.DataProvider = dataProvider;
                this.OperationExecuter = operationExecuter;
            }
        }
    }
}
