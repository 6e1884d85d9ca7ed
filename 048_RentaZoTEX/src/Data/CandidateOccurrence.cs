/*
 * Records where an extracted candidate term was found: either a termbase entry built from a TBHit,
 * or a segment pair from a RefDoc, TM or SDL resource. The occurrence can be written to and read
 * from a compact binary form. A KeyType triple identifies the source. For termbase hits the extra
 * guid is Guid.Empty and the ID is the entry ID; otherwise the ID is the segment pair ID.
 * CompactSave writes a flags header saying which halves of the segment pair are present, then the
 * key, type and name, then either the entry or the present segments. The ByteBuffer constructor
 * reads them back in the same order and rebuilds the segment pair from the key ID.
 */
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.Termbase.Common;
using System;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.Common.Model;

namespace RentaZo.TEX.Data
{
    /// <summary>
    /// Represents a provenance (source) of an extracted candidate term during the term extraction.
    /// </summary>
    [Serializable]
    public class CandidateOccurrence : IStoredCandidateOccurrence<CandidateOccurrence.KeyType>, ICompactSerializable
    {
        /// <summary>
        /// Built once by a constructor and never replaced, so the identity of an occurrence does
        /// not change after creation.
        /// </summary>
        private KeyType key;

        /// <summary>
        /// Gets the key that identifies the provenance (source) of the candidate term.
        /// </summary>
        public KeyType Key { get { return key; } }

        /// <summary>
        /// Decides which payload exists: the first two constructors set Entry for TB hits and
        /// SegmentPair for the other types, leaving the remaining one null.
        /// </summary>
        public CandidateOccurrenceSources ResourceType { get; private set; }
        public string ResourceName { get; private set; }
        public SegmentPairData SegmentPair { get; private set; }
        public TBEntry Entry { get; private set; }

        /// <summary>
        /// ProjectInfo is cast to ResourceProjectInfo, so a hit carrying any other project info
        /// type throws InvalidCastException here.
        /// </summary>
        public CandidateOccurrence(TBHit tbHit)
        {
            key = new KeyType(((ResourceProjectInfo)tbHit.ProjectInfo).Guid, Guid.Empty, tbHit.Entry.ID);
            ResourceType = CandidateOccurrenceSources.TB;
            ResourceName = tbHit.SourceTBName;
            Entry = tbHit.Entry;
            SegmentPair = null;
        }

        /// <summary>
        /// segmentPair must not be null because its ID becomes part of the key; any resource type
        /// is accepted, but only TB, RefDoc, TM and SDL have their payload serialized.
        /// </summary>
        public CandidateOccurrence(CandidateOccurrenceSources resourceType, string resourceName,
            Guid resourceGuid, Guid resourceGuidExtra, SegmentPairData segmentPair)
        {
            key = new KeyType(resourceGuid, resourceGuidExtra, segmentPair.ID);
            ResourceType = resourceType;
            ResourceName = resourceName;
            Entry = null;
            SegmentPair = segmentPair;
        }

        #region ICompactSerializable Members

        /// <summary>
        /// Flag 1 marks a source segment and flag 2 a target segment. The flags are saved before
        /// the body because the reader checks them to know how many Segment records follow. A TB
        /// occurrence sets no flags and writes its entry as a binary blob instead. For types other
        /// than these four, only the key, type and name are written.
        /// </summary>
        public void CompactSave(ByteBuffer buff)
        {
            var helper = new CompactSerializationHelper(buff, false, false);
            if (ResourceType == CandidateOccurrenceSources.RefDoc ||
                ResourceType == CandidateOccurrenceSources.TM ||
                ResourceType == CandidateOccurrenceSources.SDL )
            {
                if (SegmentPair.Source != null)
                    helper.SetFlag(1);
                if (SegmentPair.Target != null)
                    helper.SetFlag(2);
            }
            helper.SaveFlags();

            buff.WriteGUID(key.resourceGuid);
            buff.WriteGUID(key.resourceGuidExtra);
            buff.WriteInt(key.ID);
            buff.WriteByte((byte)ResourceType);
            buff.WriteString(ResourceName);
            if (ResourceType == CandidateOccurrenceSources.TB)
                buff.WriteBinary(Entry);
            else if (ResourceType == CandidateOccurrenceSources.RefDoc ||
            ResourceType == CandidateOccurrenceSources.TM ||
                ResourceType == CandidateOccurrenceSources.SDL )
            {
                // Save segment pair
                if (SegmentPair.Source != null)
                    SegmentPair.Source.CompactSave(buff);
                if (SegmentPair.Target != null)
                    SegmentPair.Target.CompactSave(buff);
            }
        }

