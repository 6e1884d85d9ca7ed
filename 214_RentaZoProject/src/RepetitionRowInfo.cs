using Bridarix.Utils.Serialization;

namespace RentaZo.Project
{
    /// <summary>
    /// A struct that stores the repetition data for a row, i.e. TU
    /// </summary>
	public struct RepetitionRowInfo : ICompactSerializable
	{		
		public readonly bool IsFirst;               // whether this TU is the first from a group of repetitions or not

		/// <summary>
		/// Total number of repetitions
		/// </summary>
		public readonly int Count;									
		
		#region ICompactSerializable Members

		/// <summary>
		/// Count is stored only when above 1, and a missing value is read back as 1, so a count of
		/// 0 or a negative one round-trips as 1.
		/// </summary>
		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, false, false);
			
			if(IsFirst)
                csh.SetFlag(1);
			
			if(Count>1)
				csh.SetFlag(2);
			
			csh.SaveFlags();

			if(Count>1)
				buf.WriteCompactNumber(Count);
		}

		public RepetitionRowInfo(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);

			IsFirst = csh.IsFlagSet(1);

			if(csh.IsFlagSet(2)) 
				Count = buf.ReadCompactNumber();
			else
				Count = 1;

			// Skips any unknown trailing data, so later format additions stay readable.
			if (csh.GetSkipBytes())
				csh.SkipToEndOfSkipRegion();
		}

		#endregion
        public RepetitionRowInfo(bool isFirst, int count)
        {
            IsFirst = isFirst;
            Count = count;
        }

        public bool IsRepetition
        {
            get
            {
                return this.Count > 1;
            }
        }

        public bool IsRepetitionButNotFirst
        {
            get
            {
                // True for every member of a repeated group except the first occurrence.
                return !this.IsFirst && this.Count > 1;
            }
        }

	}
}
