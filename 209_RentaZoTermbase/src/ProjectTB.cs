/*
 * Describes one termbase assignment for a single target language, with its filter GUID, primary
 * flag, QA exclusion and an optional rank.
 */
using System;

namespace RentaZo.Termbase
{
    public class ProjectTB
    {
        public Guid FilterGuid;
        public string TargetLang;
        public bool IsPrimary;
        public int Rank;
        public bool ExcludeFromQA;
        /// <summary>
        /// A Rank of -1 marks the rank as unset, and the constructor without a rank argument stores
        /// exactly that value.
        /// </summary>
        public bool IsRankDefined { get { return Rank != -1; } }

        public ProjectTB(string targetLang, bool isPrimary, Guid filterGuid, int rank, bool excludeFromQA = false)
        {
            TargetLang = targetLang;
            FilterGuid = filterGuid;
            IsPrimary = isPrimary;
            Rank = rank;
            ExcludeFromQA = excludeFromQA;
        }

        public ProjectTB( string targetLang, bool isPrimary, Guid filterGuid, bool excludeFromQA = false )
            : this( targetLang, isPrimary, filterGuid, -1, excludeFromQA )
        { }
    }
}
