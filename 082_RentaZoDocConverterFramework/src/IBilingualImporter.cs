/*
 * Extends IDocumentExaminer with an import call and a logical filter name.
 */
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework
{
    public interface IBilingualImporter : IDocumentExaminer
    {
        void ImportDocument();
        string LogicalFilterName { get;  }
    }
}
