/*
 * Compact form of a lightweight project resource reference: a GUID, a primary marker, a type name
 * and an object id. The primary marker travels only as flag 1. Each string is written only when
 * non-empty, under flags 2 and 3, so an empty string loads back as null.
 */
using System;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject.ProjectSync
{
	[Serializable]
	public class ServerProjectLightResourceSyncInfo : ICompactSerializable, ISerializable
	{
		public Guid Id;

		public bool IsPrimary;

		public string ResourceTypeName;

		public string ObjectId;

		public ServerProjectLightResourceSyncInfo()
		{
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, isExtensible: false);
			if (IsPrimary) csh.SetFlag(1);
			if (!string.IsNullOrEmpty(ResourceTypeName)) csh.SetFlag(2);
			if (!string.IsNullOrEmpty(ObjectId)) csh.SetFlag(3);
			csh.SaveFlags();

			// The GUID is always written, right after the flag header and before the optional
			// strings, and the reader depends on this order.
			buf.WriteGUID(Id);
			if (!string.IsNullOrEmpty(ResourceTypeName)) buf.WriteString(ResourceTypeName);
			if (!string.IsNullOrEmpty(ObjectId)) buf.WriteString(ObjectId);
        }

		public ServerProjectLightResourceSyncInfo(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);
			IsPrimary = csh.IsFlagSet(1);
			Id = buf.ReadGUID();
			if (csh.IsFlagSet(2)) ResourceTypeName = buf.ReadString();
			if (csh.IsFlagSet(3)) ObjectId = buf.ReadString();
            if (csh.GetSkipBytes()) csh.SkipToEndOfSkipRegion();
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
		}

		public ServerProjectLightResourceSyncInfo(SerializationInfo info, StreamingContext context)
			: this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
		{
		}
	}
}
