/*
 * Writes an array of translation results back for a list of AGT translation bundles.
 */
using System.Collections.Generic;
using RentaZo.MTInterfaces;

namespace RentaZo.Project.ProjectOperations.AGT
{
    public interface IAGTDocumentTranslationSetter
    {
        void SetTranslations(IList<AGTTranslationBundle> agtBatch, TranslationResult[] translationResults);
    }
}
