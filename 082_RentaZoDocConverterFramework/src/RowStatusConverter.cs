using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;


namespace RentaZo.DocConverterFramework
{
    public class RowStatusConverter
    {
        /// <summary>
        /// These two fields live as long as the instance, so numbering continues across every
        /// segment converted by it. Use a fresh converter for each independent numbering run. New
        /// labels start at 1.
        /// </summary>
        private int lastNewLabel = 1;
        private Dictionary<int, int> oldLabNewLabDict = new Dictionary<int, int>();

        protected int ConvertToNewLabel(ExSegmentPart sp)
        {
            // note: there have been lots of discussions about label behavior
            // and the current conclusions were
            // - label id should be continous. -> request label idea
            // - duplicately used label should be merged

            // - you may use re-number behaviors over segments
            // for instance, if you want to isolate these two segments,
            // <here_1><here_2>, numbering order does not matter.
            //
            // however, in other cases, numbering order must be ok... a bit complicated

            int oldLabIndex = sp.GetNumLabelIndex();

            if (-1 == oldLabIndex)
            {
                // A part without a label is not recorded and does not advance the counter.
                return -1;
            }

            // maybe we already met this old Lable
            if (oldLabNewLabDict.ContainsKey(oldLabIndex))
            {
                // A repeated old label keeps its first new number, which merges duplicates as the
                // note above requires.
                return oldLabNewLabDict[oldLabIndex];
            }

            // Create new mapping
            // note: this approach fixes label id order to lead label id order....
            // you may take this approach into your numbering (actually this is special case for now)
            // or use another numbering strategy, it's okay!
            oldLabNewLabDict.Add(oldLabIndex, lastNewLabel);
            int l = lastNewLabel;

            // The counter moves on only when the part has a following object. Otherwise the next
            // distinct old label gets the same new number. For example, old labels 5 (no following
            // object) and 7 both map to 1.
            if (sp.HasFollowingObject)
            {
                lastNewLabel++;
            }

            return l;
        }

        public LabelTransformationDictionary GetLabelTransformationDictionary()
        {
            LabelTransformationDictionary dict = new LabelTransformationDictionary();
            foreach (int oldLab in oldLabNewLabDict.Keys)
            {
                // This maps new to old. Several old labels can share one new number, as shown in
                // ConvertToNewLabel, and each is passed on separately.
                dict.MapOldLabel(oldLabNewLabDict[oldLab], oldLab, false);
            }

            return dict;
        }

