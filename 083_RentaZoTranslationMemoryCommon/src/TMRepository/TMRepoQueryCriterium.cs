using System;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.Common.TMRepository
{
    /// <summary>
    /// Criterium for value based search in TM repo.
    /// </summary>
    [Serializable]
    public class TMRepoQueryCriterium
    {
        /// <summary>
        /// The attribute to search on.
        /// </summary>
        public int AttributeId;
        /// <summary>
        /// The ActualValueId to search for, if the attribute is 
        /// pick-list based.
        /// </summary>
        public long FirstValueId;
        /// <summary>
        /// The DateTime being queried for, if the attribute 
        /// is DateTime based.
        /// </summary>
        public DateTime FirstDatetime;
        /// <summary>
        /// The second Actual(Value)Id to be used when 
        /// querying pick-list based attribute with Between operator.
        /// </summary>
        public long SecondValueId;
        /// <summary>
        /// The second DateTime to be used when 
        /// querying DateTime based attribute with Between operator.
        /// </summary>
        public DateTime SecondDatetime;
        /// <summary>
        /// The Operators.
        /// </summary>
        public Operators OperatorType = Operators.Equals;

        /// <summary>
        /// Query building operator for TMRepoQueryCriterium objects.
        /// </summary>
        public enum Operators : int
        {
            /// <summary>
            /// The attribute value (or datetime, if the attribute is DateTime) must equal the criterium's value or Datetime values
            /// </summary>
            Equals, 
            /// <summary>
            /// The attribute value (or datetime, if the attribute is DateTime) must be greater than the Criterium's value or Datetime values
            /// </summary>
            GreaterThan, 
            /// <summary>
            /// The attribute value (or datetime, if the attribute is DateTime) must be less than the Criterium's value or Datetime values
            /// </summary>
            LessThan,
            /// <summary>
            /// The attribute value (or datetime, if the attribute is DateTime) must be greater than
            /// the criterium's first value, but less than the criterium's second value.(Either 
            /// Datetime or actualValueId).
            /// </summary>
            Between
        }
    }
}
