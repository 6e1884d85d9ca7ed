/*
 * Mutable bag of public fields for one search run, with no checks or defaults beyond the
 * language's own; FindWhere stays null until a caller assigns a list.
 */
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Controls.FindReplace
{
    /// <summary>
    /// The options of a single find operation.
    /// </summary>
    public class FindSettings
    {
        public bool CaseSensitive;
        public FindMatchType MatchType;
        public bool IsRegex;
        public bool ExpandedTags;
        public FindPosition StartPosition;
        public FindPosition UpperLimit;
        public List<FindWhereScope> FindWhere;
    }
}
