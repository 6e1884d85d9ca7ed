/*
 * Groups fragment assembly options: five include flags, a MatchCoverageType with a minimum
 * coverage value, and flags for excluding the source and changing case.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class FragmentAssemblySettings
    {
        /// <summary>
        /// Unlike the readonly settings classes in this namespace, these fields are plain public
        /// fields, so any holder can change them after construction.
        /// </summary>
        [DataMember] public bool IncludeTB;
        [DataMember] public bool IncludeAT;
        [DataMember] public bool IncludeNum;
        [DataMember] public bool IncludeNT;
        [DataMember] public bool IncludeFrag;
        [DataMember] public MatchCoverageType CoverageType;
        /// <summary>
        /// Kept as a raw int; the constructor applies no range check.
        /// </summary>
        [DataMember] public int MinCoverage;
        [DataMember] public bool ExcludeSource;
        [DataMember] public bool ChangeCase;

        public FragmentAssemblySettings(bool includeTB, bool includeAT, bool includeNum,
            bool includeNT, bool includeFrag, MatchCoverageType coverageType,
            int minCoverage, bool excludeSource, bool changeCase)
        {
            IncludeTB = includeTB;
            IncludeAT = includeAT;
            IncludeNum = includeNum;
            IncludeNT = includeNT;
            IncludeFrag = includeFrag;
            CoverageType = coverageType;
            MinCoverage = minCoverage;
            ExcludeSource = excludeSource;
            ChangeCase = changeCase;
        }
    }
}
