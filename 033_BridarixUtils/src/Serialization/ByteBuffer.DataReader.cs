using System.Data.Common;

namespace Bridarix.Utils.Serialization
{
	public partial class ByteBuffer
	{
		/// <summary>
		/// Reads the binary value of the given column of the reader's current record; DBNull gives
		/// a null buffer.
		/// </summary>
		public ByteBuffer(DbDataReader reader, int column)
			: this(reader.IsDBNull(column) ? null : (byte[])reader.GetValue(column))
		{
		}
	}
}
