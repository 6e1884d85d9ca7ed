using System.Collections.Generic;
using RentaZo.Controls.PreviewFramework.InternalPreview;

namespace RentaZo.Controls.PreviewFramework
{
    /// <summary>
    /// The internal preview of one document view: the dispatcher hands it the document when it is attached and
    /// passes on range and highlight changes, which reach the preview control while the preview is shown.
    /// Written from its callers (PreviewDispatcher, the translation and reference document views).
    /// </summary>
    public class PreviewManager
    {
        private readonly IPreviewControl previewControl;
        private IInternalPreviewDataSource previewDataSource;

        public PreviewManager(IPreviewControl previewControl)
        {
            this.previewControl = previewControl;
        }

        public bool PreviewIsShown { get; set; }

        private bool canUpdate => PreviewIsShown && previewControl != null && previewDataSource != null;

        public void OnDocumentOpened(IInternalPreviewGuiContext guiContext, IInternalPreviewDataSource previewDataSource)
        {
            this.previewDataSource = previewDataSource;
        }

        public void UpdateSegmentRange(int startIndex, int length, int activeRowIndex, bool loadPreviewEnvIfNotLoaded)
        {
            if (!canUpdate)
            {
                return;
            }
            var labels = new List<int>();
            for (int i = startIndex; i < startIndex + length; i++)
            {
                labels.AddRange(previewDataSource.GetRowForPreview(i).StructuralLabels);
            }
            previewControl.Update(labels);
            UpdateHighlight(activeRowIndex);
        }

        public void UpdateHighlight(int activeRowIndex)
        {
            if (canUpdate && activeRowIndex >= 0)
            {
                previewControl.UpdateHighlight(previewDataSource.GetRowForPreview(activeRowIndex));
            }
        }

        public void OnDocumentClosed()
        {
            previewControl?.Cleanup();
            previewDataSource = null;
        }
    }
}
