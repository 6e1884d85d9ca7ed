namespace Bridarix.Utils.Serialization
{
	/// <summary>
	/// The newer member of the stream-backed buffer (the rest is 105's ByteBufferWithStream.cs).
	/// </summary>
	public partial class ByteBufferWithStream
	{
		public void FlushStream()
		{
			stream.Flush();
		}
	}
}