        public void UpgradeRowStatus(ExTranslationSegmentStatus legacyStat, ExSegment legacySourceSeg,
            out RentaZo.CoreStructures.RowMeta meta,
            out RentaZo.CoreStructures.RowDecorationImpl decor,
            string defaultCommentCreatorUser)
        {
            int lastMqLabel = -1;
            int firstMqLabel = -1;
            foreach (ExSegmentPart sp in legacySourceSeg.SegmentParts)
            {
                // Every part overwrites lastMqLabel, so it holds the value of the final part,
                // which is -1 if that part carries no label. firstMqLabel is set by the first part
                // whose result is not -1 and is then kept. For example, results -1, 3, 4, -1 give
                // first 3 and last -1.
                lastMqLabel = ConvertToNewLabel(sp);
                if (firstMqLabel == -1)
                    firstMqLabel = lastMqLabel;
            }
            // if no labels, still good values -- 2013.4.8 
            meta = new CoreStructures.RowMeta(
                         legacySourceSeg.Id,
                         null,
                         null,
                         CoreStructures.SegmentBuilder.CreateFromString(legacySourceSeg.StartingWSWithoutFormating).FinalText,
                         CoreStructures.SegmentBuilder.CreateFromString(legacySourceSeg.EndingWSWithoutFormating).FinalText,
                         firstMqLabel,
                         lastMqLabel);

            decor = new RentaZo.CoreStructures.RowDecorationImpl();

            if (!String.IsNullOrEmpty(legacyStat.Note))
            {
                // The comment gets the conversion time, not a time taken from the legacy status,
                // and is credited to the caller-given user.
                decor.AddComment(new Comment(
                    legacyStat.Note,
                    defaultCommentCreatorUser,
                    new TimeStamp(DateTime.Now.ToUniversalTime()),
                    (byte)CoreStructures.CommentCategory.Other,
                    CommentOrigin.Legacy,
                    CommentAppliesTo.Row));
            }

            // Determine split-join-state
            if (legacyStat.TranslationState == ExTranslationState.JoinedTranslation)
                decor.AutoSplitJoinState = AutoSplitJoinStates.AutoJoined;
            else if (legacyStat.TranslationState == ExTranslationState.JoinedWithPrevious)
                decor.AutoSplitJoinState = AutoSplitJoinStates.JoinedFromPrevious;
            else if (legacyStat.TranslationState == ExTranslationState.BothSplitAndJoin)
                decor.AutoSplitJoinState = AutoSplitJoinStates.BothSplitAndJoin;
            else
                decor.AutoSplitJoinState = AutoSplitJoinStates.None;

            // No-split-no-join
            if (legacySourceSeg.NoSplitJoinMQ)
            {
                // The reason text is empty and its kind is Auto, because the legacy flag carries
                // no reason.
                decor.AddNoSplitJoinReason(new NoSplitJoinReason("", NoSplitJoinReason.Kind.SplitJoin));
            }

            // Last modified
            ((IRowDecorationStorage)decor).SetLastModified(new TimeStamp(legacyStat.LastModifiedTime.AsUtcDateTime()),"");
            // Note that the role is copied as is, while the user name passed to SetLastModified is
            // empty.
            decor.LastModifiedRole = legacyStat.LastModifiedRole;

            // Locked
            decor.Locked = legacyStat.Locked;

            // Inserted match
            if (legacyStat.MatchRate > 0)
            {
                decor.InsertedMatch = new CoreStructures.InsertedMatch(
                    CoreStructures.InsertedMatch.MatchTypeFuzzy,
                    null,
                    null,
                    null,
                    legacyStat.MatchRate,
                    0,
                    false,
                    false,
                    false);
            }

            // MAX-Length
            decor.MaxLengthChars = legacyStat.MaxLengthChars;

            // Source - well, this is a slight different, we upgrade the source from original
            if (legacySourceSeg != null)
            {
                decor.OriginalSource = ExSegmentConverter.UpgradeSegment(legacySourceSeg.original);
            }

            // Translator confirm
            if (!String.IsNullOrEmpty(legacyStat.TranslatorCommitUserName))
            {
                decor.SetUserCommitInfo(new UserConfirmInfo(DocumentAssignmentRoles.Translator,
                    legacyStat.TranslatorCommitUserName, 
                    new TimeStamp(legacyStat.TranslatorCommitTimestamp), 0, 0),
                    false);
            }
            // Rev1 confirm
            if (!String.IsNullOrEmpty(legacyStat.Reviewer1CommitUserName))
            {
                decor.SetUserCommitInfo(new UserConfirmInfo(DocumentAssignmentRoles.Translator,
                    legacyStat.Reviewer1CommitUserName,
                    new TimeStamp(legacyStat.Reviewer1CommitTimestamp), 0, 0),
                    false);
            }
            // Rev2 confirm
            if (!String.IsNullOrEmpty(legacyStat.Reviewer2CommitUserName))
            {
                decor.SetUserCommitInfo(new UserConfirmInfo(DocumentAssignmentRoles.Translator,
                    legacyStat.Reviewer2CommitUserName,
                    new TimeStamp(legacyStat.Reviewer2CommitTimestamp), 0, 0),
                    false);
            }

            // Translation state - need some good guess here - the logic might change later depending on what we need in star
            if (legacyStat.ProofRead)
            {
                decor.TranslationState = TranslationStates.Proofread;
            }
            else if (legacyStat.TranslationState == ExTranslationState.JoinedTranslation
                || legacyStat.TranslationState == ExTranslationState.JoinedWithPrevious
                || legacyStat.TranslationState == ExTranslationState.BothSplitAndJoin)
            {
                // Joined and split rows are always made editable, whatever finer state they had,
                // so the switch below never sees these three values.
                decor.TranslationState = TranslationStates.PartiallyEdited;
            }
            else
            {
                switch (legacyStat.TranslationState)
                {
                    case ExTranslationState.NotStarted:
                        decor.TranslationState = TranslationStates.NotStarted;
                        break;
                    case ExTranslationState.ManuallyConfirmed:
                        decor.TranslationState = TranslationStates.ManuallyConfirmed;
                        break;
                    case ExTranslationState.Draft:
                        decor.TranslationState = TranslationStates.Draft;
                        break;
                    case ExTranslationState.Exported:
                        decor.TranslationState = TranslationStates.Exported;
                        break;
                    case ExTranslationState.PartiallyEdited:
                        decor.TranslationState = TranslationStates.PartiallyEdited;
                        break;
                    case ExTranslationState.Reviewer1Confirmed:
                        decor.TranslationState = TranslationStates.Reviewer1Confirmed;
                        break;
                    default:
                        // Any other or unknown legacy state falls back to editable rather than
                        // failing.
                        decor.TranslationState = TranslationStates.PartiallyEdited;
                        break;
                }
            }
        }

    }
}
