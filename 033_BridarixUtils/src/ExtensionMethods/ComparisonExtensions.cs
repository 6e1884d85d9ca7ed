using System;
using System.Collections.Generic;

namespace Bridarix.Utils.ExtensionMethods
{
    public static class ComparisonExtensions
    {
        /// <summary>
        /// Returns the greatest element by the comparison (the first of equals); throws on an empty sequence.
        /// </summary>
        public static T Max<T>(this IEnumerable<T> source, Comparison<T> comparison)
        {
            using (IEnumerator<T> e = source.GetEnumerator())
            {
                if (!e.MoveNext())
                    throw new InvalidOperationException("Sequence contains no elements");
                T max = e.Current;
                while (e.MoveNext())
                    if (comparison(e.Current, max) > 0)
                        max = e.Current;
                return max;
            }
        }
    }
}
