using System;

namespace Bridarix.Utils.Serialization
{
	public partial class ByteBuffer
	{
		/// <summary>
		/// Builds an object from this buffer at its current position.
		/// </summary>
		public T CreateAndCompactLoad<T>(Func<ByteBuffer, T> creatorFunc)
		{
			return creatorFunc(this);
		}
	}
}
