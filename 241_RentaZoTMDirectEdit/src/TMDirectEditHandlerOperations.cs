using System;
using RentaZo.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TMDirectEdit
{
    /// <summary>
    /// The older direct-edit handler's find and key lookup that the TM direct edit screen (TMDirectEditControl) calls,
    /// in no part: written from its calls over the current handler (083's ITMDirectEditHandler: Search on its query
    /// window, entries read through 136's TMDirectEditHelper).
    /// </summary>
    public static class TMDirectEditHandlerOperations
    {
        /// <summary>
        /// The next hit of text on one side (the source when inSource), from searchSettings' start row and character
        /// on, in the rows before limit; rows listed in skippedPositions (held changed in the screen's history) are
        /// passed over. Null when there is none.
        /// </summary>
        public static SearchResult FindNext(this ITMDirectEditHandler handler, SearchSettings searchSettings, string text, bool inSource,
            int limit, int[] skippedPositions)
        {
            SearchSideTM side = inSource ? SearchSideTM.Source : SearchSideTM.Target;
            while (searchSettings.StartSegment < limit)
            {
                SearchResult result = handler.Search(new SearchSettingsTM(searchSettings, side, side), text, limit - 1);
                if (result == null || result.ListPosition >= limit)
                    return null;
                if (skippedPositions == null || Array.IndexOf(skippedPositions, result.ListPosition) < 0)
                    return result;
                searchSettings.StartSegment = result.ListPosition + 1;
                searchSettings.StartPosition = 0;
            }
            return null;
        }

        /// <summary>The row of the entry with this key in the handler's query (-1 when the query does not hold it).</summary>
        public static int GetQueryWindowKeyPosition(this ITMDirectEditHandler handler, int key)
        {
            int count = handler.AllCount;
            for (int i = 0; i < count; i++)
            {
                if (TMDirectEditHelper.ReadTMEntry(handler, i, true).Key == key)
                    return i;
            }
            return -1;
        }
    }
}
