/*
 * Supplies the internal preview with one document's guid, its preview data providers, a map from
 * guids to preview paths, and rows by index.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    public interface IInternalPreviewDataSource
    {
        Guid DocumentGuid { get; }

        DocumentPreviewDataProviderContainer DocumentPreviewDataProviders { get; }

        Dictionary<Guid, string> PreviewPaths { get; }

        TranslationRowForPreview GetRowForPreview(int rowIndex);
    }
}
