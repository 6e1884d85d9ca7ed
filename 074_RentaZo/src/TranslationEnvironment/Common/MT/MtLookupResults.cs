using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.Common.MT
{
    /// <summary>
    /// Contains all the results of a Query Machine Translation
    /// </summary>
    public class MtLookupResults
    {
        /// <summary>
        /// Machine-translation hits from one query.
        /// </summary>
        public MTHitRemote[] Hits { get; set; }
    }
}
