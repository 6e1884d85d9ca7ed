/*
 * Holds grammar-checker engine descriptions in a list copied once at construction and exposes them
 * only for enumeration, with both enumerator methods returning that list's enumerator.
 */
using RentaZo.GCInterfaces;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.GrammarChecker
{
    public class GCEngineCollection : IEnumerable<GCEngineInfo>
    {
        List<GCEngineInfo> engineInfos;

        public GCEngineCollection(IEnumerable<GCEngineInfo> engines)
        {
            // Copying means later changes to the source sequence do not show here; a null argument
            // makes the List constructor throw ArgumentNullException.
            this.engineInfos = new List<GCEngineInfo>(engines);
        }

        public IEnumerator<GCEngineInfo> GetEnumerator()
        {
            return engineInfos.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
