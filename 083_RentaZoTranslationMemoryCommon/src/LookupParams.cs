using System;
using System.Collections.Generic;
using System.Linq;

using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationMemory.Common {
	/// <summary>
    /// Contains all data used to configure a lookup.
	/// </summary>
	public class LookupParams : ICompactSerializable {
		/// <summary>Servers to query.</summary>
        public LookupServerInfo[] LookupServerInfos;
        /// <summary>The segment to look for.</summary>
        public Segment Segment;
        /// <summary>If the segment to look up has document context, and it comes from a bilingual, optionally
        /// this field contains the segment before the one to look up.
        /// </summary>
        public Segment PrecedingSegment;
        /// <summary>The segment after the one to look for, in the same sense as PrecedingSegment.</summary>
        public Segment FollowingSegment;
        /// <summary>The document ID from which this lookup query comes from, or null.</summary>
        public string ContextId;
        /// <summary>Indicates "best match only" mode in TMM prototype.</summary>
        public bool BestOnly;
        /// <summary>Display hits from each segment</summary>
        public LSCOptions LscOptions;
		/// <summary>
		/// Role masks used during the multiterm lookup (and multiterm lookup only)
		/// </summary>
		public Dictionary<Guid, ulong> RoleMasks = new Dictionary<Guid, ulong>();

		/// <summary>
		/// Each optional field is written only when its flag is set, and the constructor reads them
		/// back in this same order, so flags and write order must change together.
		/// </summary>
		public void CompactSave(ByteBuffer buf) {
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, true);
			if (PrecedingSegment != null) csh.SetFlag(1);
            if (FollowingSegment != null) csh.SetFlag(2);
            if (ContextId != null) csh.SetFlag(3);
            if (BestOnly) csh.SetFlag(4);
			if (LscOptions != null) csh.SetFlag(5);
			if (RoleMasks != null) csh.SetFlag(6);

			csh.SaveFlags();

			buf.CompactSaveArray(LookupServerInfos, false);
			
			// Segment has no flag and is always written, so it must not be null when saving.
			Segment.CompactSave(buf);
			if (PrecedingSegment != null) {
				PrecedingSegment.CompactSave(buf);
			}
            if (FollowingSegment != null) {
                FollowingSegment.CompactSave(buf);
            }
            if (ContextId != null) {
                buf.WriteString(ContextId);
            }
			if (LscOptions != null) {
				LscOptions.CompactSave(buf);
			}

			// Fields after this point sit in a skippable region, so a reader that stops after
			// LscOptions can still jump past the role masks, and any field added later should go
			// inside this region.
			csh.StartSkipBytesRegion();

			if (RoleMasks != null) {
				buf.WriteCompactNumber(RoleMasks.Count);
				foreach (var item in RoleMasks) {
					buf.WriteGUID(item.Key);
					buf.Write8ByteUint(item.Value);
				}
			}

			csh.EndSkipBytesRegion();
		}

		public LookupParams(ByteBuffer buf) {
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);
			BestOnly = csh.IsFlagSet(4);

			LookupServerInfos = buf.CreateAndCompactLoadArray(false, b => new LookupServerInfo(b));
			
			Segment = new Segment(buf);
			if (csh.IsFlagSet(1)) {
				PrecedingSegment = new Segment(buf);
			}
            if (csh.IsFlagSet(2)) {
                FollowingSegment = new Segment(buf);
            }
            if (csh.IsFlagSet(3)) {
                ContextId = buf.ReadString();
            }
			if (csh.IsFlagSet(5)) {
				LscOptions = new LSCOptions(buf);
			}

			// Null here means the buffer carried no role-mask region or no role masks, unlike a
			// fresh object, which starts with an empty dictionary.
			RoleMasks = null;

			if (csh.GetSkipBytes()) {
				if (csh.IsFlagSet(6)) {
					RoleMasks = new Dictionary<Guid, ulong>();
					int count = buf.ReadCompactNumber();
					for (int i = 0; i < count; i++) {
						Guid guid = buf.ReadGUID();
						ulong value = buf.Read8ByteUint();
						// Add throws on a repeated Guid, so a buffer holding duplicate keys fails
						// to load.
						RoleMasks.Add(guid, value);
					}
				}

				// This steps over whatever is left in the region, including fields this reader
				// does not know about.
				csh.SkipToEndOfSkipRegion();
			}
		}

		public LookupParams() {
		}
	}
}
