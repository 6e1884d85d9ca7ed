/*
 * Shows a document's history for one report from a local copy's finances view.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.Project.TabDocuments.Finances
{
    internal interface ILocalCopyFinancesCommandHandler
    {
        void ShowHistory(DocumentInfo document, Guid reportId);
    }
}
