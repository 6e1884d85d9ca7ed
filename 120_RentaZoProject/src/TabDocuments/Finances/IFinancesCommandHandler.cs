/*
 * Commands from the finances tab that show a document's history or the pricing strategy.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Project.TabDocuments.Finances
{
    internal interface IFinancesCommandHandler
    {
        void ShowHistory(DocumentInfo document);
        void ShowPricingStrategy();
    }
}
