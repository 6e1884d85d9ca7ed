/*
 * Serializable wrapper around an array of ProjectFilesystemId values, stored in the same compact
 * binary format as its items. CompactSave writes an empty flags block, then the array. The
 * ByteBuffer constructor reads the flags, loads each item with the ProjectFilesystemId buffer
 * constructor, and then skips any region the helper marks. ISerializable stores and restores the
 * object through those compact bytes under "compactbytes".
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem
{
	[Serializable]
	public class ProjectFilesystemsList : ICompactSerializable, ISerializable
	{
		public readonly ProjectFilesystemId[] Filesystems;

		public ProjectFilesystemsList(ProjectFilesystemId[] filesystems)
		{
			// A null array is rejected, but an empty array is accepted.
			if (filesystems == null)
			{
				throw new ArgumentNullException("filesystems");
			}
			Filesystems = filesystems;
		}

		public void CompactSave(ByteBuffer buf)
		{
			// No flags are set, but the block is still written, because the loading constructor
			// always reads one before the array.
			new CompactSerializationHelper(buf, saveByteCount: false, willSaveStructureSize: false).SaveFlags();
			// Items may not be null; the array goes through the method that relies on each item's
			// IDummyCompactSerializableInArray support.
			buf.CompactSaveArraySafeWithDummies((IList<ProjectFilesystemId>)Filesystems, itemsCanBeNull: false);
		}

		public ProjectFilesystemsList(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
			// The array must be read right after the flags, matching the order CompactSave wrote
			// them.
			Filesystems = buf.CreateAndCompactLoadArray(itemsCanBeNull: false, (ByteBuffer b) => new ProjectFilesystemId(b));
			if (compactSerializationHelper.GetSkipBytes())
			{
				compactSerializationHelper.SkipToEndOfSkipRegion();
			}
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
		}

		/// <summary>
		/// Rebuilds the list from the compact bytes saved by GetObjectData.
		/// </summary>
		public ProjectFilesystemsList(SerializationInfo info, StreamingContext context)
			: this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
		{
		}
	}
}
