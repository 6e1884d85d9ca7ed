/*
 * Lazily splits a sequence into consecutive chunks of a fixed size and yields any shorter
 * remainder last.
 */
using System.Collections.Generic;
using System.Linq;

namespace Bridarix.Telemetry.Utils
{
    public static class IEnumerableExtensions
    {
        public static IEnumerable<IEnumerable<T>> Batch<T>(this IEnumerable<T> source, int size)
        {
            T[] array = new T[size];
            int count = 0;

            foreach (T item in source)
            {
                array[count++] = item;
                if (count == size)
                {
                    yield return array;
                    // A new array is allocated so that the chunk already yielded is never
                    // overwritten.
                    array = new T[size];
                    count = 0;
                }
            }

            // Five items with size 2 give [a,b], [c,d], then [e], with Take dropping the unused
            // slot.
            if (count > 0)
                yield return array.Take(count);
        }
    }
}
