/*
 * Declares finance actions: showing a document's history and showing the pricing strategy.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Project.ServerProject.Finances
{
    internal interface IFinancesCommandHandler
    {
        void ShowHistory(DocumentInfo document);

        void ShowPricingStrategy();
    }
}
