/*
 * Holds a user name and a percentage penalty. The property setter keeps the penalty in 0–100, and
 * the penalty is turned into a multiplier.
 */
using System;

namespace RentaZo.Termbase.Common
{
    [Serializable]
    public struct TBUserPenalty
    {
        private byte penalty;
        public string UserName;

        private void CheckPercentRange(byte value, string fieldName)
        {
            if (value > 100)
            {
                throw new ArgumentOutOfRangeException(fieldName,
                    "The " + fieldName + " should be equal or less than 100.");
            }
        }

        public byte Penalty
        {
            get { return this.penalty; }
            set
            {
                this.CheckPercentRange(value, "Penalty");
                this.penalty = value;
            }
        }

        /// <summary>
        /// For example, a penalty of 25 gives 1.0 - 0.25 = 0.75, 100 gives 0.0, and a default
        /// struct with penalty 0 gives 1.0.
        /// </summary>
        public double PenaltyMultiplierAsFloat
        {
            get { return 1.0 - (this.Penalty / 100.0); }
        }
    }
}
