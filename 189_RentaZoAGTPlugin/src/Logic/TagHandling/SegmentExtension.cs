/*
 * Lets foreach walk a Segment directly, because C# 9 accepts an extension GetEnumerator. It lazily
 * yields only the inline tags, in position order, and skips plain characters and other markers.
 */
using RentaZo.Addins.Common.DataStructures;
using System.Collections.Generic;

namespace RentaZo.AGTPlugin.Logic.TagHandling
{
    internal static class SegmentExtension
    {
        public static IEnumerator<InlineTag> GetEnumerator(this Segment segment)
        {
            for (var i = 0; i < segment.Length; i++)
            {
                var fChar = segment[i];
                if (fChar.IsInlineTag)
                {
                    yield return segment.GetInlineTagAtPos(i);
                }
            }
        }
    }
}
