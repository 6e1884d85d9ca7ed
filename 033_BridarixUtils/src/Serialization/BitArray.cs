namespace Bridarix.Utils.Serialization
{
	/// <summary>
	/// A fixed number of flags that saves into a ByteBuffer as (count + 7) / 8 bytes, bit i of the
	/// array being bit i % 8 of byte i / 8 (e.g. which cells of a batch lookup result are null).
	/// </summary>
	public class BitArray
	{
		private readonly byte[] bits;

		public BitArray(int count)
		{
			bits = new byte[(count + 7) / 8];
		}

		public BitArray(ByteBuffer buf, int count) : this(count)
		{
			for (int i = 0; i < bits.Length; i++)
				bits[i] = buf.ReadByte();
		}

		public void SetFlag(int index)
		{
			bits[index / 8] |= (byte)(1 << (index % 8));
		}

		public bool IsFlagSet(int index)
		{
			return (bits[index / 8] & (1 << (index % 8))) != 0;
		}

		public void Save(ByteBuffer buf)
		{
			foreach (byte b in bits)
				buf.WriteByte(b);
		}
	}
}
