/*
 * Classifies tag names into two fixed sets, even and odd, through one lazily created instance
 * whose constructor fills both lists. Matching is exact and case-sensitive. Odd tags also include
 * any name of the form r followed by a number in range.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.Import
{
    public class STagHandler
    {
        private static STagHandler instance;

        private List<string> evenSTags;
        private List<string> oddSTags;

        private STagHandler()
        {
            InitializeSTagLists();
        }

        public static STagHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new STagHandler();
                }
                return instance;
            }
        }

        private void InitializeSTagLists()
        {
            evenSTags = new List<string>() { "b", "bi", "c", "c1", "c2", "cns", "cs", "el", "elf", "fc", "i", "s", "sc", "ti" };
            oddSTags = new List<string>() { "bb", "cnmk", "crmk", "dh", "ems", "ens", "ep", "es", "flq", "frq", "fmk1", "fmk2", "fn", "glq",
                "grq", "gt", "hh", "hmk", "hr", "hs", "iaf", "imk", "lq", "ldq", "lt", "mk", "nh", "ns", "rq", "rdq", "sh", "so", "t", "ts",
                "v", "xr", "af", "an", "axr", "fs", "hls", "pn", "r", "saf", "t.", "t_", "t-", "t-d" };
        }

        public bool IsEvenSTag(string tag)
        {
            return evenSTags.Contains(tag);
        }

        public bool IsOddSTag(string tag)
        {
            if (oddSTags.Contains(tag))
            {
                return true;
            }
            int matchedNumber;
            // Example: "r12" parses to 12 and counts as odd, while "r0" and "r16385" fall outside
            // 1 to 16384 (0x4000) and do not. A bare "r" is already matched by the list, since an
            // empty remainder fails TryParse.
            if (tag.StartsWith("r") && int.TryParse(tag.Substring(1), out matchedNumber))
            {
                if (matchedNumber > 0 && matchedNumber < 0x4001)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
