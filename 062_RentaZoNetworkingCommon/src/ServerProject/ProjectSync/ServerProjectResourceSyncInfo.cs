/*
 * Collects a project's resource lists for sync: corpora, light resources, muses, term bases and
 * translation memories. CompactSave sets a flag for each non-empty list, then writes each flagged
 * list in a fixed order, with muses alone inside a skip-bytes region; the ByteBuffer constructor
 * mirrors that order. Null and empty lists are both saved as a cleared flag, so after a round trip
 * an empty list comes back as null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;
using RentaZo.Muse.Common;

namespace RentaZo.Networking.Common.ServerProject.ProjectSync
{
	[Serializable]
	public class ServerProjectResourceSyncInfo : ICompactSerializable, ISerializable
	{
		public List<RentaZo.ReferenceDocuments.Common.CorpusInfo> Corpora;

		public List<ServerProjectLightResourceSyncInfo> LightResources;

		public List<MuseInfo> Muses;

		public List<ServerProjectTermBaseSyncInfo> TermBases;

		public List<ServerProjectTranslationMemorySyncInfo> TranslationMemories;

		public ServerProjectResourceSyncInfo()
		{
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, isExtensible: true);
			// Flags 1 to 5 stand for corpora, light resources, term bases, translation memories
			// and muses. This numbering differs from the field order, and save and load must agree
			// on it.
			if (Corpora != null && Corpora.Count > 0) {
				csh.SetFlag(1);
			}

			if (LightResources != null && LightResources.Count > 0) {
				csh.SetFlag(2);
			}

			if (TermBases != null && TermBases.Count > 0) {
				csh.SetFlag(3);
			}

			if (TranslationMemories != null && TranslationMemories.Count > 0) {
				csh.SetFlag(4);
			}

			if (Muses != null && Muses.Count > 0) {
				csh.SetFlag(5);
			}

			csh.SaveFlags();
			// The body is written by testing the helper's flags instead of repeating the null and
			// count checks, so the header and the body cannot disagree.
			if (csh.IsFlagSet(1)) {
				buf.CompactSaveArray(Corpora);
			}
			if (csh.IsFlagSet(2)) {
				buf.CompactSaveArray(LightResources);
			}
			if (csh.IsFlagSet(3)) {
				buf.CompactSaveArray(TermBases);
			}

			if (csh.IsFlagSet(4)) {
				buf.CompactSaveArray(TranslationMemories);
			}
			// Only muses are placed in the skip region.
			csh.StartSkipBytesRegion();
			if (csh.IsFlagSet(5)) {
				buf.CompactSaveArray(Muses);
			}
			csh.EndSkipBytesRegion();
		}

		public ServerProjectResourceSyncInfo(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);
			if (csh.IsFlagSet(1)) {
				Corpora = new List<RentaZo.ReferenceDocuments.Common.CorpusInfo>(buf.CreateAndCompactLoadArray(false, (ByteBuffer b) => new RentaZo.ReferenceDocuments.Common.CorpusInfo(b)));
			}

			if (csh.IsFlagSet(2)) {
				LightResources = new List<ServerProjectLightResourceSyncInfo>(buf.CreateAndCompactLoadArray(false, (ByteBuffer b) => new ServerProjectLightResourceSyncInfo(b)));
			}

			if (csh.IsFlagSet(3)) {
				TermBases = new List<ServerProjectTermBaseSyncInfo>(buf.CreateAndCompactLoadArray(false, (ByteBuffer b) => new ServerProjectTermBaseSyncInfo(b)));
			}

			if (csh.IsFlagSet(4)) {
				TranslationMemories = new List<ServerProjectTranslationMemorySyncInfo>(buf.CreateAndCompactLoadArray(false, (ByteBuffer b) => new ServerProjectTranslationMemorySyncInfo(b)));
			}
			// Muses are read only when the helper reports a skip region; otherwise Muses stays
			// null.
			if (csh.GetSkipBytes()) {
				if (csh.IsFlagSet(5)) {
					Muses = new List<MuseInfo>(buf.CreateAndCompactLoadArray(false, (ByteBuffer b) => new MuseInfo(b, null)));
				}
				csh.SkipToEndOfSkipRegion();
			}
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
		}

		public ServerProjectResourceSyncInfo(SerializationInfo info, StreamingContext context)
			: this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
		{
		}
	}
}
