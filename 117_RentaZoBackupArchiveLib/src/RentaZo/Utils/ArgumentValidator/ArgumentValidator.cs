using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Utils.ArgumentValidator
{
    /// <summary>
    /// Fluent argument checks: each Assert throws on a bad argument and returns the validator so
    /// checks can be chained.
    /// </summary>
    public sealed class ArgumentValidator
    {
        public static ArgumentValidator Instance { get; } = new ArgumentValidator();

        public ArgumentValidator AssertNotNull(object value, string name = null)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }

            return this;
        }

        /// <summary>
        /// With ignoreWhiteSpace a string of white space only counts as empty.
        /// </summary>
        public ArgumentValidator AssertNotNullOrEmpty(string value, string name = null, bool ignoreWhiteSpace = false)
        {
            AssertNotNull(value, name);
            if (ignoreWhiteSpace ? string.IsNullOrWhiteSpace(value) : value.Length == 0)
            {
                throw new ArgumentException("Value cannot be empty.", name);
            }

            return this;
        }

        public ArgumentValidator AssertNotNullOrEmpty<T>(IEnumerable<T> value, string name = null)
        {
            AssertNotNull(value, name);
            if (!value.Any())
            {
                throw new ArgumentException("Collection cannot be empty.", name);
            }

            return this;
        }

        /// <summary>
        /// Throws when value lies outside min..max, both bounds included.
        /// </summary>
        public ArgumentValidator AssertOutOfRange(int value, string name = null, int min = int.MinValue, int max = int.MaxValue)
        {
            if (value < min || value > max)
            {
                throw new ArgumentOutOfRangeException(name, value, $"Value has to be between {min} and {max}.");
            }

            return this;
        }
    }
}
