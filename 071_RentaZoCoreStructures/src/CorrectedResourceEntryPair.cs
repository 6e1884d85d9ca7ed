/*
 * Holds an original and a corrected path entry together with their segments, split by the
 * provider's GetLinkParts into last-segment-first order, and builds such pairs from two parallel
 * lists.
 */
using System.Collections.Generic;
namespace RentaZo.CoreStructures
{
    public class CorrectedResourceEntryPair
    {
        public string OriginalFileEntry;
        public string CorrectedFileEntry;
        public List<string> OriginalFileEntryParts = new List<string>();
        public List<string> CorrectedFileEntryParts = new List<string>();

        public CorrectedResourceEntryPair(string originalFileEntry, string correctedFileEntry)
        {
            OriginalFileEntry = originalFileEntry;
            CorrectedFileEntry = correctedFileEntry;
            // For "img\a.png" the parts are "a.png", "img", which the provider compares from the
            // file name upward.
            OriginalFileEntryParts = CorrectedResourcePathInformationProvider.GetLinkParts(OriginalFileEntry);
            CorrectedFileEntryParts = CorrectedResourcePathInformationProvider.GetLinkParts(CorrectedFileEntry);
        }

        public static List<CorrectedResourceEntryPair> CreateResourceNamePairList(List<string> originalFileEntries, List<string> correctedFileEntries)
        {
            var result = new List<CorrectedResourceEntryPair>();
            // Pairs entries by position, so the corrected list must be at least as long as the
            // original one; extra corrected entries are ignored.
            for (var i = 0; i < originalFileEntries.Count; i++)
            {
                result.Add(new CorrectedResourceEntryPair(originalFileEntries[i], correctedFileEntries[i]));
            }
            return result;
        }
    }
}
