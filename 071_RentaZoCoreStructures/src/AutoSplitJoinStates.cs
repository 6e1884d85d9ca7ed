/*
 * Defines the shared value types of translation rows. Byte and ushort state tables each build a
 * set of known codes by reflection and use it to filter incoming codes. Four immutable records (an
 * inserted match, a user confirmation, row metadata and an ignore note) each write themselves to a
 * ByteBuffer in CompactSave and read themselves back in a ByteBuffer constructor. In each of
 * these, flag bits saved first say which optional fields follow, so writer and reader must keep
 * the same flag numbers and field order. Extension methods read confirmations and comments from a
 * RowDecoration and map its target ranges onto a segment's final or original view.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// The byte values used to represent <see cref="TranslationRow.EditState"/> values.
    /// </summary>
    /// <remarks>The byte values are stored and sent via network. Do not change them.</remarks>
    public static class AutoSplitJoinStates
    {
        public const byte None = 0;
        public const byte AutoJoined = 1;
        public const byte AutoSplit = 2;
        public const byte AutoSplitAndEmpty = 3;
        // 177's XliffImportPolicy: NORMAL is None. Declared int, so the reflection over the byte states (the XLIFF
        // status names, KnownStateValues) does not list it twice.
        public const int NORMAL = None;
        // 082's RowStatusConverter: older split/join states of their own (a row joined from the previous one, a row
        // both split and joined); declared int, as NORMAL, so the reflection over the byte states does not list them
        public const int JoinedFromPrevious = 4;
        public const int BothSplitAndJoin = 5;

        /// <summary>
        /// Holds every byte constant of this class, here {0, 1, 2, 3}; the int constants are not
        /// byte-typed, so they stay out.
        /// </summary>
        internal static readonly IReadOnlyCollection<byte> KnownStateValues;

        /// <summary>
        /// Built by reflection, so a new public byte constant joins the known set with no other
        /// edit. A const field is static, so GetValue(null) reads it without an instance.
        /// </summary>
        static AutoSplitJoinStates()
        {
            var valuesSet = new HashSet<byte>();
            foreach (var field in typeof(AutoSplitJoinStates).GetFields())
            {
                // The type test is what keeps the int aliases out: NORMAL equals None, and
                // JoinedFromPrevious and BothSplitAndJoin are not known states.
                if (field.IsStatic && field.FieldType == typeof(byte))
                {
                    valuesSet.Add((byte)field.GetValue(null));
                }
            }

            KnownStateValues = valuesSet;
        }

        /// <summary>
        /// Maps any code outside the known set to None. For example, 3 comes back as 3, while 4
        /// (JoinedFromPrevious) or 200 comes back as 0.
        /// </summary>
        internal static byte GetFilteredState(byte value)
        {
            return KnownStateValues.Contains(value) ? value : None;
        }
    }

    /// <summary>
    /// Serializable representation of a match inserted, either TM or antiquated MT.
    /// </summary>
    public class InsertedMatch: Bridarix.Utils.Serialization.ICompactSerializable
    {
        /// <summary>
        /// The three MatchType codes that the constructor accepts; any other byte throws there.
        /// </summary>
        public const byte MatchTypeFuzzy = 0;
        public const byte MatchTypeMT = 1;
        public const byte MatchTypeXTranslate = 2;

        public readonly Byte MatchType;
        public readonly string MatchSource = "";
        public readonly Segment Source, Target;
        /// <summary>
        /// Set only through a constructor argument, and round-tripped through flag 9. Equals does
        /// not compare it.
        /// </summary>
        public readonly bool SetSegmentsWhenSplittingIntoRows;
        public readonly int MatchRate; // must be nonneg int
        /// <summary>
        /// OptionalField lets runtime serialization read a stream that lacks this field, leaving it
        /// 0. The compact format handles the same case through flag 6.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        public readonly int OriginalMatchRateIfPatched;
        public readonly bool MultipleExactMatches;
        public readonly bool HitForOriginalSegementVersion;

        /// <summary>MT or TM name that came up with the matches.</summary>
        [System.Runtime.Serialization.OptionalField]
        public readonly string MtachRateSource = string.Empty;

        /// <summary>
        /// Both confidence fields stay null unless the constructor gets a non-empty
        /// confidenceSource, or a buffer carries flags 10 and 11.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        public readonly double? ConfidenceValue;
        [System.Runtime.Serialization.OptionalField]
        public readonly string ConfidenceSource;


        /// <summary>
        /// Chains to the main constructor with no confidence data, so all validation runs there. It
        /// then overwrites MtachRateSource, which the main constructor leaves at its initializer
        /// value of "".
        /// </summary>
        public InsertedMatch(Byte matchType, Segment source, Segment target, string matchSource, int matchRate, string mtachRateSource,
            int originalMatchRateIfPatched, bool multipleExactMatches, bool hitForOriginalSegementVersion, bool setSegmentsWhenSplittingIntoRows = false)
            : this(matchType, source, target, matchSource, matchRate, originalMatchRateIfPatched, multipleExactMatches, hitForOriginalSegementVersion, setSegmentsWhenSplittingIntoRows, null)
        {
            this.MtachRateSource = mtachRateSource;
        }


        /// <summary>
        /// Validates the arguments before it assigns anything, so a bad argument leaves no partly
        /// built object behind. The XTranslate rule is checked after the range checks, so a
        /// negative rate throws ArgumentOutOfRangeException first.
        /// </summary>
        public InsertedMatch(Byte matchType, Segment source, Segment target, string matchSource, int matchRate,
            int originalMatchRateIfPatched, bool multipleExactMatches, bool hitForOriginalSegementVersion, bool setSegmentsWhenSplittingIntoRows = false, double? confidenceValue = null, string confidenceSource = null)
        {
            if (matchType != MatchTypeFuzzy && matchType != MatchTypeMT && matchType != MatchTypeXTranslate)
                throw new ArgumentOutOfRangeException(nameof(matchType));
            if (matchRate < 0)
                throw new ArgumentOutOfRangeException(nameof(matchRate));
            if (originalMatchRateIfPatched < 0)
                throw new ArgumentOutOfRangeException(nameof(originalMatchRateIfPatched));
            // An XTranslate match must carry exactly 102; MatchRate 100 with MatchTypeXTranslate
            // throws ArgumentException.
            if (matchType == InsertedMatch.MatchTypeXTranslate && matchRate != 102)
                throw new ArgumentException("XTranslate should have 102 match rate");
            MatchType = matchType;
            Source = source;
            Target = target;
            // A null matchSource is stored as "". CompactSave then omits it, and the reader's
            // field initializer restores "".
            MatchSource = matchSource ?? "";
            MatchRate = matchRate;
            OriginalMatchRateIfPatched = originalMatchRateIfPatched;
            MultipleExactMatches = multipleExactMatches;
            SetSegmentsWhenSplittingIntoRows = setSegmentsWhenSplittingIntoRows;
            HitForOriginalSegementVersion = hitForOriginalSegementVersion;

            // A confidence value without a source is dropped: (0.8, null) stores null for both
            // fields, while (0.8, "engine") keeps both.
            if (!string.IsNullOrEmpty(confidenceSource))
            {
                ConfidenceSource = confidenceSource;
                ConfidenceValue = confidenceValue;
            }
        }

        /// <summary>
        /// Compares field by field, the cheap numeric fields first, and returns false at the first
        /// difference. Segments are compared through equalAllowNulls, so two null segments count as
        /// equal.
        /// </summary>
        public bool Equals(InsertedMatch other)
        {
            if (other == null)
                return false;
            if (MatchRate != other.MatchRate)
                return false;
            if (OriginalMatchRateIfPatched != other.OriginalMatchRateIfPatched)
                return false;
            if (MatchType != other.MatchType)
                return false;
            if (MatchSource != other.MatchSource)
                return false;
            if (MtachRateSource != other.MtachRateSource)
                return false;
            if (!equalAllowNulls(Source, other.Source))
                return false;
            if (!equalAllowNulls(Target, other.Target))
                return false;
            if (MultipleExactMatches != other.MultipleExactMatches)
                return false;
            if (HitForOriginalSegementVersion != other.HitForOriginalSegementVersion)
                return false;
            // double? and string comparison both treat null on both sides as equal, so two matches
            // without confidence data pass this check.
            if (ConfidenceValue != other.ConfidenceValue || ConfidenceSource != other.ConfidenceSource)
                return false;
            return true;
        }

        /// <summary>
        /// A null s1 equals only a null s2. When s1 is not null, the result is decided by
        /// Segment.Equals.
        /// </summary>
        private static bool equalAllowNulls(Segment s1, Segment s2)
        {
            if (s1 == null)
            {
                if (s2 == null)
                    return true;
                else
                    return false;
            }
            else
                return s1.Equals(s2);
        }

        /// <summary>
        /// Flags 1 to 9 mark optional fields and booleans, and 10 and 11 mark the confidence
        /// fields. Fields written before StartSkipBytesRegion are read unconditionally by the
        /// buffer constructor. Fields inside the region are read only when GetSkipBytes reports it.
        /// </summary>
        public void CompactSave(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            // The helper gathers flag bits until SaveFlags writes them, ahead of every field, so
            // the reading constructor can test flags before it reads any data.
            var csh = new Bridarix.Utils.Serialization.CompactSerializationHelper(buf, true);
            if (Source != null)
                csh.SetFlag(1);
            if (Target != null)
                csh.SetFlag(2);
            if (!String.IsNullOrEmpty(MatchSource))
                csh.SetFlag(3);
            // A zero rate writes nothing. The reader then leaves MatchRate at its default of 0, so
            // 0 round-trips without bytes.
            if (MatchRate > 0)
                csh.SetFlag(4);
            if (MultipleExactMatches)
                csh.SetFlag(5);
            if (OriginalMatchRateIfPatched > 0)
                csh.SetFlag(6);
            if (HitForOriginalSegementVersion)
                csh.SetFlag(7);
            if (!String.IsNullOrEmpty(MtachRateSource))
                csh.SetFlag(8);
            if (SetSegmentsWhenSplittingIntoRows)
                csh.SetFlag(9);
            // The flag and the write below both test with IsNullOrEmpty, so reader and writer
            // must be kept in step when either test changes.
            if (!string.IsNullOrEmpty(ConfidenceSource))
                csh.SetFlag(10);
            if (ConfidenceValue != null)
                csh.SetFlag(11);
            // The boolean fields (flags 5, 7 and 9) live only in the flags and have no bytes of
            // their own.
            csh.SaveFlags();

            // MatchType is written on every save and is the first byte after the flags. The reader
            // takes it in the same position.
            buf.WriteByte(MatchType);
            if (Source != null)
                Source.CompactSave(buf);
            if (Target != null)
                Target.CompactSave(buf);
            if (!String.IsNullOrEmpty(MatchSource))
                buf.WriteString(MatchSource);
            if (MatchRate > 0)
                buf.WriteCompactNumber(MatchRate);
            // The region holds OriginalMatchRateIfPatched, MtachRateSource and the two confidence
            // fields, in this order. The reader reads them in the same order and then moves to the
            // region's end.
            csh.StartSkipBytesRegion();
            if (OriginalMatchRateIfPatched > 0)
                buf.WriteCompactNumber(OriginalMatchRateIfPatched);
            if (!String.IsNullOrEmpty(MtachRateSource))
                buf.WriteString(MtachRateSource);
            if (!String.IsNullOrEmpty(ConfidenceSource))
                buf.WriteString(ConfidenceSource);
            if (ConfidenceValue != null)
                buf.WriteDouble(ConfidenceValue.Value);
            csh.EndSkipBytesRegion();
        }

        /// <summary>
        /// Reads fields in exactly the order CompactSave wrote them. The constructor skips
        /// validation, so a MatchType or rate from the buffer is taken as is.
        /// </summary>
        public InsertedMatch(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            var csh = new Bridarix.Utils.Serialization.CompactSerializationHelper(buf);
            // These three booleans come straight from flag bits, because CompactSave writes no
            // bytes for them.
            MultipleExactMatches = csh.IsFlagSet(5);
            HitForOriginalSegementVersion = csh.IsFlagSet(7);
            SetSegmentsWhenSplittingIntoRows = csh.IsFlagSet(9);

            MatchType = buf.ReadByte();
            if (csh.IsFlagSet(1))
                Source = new Segment(buf);
            if (csh.IsFlagSet(2))
                Target = new Segment(buf);
            if (csh.IsFlagSet(3))
                MatchSource = buf.ReadString();
            if (csh.IsFlagSet(4))
                MatchRate = buf.ReadCompactNumber();
            // Set to "" before the region check, so the field is "" when the region is absent or
            // flag 8 is unset. ConfidenceSource has no such default and stays null.
            this.MtachRateSource = "";
            if (csh.GetSkipBytes())
            {
                if (csh.IsFlagSet(6))
                    OriginalMatchRateIfPatched = buf.ReadCompactNumber();
                if (csh.IsFlagSet(8))
                    MtachRateSource = buf.ReadString();
                if (csh.IsFlagSet(10))
                    ConfidenceSource = buf.ReadString();
                if (csh.IsFlagSet(11))
                    ConfidenceValue = buf.ReadDouble();
                // Moves the buffer to the region's end even when unread bytes remain there, so the
                // next object's read starts at the right place.
                csh.SkipToEndOfSkipRegion();
            }
        }
    }

    public static class RowDecorationExtensions
    {
        /// <summary>
        /// Returns the first CommitInfo entry with role 1000 (Translator in UserConfirmInfo's role
        /// list), or null when there is none. The reviewer getters below do the same for 2000 and
        /// 3000.
        /// </summary>
        public static UserConfirmInfo GetTranslatorCommitInfo(this RowDecoration decor)
        {
            return decor.CommitInfo.FirstOrDefault(c => c.Role == 1000);
        }

        public static UserConfirmInfo GetReviewer1CommitInfo(this RowDecoration decor)
        {
            return decor.CommitInfo.FirstOrDefault(c => c.Role == 2000);
        }

        public static UserConfirmInfo GetReviewer2CommitInfo(this RowDecoration decor)
        {
            return decor.CommitInfo.FirstOrDefault(c => c.Role == 3000);
        }

        /// <summary>
        /// Generic form of the three getters. With duplicate roles, only the first entry in
        /// CommitInfo order is found.
        /// </summary>
        public static UserConfirmInfo GetCommitInfo(this RowDecoration decor, UInt16 role)
        {
            return decor.CommitInfo.FirstOrDefault(c => c.Role == role);
        }

        /// <summary>
        /// Returns null both when the translator has no entry and when the entry exists but
        /// IsConfirmed is false. Callers cannot tell these two cases apart.
        /// </summary>
        public static string GetTranslatorCommitUserName(this RowDecoration decor)
        {
            var ui = decor.GetTranslatorCommitInfo();
            if (ui == null || !ui.IsConfirmed)
            {
                return null;
            }

            return ui.UserName;
        }

        public static string GetReviewer1CommitUserName(this RowDecoration decor)
        {
            var ui = decor.GetReviewer1CommitInfo();
            if (ui == null || !ui.IsConfirmed)
            {
                return null;
            }

            return ui.UserName;
        }

        public static string GetReviewer2CommitUserName(this RowDecoration decor)
        {
            var ui = decor.GetReviewer2CommitInfo();
            if (ui == null || !ui.IsConfirmed)
            {
                return null;
            }

            return ui.UserName;
        }

        /// <summary>
        /// Joins the comment texts with Environment.NewLine and returns "" when no comment
        /// qualifies. Deleted comments take part only when includeDeletedComments is true.
        /// </summary>
        public static string AllNotInlineCommentsAsString(this RowDecoration decor, bool includeDeletedComments = false)
        {
            return string.Join(Environment.NewLine, decor.NotInlineComments.Where(c => !c.IsDeleted || includeDeletedComments).Select(c => c.Text).ToArray());
        }

        /// <summary>
        /// If <see cref="RowDecoration.MaxLengthChars"/> is non-negative, returns that. Otherwise,
        /// if the comments hold a row comment that can be parsed as an nonnegative int, returns that.
        /// Otherwise returns -1 for "undefined".
        /// </summary>
        public static int GetLooselyDefinedMaxCharLength(this RowDecoration decor)
        {
            // An explicit value wins, and 0 is a valid explicit value. Only a negative
            // MaxLengthChars falls through to the comment search.
            if (decor.MaxLengthChars >= 0)
                return decor.MaxLengthChars;

            int i = -1;
            // Scans Comments in order and returns the first one that qualifies. Row comments
            // "abc", "-5" and "40" give 40, because the first fails to parse and the second is
            // negative.
            foreach (Comment c in decor.Comments)
            {
                if (!c.IsDeleted && c.AppliesTo == CommentAppliesTo.Row
                    && int.TryParse(c.Text, out i) && i >= 0)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// A row counts as having an export error when it has decoration errors, or when the final
        /// views of source and target differ in their number of structural tags. For example, 2
        /// tags against 1 gives true.
        /// </summary>
        public static bool HasErrorForExport(this TranslationRow row)
        {
            if (row.Decoration.ErrorCount > 0)
            {
                return true;
            }
            if (row.Source.FinalView.NumberOfStructuralTags != row.Target.FinalView.NumberOfStructuralTags)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns a copy of the <see cref="RowDecoration"/>, for which the ranges are valid in the given target-language final
        /// version of the given segment.
        /// </summary>
        public static RowDecoration GetFinalView(this RowDecoration decor, Segment targetSegment)
        {
            return getDecorationForFinalOrOriginalView(decor, targetSegment, true);
        }

        public static RowDecoration GetOriginalView(this RowDecoration decor, Segment targetSegment)
        {
            return getDecorationForFinalOrOriginalView(decor, targetSegment, false);
        }

        /// <summary>
        /// Clones the decoration, copies its comments back in, and then rebuilds only the target
        /// ranges so they index into the chosen view of targetSegment. Other decoration data stays
        /// as in the clone.
        /// </summary>
        private static RowDecoration getDecorationForFinalOrOriginalView(RowDecoration decor, Segment targetSegment, bool final)
        {
            // The as-cast requires decor to be a RowDecorationImpl, because with any other
            // implementation it yields null before the clone call.
            var ret = (decor as RowDecorationImpl).CloneWithoutComments();
            ret.MergeCommentsWithList(decor.Comments, false);

            // Despite its name, this holds the final markup when final is true and the original
            // markup otherwise. Every rebuilt range stores it.
            var segOriginalVersion = final ? targetSegment.GetFinalSegmentMarkup() : targetSegment.GetOriginalSegmentMarkup();

            var newTargetRanges = new List<RowDecorations.SegmentRange>();
            foreach (var range in ret.TargetSegmentRanges)
            {
                var intersection = range.Range;
                // Clamps a range that runs past the segment end. A range at start 5 with length
                // 10, on a segment of length 12, becomes start 5 with length 7.
                if (intersection.Start.Value + intersection.Length > targetSegment.Length)
                {
                    intersection = CharRange.CreateFromStartLength(intersection.Start, targetSegment.Length - range.Range.Start.Value);
                }
                // The clamped range is in change-tracked coordinates and is mapped into final or
                // original coordinates, as chosen by final.
                var newSegRange = final
                        ? targetSegment.ChangeTrackedRange2FinalRange(intersection)
                        : targetSegment.ChangeTrackedRange2OriginalRange(intersection);
                // Invalid mappings and empty ones are dropped, so the result can hold fewer ranges
                // than the input. Each kept range keeps its OwnerGuid.
                if (!newSegRange.IsInvalid && newSegRange.Length != 0 /* yes, could be a zero length range for a removal hit */)
                    newTargetRanges.Add(new RowDecorations.SegmentRange(range.OwnerGuid, (CharIndex)newSegRange.Start, newSegRange.Length, segOriginalVersion));
            }
            // Replaces the clone's ranges wholesale, so only the mapped ranges remain.
            ret.SetTargetSegmentRanges(newTargetRanges.ToArray());
            return ret;
        }
    }

    public static class TranslationStates
    {
        public const ushort NotStarted = 0;
        public const ushort PreTranslated = 1000;
        public const ushort PartiallyEdited = 2000;
        public const ushort ManuallyConfirmed = 3000;
        public const ushort Reviewer1Confirmed = 3200;
        public const ushort AssembledFromFragments = 4000;
        public const ushort Proofread = 5000;
        public const ushort MachineTranslated = 6000;
        public const ushort Rejected = 7000;
        // Named by 177's XliffExportPolicy: ProofRead is Proofread; the others are states of the older split/join model,
        // which no row of this model takes (its split/join state is AutoSplitJoinState). Declared int, so the reflection
        // over the ushort states (XLIFF status names, SDLXLIFF state list, GetFilteredState) does not list them.
        public const int ProofRead = Proofread;
        public const int AutoSplitJoin = 8000;
        public const int Joined = 8100;
        public const int JoinedMT = 8200;
        public const int JoinedTMLocked = 8300;
        // 177's XliffImportPolicy: S10N_SETMARKED is the same marker as AutoSplitJoin (a status that names a split/join
        // state), NOT_TRANSLATED is NotStarted.
        public const int S10N_SETMARKED = AutoSplitJoin;
        public const int NOT_TRANSLATED = NotStarted;
        // 214's StatisticsJob: the states under their *SegmentTranslationState names. Pretranslated, Read and Confirmed are
        // also its role markers (1000/2000/3000, as UserConfirmInfo.Role counts them). ConfirmedByTranslator is the
        // translator's confirmation (3000, as 031/049's import modes set it); a reviewer-1 confirmation (3200) has no
        // name there.
        public const int EmptySegmentTranslationState = NotStarted;
        public const int PretranslatedSegmentTranslationState = PreTranslated;
        public const int ReadSegmentTranslationState = PartiallyEdited;
        public const int ConfirmedSegmentTranslationState = ManuallyConfirmed;
        public const int ConfirmedByTranslatorSegmentTranslationState = ManuallyConfirmed;
        public const int FragmentAssembledSegmentTranslationState = AssembledFromFragments;
        public const int RejectedSegmentTranslationState = Rejected;
        public const int ProofreadSegmentTranslationState = Proofread;
        // 082's RowStatusConverter: the older Draft and Exported row states, values of their own; declared int, so the
        // reflection over the ushort states (state names, KnownStateValues) does not list them
        public const int Draft = 9000;
        public const int Exported = 9100;

        /// <summary>
        /// Holds each ushort constant of this class. The int aliases and the 8000-range and
        /// 9000-range values are excluded by their type, so GetFilteredState treats them as
        /// unknown.
        /// </summary>
        internal static readonly IReadOnlyCollection<ushort> KnownStateValues;

        /// <summary>
        /// Built the same way as AutoSplitJoinStates' set: a new public ushort constant becomes a
        /// known state automatically.
        /// </summary>
        static TranslationStates()
        {
            var valuesSet = new HashSet<ushort>();
            foreach (var field in typeof(TranslationStates).GetFields())
            {
                if (field.IsStatic && field.FieldType == typeof(ushort))
                {
                    valuesSet.Add((ushort)field.GetValue(null));
                }
            }

            KnownStateValues = valuesSet;
        }

        /// <summary>
        /// Unlike the byte version, unknown codes fall back to PartiallyEdited rather than to zero.
        /// So 1500 or 8000 comes back as 2000, while 3200 comes back unchanged.
        /// </summary>
        internal static ushort GetFilteredState(ushort value)
        {
            return KnownStateValues.Contains(value) ? value : PartiallyEdited;
        }
    }

    /// <summary>
    /// A marker attribute for undo/redo-able members. Apply to the "public" member.
    /// </summary>
    [AttributeUsage(AttributeTargets .Property, AllowMultiple = false)]
    public class UndoRedoMemberAttribute : Attribute
    {
    }

    /// <summary>
    /// Provides information about if and who has confirmed a translation in a specified role, and when.
    /// </summary>
    /// <remarks>Immutable.</remarks>
    public class UserConfirmInfo : Bridarix.Utils.Serialization.ICompactSerializable
    {
        /// <summary>
        /// Translator (1000), Reviewer1 (2000) or Reviewer2 (3000)
        /// </summary>
        public readonly UInt16 Role;
        public readonly string UserName;
        public readonly Bridarix.Utils.TimeStamp Timestamp;
        public readonly int MatchRate;
        public readonly int EditingTime;

        /// <summary>
        /// Through the first constructor, UserName is never null, because null becomes "". Whether
        /// the entry counts as confirmed then turns on the timestamp alone, and an empty user name
        /// still counts.
        /// </summary>
        public bool IsConfirmed { get { return (UserName != null && !Timestamp.IsMinTimeStamp); } }

        /// <summary>
        /// Only editingTime is range-checked. A negative matchRate is allowed, and CompactSave has
        /// its own encoding for it.
        /// </summary>
        public UserConfirmInfo(UInt16 role, string userName, Bridarix.Utils.TimeStamp timestamp, int matchRate, int editingTime = 0)
        {
            if (editingTime < 0)
                throw new ArgumentOutOfRangeException(nameof(editingTime));
            Role = role;
            UserName = userName ?? "";
            // A null timestamp becomes TimeStamp.MinValue, which IsConfirmed reads as not
            // confirmed.
            Timestamp = timestamp ?? Bridarix.Utils.TimeStamp.MinValue;
            MatchRate = matchRate;
            EditingTime = editingTime;
        }

        /// <summary>
        /// The exact-type check means an instance of a derived type never equals a base instance,
        /// even with identical fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;

            var other = (UserConfirmInfo)obj;

            if (other.MatchRate != MatchRate)
                return false;
            if (other.UserName != UserName)
                return false;
            if (other.Role != Role)
                return false;
            if (other.Timestamp != Timestamp)
                return false;
            if (other.EditingTime != EditingTime)
                return false;
            return true;
        }

        /// <summary>
        /// Hashes only UserName and Role. Objects that are equal share both, so the hash agrees
        /// with Equals, and entries that differ only in time or rate collide.
        /// </summary>
        public override int GetHashCode()
        {
            return UserName.GetHashCode() ^ Role;
        }

        /// <summary>
        /// Returns a new instance and leaves this one unchanged. The constructor still checks the
        /// sum, so EditingTime 5 plus -10 throws ArgumentOutOfRangeException.
        /// </summary>
        public UserConfirmInfo AddEditingTime(int editTimeToAdd)
        {
            return new UserConfirmInfo(Role, UserName, Timestamp, MatchRate, EditingTime + editTimeToAdd);
        }

        public UserConfirmInfo CloneWithNewEditingTime(int editTimeToSet)
        {
            return new UserConfirmInfo(Role, UserName, Timestamp, MatchRate, editTimeToSet);
        }

        /// <summary>
        /// MatchRate takes one of three encodings. Zero sets flag 1 and writes nothing, a negative
        /// rate sets flag 2 and is written with WriteInt, and a positive rate is written as a
        /// compact number. EditingTime is written only when positive, inside the skippable region.
        /// </summary>
        public void CompactSave(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            var csh = new Bridarix.Utils.Serialization.CompactSerializationHelper(buf, true);
            if (MatchRate == 0)
                csh.SetFlag(1);
            else if (MatchRate < 0)
                csh.SetFlag(2);
            if (EditingTime > 0)
                csh.SetFlag(3);
            csh.SaveFlags();

            // Role, UserName and Timestamp are written on every save, in this order, before the
            // optional rate.
            buf.WriteCompactNumber(Role);
            buf.WriteString(UserName);
            Timestamp.CompactSave(buf);
            if (MatchRate < 0)
                buf.WriteInt(MatchRate);
            else if (MatchRate > 0)
                buf.WriteCompactNumber(MatchRate);
            csh.StartSkipBytesRegion();
            if (EditingTime > 0)
                buf.WriteCompactNumber(EditingTime);
            csh.EndSkipBytesRegion();
        }

        /// <summary>
        /// The rate is decoded from flags 1 and 2 in the same precedence as they were set. A rate
        /// of -3 arrives through ReadInt, and 0 reads no bytes. EditingTime stays 0 when the region
        /// or flag 3 is missing.
        /// </summary>
        public UserConfirmInfo(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            var csh = new Bridarix.Utils.Serialization.CompactSerializationHelper(buf);
            Role = (UInt16)buf.ReadCompactNumber();
            UserName = buf.ReadString();
            Timestamp = new Bridarix.Utils.TimeStamp(buf);
            if (csh.IsFlagSet(1))
                MatchRate = 0;
            else if (csh.IsFlagSet(2))
                MatchRate = buf.ReadInt();
            else
                MatchRate = buf.ReadCompactNumber();
            if (csh.GetSkipBytes())
            {
                if (csh.IsFlagSet(3))
                    EditingTime = buf.ReadCompactNumber();
                csh.SkipToEndOfSkipRegion();
            }
        }
    }

    public class RowMeta: Bridarix.Utils.Serialization.ICompactSerializable
    {
        public readonly Guid RowID;
        public readonly string ContextId; // non-null, if this is a context row

        /// <summary>
        /// XPath-like expression describing the row position in the XML hierarchy. Optional (may be null).
        /// </summary>
        public readonly string StructuralPosition;

        /// <summary>
        /// Leading whitespaces eligible for editing in the target.
        /// For context rows, the formatted version of the context string is stored here.
        /// </summary>
        public readonly FormattedString StartingWhitespaces;

        /// <summary>
        /// Trailing whitespaces eligible for editing n the target.
        /// </summary>
        public readonly FormattedString EndingWhitespaces;

        /// <summary>
        /// The first structural tag of the row that had been removed. -1 means no structural tag removed.
        /// </summary>
        public readonly int FirstStructuralTagLabel;

        /// <summary>
        /// The last structural tag of the row that had been removed.
        /// </summary>
        public readonly int LastStructuralTagLabel;

        /// <summary>
        /// Counts the labels from first to last inclusive; labels 2 to 4 give 3.
        /// </summary>
        public int NumberOfStructuralRanges { get { return LastStructuralTagLabel - FirstStructuralTagLabel + 1; } }

        public IEnumerable<int> StructuralTagLabels { get { return Enumerable.Range(FirstStructuralTagLabel, NumberOfStructuralRanges); } }

        /// <summary>
        /// Checks and normalizes the labels in a fixed order. (3, -1) throws because first is
        /// greater than last. (-1, 4) passes that test and is reset to (-1, -1). (-3, 2) fails the
        /// final test, since only -1 may be negative.
        /// </summary>
        public RowMeta(Guid rowId, string contextId, 
            string structuralPosition, FormattedString startingWhitespaces, FormattedString endingWhiteSpaces, 
            int firstStructuralLabel = -1, int lastStructuralLabel = -1)
        {
            if (firstStructuralLabel > lastStructuralLabel)
                throw new ArgumentException("Invalid structural labels. First: " + firstStructuralLabel + "; second: " + lastStructuralLabel);
            // If either label is -1, both become -1, so a half-set range cannot be stored.
            if (firstStructuralLabel == -1 || lastStructuralLabel == -1)
                firstStructuralLabel = lastStructuralLabel = -1;
            if (firstStructuralLabel < -1 || lastStructuralLabel < -1)
                throw new ArgumentOutOfRangeException(
                    "Structural label cannot be negative except -1. First: " + firstStructuralLabel + "; second: " + lastStructuralLabel);
            this.RowID = rowId;
            this.ContextId = contextId;
            this.StructuralPosition = structuralPosition;
            // Null whitespace becomes FormattedString.Empty, so CompactSave can read Length
            // without a null check.
            this.StartingWhitespaces = startingWhitespaces ?? FormattedString.Empty;
            this.EndingWhitespaces = endingWhiteSpaces ?? FormattedString.Empty;
            this.FirstStructuralTagLabel = firstStructuralLabel;
            this.LastStructuralTagLabel = lastStructuralLabel;
        }

        public RowMeta CloneWithNewEndingWs(FormattedString newEndingWs)
        {
            return new RowMeta(RowID, ContextId, StructuralPosition, StartingWhitespaces, newEndingWs, FirstStructuralTagLabel, LastStructuralTagLabel);
        }

        public RowMeta CloneWithNewStartingWs(FormattedString newStartingWs)
        {
            return new RowMeta(RowID, ContextId, StructuralPosition, newStartingWs, EndingWhitespaces, FirstStructuralTagLabel, LastStructuralTagLabel);
        }

        /// <summary>
        /// Keeps every other field. With no argument, the clone gets a fresh random Guid.
        /// </summary>
        public RowMeta CloneWithNewRowId(Guid? newRowId = null)
        {
            return new RowMeta(newRowId ?? Guid.NewGuid(), ContextId, StructuralPosition, StartingWhitespaces, EndingWhitespaces, FirstStructuralTagLabel, LastStructuralTagLabel);
        }

        /// <summary>
        /// Compares every field, the whitespace through FormattedString.Equals. Both arguments must
        /// be non-null, because their members are read directly.
        /// </summary>
        public static bool Equals(RowMeta m1, RowMeta m2)
        {
            if (m1.ContextId != m2.ContextId) return false;
            if (!FormattedString.Equals(m1.EndingWhitespaces, m2.EndingWhitespaces)) return false;
            if (m1.FirstStructuralTagLabel != m2.FirstStructuralTagLabel) return false;
            if (m1.LastStructuralTagLabel != m2.LastStructuralTagLabel) return false;
            if (m1.RowID != m2.RowID) return false;
            if (!FormattedString.Equals(m1.StartingWhitespaces, m2.StartingWhitespaces)) return false;
            if (m1.StructuralPosition != m2.StructuralPosition) return false;
                                    
            return true;
        }

        /// <summary>
        /// A row without a ContextId accepts any other row's source. A row with one returns null
        /// unless otherRow has the same ContextId.
        /// </summary>
        public Segment GetIceSpiceContext(TranslationRow otherRow)
        {
            string mycontext = this.ContextId;
            if (mycontext != null && mycontext != otherRow.Meta.ContextId)
                return null;
            return otherRow.Source;
        }

        public void CompactSave(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            // Flag 2 is never set here. It belongs to legacyComment, which the buffer constructor
            // still reads when a buffer carries it.
            var csh = new Bridarix.Utils.Serialization.CompactSerializationHelper(buf, false, false);
            if (ContextId != null)
                csh.SetFlag(1);
            if (StartingWhitespaces.Length > 0)
                csh.SetFlag(3);
            if (EndingWhitespaces.Length > 0)
                csh.SetFlag(4);
            // Labels take one of three encodings. Flag 5 means none. A single label such as (7, 7)
            // writes 7 once. A range such as (7, 9) sets flag 6 and writes 7, then 9.
            if (FirstStructuralTagLabel == -1)
                csh.SetFlag(5);
            else if (FirstStructuralTagLabel != LastStructuralTagLabel)
                csh.SetFlag(6);
            if (StructuralPosition != null)
                csh.SetFlag(7);
            csh.SaveFlags();

            // The row GUID is always written first after the flags. The fields that follow are
            // written in the order the reader expects.
            buf.WriteGUID(RowID);
            if (FirstStructuralTagLabel != -1)
            {
                buf.WriteCompactNumber(FirstStructuralTagLabel);
                if (FirstStructuralTagLabel != LastStructuralTagLabel)
                    buf.WriteCompactNumber(LastStructuralTagLabel);
            }
            if (ContextId != null)
                buf.WriteString(ContextId);
            if (StartingWhitespaces.Length > 0)
                StartingWhitespaces.CompactSave(buf);
            if (EndingWhitespaces.Length > 0)
                EndingWhitespaces.CompactSave(buf);
            if (StructuralPosition != null)
                buf.WriteString(StructuralPosition);
        }

        /// <summary>
        /// Reads the fields in the writer's order. The legacy comment occupies the slot between
        /// ContextId and the whitespace and is returned through legacyComment instead of being
        /// stored.
        /// </summary>
        public RowMeta(Bridarix.Utils.Serialization.ByteBuffer buf, out string legacyComment)
        {
            var csh = new Bridarix.Utils.Serialization.CompactSerializationHelper(buf);
            RowID = buf.ReadGUID();
            // Mirrors the label encoding in CompactSave. Without flag 6, the last label is a copy
            // of the first.
            if (csh.IsFlagSet(5))
                this.FirstStructuralTagLabel = this.LastStructuralTagLabel = -1;
            else
            {
                this.FirstStructuralTagLabel = buf.ReadCompactNumber();
                if (csh.IsFlagSet(6))
                    this.LastStructuralTagLabel = buf.ReadCompactNumber();
                else
                    this.LastStructuralTagLabel = this.FirstStructuralTagLabel;
            }
            
            if (csh.IsFlagSet(1))
                ContextId = buf.ReadString();
            else
                ContextId = null;

            if (csh.IsFlagSet(2))
                legacyComment = buf.ReadString();
            else
                legacyComment = null;

            // Whitespace that is missing from the buffer comes back as FormattedString.Empty,
            // matching what the constructor makes of null.
            if (csh.IsFlagSet(3))
                StartingWhitespaces = new FormattedString(buf);
            else
                StartingWhitespaces = FormattedString.Empty;
            if (csh.IsFlagSet(4))
                EndingWhitespaces = new FormattedString(buf);
            else
                EndingWhitespaces = FormattedString.Empty;

            if (csh.IsFlagSet(7))
                StructuralPosition = buf.ReadString();
            else
                StructuralPosition = null;

            // Passes over any skippable region a buffer may hold. This constructor reads no fields
            // from it.
            if (csh.GetSkipBytes())
            {
                csh.SkipToEndOfSkipRegion();
            }
        }
    }

    public static class RowMetaExtensions
    {
        /// <summary>
        /// Returns "" when structural alignment is off, when there is no row meta, or when it has
        /// no position. Callers therefore always get a non-null string to compare.
        /// </summary>
        public static string StructuralPositionForAlignment(this RowMeta rowMeta, bool structAlignment)
        {
            if (!structAlignment || rowMeta == null || rowMeta.StructuralPosition == null)
                return "";
            return rowMeta.StructuralPosition;
        }
    }

    public class IgnoreInfo : Bridarix.Utils.Serialization.ICompactSerializable
    {
        public readonly string UserName;
        public readonly string Note;

        /// <summary>
        /// Nulls become "", so Equals and GetHashCode can call string members without null checks.
        /// </summary>
        public IgnoreInfo(string userName, string note)
        {
            this.UserName = userName ?? "";
            this.Note = note ?? "";
        }

        /// <summary>
        /// Two notes are equal when both their texts and user names match. Passing a non-IgnoreInfo
        /// or null returns false.
        /// </summary>
        public override bool Equals(Object other)
        {
            var otherus = other as IgnoreInfo;
            if (otherus == null)
                return false;
            if (ReferenceEquals(otherus, this))
                return true;
            if (Note != otherus.Note)
                return false;
            if (UserName != otherus.UserName)
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            return Note.GetHashCode() | UserName.GetHashCode();
        }

        /// <summary>
        /// Empty fields are omitted and flagged off. The reader restores them as "", so a saved and
        /// reloaded instance equals the original.
        /// </summary>
        public void CompactSave(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            var csh = new Bridarix.Utils.Serialization.CompactSerializationHelper(buf, false, false);
            if (!string.IsNullOrEmpty(UserName))
                csh.SetFlag(1);
            if (!string.IsNullOrEmpty(Note))
                csh.SetFlag(2);
            csh.SaveFlags();

            if (!string.IsNullOrEmpty(UserName))
                buf.WriteString(UserName);
            if (!string.IsNullOrEmpty(Note))
                buf.WriteString(Note);
        }

        /// <summary>
        /// Reads UserName before Note, in the writer's order. A missing flag yields "" rather than
        /// null.
        /// </summary>
        public IgnoreInfo(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            var csh = new Bridarix.Utils.Serialization.CompactSerializationHelper(buf);
            if (csh.IsFlagSet(1))
                UserName = buf.ReadString();
            else
                UserName = "";
            if (csh.IsFlagSet(2))
                Note = buf.ReadString();
            else
                Note = "";
            // Passes over any skippable region in the buffer, though this constructor reads
            // nothing from it.
            if (csh.GetSkipBytes())
            {
                csh.SkipToEndOfSkipRegion();
            }
        }
    }
}
