using System;
using Bridarix.Utils.Serialization;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem
{
    /// <summary>
    /// Information about a file or a directory in the server's filesystem.
    /// </summary>
    [Serializable]
    public class FilesystemEntry : ICompactSerializable, ISerializable, IDummyCompactSerializableInArray<FilesystemEntry>
    {
        /// <summary>
        /// True if this instance belongs to a directory.
        /// </summary>
        public bool IsDirectory;

        /// <summary>
        /// Identifier of the entry.
        /// </summary>
        public FilesystemEntryId Id { get { return new FilesystemEntryId(Name); } }

        /// <summary>
        /// The name (without the enclosing directory).
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// The size of the file in bytes (0 if the instance is a directory).
        /// </summary>
        public readonly long FileSizeBytes;

        /// <summary>
        /// Creation time (date) of a file. It is <see cref="DateTime.MinValue"/> for directories and old servers' file entries.
        /// </summary>
        public readonly DateTime Created;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilesystemEntry"/> class representing a file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="fileSizeBytes">Size of the file in bytes.</param>
        /// <param name="created">Time and date when the file was created.</param>
        public FilesystemEntry(string fileName, long fileSizeBytes, DateTime created)
        {
            // A name is required. Both null and empty names are rejected.
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException("fileName");
            // A size of zero is allowed. Negative sizes are rejected.
            if (fileSizeBytes < 0) throw new ArgumentOutOfRangeException("fileSizeBytes");
            // Only UTC times are accepted, so saved times compare the same on client and server.
            if (created.Kind != DateTimeKind.Utc) throw new ArgumentException("created should be UTC");

            Name = fileName;
            IsDirectory = false;
            FileSizeBytes = fileSizeBytes;
            Created = created;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FilesystemEntry"/> class representing a directory.
        /// </summary>
        /// <param name="directoryName">Name of the directory.</param>
        public FilesystemEntry(string directoryName)
        {
            if (string.IsNullOrEmpty(directoryName)) throw new ArgumentNullException("directoryName");

            Name = directoryName;
            IsDirectory = true;
            FileSizeBytes = 0;
            // Directories always have size 0 and DateTime.MinValue as their creation time. Those
            // values are exactly the ones that CompactSave leaves out.
            Created = DateTime.MinValue;
        }

        /// <summary>
        /// Saves the object in a compact way into the specified byte buffer.
        /// </summary>
        /// <param name="buf">Byte buffer to write to.</param>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf, false);
            if (IsDirectory) csh.SetFlag(1);
            // A zero size is not written and reads back as 0. For example, size 0 writes nothing,
            // while size 2048 writes a long after the name.
            if (FileSizeBytes > 0) csh.SetFlag(2);
            // MinValue marks a missing time. It is not written and reads back as MinValue.
            if (Created > DateTime.MinValue) csh.SetFlag(3);
            csh.SaveFlags();

            // Name is always written, directly after the flags. The reader relies on this fixed
            // position.
            buf.WriteString(Name);
            if (FileSizeBytes > 0) buf.WriteLong(FileSizeBytes);
            if (Created > DateTime.MinValue) buf.WriteDateTime(Created);
        }

        /// <summary>
        /// Initializes a new instance of the class by reading its compact serialized form from a byte buffer.
        /// </summary>
        /// <param name="buf">Byte buffer to read from.</param>
        public FilesystemEntry(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf);
            // The read order must match CompactSave exactly: flags, then name, then size, then
            // time.
            IsDirectory = csh.IsFlagSet(1);
            Name = buf.ReadString();
            if (csh.IsFlagSet(2)) FileSizeBytes = buf.ReadLong(); else FileSizeBytes = 0;
            if (csh.IsFlagSet(3)) Created = buf.ReadDateTime(); else Created = DateTime.MinValue;
            if (csh.GetSkipBytes()) csh.SkipToEndOfSkipRegion();
        }

        /// <summary>
        /// Called for serialization.
        /// </summary>
        /// <param name="info">See .NET docs.</param>
        /// <param name="context">See .NET docs.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
        }

        /// <summary>
        /// Initializes a new instance of the class during deserialization.
        /// </summary>
        /// <param name="info">See .NET docs.</param>
        /// <param name="context">See .NET docs.</param>
        public FilesystemEntry(SerializationInfo info, StreamingContext context)
            : this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
        {
        }

        #region IDummyCompactSerializable<FilesystemEntry> Members

        FilesystemEntry IDummyCompactSerializableInArray<FilesystemEntry>.GetDummy()
        {
            // The dummy is always a file entry with size 0 and the current UTC time, even when
            // this entry is a directory. A fixed placeholder stands in for a null name, because
            // the file constructor rejects null names.
            return new FilesystemEntry(Name ?? "???????", 0, DateTime.UtcNow);
        }

        #endregion
    }
}
