using Bridarix.Utils.Serialization;

namespace RentaZo.Common
{
    /// <summary>
    /// An <see cref="ICompactSerializable"/> that also reads itself back into an existing instance.
    /// </summary>
    public interface ICompactSerializer : ICompactSerializable
    {
        void CompactLoad(ByteBuffer buf);
    }
}
