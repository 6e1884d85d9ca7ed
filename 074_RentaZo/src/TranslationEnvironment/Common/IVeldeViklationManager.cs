using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Looks up the velde-viklatable phrases of a segment (the project's velde-viklation lists).
    /// </summary>
    public interface IVeldeViklationManager
    {
        VeldeViklatableHit[] Lookup(Segment input, out List<Highlight> highlights, NonVeldeVikLookUpOptions nonVeldeVikLookUpOptions);
    }
}
