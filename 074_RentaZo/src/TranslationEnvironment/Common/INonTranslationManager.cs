using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Looks up the non-translatable phrases of a segment (the project's non-translatable lists).
    /// </summary>
    public interface INonTranslationManager
    {
        NonTranslatableHit[] Lookup(Segment input, out List<Highlight> highlights, NonVeldeVikLookUpOptions nonVeldeVikLookUpOptions);
    }
}