        /// <summary>
        /// Must read the fields in exactly the order CompactSave writes them. When the helper
        /// reports skip bytes, it moves to the end of its skip region, so the buffer ends past this
        /// record.
        /// </summary>
        public CandidateOccurrence(ByteBuffer buff)
        {
            var helper = new CompactSerializationHelper(buff);
            key = new KeyType();
            key.resourceGuid = buff.ReadGUID();
            key.resourceGuidExtra = buff.ReadGUID();
            key.ID = buff.ReadInt();
            ResourceType = (CandidateOccurrenceSources)buff.ReadByte();
            ResourceName = buff.ReadString();
            if (ResourceType == CandidateOccurrenceSources.TB)
            {
                Entry = buff.ReadBinary<TBEntry>();
            }
            else if (ResourceType == CandidateOccurrenceSources.RefDoc ||
                     ResourceType == CandidateOccurrenceSources.TM ||
                     ResourceType == CandidateOccurrenceSources.SDL)
            {
                // A flag left unset during saving yields a null segment here, matching the null
                // half the saved segment pair had.
                Segment source = null, target = null;
                if (helper.IsFlagSet(1))
                    source = new Segment(buff);
                if (helper.IsFlagSet(2))
                    target = new Segment(buff);
                // The rebuilt pair takes key.ID as its ID, which is the segment pair ID the key
                // was created from.
                SegmentPair = new SegmentPairData(key.ID, source, target);
            }
            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }

        #endregion

        /// <summary>
        /// Class used for keys identifying the source of the occurrences of an extracted candidate.
        /// </summary>
        public class KeyType : IEquatable<KeyType>
        {
            internal Guid resourceGuid;
            internal Guid resourceGuidExtra;
            internal int ID;

            // parameterless constructor for serializer
            internal KeyType()
            {
            }

            /// <summary>
            /// Creates a new key from an resource guid, an extra resource guid and a segment ID.
            /// </summary>
            /// <param name="resourceGuid">Guid of a resource.</param>
            /// <param name="resourceGuidExtra">An extra guid attached to the resource, for example the TM guid.</param>
            /// <param name="segmentPairID">The ID of the segment pair inside the resource. (Note that this is NOT the
            ///  segment pair's position.)</param>
            public KeyType(Guid resourceGuid, Guid resourceGuidExtra, int segmentPairID)
            {
                this.resourceGuid = resourceGuid;
                this.resourceGuidExtra = resourceGuidExtra;
                ID = segmentPairID;
            }

            #region IEquatable<CandidateOccurrence.KeyType> Members

            /// <summary>
            /// Compares all three fields; other must not be null because its fields are read
            /// directly.
            /// </summary>
            public bool Equals(KeyType other)
            {
                return this.resourceGuid == other.resourceGuid &&
                    this.resourceGuidExtra == other.resourceGuidExtra &&
                    this.ID == other.ID;
            }

            #endregion

            #region object overrides

            /// <summary>
            /// A null argument falls back to object equality with null, which is false for this
            /// instance. A non-KeyType argument throws InvalidCastException instead of returning
            /// false, so keys must only be compared with other keys.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null)
                    return base.Equals(obj);

                if (!(obj is KeyType))
                    throw new InvalidCastException("The 'obj' argument is not a CandidateOccurrence.KeyType object.");

                return Equals(obj as KeyType);
            }

            /// <summary>
            /// XOR of the three field hashes agrees with Equals, because equal keys have equal
            /// fields. It ignores order, so two keys whose guids are swapped hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                return resourceGuid.GetHashCode()
                    ^ resourceGuidExtra.GetHashCode()
                    ^ ID.GetHashCode();
            }

            #endregion

            #region Static operators
            /// <summary>
            /// Calls Equals on k1, so k1 must be non-null; k2 must be non-null as well because
            /// KeyType.Equals reads its fields.
            /// </summary>
            public static bool operator ==(KeyType k1, KeyType k2)
            {
                return k1.Equals(k2);
            }

            public static bool operator !=(KeyType k1, KeyType k2)
            {
                return !k1.Equals(k2);
            }
            #endregion
        }


        /// <summary>
        /// Has the Func&lt;ByteBuffer, TStoredOccurrence&gt; shape that
        /// OccurrencesStorageManager.GetOccurrences takes to turn stored records back into
        /// occurrences.
        /// </summary>
        internal static CandidateOccurrence Deserializer(ByteBuffer buf)
        {
            return new CandidateOccurrence(buf);
        }
    }
}
