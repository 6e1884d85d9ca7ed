using Bridarix.Utils.Serialization;

namespace Bridarix.Utils.Security
{
	/// <summary>
	/// An object sent together with a random id, so an encrypted payload is bound to one login
	/// ticket (the object form of PasswordWithRndId).
	/// </summary>
	public class ObjectWithRndId<T> where T : class, ICompactSerializable
	{
		public readonly T Data;
		public readonly byte[] RndId;

		public ObjectWithRndId(T data, byte[] rndId)
		{
			Data = data;
			RndId = rndId;
		}

		public byte[] ToBinary()
		{
			var buf = new ByteBuffer();
			buf.WriteInt(RndId.Length);
			buf.Write(RndId);
			Data.CompactSave(buf);
			return buf.GetRawBufferCopy();
		}
	}
}
