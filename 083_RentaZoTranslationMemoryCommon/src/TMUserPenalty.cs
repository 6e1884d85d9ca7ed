using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationMemory.Common
{
	/// <summary>
	/// Represents user specific translation memory penalties. Each area in a project 
	/// can be given a certain penalty, which is then used in determining how to
	/// rank the TM match hits of a TM. (Represents a single user penalty.)
	/// </summary>
	[Serializable()]
    public struct TMUserPenalty : ICompactSerializable
	{
        /// <summary>
        /// The percentage value implied by this user penalty.
        /// </summary>
        /// <value>The penalty.</value>
		public byte Penalty
		{
			get
			{
				return this.penalty;
			}
			set
			{
				CheckPercentRange(value, "Penalty");
				this.penalty = value;
			}
		}

        /// <summary>
        /// Gets the penalty multiplier as a floating point value from 0 to 1.
        /// </summary>
        /// <value>The penalty multiplier as float.</value>
        public double PenaltyMultiplierAsFloat
        {
            get { return 1d - Penalty / 100d; }
        }

        /// <summary>
        /// The name of the user.
        /// </summary>
        public string UserName;

		/// <summary>
		/// Checks the range of a percent value and throws if it's out of range.
		/// </summary>
		/// <param name="value">Value.</param>
		/// <param name="fieldName">Field name to provide in the exception, if any.</param>
		private void CheckPercentRange(byte value, string fieldName)
		{
			if (value > 100)
			{
				throw new ArgumentOutOfRangeException(
					fieldName, 
					"The " + fieldName + " should be equal or less than 100.");
			}
		}

		private byte penalty;

        #region ICompactSerializable members

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false);

            if (UserName != null)
                helper.SetFlag(1);
            helper.SaveFlags();

            buf.WriteByte(penalty);

            if (UserName != null)
                buf.WriteString(UserName);
        }

        public TMUserPenalty(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            this.penalty = buf.ReadByte();

            if (helper.IsFlagSet(1))
            {
                this.UserName = buf.ReadString();
            }
            else
            {
                this.UserName = null;
            }

            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }

        #endregion
    }
}
