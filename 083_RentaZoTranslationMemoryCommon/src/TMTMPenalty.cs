using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationMemory.Common
{
	/// <summary>
	/// Represents TM-specific translation memory penalties. Each area in a project 
	/// can be given a certain penalty, which is then used in determining how to
	/// rank the TM match hits of a TM. (Represents a single TM penalty.)
	/// </summary>
	[Serializable()]
    public struct TMTMPenalty : ICompactSerializable
	{
        /// <summary>
        /// The percentage value implied by this TM match penalty.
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
				// Any value above 100 throws, which keeps PenaltyMultiplierAsFloat between 0 and
				// 1.
				CheckPercentRange(value, "Penalty");
				this.penalty = value;
			}
		}

        /// <summary>
        /// Returns the penalty multiplier as a floating point value from 0 to 1.
        /// </summary>
        /// <value>The penalty multiplier as float.</value>
        public double PenaltyMultiplierAsFloat
        {
            get { return 1d - Penalty / 100d; }
        }

        /// <summary>
        /// The name of the TM.
        /// </summary>
        public string TMName;

		#region private stuff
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
		#endregion

        #region ICompactSerializable members

        public void CompactSave(ByteBuffer buf)
        {
            // Flag 1 marks a non-null TMName, and the reader uses it to decide whether a string
            // follows.
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false);

            if (TMName != null)
                helper.SetFlag(1);
            helper.SaveFlags();

            // Field order must match the buffer constructor: flags, penalty byte, then name.
            buf.WriteByte(penalty);

            // Written only when the name is non-null, matching flag 1 that the reader checks.
            if (TMName != null)
                buf.WriteString(TMName);
        }

        public TMTMPenalty(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            // The constructor assigns penalty directly, so a stored value above 100 is not
            // range-checked on load.
            this.penalty = buf.ReadByte();

            if (helper.IsFlagSet(1))
            {
                this.TMName = buf.ReadString();
            }
            else
            {
                this.TMName = null;
            }

            // Skips any trailing data that newer writers may have added.
            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }

        #endregion
    }
}
