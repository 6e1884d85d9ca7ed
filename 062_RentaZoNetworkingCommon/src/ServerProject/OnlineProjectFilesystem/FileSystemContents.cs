using System;
using Bridarix.Utils.Serialization;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem
{
    /// <summary>
    /// This class holds the contents of a directory in the online project's filesystem.
    /// </summary>
    [Serializable]
    public class FileSystemContents : ICompactSerializable, ISerializable
    {
        // Contents of the directory.
        public readonly FilesystemEntry[] Contents;

        /// <summary>
        /// Initializes a new instace of the <see cref="FileSystemContents"/> class.
        /// </summary>
        /// <param name="contents">Contents of the directory (see <see cref="Contents"/>).</param>
        public FileSystemContents(FilesystemEntry[] contents)
        {
            // Rejects null, so Contents is never null after construction. An empty array is
            // allowed.
            if (contents == null) throw new ArgumentNullException("contents");

            Contents = contents;
        }

        /// <summary>
        /// Saves the object in a compact way into the specified byte buffer.
        /// </summary>
        /// <param name="buf">Byte buffer to write to.</param>
        public void CompactSave(ByteBuffer buf)
        {
            var csh = new CompactSerializationHelper(buf, false);
            csh.SaveFlags();
            // FilesystemEntry supplies a dummy through GetDummy, which this array writer can use
            // in place of an entry.
            buf.CompactSaveArraySafeWithDummies(Contents);
        }

        /// <summary>
        /// Initializes a new instance of the class by reading its compact serialized form from a byte buffer.
        /// </summary>
        /// <param name="buf">Byte buffer to read from.</param>
        public FileSystemContents(ByteBuffer buf)
        {
            var csh = new CompactSerializationHelper(buf);
            // An empty directory reads back as an empty array.
            Contents = buf.CreateAndCompactLoadArray(false, b => new FilesystemEntry(b));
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
        public FileSystemContents(SerializationInfo info, StreamingContext context)
            : this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
        {
        }
    }
}
