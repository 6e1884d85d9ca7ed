/*
 * Bundles an import's resource sync info, the resources' last change time, project info, TM
 * metadata defaults and, optionally, change tracking settings and a weight config. CompactSave
 * writes a flag header, then the four required parts in a fixed order, then the optional parts
 * inside a skip-bytes region; the ByteBuffer constructor reads them back in the same order. The
 * ISerializable pair routes .NET serialization through these compact bytes.
 */
using System;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Networking.Common.ServerProject.ProjectSync
{
	[Serializable]
	public class ServerProjectImportInfo : ICompactSerializable, ISerializable
	{
		public ServerProjectResourceSyncInfo ResourceInfo;

		public DateTime ResourceLastChangeTime;

		public ServerProjectInfo ServerProjectInfo;

		public TMEntryMetadata TMMetaDefaultValues;

		[OptionalField] public ChangeTrackingDocumentSettings ChangeTrackingSettings;
		[OptionalField] public WeightConfig WeightConfig;

		public ServerProjectImportInfo()
		{
		}

		public void CompactSave(ByteBuffer buf)
		{
			// Flag 1 marks change tracking settings and flag 3 a weight config. Flag 2 is not set
			// here.
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, isExtensible: true);
			if (ChangeTrackingSettings != null) {
				csh.SetFlag(1);
			}

			if (WeightConfig != null) {
				csh.SetFlag(3);
			}
			csh.SaveFlags();
			// The four required members are written unconditionally, so each must be non-null or
			// this throws a NullReferenceException.
			ResourceInfo.CompactSave(buf);
			buf.WriteDateTime(ResourceLastChangeTime);
			ServerProjectInfo.CompactSave(buf);
			TMMetaDefaultValues.CompactSave(buf);
			csh.StartSkipBytesRegion();
			if (ChangeTrackingSettings != null) {
				ChangeTrackingSettings.CompactSave(buf);
			}
			if (WeightConfig != null)
			{
				WeightConfig.CompactSave(buf);
			}
			csh.EndSkipBytesRegion();
		}

		public ServerProjectImportInfo(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);
			ResourceInfo = new ServerProjectResourceSyncInfo(buf);
			ResourceLastChangeTime = buf.ReadDateTime();
			ServerProjectInfo = new ServerProjectInfo(buf);
			TMMetaDefaultValues = new TMEntryMetadata(buf);
			if (csh.GetSkipBytes()) {
				// When the region exists but flag 1 is clear, the settings fall back to
				// ChangeTrackingDocumentSettings.Default. When no region is reported, the field
				// stays null.
				ChangeTrackingSettings = csh.IsFlagSet(1) ? new ChangeTrackingDocumentSettings(buf) : ChangeTrackingDocumentSettings.Default;
				// CompactSave never sets flag 2. If a stream carries it, three bytes are read and
				// discarded so that the weight config after them starts at the right position.
				if (csh.IsFlagSet(2)) {
					buf.ReadBytes(3);
				}
				if (csh.IsFlagSet(3)) {
					this.WeightConfig = new WeightConfig(buf);
				}
				csh.SkipToEndOfSkipRegion();
			}
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
		}

		public ServerProjectImportInfo(SerializationInfo info, StreamingContext context)
			: this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
		{
		}
	}
}
