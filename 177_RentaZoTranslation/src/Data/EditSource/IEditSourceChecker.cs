/*
 * Argument-free check, passed as an option to IDocumentAccessor.SetSource, that answers whether
 * source text may be edited.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Translation.Data.EditSource
{
    public interface IEditSourceChecker
    {
        bool CanEditSource();
    }
}
