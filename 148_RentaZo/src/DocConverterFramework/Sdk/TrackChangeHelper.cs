/*
 * Turns a segment's insertion and deletion ranges into a per-character map of change info, and
 * uses those maps to tell whether a span across several segments carries the same tracked change
 * throughout. Each map holds at most one top-level entry per index, and a deletion over inserted
 * text is stored as an embedded deletion of the insertion. IsDifferentTrackChangeInfo builds one
 * map per segment and compares each character against the info found at the start position, using
 * IsDifferentChangeTrackInfo.
 */
using RentaZo.CoreStructures;
using static RentaZo.CoreStructures.SegmentBuilder;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverterFramework.Sdk
{
    public static class TrackChangeHelper
    {
        /// <summary>
        /// Creates a dictionary with the inserted or deleted track change info from a segment
        /// </summary>
        /// <param name="insertions">Inserted sections</param>
        /// <param name="deletions">Deleted sections</param>
        /// <returns>
        /// Dictionary with the key is the index of the char and with the value is the track change info
        /// </returns>
        public static Dictionary<CharIndex, ChangeTrackInfo> CreateTrackChangeInfos(ChangeTrackSection[] insertions, ChangeTrackSection[] deletions)
        {
            // Ranges are half-open. For example, an insertion 2..5 and a deletion 4..7 give
            // inserted 2 and 3, inserted-with-embedded-deletion 4, and deleted-only 5 and 6.
            // Overlapping insertions make Add throw on the duplicate index.
            var returnDictionary = new Dictionary<CharIndex, ChangeTrackInfo>();

            foreach (var insert in insertions)
            {
                for (var i = insert.Start; i < insert.End; i++)
                {
                    returnDictionary.Add(i, new ChangeTrackInfo(insert.Author, insert.TimeStamp, false, null));
                }
            }

            foreach (var delete in deletions)
            {
                for (var i = delete.Start; i < delete.End; i++)
                {
                    // Deletions run after all insertions so they can be nested. A second deletion
                    // over the same index replaces any earlier embedded deletion but keeps the
                    // top-level entry.
                    if (returnDictionary.ContainsKey(i))
                    {
                        var existingInfo = returnDictionary[i];
                        returnDictionary[i] =
                            new ChangeTrackInfo(existingInfo.Author, existingInfo.TimeStamp, existingInfo.IsDeletion,
                                new ChangeTrackInfo(delete.Author, delete.TimeStamp, true, null));
                    }
                    else
                    {
                        returnDictionary.Add(i, new ChangeTrackInfo(delete.Author, delete.TimeStamp, true, null));
                    }
                }
            }

            return returnDictionary;
        }

        /// <summary>
        /// The reference is the info at posFrom in the first segment, or null if there is none. The
        /// scan covers the first segment from posFrom, every middle segment whole, and the last
        /// segment up to and including posTo. It returns true at the first character whose info
        /// differs.
        /// </summary>
        public static bool IsDifferentTrackChangeInfo(ExSegmentCollection segments, int posFrom, int posTo)
        {
            if (segments.Count == 0) return false;

            ChangeTrackInfo first = null;
            var firstChangeInfos = createTrackChangeInfos(segments[0].Insertions, segments[0].Deletions);
            if (firstChangeInfos.ContainsKey((CharIndex)posFrom)) first = firstChangeInfos[(CharIndex)posFrom];

            for (var i = 0; i < segments.Count; i++)
            {
                var currentChangeInfos = createTrackChangeInfos(segments[i].Insertions, segments[i].Deletions);
                // A segment with no track changes at all counts as different when the reference is
                // a tracked change, before any character is checked.
                if (first != null && currentChangeInfos.Count == 0)
                {
                    return true;
                }

                for (var j = i == 0 ? posFrom : 0; j < segments[i].TextWithTags.Length; j++)
                {
                    if (i == segments.Count - 1 && j > posTo)
                        return false;

                    //Skipping the checking of whitespace chars at the end of track change segments, because word 
                    //splits inserted text into logical parts and some of them ended in whitespace
                    if (i < segments.Count - 1 && CharType.IsWhiteSpace(segments[i].TextWithTags[j]) && first != null && isOnlyWsUntilEnd(segments[i].TextWithTags, j))
                        continue;

                    // Indexes are positions in TextWithTags. A character outside every range maps
                    // to null, which differs from a non-null reference.
                    var secondChange = currentChangeInfos.ContainsKey(new CharIndex(j)) ? currentChangeInfos[new CharIndex(j)] : null;

                    if (IsDifferentChangeTrackInfo(secondChange, first))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true if all characters from pos to the end of the text are whitespace.
        /// </summary>
        private static bool isOnlyWsUntilEnd(string text, int pos)
        {
            for (int i = pos; i < text.Length; i++)
            {
                if (!CharType.IsWhiteSpace(text[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Same mapping as CreateTrackChangeInfos, but for ChangeTrackRange, stepping from Start up
        /// to but not including Range.End.
        /// </summary>
        private static Dictionary<CharIndex, ChangeTrackInfo> createTrackChangeInfos(ChangeTrackRange[] insertions, ChangeTrackRange[] deletions)
        {
            var returnDictionary = new Dictionary<CharIndex, ChangeTrackInfo>();

            foreach (var insert in insertions)
            {
                var c = insert.Start;
                while (c < insert.Range.End)
                {
                    returnDictionary.Add(c, new ChangeTrackInfo(insert.Author, insert.TimeStamp, false, null));
                    c++;
                }
            }

            foreach (var delete in deletions)
            {
                var c = delete.Start;
                while (c < delete.Range.End)
                {
                    if (returnDictionary.ContainsKey(c))
                    {
                        var existingInfo = returnDictionary[c];
                        returnDictionary[c] =
                            new ChangeTrackInfo(existingInfo.Author, existingInfo.TimeStamp, existingInfo.IsDeletion,
                                new ChangeTrackInfo(delete.Author, delete.TimeStamp, true, null));
                    }
                    else
                    {
                        returnDictionary.Add(c, new ChangeTrackInfo(delete.Author, delete.TimeStamp, true, null));
                    }
                    c++;
                }
            }

            return returnDictionary;
        }

        /// <summary>
        /// Two infos match only when author, time stamp and deletion flag agree at every level of
        /// the embedded deletion chain, with two nulls counting as equal. The check is symmetric,
        /// so argument order does not matter.
        /// </summary>
        public static bool IsDifferentChangeTrackInfo(ChangeTrackInfo first, ChangeTrackInfo second)
        {
            if (first == null && second == null) return false;
            if (first == null && second != null) return true;
            if (first != null && second == null) return true;
            if (first.Author != second.Author) return true;
            if (first.TimeStamp != second.TimeStamp) return true;
            if (first.IsDeletion != second.IsDeletion) return true;

            return IsDifferentChangeTrackInfo(first.EmbeddedDeletion, second.EmbeddedDeletion);
        }
    }
}
