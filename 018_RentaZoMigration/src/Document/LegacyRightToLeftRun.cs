using System;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// Describes a right to left run.
	/// </summary>
	[Serializable]
	internal struct LegacyRightToLeftRun
	{
		/// <summary>
		/// Start character position.
		/// </summary>
		public int Start;
		/// <summary>
		/// Length of the run in characters.
		/// </summary>
		public int Length;

		/// <summary>
		/// Both fields must fit in 0..65535.
		/// </summary>
		public void CompactSave(LegacyByteBuffer oStream)
		{
			oStream.Write2ByteUint(this.Start);
			oStream.Write2ByteUint(this.Length);
		}

		public void CompactLoad(LegacyByteBuffer iStream)
		{
			this.Start = iStream.Read2ByteUint();
			this.Length = iStream.Read2ByteUint();
		}

		public LegacyRightToLeftRun(int start, int length)
		{
			this.Start = start;
			this.Length = length;
		}
	}
}
