#region Using Directives

using System;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.CoreStructures;

#endregion

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Keeps the status of a row in an RTF document.
    /// </summary>
    public sealed class ExTranslationSegmentStatus
    {
        public ExTranslationState TranslationState;

        public string Note;

        public List<ExRowComment> Comments;

        public bool ProofRead;

        public int MatchRate;

        public bool Locked;

        // If the source is filled in this property is maintained
        public string TranslatorCommitUserName;
        public DateTime TranslatorCommitTimestamp;

        // If the target is filled in this property is maintained
        public string Reviewer1CommitUserName;
        public DateTime Reviewer1CommitTimestamp;

        // If the proofread is checked this property is maintained
        public string Reviewer2CommitUserName;
        public DateTime Reviewer2CommitTimestamp;

        public bool MachineTranslated;

        public ExInsertedMatch InsertedMatch;

        public bool IsRejected;

        public TimeStamp LastModifiedTime = TimeStamp.MinValue;

        public ushort LastModifiedRole = 127;

        public int MaxLengthChars = -1;

        public ExTranslationSegmentStatus Clone()
        {
            // Shallow copy: the clone shares the same Comments list with the original.
            return (ExTranslationSegmentStatus)MemberwiseClone();
        }


        /// <summary>
        /// Extends comment Start and Length so that all are outside of given range.
        /// </summary>
        /// <param name="start">The start/</param>
        /// <param name="end">End of range. Not included in the modifiable area.</param>
        public void AdjustCommentsAfterRemovedTrackedChangedData(int start, int end)
        {
            // With start 5 and end 10, five characters are removed. A comment at 2 of length 6
            // becomes length 3, and one at 2 of length 12 becomes length 7. One at 7 of length 6
            // becomes start 5, length 3. One at 12 moves to 7.
            List<ExRowComment> commentsNew = new List<ExRowComment>();

            // Comments must not be null.
            foreach (var comment in Comments)
            {
                // Before the range
                if (comment.Start < start)
                {
                    // Completely before the range
                    if (comment.Start + comment.Length - 1 < start)
                    {
                        commentsNew.Add(comment);
                    }
                    // Partially in the range
                    else if (comment.Start + comment.Length - 1 < end)
                    {
                        commentsNew.Add(new ExRowComment(comment.Comment, comment.Start, start - comment.Start.Value));
                    }
                    // Includes the whole range
                    else
                    {
                        commentsNew.Add(new ExRowComment(comment.Comment, comment.Start, comment.Length - (end - start)));
                    }
                }
                // In the range
                else if (comment.Start < end)
                {
                    // Only comments reaching end or beyond survive, re-anchored at start. Other
                    // comments inside the range are dropped.
                    if (comment.Start + comment.Length - 1 >= end)
                        commentsNew.Add(new ExRowComment(comment.Comment, new CharIndex(start), comment.Length - (end - comment.Start.Value)));
                }
                // After the range
                else
                {
                    commentsNew.Add(new ExRowComment(comment.Comment, new CharIndex(comment.Start.Value - (end - start)), comment.Length));
                }
            }

            // A new list replaces Comments instead of editing it, so a clone made earlier keeps
            // its old list. Comments kept unchanged are the same objects in both lists.
            Comments = commentsNew;
        }
    }
}
