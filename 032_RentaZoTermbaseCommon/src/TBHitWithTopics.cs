/*
 * Pairs a termbase hit with an array of topics and exposes the text-pair members by forwarding
 * each one to the wrapped hit.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.TBInterfaces;

namespace RentaZo.Termbase.Common
{
    [Serializable]
    public class TBHitWithTopics : ITextPairProvider
    {
        public TBHit TBHit
        {
            get;
            set;
        }

        public TBTopic[] Topics
        {
            get;
            set;
        }

        #region ITextPairProvider Members

        /// <summary>
        /// All three members read through TBHit, so accessing them while it is null throws a
        /// NullReferenceException.
        /// </summary>
        public Segment GetText1
        {
            get { return TBHit.GetText1; }
        }

        public Segment GetText2
        {
            get { return TBHit.GetText2; }
        }

        public string Description
        {
            get { return TBHit.Description; }
        }

        #endregion
    }
}
