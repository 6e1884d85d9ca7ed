/*
 * Holds a lightweight record of one occurrence of a candidate term: the source key shared with
 * CandidateOccurrence, the position and length in the source, the language pair, the termbase term
 * indexes and an offset. It is built either from a termbase hit, which copies the term indexes, or
 * from explicit segment coordinates, which set both indexes to -1. CompactSave and the ByteBuffer
 * constructor write and read the fields in one fixed order after a flags header.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Termbase.Common;
using System;
using RentaZo.Common.ResFx;
using RentaZo.Common.Model;

namespace RentaZo.TEX.Data
{
    public class CandidateOccurrenceItem :
        ILightCandidateOccurrence<CandidateOccurrence.KeyType>, ICompactSerializable
    {
        public CandidateOccurrence.KeyType Key { get; private set; }
        public int PositionInSource { get; private set; }
        public int LengthInSource { get; private set; }
        public string SourceLanguage { get; private set; }
        /// <summary>
        /// Index of the source term in the TB entry; -1 when not a TB match.
        /// </summary>
        public int SourceTermIndex { get; private set; }
        public string TargetLanguage { get; private set; }
        /// <summary>
        /// Index of the target term in the TB entry; -1 when not a TB match.
        /// </summary>
        public int TargetTermIndex { get; private set; }
        /// <summary>
        /// The only property with a public setter, so it can be changed after construction without
        /// building a new item.
        /// </summary>
        public long Offset { get; set; }

        /// <summary>
        /// Only the source index is tested, so an item counts as a TB match whenever
        /// SourceTermIndex is anything other than -1.
        /// </summary>
        public bool IsTBMatch { get { return SourceTermIndex != -1; } }

        /// <summary>
        /// StartPosInSegment is read through Value, so it must hold a value when the hit is
        /// converted. The key is built the same way CandidateOccurrence builds it from a hit, so
        /// both refer to the same source.
        /// </summary>
        public CandidateOccurrenceItem(TBHit tbHit, long offset)
        {
            Key = new CandidateOccurrence.KeyType(((ResourceProjectInfo)tbHit.ProjectInfo).Guid, Guid.Empty, tbHit.Entry.ID);
            PositionInSource = tbHit.StartPosInSegment.Value;
            LengthInSource = tbHit.LengthInSegment;
            SourceLanguage = tbHit.SourceLanguage;
            SourceTermIndex = tbHit.SourceTermIndex;
            TargetLanguage = tbHit.TargetLanguage;
            TargetTermIndex = tbHit.TargetTermIndex;
            Offset = offset;
        }

        /// <summary>
        /// The segment form; both term indexes are fixed at -1, which makes IsTBMatch false.
        /// </summary>
        public CandidateOccurrenceItem(Guid resourceGuid, Guid resourceGuidExtra, int segmentPairID,
            int positionInSource, int lengthInSource, string sourceLanguage, string targetLanguage, long offset)
        {
            Key = new CandidateOccurrence.KeyType(resourceGuid, resourceGuidExtra, segmentPairID);
            PositionInSource = positionInSource;
            LengthInSource = lengthInSource;
            SourceLanguage = sourceLanguage;
            SourceTermIndex = -1;
            TargetLanguage = targetLanguage;
            TargetTermIndex = -1;
            Offset = offset;
        }

        #region Serialization

        /// <summary>
        /// Builds through the segment constructor, which resets the term indexes to -1, then copies
        /// the original indexes back. A TB match therefore stays a TB match, with only the position
        /// and length changed.
        /// </summary>
        public CandidateOccurrenceItem CloneWithOtherPosition(int pos, int len)
        {
            var clone = new CandidateOccurrenceItem(
                Key.resourceGuid,
                Key.resourceGuidExtra,
                Key.ID,
                pos,
                len,
                SourceLanguage,
                TargetLanguage,
                Offset);

            clone.SourceLanguage = SourceLanguage;
            clone.SourceTermIndex = SourceTermIndex;
            clone.TargetLanguage = TargetLanguage;
            clone.TargetTermIndex = TargetTermIndex;
            return clone;
        }

        public void CompactSave(ByteBuffer buff)
        {
            var helper = new CompactSerializationHelper(buff, false, false);
            helper.SaveFlags();

            buff.WriteGUID(Key.resourceGuid);
            buff.WriteGUID(Key.resourceGuidExtra);
            buff.WriteInt(Key.ID);
            // Offset is written as an unsigned 8-byte value. The explicit casts to ulong and back
            // to long keep every long value in the default unchecked context, so a negative offset
            // such as -1 is restored as -1.
            buff.Write8ByteUint((ulong)Offset);
            buff.WriteCompactNumber(PositionInSource);
            buff.WriteCompactNumber(LengthInSource);
            buff.WriteString(SourceLanguage);
            buff.WriteInt(SourceTermIndex);
            buff.WriteString(TargetLanguage);
            buff.WriteInt(TargetTermIndex);
        }

        /// <summary>
        /// Reads in the same order CompactSave writes. The key comes from the internal
        /// parameterless constructor and is filled field by field, which is possible because those
        /// fields are internal.
        /// </summary>
        public CandidateOccurrenceItem(ByteBuffer buff)
        {
            var helper = new CompactSerializationHelper(buff);
            Key = new CandidateOccurrence.KeyType();
            Key.resourceGuid = buff.ReadGUID();
            Key.resourceGuidExtra = buff.ReadGUID();
            Key.ID = buff.ReadInt();
            Offset = (long)buff.Read8ByteUint();
            PositionInSource = buff.ReadCompactNumber();
            LengthInSource = buff.ReadCompactNumber();
            SourceLanguage = buff.ReadString();
            SourceTermIndex = buff.ReadInt();
            TargetLanguage = buff.ReadString();
            TargetTermIndex = buff.ReadInt();

            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }

        #endregion
    }
}
