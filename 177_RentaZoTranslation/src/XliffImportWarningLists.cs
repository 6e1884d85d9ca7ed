using System.Collections.Generic;

namespace RentaZo.Translation
{
    /// <summary>
    /// Collects warning texts raised while importing bilingual files; the lists are readonly
    /// references, so callers add to them but cannot replace them.
    /// </summary>
    public class XliffImportWarningLists
    {
        /// <summary>
        /// List of segments with duplicated segment ID
        /// </summary>
        public readonly List<string> DuplicationWarningsList = new List<string>();

        /// <summary>
        /// List of segments with id collison
        /// </summary>
        public readonly List<string> CollisionWarningsList = new List<string>();

        /// <summary>
        /// List of segments with ph. tag collison
        /// </summary>
        public readonly List<string> PhTagTabCorrectionWarningsList = new List<string>();
    }
}
