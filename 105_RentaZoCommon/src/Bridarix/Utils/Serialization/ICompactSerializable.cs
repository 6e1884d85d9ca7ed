namespace Bridarix.Utils.Serialization
{
    /// <summary>
    /// A type that writes itself into a <see cref="ByteBuffer"/>; it is read back by its constructor that takes the buffer.
    /// </summary>
    public interface ICompactSerializable
    {
        void CompactSave(ByteBuffer buf);
    }
}
