/*
 * Value type wrapping a string id for a project filesystem entry. Equality and hashing depend only
 * on that string, compared ordinally by string ==. A shared static value with a fixed id marks the
 * root, and IsFilesystemtRoot compares against it.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem
{
	[Serializable]
	public struct FilesystemEntryId
	{
		public string Id;

		public bool IsFilesystemtRoot => Id == ProjectFilesystemRoot.Id;

		public FilesystemEntryId(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				// Empty ids are rejected too, also with ArgumentNullException.
				throw new ArgumentNullException("id");
			}
			Id = id;
		}

		public static bool operator ==(FilesystemEntryId a, FilesystemEntryId b)
		{
			return a.Id == b.Id;
		}

		public static bool operator !=(FilesystemEntryId a, FilesystemEntryId b)
		{
			return a.Id != b.Id;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (!(obj is FilesystemEntryId))
			{
				return false;
			}
			return Id == ((FilesystemEntryId)obj).Id;
		}

		public override int GetHashCode()
		{
			// Needs a non-null Id; a default-constructed value has none and throws here.
			return Id.GetHashCode();
		}

		public static FilesystemEntryId ProjectFilesystemRoot = new FilesystemEntryId("<<<");
	}
}
