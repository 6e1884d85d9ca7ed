using System;

namespace RentaZo.Common
{
    /// <summary>
    /// Represents the range between the two integer values 
    /// </summary>
    [Serializable()]
    public struct Range
    {
        public int First;
        public int Last;
        /// <summary>
        /// Both ends are inclusive, so First 3 and Last 5 give a Length of 3.
        /// </summary>
        public int Length { get { return Last - First + 1; } }
    }
}
