/*
 * Compact form of one translation memory attached to a server project: its global info, a language
 * code, and master, primary and published markers. The three markers exist only as flags 1 to 3.
 * The body is the global info followed by the language code, which is written only when non-empty
 * and flagged 4, so an empty code loads back as null.
 */
using System;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Networking.Common.ServerProject.ProjectSync
{
	[Serializable]
	public class ServerProjectTranslationMemorySyncInfo : ICompactSerializable, ISerializable
	{
		public TMGlobalInfo GlobalInfo;

		public bool IsMaster;

		public bool IsPrimary;

		public bool IsPublished;

		public string LanguageCode;

		public ServerProjectTranslationMemorySyncInfo()
		{
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, isExtensible: false);
			if (IsMaster) csh.SetFlag(1);
			if (IsPrimary) csh.SetFlag(2);
			if (IsPublished) csh.SetFlag(3);
			if (!string.IsNullOrEmpty(LanguageCode)) csh.SetFlag(4);
			csh.SaveFlags();

			// GlobalInfo must be non-null, because its CompactSave is called unconditionally. It
			// must also come before the language code to match the reader.
			GlobalInfo.CompactSave(buf);
			if (!string.IsNullOrEmpty(LanguageCode)) buf.WriteString(LanguageCode);
        }

		public ServerProjectTranslationMemorySyncInfo(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);
			IsMaster = csh.IsFlagSet(1);
			IsPrimary = csh.IsFlagSet(2);
			IsPublished = csh.IsFlagSet(3);
			GlobalInfo = new TMGlobalInfo(buf);
			if (csh.IsFlagSet(4)) LanguageCode = buf.ReadString();
			if (csh.GetSkipBytes()) csh.SkipToEndOfSkipRegion();
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
		}

		public ServerProjectTranslationMemorySyncInfo(SerializationInfo info, StreamingContext context)
			: this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
		{
		}
	}
}
