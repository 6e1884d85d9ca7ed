using System.Threading;
using System.Windows.Forms;
using RentaZo.CoreStructures;
using System.Collections.Generic;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    /// <summary>
    /// A single preview, hosted in a Windows Forms UserControl and driven through Init, Update and
    /// UpdateHighlight.
    /// </summary>
    public interface IPreviewControl
    {
        UserControl Control { get; }
        /// <summary>
        /// Lets long preview work be cancelled from outside, for example on Cleanup or on switching
        /// documents.
        /// </summary>
        CancellationTokenSource Cancellation { get; }
    
        /// <summary>
        /// Called before Init so the control has its context and data provider when Init runs.
        /// </summary>
        void OnDocumentAttached(IInternalPreviewGuiContext guiContext, DocumentPreviewDataProvider dataProvider);

        void Init(TranslationRowForPreview activeRow);

        /// <returns>True if the preview control replaced the content of the whole preview, false if it only updates the visible rows.</returns>
        bool Update(IEnumerable<int> structuralLabels);

        /// <summary>
        /// Changes only the highlight for the active row, not the content.
        /// </summary>
        void UpdateHighlight(TranslationRowForPreview activeRow);

        void Cleanup();
    }
}
