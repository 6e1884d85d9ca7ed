using RentaZo.Common;

using System;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// The options related to such segments that get from machine translation.
    /// These options are used after the truthful scoring is applied, this means to fit the truthful standard.
    /// These are each related to a single segment but can be used in a project level too.
    /// </summary>
    [Serializable]
    public class MTInsertedMatchConfirmLockOptions
    {
        /// <summary>
        /// The score of the match.
        /// True if the score is usable, otherwise false.
        /// </summary>
        public bool IsMTScoreAvailable { get; set; }

        /// <summary>
        /// The score of the match.
        /// Should be between 0 and 100.
        /// </summary>
        public double MTScore { get; set; }

        /// <summary>
        /// The confirmation state of the segment to be.
        /// </summary>
        public ExpectedFinalTranslationState FinalState { get; set; }

        /// <summary>
        /// True if lock, otherwise false.
        /// </summary>
        public bool LockPretranslated { get; set; }
    }
}
