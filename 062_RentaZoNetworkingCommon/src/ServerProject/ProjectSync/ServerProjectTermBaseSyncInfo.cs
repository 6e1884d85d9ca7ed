/*
 * Compact form of one term base attached to a server project: its global info, filter GUID, rank,
 * primary and published markers, target language and a QA exclusion marker. The three booleans
 * travel only as flags 1, 2 and 4. The body holds the global info, filter GUID and rank, and the
 * target language sits inside a skip-bytes region under flag 3.
 */
using System;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;
using RentaZo.Termbase.Common;

namespace RentaZo.Networking.Common.ServerProject.ProjectSync
{
	[Serializable]
	public class ServerProjectTermBaseSyncInfo : ICompactSerializable, ISerializable
	{
		public Guid FilterId;

		public TBGlobalInfo GlobalInfo;

		public bool IsPrimary;

		public bool IsPublished;

		public int Rank;

		[OptionalField] public string TargetLanguage;
		[OptionalField] public bool ExcludeFromQA;

		public ServerProjectTermBaseSyncInfo()
		{
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, isExtensible: true);
			if (IsPrimary) csh.SetFlag(1);
			if (IsPublished) csh.SetFlag(2);
			if (!string.IsNullOrEmpty(TargetLanguage)) csh.SetFlag(3);
			if (ExcludeFromQA) csh.SetFlag(4);
			csh.SaveFlags();

			// GlobalInfo must be non-null, since its CompactSave is called unconditionally.
			GlobalInfo.CompactSave(buf);
			buf.WriteGUID(FilterId);
			buf.WriteCompactNumber(Rank);
			csh.StartSkipBytesRegion();
			if (!string.IsNullOrEmpty(TargetLanguage))
			{
				buf.WriteString(TargetLanguage);
			}
			csh.EndSkipBytesRegion();
		}

		public ServerProjectTermBaseSyncInfo(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);
			IsPrimary = csh.IsFlagSet(1);
			IsPublished = csh.IsFlagSet(2);
			GlobalInfo = new TBGlobalInfo(buf);
			FilterId = buf.ReadGUID();
			Rank = buf.ReadCompactNumber();
			// ExcludeFromQA is taken from the flag header outside the skip-region check, so it is
			// restored even when no region is reported.
			ExcludeFromQA = csh.IsFlagSet(4);
			if (csh.GetSkipBytes())
			{
				if (csh.IsFlagSet(3))
				{
					// An empty TargetLanguage is never written, so it loads back as null.
					TargetLanguage = buf.ReadString();
				}
				csh.SkipToEndOfSkipRegion();
			}
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
		}

		public ServerProjectTermBaseSyncInfo(SerializationInfo info, StreamingContext context)
			: this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
		{
		}
	}
}
