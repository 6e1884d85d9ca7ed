/*
 * Carries the user's choices for one Muse retraining run: the TMs and corpora that feed the
 * training file, whether only confirmed alignment links count, and two integers from which
 * RetrainMuseJob derives trainer thresholds. The constructor rejects null lists, and all fields
 * stay public and writable.
 */
using System.Collections.Generic;
using RentaZo.Common.ResFx;

namespace RentaZo.Muse.GUI.Legacy
{
    /// <summary>
    /// stores information for MUSE training
    /// </summary>
    public class RetrainParams
    {
        public List<ResourceRef> selectedTMs;
        public List<ResourceRef> selectedCorpora;
        public bool onlyConfirmedLinks;
        public int minSupportLevel;
        public int precision;

        public RetrainParams(List<ResourceRef> selectedTMs, List<ResourceRef> selectedCorpora, bool onlyConfirmedLinks, int minSupport, int precisionParam)
        {
            if (selectedTMs == null) throw new System.ArgumentNullException("selectedTMs");
            if (selectedCorpora == null) throw new System.ArgumentNullException("selectedCorpora");
            this.selectedTMs = selectedTMs;
            this.selectedCorpora = selectedCorpora;
            this.onlyConfirmedLinks = onlyConfirmedLinks;
            this.minSupportLevel = minSupport;
            this.precision = precisionParam;
        }
    }
}
