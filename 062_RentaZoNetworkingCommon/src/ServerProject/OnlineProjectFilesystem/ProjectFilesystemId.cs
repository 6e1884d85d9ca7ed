/*
 * Identifies a project filesystem by a project Guid, a folder name, or both, and stores itself in
 * a compact binary form. CompactSave first writes a flags block, with flag 1 for a Guid and flag 2
 * for a non-empty folder name, then writes the present values in that order. The ByteBuffer
 * constructor reads them back in the same order. Standard .NET serialization wraps those same
 * compact bytes under the key "compactbytes", so both paths share one format.
 */
using System;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem
{
	[Serializable]
	public struct ProjectFilesystemId : ICompactSerializable, ISerializable, IDummyCompactSerializableInArray<ProjectFilesystemId>
	{
		public readonly Guid? ProjectGuid;

		public readonly string FolderName;

		public bool HasProjectGuid => ProjectGuid.HasValue;

		public ProjectFilesystemId(Guid projectGuid)
		{
			// Only this constructor rejects Guid.Empty; the two-argument constructor accepts it.
			if (projectGuid == Guid.Empty)
			{
				throw new ArgumentException("Invalid project guid (empty guid).");
			}
			ProjectGuid = projectGuid;
			FolderName = null;
		}

		public ProjectFilesystemId(Guid projectGuid, string folderName)
		{
			// A null or empty folder name throws ArgumentNullException, even when it is only
			// empty.
			if (string.IsNullOrEmpty(folderName))
			{
				throw new ArgumentNullException("folderName");
			}
			ProjectGuid = projectGuid;
			FolderName = folderName;
		}

		public ProjectFilesystemId(string folderName)
		{
			if (string.IsNullOrEmpty(folderName))
			{
				throw new ArgumentNullException("folderName");
			}
			ProjectGuid = null;
			FolderName = folderName;
		}

		/// <summary>
		/// The Guid wins when present; a default struct with neither value prints "N/A".
		/// </summary>
		public override string ToString()
		{
			if (HasProjectGuid)
			{
				return ProjectGuid.Value.ToString();
			}
			return FolderName ?? "N/A";
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, saveByteCount: false, willSaveStructureSize: false);
			if (ProjectGuid.HasValue)
			{
				compactSerializationHelper.SetFlag(1);
			}
			// An empty folder name sets no flag and writes nothing, so it loads back as null.
			if (!string.IsNullOrEmpty(FolderName))
			{
				compactSerializationHelper.SetFlag(2);
			}
			// Flags must be written before the values, because the loading constructor reads them
			// first to decide what follows.
			compactSerializationHelper.SaveFlags();
			if (ProjectGuid.HasValue)
			{
				buf.WriteGUID(ProjectGuid.Value);
			}
			if (!string.IsNullOrEmpty(FolderName))
			{
				buf.WriteString(FolderName);
			}
		}

		public ProjectFilesystemId(ByteBuffer buf)
		{
			// The reading order must mirror CompactSave: flags, then Guid, then folder name;
			// otherwise the buffer position goes out of step.
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
			if (compactSerializationHelper.IsFlagSet(1))
			{
				ProjectGuid = buf.ReadGUID();
			}
			else
			{
				ProjectGuid = null;
			}
			if (compactSerializationHelper.IsFlagSet(2))
			{
				FolderName = buf.ReadString();
			}
			else
			{
				FolderName = null;
			}
			// When the helper reports skip bytes, reading moves past the rest of that region,
			// leaving the buffer after this record.
			if (compactSerializationHelper.GetSkipBytes())
			{
				compactSerializationHelper.SkipToEndOfSkipRegion();
			}
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Serialization goes through CompactSave, and the matching constructor below feeds the
			// bytes back to the ByteBuffer constructor.
			info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
		}

		public ProjectFilesystemId(SerializationInfo info, StreamingContext context)
			: this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
		{
		}

		ProjectFilesystemId IDummyCompactSerializableInArray<ProjectFilesystemId>.GetDummy()
		{
			// Always produces a folder-only id and drops any Guid. For example, an id with a Guid
			// and no folder becomes folder "???????" with no Guid, which never trips the
			// constructor's empty-name check.
			return new ProjectFilesystemId(FolderName ?? "???????");
		}
	}
}
