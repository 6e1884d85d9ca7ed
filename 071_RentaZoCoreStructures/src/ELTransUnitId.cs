/*
 * Splits an Easyling unit id of the form raw#number into RawId and Index, keeping the whole string
 * with Index -1 when there is no trailing number; ToString rebuilds the same text, and equality
 * compares both parts.
 */
using System;
using System.Text.RegularExpressions;

namespace RentaZo.CoreStructures
{
    public class ELTransUnitId
    {
        public readonly string RawId;
        public readonly int Index;

        public ELTransUnitId(string easylingTransUnitId)
        {
            // The lazy group with the end anchor splits at the last hash: "a#1#2" gives RawId
            // "a#1" and Index 2, while "a#x" stays whole.
            var regexp = new Regex(@"^(.*?)#(\d+)$");
            var match = regexp.Match(easylingTransUnitId);
            if (match != null && match.Success)
            {
                RawId = match.Groups[1].Value;
                Index = Int32.Parse(match.Groups[2].Value);
            }
            else
            {
                RawId = easylingTransUnitId;
                Index = -1;
            }
        }

        public override bool Equals(object obj)
        {
            var id = obj as ELTransUnitId;
            return id != null && id.RawId == RawId && id.Index == Index;
        }

        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }

        public override string ToString()
        {
            if (Index != -1)
            {
                return String.Format("{0}#{1}", RawId, Index);
            }
            else
            {
                return RawId;
            }
        }

        /// <summary>
        /// Ignores Index, so "a#1" and "a#2" match.
        /// </summary>
        public bool RawIdMatches(ELTransUnitId easylingId)
        {
            return RawId == easylingId.RawId;
        }
    }

}
